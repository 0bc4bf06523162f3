/*
 * Initializes statement-based section solutions in two steps: a DefaultSectionSolutionInitializer
 * sets In and Out, then the section's statements are attached. The constructor builds the
 * statement-to-section mapping once, by walking the statement sequence against a lookup of
 * sections keyed by compile unit id and start uid. After that the mapping is only read. Statements
 * must arrive in order, and each section's statements must form a contiguous run from its StartUid
 * to its EndUid within one compile unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework
{
	/// <summary>
	/// A section solution initializer that initializes statement based solutions.
	/// First initalizes the common data part of a given solution with the help of a specialized section solution initializer,
	///	and then adds the statements a given section solution contains
	/// </summary>
	internal class DefaultStatementBasedSectionSolutionInitializer<TValueSet, TSolution>
		: ISectionSolutionInitializer<TValueSet, TSolution>
		where TSolution : IStatementBasedSectionSolution<TValueSet>
		where TValueSet : new()
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public DefaultStatementBasedSectionSolutionInitializer(IBlockControlFlowGraph blockControlFlowGraph, 
			IEnumerable<IAnalyzerStatement> statements, DataflowDirection dataflowDirection)
		{
			if (blockControlFlowGraph == null)
			{
				throw new ArgumentNullException(nameof(blockControlFlowGraph));
			}
			if (statements == null)
			{
				throw new ArgumentNullException(nameof(statements));
			}
			m_SectionSolutionInitializer = new DefaultSectionSolutionInitializer<TValueSet, TSolution>(dataflowDirection);
			// The mapping must be complete before any InitializeSectionSolution call, because that
			// method only reads m_StatementsInSections.
			PutStatementsIntoSections(blockControlFlowGraph, statements);
		}

		/// <inheritdoc/>
		public void InitializeSectionSolution(TSolution sectionSolution, TValueSet vBorder)
		{
			m_SectionSolutionInitializer.InitializeSectionSolution(sectionSolution, vBorder);
			sectionSolution.Statements = GetStatementsContainedInSection(sectionSolution);
		}

		/// <inheritdoc/>
		public ICollection<IAnalyzerStatement> GetStatementsContainedInSection(ICompileUnitSection section)
		{
			// Sections with no mapped statements, including those whose start statement never
			// appeared, get the shared empty array. Because it is an array, calling Add on it
			// throws NotSupportedException.
			if (!m_StatementsInSections.TryGetValue(section.SectionId, out var containedStatements))
			{
				containedStatements = s_NoStatements;
			}
			return containedStatements;
		}

		/// <summary>
		/// Assigns the given statements to the corresponding sections they are contained.		
		/// </summary>
		/// <param name="blockControlFlowGraph">Object of block control flow name.</param>
		/// <param name="statements">Statements that have to be located in sections.</param>
		private void PutStatementsIntoSections(IBlockControlFlowGraph blockControlFlowGraph, IEnumerable<IAnalyzerStatement> statements)
		{
			var statementsEnumerator = statements.GetEnumerator();
			// With no statements the section lookup is never built, and every section ends up with
			// no statements.
			if (statementsEnumerator.MoveNext())
			{
				var sectionsContainedInCompileUnits = PutSectionsIntoCompileUnits(blockControlFlowGraph);
				do
				{
					var statement = statementsEnumerator.Current;
					var statementCompileUnitId = statement.CompileUnitId;
					// A statement opens a section only if its uid is some section's StartUid in
					// its compile unit; statements between sections are skipped. Example: sections
					// A (start 10, end 12) and B (start 20, end 20) in one compile unit, with
					// statements 10, 11, 12, 15, 20, give A = [10, 11, 12] and B = [20], and 15 is
					// skipped.
					var section = GetSectionOfStatementByStartUid(sectionsContainedInCompileUnits, statementCompileUnitId, statement.Uid);
					if (section != null)
					{
						// On return the enumerator stands on the section's last statement, so the
						// outer MoveNext continues with the statement after it.
						CollectStatementsOfSection(statementsEnumerator, section, statementCompileUnitId);
					}
				}
				while (statementsEnumerator.MoveNext());
			}
		}

		private void CollectStatementsOfSection(IEnumerator<IAnalyzerStatement> statementsEnumerator, ICompileUnitSection section, int compileUnitIdOfSection)
		{
			ICollection<IAnalyzerStatement> containedStatements = new PEArray<IAnalyzerStatement>();
			bool endOfSectionFound;
			do
			{
				var statement = statementsEnumerator.Current;
				// The statement is added before its compile unit is checked, so a statement from
				// another compile unit ends the run with an exception rather than being left out.
				containedStatements.Add(statement);
				var statementCompileUnitId = statement.CompileUnitId;
				if (statementCompileUnitId != compileUnitIdOfSection)
				{
					throw new ControlFlowGraphException($"Unexpected compile unit RefID '{statementCompileUnitId}' for statement '{statement}'. " +
						$"Expected a contiguous statement sequence with compile unit RefId '{compileUnitIdOfSection}'.");
				}
				endOfSectionFound = statement.Uid == section.EndUid;
			}
			while (!endOfSectionFound && statementsEnumerator.MoveNext());
			
			// Add throws ArgumentException if the same section is reached twice, for example when
			// its start statement occurs twice in the sequence.
			m_StatementsInSections.Add(section.SectionId, containedStatements);
		}

		private static ICompileUnitSection GetSectionOfStatementByStartUid(IDictionary<int, IDictionary<int, ICompileUnitSection>> compileUnitIdToSections, int compileUnitId, int uId)
		{
			if (!compileUnitIdToSections.TryGetValue(compileUnitId, out var sectionsInCompileUnit))
			{
				return null;
			}

			if (!sectionsInCompileUnit.TryGetValue(uId, out var section))
			{
				return null;
			}

			return section;
		}

		private static IDictionary<int, IDictionary<int, ICompileUnitSection>> PutSectionsIntoCompileUnits(IBlockControlFlowGraph blockControlFlowGraph)
		{
			IDictionary<int, IDictionary<int, ICompileUnitSection>> sectionsPerCompileUnist = new Dictionary<int, IDictionary<int, ICompileUnitSection>>();

			// Sections without statements are left out of the lookup, so no statement can be
			// mapped to them.
			foreach (var section in blockControlFlowGraph.Sections.Where(section => section.HasStatements))
			{
				int compileUnitId = blockControlFlowGraph.GetCompileUnitId(section);
				var sectionsInCompileUnit = GetSectionsForCompileUnit(sectionsPerCompileUnist, compileUnitId);
				// If two sections of one compile unit share a StartUid, Add throws
				// ArgumentException.
				sectionsInCompileUnit.Add(section.StartUid, section);
			}

			return sectionsPerCompileUnist;
		}
		
		private static IDictionary<int, ICompileUnitSection> GetSectionsForCompileUnit(IDictionary<int, IDictionary<int, ICompileUnitSection>> sectionPerCompileUnits, 
			int compileUnitId)
		{
			if (!sectionPerCompileUnits.TryGetValue(compileUnitId, out var sectionsOfCompileUnit))
			{
				sectionsOfCompileUnit = new Dictionary<int, ICompileUnitSection>();
				sectionPerCompileUnits.Add(compileUnitId, sectionsOfCompileUnit);
			}

			return sectionsOfCompileUnit;
		}

		private readonly ISectionSolutionInitializer<TValueSet, TSolution> m_SectionSolutionInitializer;
		private readonly IDictionary<int, ICollection<IAnalyzerStatement>> m_StatementsInSections = new Dictionary<int, ICollection<IAnalyzerStatement>>();
		private static readonly ICollection<IAnalyzerStatement> s_NoStatements = new IAnalyzerStatement[0];
	}

}
