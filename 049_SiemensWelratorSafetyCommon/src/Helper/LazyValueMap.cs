/*
 * Caches a function's result per key: Get computes a value once with the supplied function and
 * returns the stored value on every later call for an equal key. GetterFunc exposes Get as a
 * delegate. Keys are compared with the supplied comparer or the default one.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Common.Helper
{
  public class LazyValueMap<TIn, TOut>
  {
    private readonly Dictionary<TIn, TOut> m_ValueMap;
    private readonly Func<TIn, TOut> m_DetermineFunc;

    public LazyValueMap(Func<TIn, TOut> determineFunc, IEqualityComparer<TIn> equalityComparer = null)
    {
      this.m_DetermineFunc = determineFunc ?? throw new ArgumentNullException(nameof (determineFunc));
      this.m_ValueMap = equalityComparer != null ? new Dictionary<TIn, TOut>(equalityComparer) : new Dictionary<TIn, TOut>();
    }

    /// <summary>
    /// Null and default results are cached like any other value. If the function throws, nothing is
    /// stored and the next Get calls it again. A null key throws ArgumentNullException from the
    /// dictionary.
    /// </summary>
    public TOut Get(TIn key)
    {
      TOut obj;
      if (!this.m_ValueMap.TryGetValue(key, out obj))
      {
        obj = this.m_DetermineFunc(key);
        this.m_ValueMap.Add(key, obj);
      }
      return obj;
    }

    public Func<TIn, TOut> GetterFunc() => new Func<TIn, TOut>(this.Get);
  }
}
