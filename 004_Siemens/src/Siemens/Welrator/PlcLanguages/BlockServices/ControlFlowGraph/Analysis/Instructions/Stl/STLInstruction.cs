/*
 * Answers register-use, register-definition and NFL-behaviour queries for one STL statement by
 * combining the instruction analyzer and operand analyzer passed to the constructor.
 */
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions.Stl
{
    internal class STLInstruction : ISTLInstruction
    {
        readonly ISTLInstructionAnalyzer m_InstructionAnalyzer;
        readonly ISTLOperandAnalyzer m_OperandAnalyzer;

        public STLInstruction(ISTLInstructionAnalyzer instructionAnalyzer, ISTLOperandAnalyzer operandAnalyzer)
        {
            m_InstructionAnalyzer = instructionAnalyzer;
            m_OperandAnalyzer = operandAnalyzer;
        }

        /// <summary>
        /// Returns Empty unless the instruction analyzer places the statement in its use set; only
        /// then are the instruction's and operand's registers ORed together, so operand reads are
        /// dropped too when the gate fails.
        /// </summary>
        public Mc7RegisterSet GetRegisterUse(BlockLogic.IAwlStatement awlStatement)
        {
            Mc7RegisterSet regUse = Mc7RegisterSet.Empty;
            if (m_InstructionAnalyzer.IsInUseSet(awlStatement))
            {
                regUse = m_InstructionAnalyzer.GetRegUse(awlStatement) | m_OperandAnalyzer.GetRegUse(awlStatement);
            }
            return regUse;
        }

        /// <summary>
        /// Works like GetRegisterUse but is gated by IsInDefSet, which is checked independently of
        /// the use set.
        /// </summary>
        public Mc7RegisterSet GetRegisterDef(BlockLogic.IAwlStatement awlStatement)
        {
            Mc7RegisterSet regDef = Mc7RegisterSet.Empty;
            if (m_InstructionAnalyzer.IsInDefSet(awlStatement))
            {
                regDef = m_InstructionAnalyzer.GetRegDef(awlStatement) | m_OperandAnalyzer.GetRegDef(awlStatement);
            }
            return regDef;
        }


        /// <summary>
        /// NFL behaviour comes from the instruction analyzer alone; the operand analyzer is not
        /// consulted.
        /// </summary>
        public NFLBehavior GetNFLBehavior(BlockLogic.IAwlStatement awlStatement)
        {
            return m_InstructionAnalyzer.GetNFLBehavior(awlStatement);
        }

    }
}
