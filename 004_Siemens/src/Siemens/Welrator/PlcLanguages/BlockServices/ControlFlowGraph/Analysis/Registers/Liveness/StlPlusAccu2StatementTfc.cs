/*
 * Liveness transfer restricted to ACCU2, for STL Plus statements. Once ACCU2 is in the accumulated
 * Def set, later statements leave the state unchanged. Until then, a statement that uses ACCU2
 * adds it to Use. ACCU2 counts as defined only when ACCU1 was already defined before the statement
 * and the statement defines ACCU1 again.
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
    internal class StlPlusAccu2StatementTfc : IStatementTransferFunctionCalculator<Mc7RegisterState>
    {
        private readonly ISTLInstruction m_StlInstruction;

        public StlPlusAccu2StatementTfc(ISTLInstruction stlInstruction)
        {
            if (stlInstruction == null)
                throw new ArgumentNullException("stlInstruction");

            m_StlInstruction = stlInstruction;
        }

        public Mc7RegisterState CalculateTransferFunction(IAnalyzerStatement statement, Mc7RegisterState currentTransferFunctionResult)
        {
            if (statement == null)
                throw new ArgumentNullException("statement");

            var result = currentTransferFunctionResult;
            // ACCU2 not yet in Def means any use of it here reaches the section entry, so the use
            // is recorded without masking.
            bool isAccu2NotDefined = !result.Def.IsDefined(Mc7RegisterSet.ACCU2);

            if (isAccu2NotDefined)
            {
                // Captured before this statement's definitions are considered, so a statement that
                // defines ACCU1 for the first time does not define ACCU2.
                bool wasAccu1Defined = result.Def.IsDefined(Mc7RegisterSet.ACCU1);

                var awlStatement = statement.GetLanguageSpecificRepresentation<IAwlStatement>();
                var registerUse = m_StlInstruction.GetRegisterUse(awlStatement);
                var registerDef = m_StlInstruction.GetRegisterDef(awlStatement);

                bool isAccu2Used = registerUse.IsDefined(Mc7RegisterSet.ACCU2);
                if (isAccu2Used)
                    result.Use |= Mc7RegisterSet.ACCU2;

                // The variable now holds whether ACCU2 becomes defined. Example: Def = {ACCU1} and
                // the statement defines ACCU1, so Def gains ACCU2 and later statements skip this
                // block.
                isAccu2NotDefined = wasAccu1Defined && registerDef.IsDefined(Mc7RegisterSet.ACCU1);
                if (isAccu2NotDefined)
                    result.Def |= Mc7RegisterSet.ACCU2;
            }

            return result;
        }
    }
}
