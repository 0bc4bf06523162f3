/*
 * Wraps one StatementTypeEnum value and answers classification questions about it. Each property
 * calls CheckForDisposed before comparing the stored value with fixed enum members. Assignment,
 * root, comment and call each match exactly one member, while loop matches any of STFOR, STWHI and
 * STREP.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.PlcLanguages.PLInterface.BRIVOBEXExternalInterfaces;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    internal class CodeElementType : DisposableObjectBase, ICodeElementType
    {
        /// <summary>
        /// Set once in the constructor and never reassigned, so every property answers from the
        /// same value.
        /// </summary>
        private readonly StatementTypeEnum m_TypeEnum;
        
        public CodeElementType(StatementTypeEnum statementTypeEnum)
        {
            this.m_TypeEnum = statementTypeEnum;
        }
        
        public bool IsAssignment
        {
            get
            {
                CheckForDisposed();
                return m_TypeEnum == StatementTypeEnum.STAss;
            }
        }

        public bool IsRoot
        {
            get
            {
                CheckForDisposed();
                return m_TypeEnum == StatementTypeEnum.ROOT;
            }
        }

        public bool IsBranch
        {
            get 
            {
                CheckForDisposed();
                // Only the IF and CASE kinds count as branches.
                return m_TypeEnum == StatementTypeEnum.STCAS
                    || m_TypeEnum == StatementTypeEnum.STIF;
            }
        }

        public bool IsBranchElement
        {
            get 
            {
                CheckForDisposed();
                throw new NotImplementedException();
            }
        }

        public bool IsLoop
        {
            get
            {
                CheckForDisposed();
                return m_TypeEnum == StatementTypeEnum.STFOR
                    || m_TypeEnum == StatementTypeEnum.STWHI
                    || m_TypeEnum == StatementTypeEnum.STREP;
            }
        }

        public bool IsComment
        {
            get
            {
                CheckForDisposed();
                return m_TypeEnum == StatementTypeEnum.COMMENT;
            }
        }

        public bool IsCall
        {
            get
            {
                CheckForDisposed();
                // Only STSub is reported as a call; the other properties return false for it.
                return m_TypeEnum == StatementTypeEnum.STSub;
            }
        }
    }
}
