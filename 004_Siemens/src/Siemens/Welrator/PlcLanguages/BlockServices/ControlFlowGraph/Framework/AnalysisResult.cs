/*
 * Immutable view of one step of a statement-based analysis: the section, the statement and its
 * transfer function result, plus the value flowing into that statement. Equality compares the
 * three stored references by identity, and the hash combines their hash codes to match.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework
{
  internal struct AnalysisResult<TValueSet> : IEquatable<AnalysisResult<TValueSet>>
  {
    private readonly ISectionSolution<TValueSet> m_SectionSolution;
    private readonly StatementBasedTransferFunctionResult<TValueSet> m_CurrentTransferFunctionResult;
    private readonly StatementBasedTransferFunctionResult<TValueSet> m_PreviousTransferFunctionResult;

    public AnalysisResult(ISectionSolution<TValueSet> sectionSolution, StatementBasedTransferFunctionResult<TValueSet> currentTransferFunctionResult, StatementBasedTransferFunctionResult<TValueSet> previousTransferFunctionResult)
    {
      m_SectionSolution = sectionSolution;
      m_CurrentTransferFunctionResult = currentTransferFunctionResult;
      m_PreviousTransferFunctionResult = previousTransferFunctionResult;
    }

    public ISectionSolution<TValueSet> Section
    {
      get { return m_SectionSolution; }
    }

    public TValueSet TransferFunctionResult
    {
      get { return m_CurrentTransferFunctionResult.Result; }
    }

    public IAnalyzerStatement Statement
    {
      get { return m_CurrentTransferFunctionResult.Statement; }
    }

    public TValueSet PreviousTransferFunctionResult
    {
      get
      {
        // A null previous result marks the first statement of a section, whose input is the
        // section's In value.
        if (m_PreviousTransferFunctionResult == null)
        {
          return Section.In;
        }

        return m_PreviousTransferFunctionResult.Result;
      }
    }

    #region IEquatable<> implementation

    public bool Equals(AnalysisResult<TValueSet> other)
    {
      // Reference identity rather than Equals, so results built from equal but distinct objects
      // are not equal.
      return
        ReferenceEquals(m_SectionSolution, other.m_SectionSolution) &&
        ReferenceEquals(m_CurrentTransferFunctionResult, other.m_CurrentTransferFunctionResult) &&
        ReferenceEquals(m_PreviousTransferFunctionResult, other.m_PreviousTransferFunctionResult);
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj))
      {
        return false;
      }

      // Exact type check on the boxed value; null and any other type give false.
      if (obj.GetType() != typeof (AnalysisResult<TValueSet>))
      {
        return false;
      }

      return Equals((AnalysisResult<TValueSet>) obj);
    }

    public override int GetHashCode()
    {
      // Example: section hash 5, current hash 3 and no previous gives (5*397)^3 = 1986, then
      // 1986*397 ^ 0 = 788442; larger products wrap in an unchecked context.
      int result = (m_SectionSolution != null ? m_SectionSolution.GetHashCode() : 0);
      result = (result*397) ^ (m_CurrentTransferFunctionResult != null ? m_CurrentTransferFunctionResult.GetHashCode() : 0);
      result = (result*397) ^ (m_PreviousTransferFunctionResult != null ? m_PreviousTransferFunctionResult.GetHashCode() : 0);

      return result;
    }

    #endregion
  }
}
