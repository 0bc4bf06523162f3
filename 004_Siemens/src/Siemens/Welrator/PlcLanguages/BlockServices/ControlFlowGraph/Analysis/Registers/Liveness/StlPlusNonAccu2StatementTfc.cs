/*
 * Liveness transfer for STL Plus statements covering every register except ACCU2. ACCU2 is
 * stripped from the instruction's use and def sets. Of the statement's uses, only those not
 * already defined earlier in the section are added to Use. All of its definitions are merged into
 * Def. A new state is returned built from the input's Use and Def.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions.Stl;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Utility;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Liveness
{
    internal class StlPlusNonAccu2StatementTfc : IStatementTransferFunctionCalculator<Mc7RegisterState>
    {
        private readonly ISTLInstruction m_StlInstruction;

        public StlPlusNonAccu2StatementTfc(ISTLInstruction stlInstruction)
        {
            if (stlInstruction == null)
                throw new ArgumentNullException("stlInstruction");

            m_StlInstruction = stlInstruction;
        }

        public Mc7RegisterState CalculateTransferFunction(IAnalyzerStatement statement, Mc7RegisterState currentTransferFunctionResult)
        {
            if (statement == null)
                throw new ArgumentNullException("statement");

            var awlStatement = statement.GetLanguageSpecificRepresentation<IAwlStatement>();

            var registerUse = m_StlInstruction.GetRegisterUse(awlStatement).Remove(Mc7RegisterSet.ACCU2);
            var registerDef = m_StlInstruction.GetRegisterDef(awlStatement).Remove(Mc7RegisterSet.ACCU2);

            return new Mc7RegisterState
            {
                Use = currentTransferFunctionResult.Use | registerUse.Remove(currentTransferFunctionResult.Def),
                Def = currentTransferFunctionResult.Def | registerDef
            };
        }
    }
}
