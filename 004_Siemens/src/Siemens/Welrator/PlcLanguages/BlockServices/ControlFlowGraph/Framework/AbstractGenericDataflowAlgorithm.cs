using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework
{
	/// <summary>
	/// Abstract implementation of a generic dataflow algorithm for a given block.
	/// Implements basically the 'workpacking algorithm' for a given direction.
	/// Concrete analysis algorithms must derive from this class.
	/// </summary>
	/// <typeparam name="TValueSet">Type of value set that is calculated by the algorithm instance.</typeparam>
	/// <typeparam name="TSolution">Type of solution representation of analysed block that is calculated by algorithm instance.</typeparam>
	internal abstract class AbstractGenericDataflowAlgorithm<TValueSet, TSolution>
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="blockControlFlowGraph">Read only interface for block control flow graph of analyzed block.</param>
		protected AbstractGenericDataflowAlgorithm(IBlockControlFlowGraph blockControlFlowGraph)
		{
			// Checked here so that subclasses can use BlockControlFlowGraph without testing for
			// null.
			if (blockControlFlowGraph == null)
			{
				throw new ArgumentNullException(nameof(blockControlFlowGraph));
			}
			m_BlockControlFlowGraph = blockControlFlowGraph;
		}

		public abstract DataflowDirection DataflowDirection
		{
			get;
		}

		/// <summary>
		/// Starts the dataflow algorithm by calcualting the given section soluations.
		/// </summary>
		/// <param name="sectionSolutionsBySectionId">Collection of all analysis results per section.</param>
		/// <param name="meetOperator">Concrete meet operator instance.</param>
		/// <param name="sectionTransferFunction">Function to call that applies the section transfer function.</param>
		public  void Solve(IDictionary<int, TSolution> sectionSolutionsBySectionId, MeetOperator<TValueSet, TSolution> meetOperator, 
									SectionTransferFunction<TValueSet, TSolution> sectionTransferFunction)
		{
			if (sectionSolutionsBySectionId == null)
			{
				throw new ArgumentNullException(nameof(sectionSolutionsBySectionId));
			}

			if (meetOperator == null)
			{
				throw new ArgumentNullException(nameof(meetOperator));
			}

			if (sectionTransferFunction == null)
			{
				throw new ArgumentNullException(nameof(sectionTransferFunction));
			}

			// Round-robin fixed-point iteration: each pass visits every section once, and passes
			// repeat until a full pass changes no section. At least one pass always runs, even for
			// an empty dictionary.
			bool hasChangedValues = true;
			while (hasChangedValues)
			{
				hasChangedValues = false;
				// The visiting order follows the dictionary's enumeration order. A good order only
				// lowers the number of passes; the fixed point reached does not depend on it.
				foreach (var sectionSolution in sectionSolutionsBySectionId.Values)
				{
					// Uses |= so that one changed section forces another pass even when later
					// sections report no change. Termination relies on the meet and transfer
					// functions eventually reaching a stable value.
					hasChangedValues |= SolveDataflowEquation(sectionSolution, sectionSolutionsBySectionId, meetOperator, sectionTransferFunction);
				}
			}
		}

		/// <summary>
		/// Must be implemented by concrete algorithm with a concrete instance of solution representation to solve.
		/// </summary>
		/// <param name="solutionToSolve">Concrete instance that contains necessary values for the dataflow equation.</param>
		/// <param name="sectionSolutionsBySectionId">Collection of all section solutions.</param>
		/// <param name="meetOperator">Concrete instance of meet operator to call.</param>
		/// <param name="sectionTransferFunction">Function to call that applies the section transfer function.</param>
		/// <returns>True if the values in given solution are changed because of the equation otherwise false.</returns>
		protected abstract bool SolveDataflowEquation(TSolution solutionToSolve, IDictionary<int, TSolution> sectionSolutionsBySectionId,
			MeetOperator<TValueSet, TSolution> meetOperator, SectionTransferFunction<TValueSet, TSolution> sectionTransferFunction);

		/// <summary>
		/// Readonly interface of block control flow graph.
		/// </summary>
		protected IBlockControlFlowGraph BlockControlFlowGraph => m_BlockControlFlowGraph;

		private readonly IBlockControlFlowGraph m_BlockControlFlowGraph;
	}

}
