/*
 * Sets In and Out of a section solution before solving, according to the dataflow direction. The
 * border value goes on the side the algorithm never recomputes, and every other value starts as a
 * new empty TValueSet. The forward algorithm skips entry sections, so an entry section's Out stays
 * vBorder. The backward algorithm skips exit sections, so an exit section's In stays vBorder.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework
{
	/// <summary>
	/// Provides default initialization of section solutions.
	/// </summary>
	internal class DefaultSectionSolutionInitializer<TValueSet, TSolution> : ISectionSolutionInitializer<TValueSet, TSolution>
		where TSolution : ISectionSolution<TValueSet>
		where TValueSet : new()
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public DefaultSectionSolutionInitializer(DataflowDirection dataflowDirection)
		{
			m_DataflowDirection = dataflowDirection;
		}


		/// <inheritdoc/>
		public void InitializeSectionSolution(TSolution sectionSolution, TValueSet vBorder)
		{
			switch (m_DataflowDirection)
			{
				case DataflowDirection.Forward:
					InitializeSectionSolutionForward(sectionSolution, vBorder);
					break;

				case DataflowDirection.Backward:
					InitializeSectionSolutionBackward(sectionSolution, vBorder);
					break;

				default:
					// Any value other than Forward or Backward, such as an undefined integer cast
					// to the enum, fails here during initialization rather than during solving.
					throw new InvalidOperationException($"Unknown dataflow direction '{m_DataflowDirection}'");
			}
		}
		
		private static void InitializeSectionSolutionBackward(ISectionSolution<TValueSet> sectionSolution, TValueSet vExit)
		{
			sectionSolution.Out = new TValueSet();
			if (sectionSolution.IsExitSection)
			{
				sectionSolution.In = vExit;
			}
			else
			{
				sectionSolution.In = new TValueSet();
			}
		}

		private static void InitializeSectionSolutionForward(ISectionSolution<TValueSet> sectionSolution, TValueSet vEntry)
		{
			sectionSolution.In = new TValueSet();
			if (sectionSolution.IsEntrySection)
			{
				sectionSolution.Out = vEntry;
			}
			else
			{
				sectionSolution.Out = new TValueSet();
			}
		}

		private readonly DataflowDirection m_DataflowDirection;
	}

}
