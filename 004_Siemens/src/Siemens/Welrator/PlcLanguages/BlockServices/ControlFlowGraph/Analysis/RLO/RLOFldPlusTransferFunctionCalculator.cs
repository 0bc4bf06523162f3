namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.RLO
{
	using Framework = Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;

	/// <summary>
	/// RLO TransferFunction Calculator that can handle networks
	/// </summary>
	internal class RLOFldPlusTransferFunctionCalculator : Base.DefaultStatementBasedTransferFunctionCalculator<RLODefinitionState>
	{
		/// <summary>
		/// The direction is fixed to Forward to match the forward dataflow algorithm.
		/// </summary>
		public RLOFldPlusTransferFunctionCalculator( Base.IStatementTransferFunctionCalculator<RLODefinitionState> statementTransferFunctionCalculator )
			: base( statementTransferFunctionCalculator, Framework.DataflowDirection.Forward )
		{
		}

		/// <summary>
		/// Unused RLO Analysis
		/// Calculates the SectionTransferFunction with a given StatementBasedSectionSolution
		/// </summary>
		/// <param name="sectionSolution">statementBased Sectionsolution</param>
		/// <returns>the set RLO State for the whole Block with no bearings on input and output</returns>
		public override RLODefinitionState CalculateSectionTransferFunction( Framework.StatementBasedSectionSolution<RLODefinitionState> sectionSolution )
		{
			// Always Unknown; with the meet operator, an Unknown incoming state takes the
			// predecessor's outgoing state.
			return RLODefinitionState.Unknown;
		}
	}
}
