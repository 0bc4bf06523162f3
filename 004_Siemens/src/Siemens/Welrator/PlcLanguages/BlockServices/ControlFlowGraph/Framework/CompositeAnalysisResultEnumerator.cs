/*
 * Keeps one AnalysisIterator per value-set type, keyed by AnalysisResult<TValueSet>, and advances
 * them together so several analyses of the same graph can be read statement by statement side by
 * side.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework
{
  /// <summary>
  /// Provides an ability to iterate at the same time
  /// over multiple ControlFlow analysis results.
  /// </summary>
  internal class CompositeAnalysisResultEnumerator
  {
    private readonly IDictionary<Type, IEnumerator> m_Enumerators = new Dictionary<Type, IEnumerator>();
    private bool m_IsIterating = false;

    public CompositeAnalysisResultEnumerator Add<TValueSet>(AnalysisIterator<TValueSet> iterator)
    {
      // Blocked from the first MoveNext until Reset clears the flag.
      if (m_IsIterating)
      {
        throw new InvalidOperationException("Adding new iterators is not possible while iterating.");
      }

      // A second iterator for the same value-set type replaces the first.
      m_Enumerators[typeof(AnalysisResult<TValueSet>)] = iterator;

      return this;
    }

    public bool MoveNext()
    {
      m_IsIterating = true;

      // With no iterators the loop does nothing and MoveNext returns false.
      var previousResult = false;
      var isFirst = true;

      foreach (var enumerator in m_Enumerators.Values)
      {
        var result = enumerator.MoveNext();

        // All iterators must end together; on a mismatch the exception comes after the earlier
        // iterators have already advanced.
        if (!isFirst && result != previousResult)
        {
          throw new InvalidOperationException(string.Format("The enumerators are out of sync. Expected enumerator MoveNext() to return '{0}', but was '{1}'.", previousResult, result));
        }

        isFirst = false;
        previousResult = result;
      }

      return previousResult;
    }

    public void Reset()
    {
      foreach (var enumerator in m_Enumerators.Values)
      {
        enumerator.Reset();
      }

      m_IsIterating = false;
    }

    public AnalysisResult<TValueSet> GetCurrent<TValueSet>()
    {
      // Throws KeyNotFoundException when no iterator of that value-set type was added.
      return (AnalysisResult<TValueSet>)m_Enumerators[typeof(AnalysisResult<TValueSet>)].Current;
    }
  }
}
