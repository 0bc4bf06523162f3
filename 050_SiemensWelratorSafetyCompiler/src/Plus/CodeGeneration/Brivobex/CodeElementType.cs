using System;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.PlcLanguages.PLInterface.BRIVOBEXExternalInterfaces;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    /// <summary>
    /// Maps a statement type enum to category flags. Every flag throws once the object is disposed.
    /// </summary>
    internal class CodeElementType : DisposableObjectBase, ICodeElementType
    {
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
                return m_TypeEnum == StatementTypeEnum.iStmtTypeAssignment;
            }
        }

        public bool IsRoot
        {
            get
            {
                CheckForDisposed();
                return m_TypeEnum == StatementTypeEnum.iStmtTypeRoot;
            }
        }

        public bool IsBranch
        {
            get 
            {
                CheckForDisposed();
                // Only the If and BranchRegion kinds count as branches.
                return m_TypeEnum == StatementTypeEnum.iStmtTypeBranchRegion
                    || m_TypeEnum == StatementTypeEnum.iStmtTypeIf;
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
                return m_TypeEnum == StatementTypeEnum.iStmtTypeForLoop
                    || m_TypeEnum == StatementTypeEnum.iStmtTypeWhileLoop
                    || m_TypeEnum == StatementTypeEnum.iStmtTypeRepeatLoop;
            }
        }

        public bool IsComment
        {
            get
            {
                CheckForDisposed();
                return m_TypeEnum == StatementTypeEnum.iStmtTypeComment;
            }
        }

        public bool IsCall
        {
            get
            {
                CheckForDisposed();
                return m_TypeEnum == StatementTypeEnum.iStmtTypeCall;
            }
        }
    }
}
