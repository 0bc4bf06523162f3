using System;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;

namespace Siemens.Welrator.Lang.Toolbox
{
  /// <summary>
  /// A disposing dictionary for tia implementations.
  /// Idea is similar to RxSwift DisposeBag.
  /// </summary>
  [Serializable]
  public sealed class DisposingBag<TKey> : PEDictionary<TKey, object>, IDisposable
  {
    /// <summary>
    /// Disposes all contained items which are IDisposable and clears the dictionary.
    /// </summary>
    public void Dispose()
    {
      // Only values that implement IDisposable are disposed; other values are just removed by
      // Clear.
      foreach (IDisposable value in Values.OfType<IDisposable>())
      {
        value.Dispose();
      }

      Clear();
    }

    /// <summary>
    /// See TryGet, if value is not found in the dictionary or is null, the given creator method will be called to create a new one.
    /// </summary>
    /// <remarks>the return values of the creator method will be store in the dictionary.</remarks>
    public T GetOrCreateItem<T>(TKey key, Func<T> creator)
    {
      if (creator == null)
      {
        throw new ArgumentNullException(nameof(creator));
      }

      // The creator is called for missing keys and for keys stored with null.
      if (!TryGetValue(key, out object value) || value == null)
      {
        value = creator();
        this[key] = value;
      }

      // The cast throws InvalidCastException if the key already holds a value of a different type.
      return (T)value;
    }
  }
}
