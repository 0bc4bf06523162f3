/*
 * Solves one section's forward dataflow equation per call from
 * AbstractGenericDataflowAlgorithm.Solve, which repeats passes over all sections until a full pass
 * changes no Out. In is the meet of the predecessors' Out values. Out is derived from In: set
 * equal to In for the exit section, computed by the transfer function otherwise. Entry sections
 * are skipped, so their Out stays the border value set by the initializer.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework
{
	/// <summary>
	/// Implementation of a generic forward dataflow algorithm.
	/// </summary>
	internal class GenericForwardDataflowAlgorithm<TValueSet, TSolution>
		: AbstractGenericDataflowAlgorithm<TValueSet, TSolution>
		where TValueSet : new()
		where TSolution : ISectionSolution<TValueSet>, new()
	{
		public GenericForwardDataflowAlgorithm(IBlockControlFlowGraph blockControlFlowGraph) 
			: base(blockControlFlowGraph)
		{
		}

		public override DataflowDirection DataflowDirection => DataflowDirection.Forward;

		/// <inheritdoc/>
		protected override bool SolveDataflowEquation(TSolution solutionToSolve, IDictionary<int, TSolution> sectionSolutionsBySectionId,
			MeetOperator<TValueSet, TSolution> meetOperator, SectionTransferFunction<TValueSet, TSolution> sectionTransferFunction)
		{
			if (sectionTransferFunction == null)
			{
				throw new ArgumentNullException(nameof(sectionTransferFunction));
			}

			bool haveOValuesChanged = false;
			if (!solutionToSolve.IsEntrySection)
			{
				// Keeps the old Out for the change test; a section reports a change only when
				// HaveEqualValues finds the new Out different.
				var backupedOut = solutionToSolve.Out;
				CalculateInByMeetPredecessorsOuts(solutionToSolve, sectionSolutionsBySectionId, meetOperator);
				if (solutionToSolve.IsExitSection)
				{
					solutionToSolve.Out = solutionToSolve.In;
				}
				else
				{
					solutionToSolve.Out = sectionTransferFunction(solutionToSolve);
				}

				haveOValuesChanged = !solutionToSolve.HaveEqualValues(solutionToSolve.Out, backupedOut);
			}
			return haveOValuesChanged;
		}

		private void CalculateInByMeetPredecessorsOuts(TSolution solutionToSolve, IDictionary<int, TSolution> sectionSolutionsBySectionId, 
			MeetOperator<TValueSet, TSolution> meetOperator)
		{
			using var predecessorsEnumerator = BlockControlFlowGraph.GetPredecessorSections(solutionToSolve.CompileUnitSection).GetEnumerator();
			// With no predecessors, In keeps its current value and Out is recomputed from it.
			if (predecessorsEnumerator.MoveNext())
			{
				// In starts as a new empty set before the first meet, so a union meet such as the
				// reaching definitions one collects only this pass's predecessor values, not stale
				// ones.
				solutionToSolve.In = new TValueSet();
				do
				{
					var predecessor = predecessorsEnumerator.Current;
					var predecessorSolution = sectionSolutionsBySectionId[predecessor.SectionId];
					solutionToSolve.In = meetOperator(solutionToSolve, predecessorSolution);
				}
				while (predecessorsEnumerator.MoveNext());
			}
		}
	}
}
