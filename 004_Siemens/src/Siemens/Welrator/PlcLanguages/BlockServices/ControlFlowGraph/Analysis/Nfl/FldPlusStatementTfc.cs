using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions.Fld;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Definition;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Nfl
{
    /// <summary>
    /// Fld statement transfer function calculator for nfl plus analysis
    /// </summary>
    internal class FldPlusStatementTfc : IStatementTransferFunctionCalculator<DefinitionState>
    {
        private readonly IFLDInstruction m_FldInstruction;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fldInstruction">the fld instruction to use</param>
        public FldPlusStatementTfc(IFLDInstruction fldInstruction)
        {
            if (fldInstruction == null)
            {
                throw new ArgumentNullException("fldInstruction");
            }
            m_FldInstruction = fldInstruction;
        }

        /// <summary>
        /// Calculates the transfer function for a single statement
        /// </summary>
        /// <param name="statement">the single statement</param>
        /// <param name="currentTransferFunctionResult">the already known part of the analysis (dependent on transfer function type)</param>
        /// <returns>the calculated transfer function of this statement according to the already known part of the analysis</returns>
        public DefinitionState CalculateTransferFunction(IAnalyzerStatement statement, DefinitionState currentTransferFunctionResult)
        {
            if (statement == null)
            {
                throw new ArgumentNullException("statement");
            }

            // Starting from the incoming state means any behaviour other than SET or RESET passes
            // the flag through unchanged.
            var result = currentTransferFunctionResult;

            // The statement must carry a function-diagram part, because the instruction table
            // looks up its behaviour from it.
            var fldStatement = statement.GetLanguageSpecificRepresentation<IFLDPart>();

            var nflBehaviorResult = m_FldInstruction.GetNFLBehavior(fldStatement);

            // SET marks the flag as defined after this part; RESET marks it undefined again.
            if (nflBehaviorResult == NFLBehavior.SET)
            {
                result = DefinitionState.Defined;
            }
            else if (nflBehaviorResult == NFLBehavior.RESET)
            {
                result = DefinitionState.Undefined;
            }

            return result;
        }
    }
}
