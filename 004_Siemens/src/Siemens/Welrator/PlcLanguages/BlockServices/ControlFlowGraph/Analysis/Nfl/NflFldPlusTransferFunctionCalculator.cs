using System;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Definition;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions.Fld;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Analyzer;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Config;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Nfl
{
    /// <summary>
    /// Transfer function calculator for nfl plus analysis
    /// </summary>
    internal class NflFldPlusTransferFunctionCalculator : DefaultStatementBasedTransferFunctionCalculator<DefinitionState>
    {
        /// <summary>
        /// Holds the statement calculator only when it is an FldPlusStatementTfc; for any other
        /// calculator type this stays null.
        /// </summary>
        private FldPlusStatementTfc m_fldStatementTfc;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="statementTransferFunctionCalculator">the transferfunction calculator to use</param>
        public NflFldPlusTransferFunctionCalculator(IStatementTransferFunctionCalculator<DefinitionState> statementTransferFunctionCalculator)
            : base(statementTransferFunctionCalculator, DataflowDirection.Forward)
        {
            // The base constructor has already run with the argument by the time this check
            // executes.
            if (statementTransferFunctionCalculator == null)
            {
                throw new ArgumentNullException("statementTransferFunctionCalculator");
            }
            // The "as" cast yields null rather than throwing, so a Null calculator (as passed for
            // BRIVOBEX code) is accepted here.
            m_fldStatementTfc = statementTransferFunctionCalculator as FldPlusStatementTfc;
        }

        /// <summary>
        /// Calculates the transfer function for an entire section
        /// </summary>
        /// <param name="sectionSolution">the known part of the section analysis (from prior analysis process)</param>
        public override DefinitionState CalculateSectionTransferFunction(StatementBasedSectionSolution<DefinitionState> sectionSolution)
        {
            // For a whole section this always yields Undefined, whatever the section solution
            // holds; the per-statement calculator does not influence the result.
            DefinitionState result = DefinitionState.Undefined;
            return result;
        }
    }
}
