/*
 * Wraps an existing list so callers can add, insert, overwrite and read elements while removal is
 * refused. Reading and adding members forward straight to the wrapped list; RemoveAt, Remove and
 * Clear throw InvalidOperationException instead. All members are explicit interface
 * implementations, reachable only through an IList<T> or ICollection<T> reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.UnitInformationCreator
{
  internal class AddAndReadListDecorator<T> : IList<T>
  {
    private IList<T> m_InnerList;

    /// <summary>
    /// Rejecting null here means no forwarding member needs its own null check.
    /// </summary>
    public AddAndReadListDecorator(IList<T> listToDecorate)
    {
      if (listToDecorate == null)
      {
        throw new ArgumentNullException("listToDecorate");
      }

      this.m_InnerList = listToDecorate;
    }

    private static void ThrowWriteOnlyDecoratorException()
    {
      throw new InvalidOperationException("remove not possible at write only decorator!");
    }

    int IList<T>.IndexOf(T item)
    {
      return this.m_InnerList.IndexOf(item);
    }

    void IList<T>.Insert(int index, T item)
    {
      this.m_InnerList.Insert(index, item);
    }

    void IList<T>.RemoveAt(int index)
    {
      ThrowWriteOnlyDecoratorException();
    }

    T IList<T>.this[int index]
    {
      get
      {
        return this.m_InnerList[index];
      }

      set
      {
        // Writing null is treated like removing the element and refused; for a non-nullable value
        // type T this comparison never matches, so any value is written.
        if(value == null)
        {
          ThrowWriteOnlyDecoratorException();
        }

        this.m_InnerList[index] = value;
      }
    }

    void ICollection<T>.Add(T item)
    {
      this.m_InnerList.Add(item);
    }

    void ICollection<T>.Clear()
    {
      ThrowWriteOnlyDecoratorException();
    }

    bool ICollection<T>.Contains(T item)
    {
      return this.m_InnerList.Contains(item);
    }

    void ICollection<T>.CopyTo(T[] array, int arrayIndex)
    {
      this.m_InnerList.CopyTo(array, arrayIndex);
    }

    int ICollection<T>.Count
    {
      get
      {
         return this.m_InnerList.Count;
      }
    }

    /// <summary>
    /// Reports the wrapped list's flag, so it does not reflect that removal through this decorator
    /// throws.
    /// </summary>
    bool ICollection<T>.IsReadOnly
    {
      get
      {
        return this.m_InnerList.IsReadOnly;
      }
    }

    bool ICollection<T>.Remove(T item)
    {
      ThrowWriteOnlyDecoratorException();

      return false;
    }

    IEnumerator<T> IEnumerable<T>.GetEnumerator()
    {
      return this.m_InnerList.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return this.m_InnerList.GetEnumerator();
    }
  }
}
