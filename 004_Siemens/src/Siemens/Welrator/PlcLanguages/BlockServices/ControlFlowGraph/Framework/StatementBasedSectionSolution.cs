/*
 * A section solution that also carries the section's statements. Section data, In, Out and value
 * comparison are all forwarded to a SectionSolution instance created along with each object, which
 * lets this type meet the new() constraint GenericAnalyzer uses to create solutions. Only
 * Statements is stored here.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework
{
	/// <summary>
	/// Represents a solution for a given section that is aware of the control flow statements inside a given section.
	/// </summary>
	/// <typeparam name="TValueSet">Type of data set the final values can have.</typeparam>
	internal class StatementBasedSectionSolution<TValueSet> : IStatementBasedSectionSolution<TValueSet>
	{
		public ICompileUnitSection CompileUnitSection
		{
			get => m_Impl.CompileUnitSection;
			set => m_Impl.CompileUnitSection = value;
		}

		public TValueSet In
		{
			get => m_Impl.In;
			set => m_Impl.In = value;
		}

		public TValueSet Out
		{
			get => m_Impl.Out;
			set => m_Impl.Out = value;
		}
		
		/// <summary>
		/// Virtual so a derived solution can supply its own comparison, which the dataflow
		/// algorithms use to detect changes.
		/// </summary>
		public virtual bool HaveEqualValues(TValueSet lhs, TValueSet rhs)
		{
			return m_Impl.HaveEqualValues(lhs, rhs);
		}

		/// <summary>
		/// Never null: it starts as an empty list and the setter rejects null.
		/// </summary>
		public ICollection<IAnalyzerStatement> Statements
		{
			get => m_SectionStatements;
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException(nameof(value));
				}

				m_SectionStatements = value;
			}
		}
		
		public int SectionId => m_Impl.SectionId;

		public int StartUid => m_Impl.StartUid;

		public int EndUid => m_Impl.EndUid;

		public bool IsEntrySection => m_Impl.IsEntrySection;

		public bool IsExitSection => m_Impl.IsExitSection;

		public bool HasStatements => m_Impl.HasStatements;

		public SectionLanguage Language => m_Impl.Language;

		public override string ToString()
		{
			return m_Impl.ToString();
		}

		private readonly SectionSolution<TValueSet> m_Impl = new SectionSolution<TValueSet>();
		private ICollection<IAnalyzerStatement> m_SectionStatements = new List<IAnalyzerStatement>(0);
	}

}
