/*
 * Walks an analyzed control flow graph statement by statement, producing for each an
 * AnalysisResult with its section, its transfer function result and the preceding statement's
 * result in that section. For each section, a language-specific provider from the config supplies
 * the per-statement results starting from the section's In value. Entry and exit sections, and
 * sections whose language has no provider, yield nothing and MoveNext skips them. MoveNextSection
 * repositions at a section boundary, and a following MoveNext reads that section's statements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Config;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework
{
  internal class AnalysisIterator<TValueSet> : IAnalysisIterator<TValueSet>
  {
    private readonly IEnumerable<StatementBasedSectionSolution<TValueSet>> m_AnalyzedSections;
    private readonly IStatementTransferFunctionsProviderConfig<TValueSet> m_IteratorConfig;
    private readonly IEnumerator<StatementBasedSectionSolution<TValueSet>> m_SectionsEnumerator;
    private IEnumerator<StatementBasedTransferFunctionResult<TValueSet>> m_StatementTransferFunctions;
    private StatementBasedTransferFunctionResult<TValueSet> m_PreviousResult;
    private bool m_CurrentResultValid;

    public static AnalysisIterator<TValueSet> FromGraph<TSolution>(IAnalyzedBlockControlFlowGraph<TSolution> analyzedGraph, IStatementTransferFunctionsProviderConfig<TValueSet> config)
    where TSolution : IStatementBasedSectionSolution<TValueSet>
    {
      // Cast checks each section lazily during enumeration, so a section that is not a
      // StatementBasedSectionSolution throws InvalidCastException when reached, not here.
      return new AnalysisIterator<TValueSet>(analyzedGraph.Sections.Cast<StatementBasedSectionSolution<TValueSet>>(), config);
    }
    
    public AnalysisIterator(IEnumerable<StatementBasedSectionSolution<TValueSet>> analyzedSections, IStatementTransferFunctionsProviderConfig<TValueSet> iteratorConfig)
    {
      m_AnalyzedSections = analyzedSections;
      m_IteratorConfig = iteratorConfig;
      m_SectionsEnumerator = analyzedSections.GetEnumerator();

      // Starting with an empty statement enumerator makes the first MoveNext fall straight through
      // to advancing the sections.
      ResetStatementTransferFunctions();
    }

    public bool MoveNextSection()
    {
      return MoveNextSection(section => true);
    }

    public bool MoveNextSection(int sectionId)
    {
      return MoveNextSection(section => section.SectionId == sectionId);
    }

    /// <summary>
    /// Calls OnNewSection for each section it passes, stopping at the first match or at the end.
    /// The return value is only the first section advance, so it is true whenever at least one
    /// section remained, even if none matched.
    /// </summary>
    public bool MoveNextSection(Predicate<StatementBasedSectionSolution<TValueSet>> predicate)
    {
      bool hasSection = m_SectionsEnumerator.MoveNext();
      
      if (hasSection)
      {
        do
        {
          OnNewSection();
        } while (!predicate(m_SectionsEnumerator.Current) && m_SectionsEnumerator.MoveNext());
      }
      return hasSection;
    }

    public StatementBasedSectionSolution<TValueSet> CurrentSection
    {
      get { return m_SectionsEnumerator.Current; }
    }

    public IEnumerator<AnalysisResult<TValueSet>> GetEnumerator()
    {
      // A fresh iterator over the same sections and config, so a foreach does not move this
      // instance's position.
      return new AnalysisIterator<TValueSet>(m_AnalyzedSections, m_IteratorConfig);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    public virtual bool MoveNext()
    {
      StatementBasedTransferFunctionResult<TValueSet> previousResult = null;

      if (m_CurrentResultValid)
      {
        previousResult = m_StatementTransferFunctions.Current;
      }

      bool hasResult = m_StatementTransferFunctions.MoveNext();

      bool hasResultInUpdatedSection;
      // Example with sections Entry, S (two statements), Exit: the first call finds nothing,
      // passes Entry and stops on S's first statement with no previous result; the second call
      // keeps that statement as previous; the third passes Exit, runs out of sections and returns
      // false.
      while (!hasResult && m_SectionsEnumerator.MoveNext())
      {
        // A section change means the new first statement has no predecessor, so AnalysisResult
        // falls back to the section's In.
        previousResult = null;

        OnNewSection();
        hasResultInUpdatedSection = m_StatementTransferFunctions.MoveNext();
        hasResult = hasResultInUpdatedSection;
      }

      if (hasResult)
      {
        m_PreviousResult = previousResult;
      }

      m_CurrentResultValid = hasResult;

      return hasResult;
    }

    public virtual void Reset()
    {
      m_SectionsEnumerator.Reset();
      ResetStatementTransferFunctions();
      Invalidate();
    }

    public virtual AnalysisResult<TValueSet> Current
    {
      get
      {
        return new AnalysisResult<TValueSet>(m_SectionsEnumerator.Current, m_StatementTransferFunctions.Current, m_PreviousResult);
      }
    }

    object IEnumerator.Current
    {
      get { return Current; }
    }

    public void Dispose()
    {
      m_StatementTransferFunctions.Dispose();
      m_SectionsEnumerator.Dispose();
      Invalidate();
    }

    private void OnNewSection()
    {
      Invalidate();

      var newSection = m_SectionsEnumerator.Current;
      // in case of the entry section, or exit section no changes will be the result.
      IEnumerable<StatementBasedTransferFunctionResult<TValueSet>> transferFunctions =
        Enumerable.Empty<StatementBasedTransferFunctionResult<TValueSet>>();
      if (!newSection.IsEntrySection && !newSection.IsExitSection)
      {
        var provider = m_IteratorConfig.GetStatementTransferFunctionsProvider(newSection.Language);
        if (provider != null)
        {
          transferFunctions = provider.GetStatementTransferFunctions(newSection.Statements, newSection.In);
        }
      }

      m_StatementTransferFunctions = transferFunctions.GetEnumerator();
    }

    private void ResetStatementTransferFunctions()
    {
      m_StatementTransferFunctions =
        Enumerable.Empty<StatementBasedTransferFunctionResult<TValueSet>>().GetEnumerator();
    }

    private void Invalidate()
    {
      m_PreviousResult = null;
      m_CurrentResultValid = false;
    }
  }
}
