/*
 * Transfer function for FLD Plus statements that leaves the register definition state as it is.
 * The instruction is checked for null and stored.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions.Fld;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Definition
{
    internal class FldPlusStatementTfc : IStatementTransferFunctionCalculator<RegisterDefinitionState>
    {
        private readonly IFLDInstruction m_FldInstruction;

        public FldPlusStatementTfc(IFLDInstruction fldInstruction)
        {
            if (fldInstruction == null)
                throw new ArgumentNullException("fldInstruction");

            m_FldInstruction = fldInstruction;
        }

        /// <summary>
        /// Returns the incoming state unchanged without reading statement, so a null statement does
        /// not throw here.
        /// </summary>
        public RegisterDefinitionState CalculateTransferFunction(IAnalyzerStatement statement,
            RegisterDefinitionState currentTransferFunctionResult)
        {
            return currentTransferFunctionResult;
        }
    }
}
