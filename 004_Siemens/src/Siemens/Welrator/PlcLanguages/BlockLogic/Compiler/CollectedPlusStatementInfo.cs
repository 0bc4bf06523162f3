/*
 * Tracks the position within an operator's parameter list as an instruction's types and operands
 * arrive, so the expected type of the current operand can be asked for. The parameter list comes
 * from InstructionInfoManager, and the index starts at -1 before anything is added. Callers must
 * report each type and operand in order through AddType and AddOperand. Those calls advance the
 * index, and AddType also keeps the given types for later operand-type resolution.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.MC7plus;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
    /// <summary>
    /// Collects often required informations about an instruction.
    /// </summary>
    internal class CollectedPlusStatementInfo
    {
        private readonly PlusStatementInfo m_StatementInfo;
        private readonly List<TypeClass> m_Types = new List<TypeClass>(2);
        /// <summary>
        /// A value of -1 means no operand has been reported yet; GetCurrentParameterInfo rejects
        /// that state.
        /// </summary>
        private int m_ParamIndex = -1;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="operation">The operator of the instruction.</param>
        public CollectedPlusStatementInfo(PlusOperator operation)
        {
            m_StatementInfo = InstructionInfoManager.GetStatementInfo(operation);

            if(m_StatementInfo.ParameterInfos == null)
            {
                return;
            }

            // The check is for any ParamCount entry, and it advances the index by one, from -1 to
            // 0.
            if(m_StatementInfo.ParameterInfos.Any(pi => pi.Type == PlusParamType.ParamCount))
            {
                //first operand is ParamCount
                MoveToNextOperand();
            }
        }

        public void AddType(TypeClass type)
        {
            // The index is advanced before the check, so the new slot must be a Type parameter.
            MoveToNextOperand();
            var currentParameterInfo = GetCurrentParameterInfo();
            if(currentParameterInfo.Type != PlusParamType.Type)
            {
                throw new CompilerException("Unexpected type parameter");
            }
            // Collected types are later passed to GetTypeClass when resolving an operand's
            // expected type.
            m_Types.Add(type);
        }

        public void AddOperand()
        {
            MoveToNextOperand();
        }

        private void MoveToNextOperand()
        {
            // For example, with three parameter infos the index can rise from -1 up to 2.
            if(m_ParamIndex < m_StatementInfo.ParameterInfos.Length - 1)
            {
                ++m_ParamIndex;
                return;
            }

            // Once on the last slot, an operator with multiple parameters keeps reusing that last
            // slot for extra operands. Otherwise one operand too many throws.
            if(!m_StatementInfo.HasMultipleParameter)
            {
                throw new CompilerException("The count of operands exceeds expected count");
            }
        }

        public TypeClass GetExpectedTypeOfCurrentOperand()
        {
            TypeClass expectedType;
            var parameterInfo = GetCurrentParameterInfo();
            // Type and ParamCount slots carry no expected type, so asking here is an error.
            if(parameterInfo.Type != PlusParamType.Operand)
            {
                throw new CompilerException("Expected type is allowed for operands only");
            }
            expectedType = parameterInfo.GetTypeClass(m_Types);
            return expectedType;
        }

        private Siemens.Welrator.PlcLanguages.BlockLogic.IPlusParameterInfo GetCurrentParameterInfo()
        {
            if(m_ParamIndex < 0)
            {
                throw new CompilerException("No operands provided");
            }

            return m_StatementInfo.ParameterInfos[m_ParamIndex];
        }
    }
}
