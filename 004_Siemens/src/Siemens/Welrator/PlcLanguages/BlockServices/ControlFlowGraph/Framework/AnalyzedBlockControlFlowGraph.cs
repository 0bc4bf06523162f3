/*
 * Overlays a set of analysis solutions on a source block control flow graph: the shape (entry,
 * exit, predecessors, successors, compile unit ids) is read from the source graph, and each source
 * section it returns is mapped to the solution with the same SectionId. The class serves both the
 * typed solution interface and IBlockControlFlowGraph; the latter accepts only sections that are
 * TSolution instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework
{
  internal class AnalyzedBlockControlFlowGraph<TValueSet, TSolution> : IAnalyzedBlockControlFlowGraph<TSolution>,
    IBlockControlFlowGraph
    where TSolution : class, ISectionSolution<TValueSet>
  {
    private readonly IBlockControlFlowGraph m_SourceBlockFlowGraph;
    private readonly IEnumerable<TSolution> m_AnalysisResult;

    /// <summary>
    /// Both arguments are required; the solutions are kept as given, so a lazy sequence is
    /// re-enumerated on every section lookup.
    /// </summary>
    public AnalyzedBlockControlFlowGraph(IBlockControlFlowGraph sourceGraph, IEnumerable<TSolution> analysisResult)
    {
      if (sourceGraph == null)
      {
        throw new ArgumentNullException("sourceGraph");
      }
      if (analysisResult == null)
      {
        throw new ArgumentNullException("analysisResult");
      }

      m_SourceBlockFlowGraph = sourceGraph;
      m_AnalysisResult = analysisResult;
    }

    public TSolution EntrySection
    {
      // First throws InvalidOperationException when no solution carries the source entry section's
      // id.
      get { return GetSection(m_SourceBlockFlowGraph.EntrySection.SectionId); }
    }

    public TSolution ExitSection
    {
      get { return GetSection(m_SourceBlockFlowGraph.ExitSection.SectionId); }
    }

    public IEnumerable<TSolution> Sections
    {
      get { return m_AnalysisResult; }
    }

    public IEnumerable<TSolution> GetPredecessorSections(TSolution section)
    {
      return GetPredecessorsInternal(section);
    }

    public IEnumerable<TSolution> GetSuccessorSections(TSolution section)
    {
      return GetSuccessorsInternal(section);
    }

    public int GetCompileUnitId(TSolution section)
    {
      return GetCompileUnitIdInternal(section);
    }

    ICompileUnitSection IBlockControlFlowGraph.EntrySection
    {
      get { return EntrySection; }
    }

    ICompileUnitSection IBlockControlFlowGraph.ExitSection
    {
      get { return ExitSection; }
    }

    IEnumerable<ICompileUnitSection> IBlockControlFlowGraph.Sections
    {
      get { return Sections.Cast<ICompileUnitSection>(); }
    }

    IEnumerable<ICompileUnitSection> IBlockControlFlowGraph.GetPredecessorSections(ICompileUnitSection compileUnitSection)
    {
      TSolution section = EnsureAnalyzedCompileUnitSection(compileUnitSection);
      return GetPredecessorsInternal(section).Cast<ICompileUnitSection>();
    }

    IEnumerable<ICompileUnitSection> IBlockControlFlowGraph.GetSuccessorSections(ICompileUnitSection compileUnitSection)
    {
      TSolution section = EnsureAnalyzedCompileUnitSection(compileUnitSection);
      return GetSuccessorsInternal(section).Cast<ICompileUnitSection>();
    }

    int IBlockControlFlowGraph.GetCompileUnitId(ICompileUnitSection compileUnitSection)
    {
      TSolution section = EnsureAnalyzedCompileUnitSection(compileUnitSection);
      return GetCompileUnitIdInternal(section);
    }

    private TSolution GetSection(int sectionId)
    {
      // Linear scan per lookup, so listing k neighbours scans the solutions k times; with
      // duplicate ids the first solution wins.
      return m_AnalysisResult.First(resultSection => resultSection.SectionId == sectionId);
    }

    private IEnumerable<TSolution> GetPredecessorsInternal(TSolution section)
    {
      // Select is lazy: neighbours are mapped, and a missing id throws, only when the caller
      // enumerates the result.
      return m_SourceBlockFlowGraph.GetPredecessorSections(section.CompileUnitSection).Select(predecessorSection => GetSection(predecessorSection.SectionId));
    }

    private IEnumerable<TSolution> GetSuccessorsInternal(TSolution section)
    {
      return m_SourceBlockFlowGraph.GetSuccessorSections(section.CompileUnitSection).Select(successorSection => GetSection(successorSection.SectionId));
    }

    private int GetCompileUnitIdInternal(TSolution section)
    {
      return m_SourceBlockFlowGraph.GetCompileUnitId(section.CompileUnitSection);
    }

    /// <summary>
    /// The as-cast rejects with ArgumentException any ICompileUnitSection that is not a TSolution.
    /// </summary>
    private TSolution EnsureAnalyzedCompileUnitSection(ICompileUnitSection compileUnitSection)
    {
      var section = compileUnitSection as TSolution;
      if (section == null)
      {
        throw new ArgumentException("It is not supported to mix ICompileUnitSection implementations from different creators", "compileUnitSection");
      }

      return section;
    }
  }
}
