namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.RLO
{
	using Framework = Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;

	/// <summary>
	/// RLO Analysis provides the opportunity to perform a strong or a weak analysis
	/// The given statementbased section solutions are compared with a rloState that is
	/// the result of every basic block is executed individually
	/// </summary>
	internal static class RLOAnalysisMeetOperator
	{
		/// <summary>
		/// Calculates the meet Operator (weak Analysis)
		/// Applying the Merge of two RLO States with Exclusivity of ambiguous values to a given statementBased sectionSolution
		/// </summary>
		/// <param name="sectionToCalculate"> The statementbased section solution (solutionSection)</param>
		/// <param name="predecessor"> The predecessor to be compared</param>
		/// <returns>Guarantees that ambiguous RLO states are correctly derivated to the outgoing edges</returns>
		public static RLODefinitionState Meet( Framework.StatementBasedSectionSolution<RLODefinitionState> sectionToCalculate, Framework.StatementBasedSectionSolution<RLODefinitionState> predecessor )
		{
			// Combines the predecessor's outgoing state with the current section's incoming state.
			var outRlo = predecessor.Out;
			switch( sectionToCalculate.In )
			{
				// An Unknown or Unchanged incoming state gives way to whatever the predecessor
				// provides.
				case RLODefinitionState.Unknown:
				case RLODefinitionState.Unchanged:
					return outRlo;

				// Defined0 stays Defined0 unless the predecessor brings Defined1 or Ambiguous;
				// either one makes the result Ambiguous.
				case RLODefinitionState.Defined0:
					switch( outRlo )
					{
						case RLODefinitionState.Unknown:
						case RLODefinitionState.Unchanged:
						case RLODefinitionState.Defined0:
							return RLODefinitionState.Defined0;
						case RLODefinitionState.Defined1:
							return RLODefinitionState.Ambiguous;
						case RLODefinitionState.Ambiguous:
							return RLODefinitionState.Ambiguous;
					}
					break;

				// Works the same way as the Defined0 case: Defined1 meeting Defined0 or Ambiguous
				// gives Ambiguous.
				case RLODefinitionState.Defined1:
					switch( outRlo )
					{
						case RLODefinitionState.Defined0:
							return RLODefinitionState.Ambiguous;
						case RLODefinitionState.Unknown:
						case RLODefinitionState.Unchanged:
						case RLODefinitionState.Defined1:
							return RLODefinitionState.Defined1;
						case RLODefinitionState.Ambiguous:
							return RLODefinitionState.Ambiguous;
					}
					break;

				// Ambiguous absorbs every predecessor state.
				case RLODefinitionState.Ambiguous:
					return RLODefinitionState.Ambiguous;
			}

			// Reached only for enum values that no case handles.
			return RLODefinitionState.Unknown;
		}
	}
}
