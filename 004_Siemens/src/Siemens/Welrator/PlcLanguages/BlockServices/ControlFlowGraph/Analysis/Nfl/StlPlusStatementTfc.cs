using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions.Stl;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Definition;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Nfl
{
    /// <summary>
    /// Stl statement transfer function calculator for nfl plus analysis
    /// </summary>
    internal class StlPlusStatementTfc : IStatementTransferFunctionCalculator<DefinitionState>
    {
        private readonly ISTLInstruction m_StlInstruction;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="stlInstruction">the stl instruction to use</param>
        public StlPlusStatementTfc(ISTLInstruction stlInstruction)
        {
            if (stlInstruction == null)
            {
                throw new ArgumentNullException("stlInstruction");
            }
            m_StlInstruction = stlInstruction;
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
            // The statement must carry a statement-list representation, because the instruction
            // table looks up its behaviour from it.
            var awlStatement = statement.GetLanguageSpecificRepresentation<IAwlStatement>();

            NFLBehavior nflBehaviorResult = m_StlInstruction.GetNFLBehavior(awlStatement);

            // SET marks the first-check flag as holding a defined value after this statement;
            // RESET marks it undefined again.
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
