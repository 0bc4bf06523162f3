/*
 * Solves one section's backward dataflow equation per call from
 * AbstractGenericDataflowAlgorithm.Solve, which repeats passes over all sections until none
 * reports a change. Out is the meet of the successors' In values. In is derived from Out: directly
 * for the entry section, through the transfer function otherwise. Exit sections are skipped
 * because their In holds the border value set by the initializer.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework
{
	/// <summary>
	/// Implementation of a generic backward dataflow algorithm.
	/// </summary>
	internal class GenericBackwardDataflowAlgorithm<TValueSet, TSolution>
		: AbstractGenericDataflowAlgorithm<TValueSet, TSolution>
		where TValueSet : new()
		where TSolution : ISectionSolution<TValueSet>, new()
	{
		public GenericBackwardDataflowAlgorithm(IBlockControlFlowGraph blockControlFlowGraph) 
			: base(blockControlFlowGraph)
		{
		}

		public override DataflowDirection DataflowDirection => DataflowDirection.Backward;

		/// <inheritdoc/>
		protected override bool SolveDataflowEquation(TSolution solutionToSolve, IDictionary<int, TSolution> sectionSolutionsBySectionId,
			MeetOperator<TValueSet, TSolution> meetOperator, SectionTransferFunction<TValueSet, TSolution> sectionTransferFunction)
		{
			if (sectionTransferFunction == null)
			{
				throw new System.ArgumentNullException(nameof(sectionTransferFunction));
			}
			
			bool haveOValuesChanged = false;
			if (!solutionToSolve.IsExitSection)
			{
				// The previous In is kept for comparison; the resulting flag is what keeps Solve's
				// loop running.
				var backupedIn = solutionToSolve.In;
				CalculateOutByMeetSuccessorsIns(solutionToSolve, sectionSolutionsBySectionId, meetOperator);
				if (solutionToSolve.IsEntrySection)
				{
					// The entry section's In is taken from Out without applying the transfer
					// function.
					solutionToSolve.In = solutionToSolve.Out;
				}
				else
				{
					solutionToSolve.In = sectionTransferFunction(solutionToSolve);
				}

				haveOValuesChanged = !solutionToSolve.HaveEqualValues(solutionToSolve.In, backupedIn);
			}
			return haveOValuesChanged;
		}

		private void CalculateOutByMeetSuccessorsIns(TSolution solutionToSolve, IDictionary<int, TSolution> sectionSolutionsBySectionId,
			MeetOperator<TValueSet, TSolution> meetOperator)
		{
			using var successorsEnumerator  = BlockControlFlowGraph.GetSuccessorSections(solutionToSolve.CompileUnitSection).GetEnumerator();

			// Without successors, Out is not reset and keeps its current value, which for a
			// non-exit section is the empty set from initialization.
			if (successorsEnumerator.MoveNext())
			{
				solutionToSolve.Out = new TValueSet();
				do
				{
					var successor = successorsEnumerator.Current;
					var succSolution = sectionSolutionsBySectionId[successor.SectionId];
					solutionToSolve.Out = meetOperator(solutionToSolve, succSolution);
				}
				while (successorsEnumerator.MoveNext());
			}
		}
	}
}
