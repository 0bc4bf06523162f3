// ----------------------------------------------------------------------
// ***** WARNING: GENERATED FILE !
// ----------------------------------------------------------------------
using System;
using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists
{
  /// <summary>
  /// Wraps a generic List&lt;T&gt; as the program's IFLDList&lt;T&gt; list type; outside callers
  /// create it through the static Create overloads, since the constructors are private or
  /// protected. Most members forward straight to the inner list. Extras add uniqueness checks,
  /// index moves, reversed copies and several enumeration styles that differ in how they react to
  /// changes made while looping. ReadOnly and Synchronized return nested subclasses that keep a
  /// reference to another TypedVector and forward to it, either refusing the changes they override
  /// or taking that list's SyncRoot lock around each call. ToString and KeyString render the UIds
  /// of elements that expose an int, string or PinID key.
  /// </summary>
  [Serializable]
  internal class TypedVector<T>
    : IFLDList<T>
  {
    /// <summary>
    /// Holds the elements of a plain instance; the nested wrappers leave theirs empty and forward
    /// their overridden members to another vector instead.
    /// </summary>
    private List<T> m_array;

    /// <summary>
    /// Starts with an empty list; this is also the base() constructor both nested wrappers run.
    /// </summary>
    protected TypedVector ()
    {
      m_array = new List<T>();
    }

    private TypedVector (int initialVectorSize)
    {
      // Rejects a negative size with ArgumentException before List<T> would raise its own
      // ArgumentOutOfRangeException.
      if (initialVectorSize < 0)
      {
        throw new System.ArgumentException ("Argument ot TypedVector(int initialVectorSize) is less than Zero", "initialVectorSize");
      }
      m_array = new List<T>(initialVectorSize);
    }

    private TypedVector (TypedVector<T> typedVector)
    {
			if (typedVector == null) throw new System.ArgumentNullException("typedVector");
			// Copies the element references into a new list, so later adds or removes on either
			// vector don't affect the other, while reference-type elements stay shared.
			m_array = new List<T>(typedVector.m_array);
    }

    private TypedVector (IEnumerable<T> collection)
    {
      // List<T> copies the sequence immediately; a null collection makes it throw
      // ArgumentNullException.
      m_array = new List<T> (collection);
    }

		public static IFLDList<T> Create ()
    {
      return new TypedVector<T>();
    }

    public static IFLDList<T> Create (int initialVectorSize)
    {
      return new TypedVector<T>(initialVectorSize);
    }

    public static IFLDList<T> Create (IFLDList<T> typedVector)
    {
      // An IFLDList<T> argument has no implicit conversion to TypedVector<T>, so this binds to the
      // IEnumerable<T> constructor and copies by enumerating the source.
      return new TypedVector<T>(typedVector);
    }

    public static IFLDList<T> Create (IEnumerable<T> typedVector)
    {
      return new TypedVector<T>(typedVector);
    }

    public static IFLDList<T> Create (params T[] data)
    {
      // The cast routes the array to the copying IEnumerable<T> constructor, so the vector gets
      // its own storage and later writes to the array are not seen.
      return new TypedVector<T>((IEnumerable<T>)data);
    }

    public override string ToString ()
    {
      string keys = KeyString();
      // With three keyed items whose int UIds are 4, 7 and 9 this gives "Count = 3, Keys = {4, 7,
      // 9}, " followed by the runtime type; with no keyed items the Keys part is left out.
      return "Count = " + m_array.Count.ToString() + (string.IsNullOrEmpty(keys) ? "" : ", Keys = {" + keys  + "}") + ", " + GetType();
    }

		public string KeyString()
		{
			string strResult = "";
			// Each item is tested for an int key first, then a string key, then a PinID key, so an
			// item with several keys is listed once under the first match; null items and items
			// without a key are skipped, so the listed keys can be fewer than Count.
			foreach (T o in m_array)
			{
				if (o is IHasKey<int>)
				{
					strResult += (string.IsNullOrEmpty(strResult) ? "" : ", ") + ((IHasKey<int>)o).UId;
				}
				else if (o is IHasKey<string>)
				{
					strResult += (string.IsNullOrEmpty(strResult) ? "" : ", ") + ((IHasKey<string>)o).UId;
				}
				else if (o is IHasKey<Welrator.Lang.FLDiagram.DOL.NetElement.PinID>)
				{
					strResult += (string.IsNullOrEmpty(strResult) ? "" : ", ") + ((IHasKey<Welrator.Lang.FLDiagram.DOL.NetElement.PinID>)o).UId;
				}
			}
			return strResult;
		}

    public virtual T this[int index]
      {
      get { return m_array [index]; }
      set { m_array [index] = value; }
      }

      public virtual int Add (T item)
      {
      m_array.Add (item);
      // Returns the index of the new last element, for example 2 after adding to a list of two.
      return m_array.Count -1;
      }

      public virtual int AddUnique (T item)
      {
        // Duplicates are found with the element type's default equality; on a match nothing is
        // added and -1 is returned instead of an index.
        if (m_array.IndexOf (item) != -1) return -1;
        m_array.Add (item);
        return m_array.Count -1;
      }

      public virtual void Clear ()
      {
      m_array.Clear ();
      }

    public virtual int Count
    {
      get { return m_array.Count; }
    }

    public virtual bool Contains (T item)
    {
      return m_array.Contains (item);
    }

    public virtual int IndexOf (T item)
    {
      return m_array.IndexOf (item);
    }

    public virtual void Insert (int index, T item)
    {
      m_array.Insert (index, item);
    }

    public virtual void InsertRange (int index, T[] items)
    {
      m_array.InsertRange(index, items);
    }

    public virtual object Clone ()
    {
      return new TypedVector<T>(this);
    }

    public virtual void MoveElementToIndex (int index, T item)
    {
      // Only the first occurrence is removed, and the index then counts positions after that
      // removal: moving a to 2 in {a, b, c} gives {b, c} and then {b, c, a}, while moving c to 3
      // throws because only two items remain.
      if (m_array.Contains (item)) m_array.Remove (item);
      m_array.Insert (index, item);
    }

    public virtual void Remove (T item)
    {
      m_array.Remove (item);
    }

    public virtual void RemoveAt (int index)
    {
      m_array.RemoveAt (index);
    }

    public virtual void RemoveRange (TypedVector<T> tv)
    {
      if (tv == null) throw new ArgumentNullException ("tv");
      // Removes one occurrence per element of tv; passing this same vector throws
      // InvalidOperationException, because removing from the list while its own foreach enumerator
      // runs invalidates that enumerator.
      foreach (T item in tv)
      {
        m_array.Remove (item);
      }
    }

    public virtual void RemoveRange (IEnumerable<T> tv)
    {
      if (tv == null) throw new ArgumentNullException ("tv");
      foreach (T item in tv)
      {
        m_array.Remove (item);
      }
    }

    public virtual int Capacity
    {
      get { return m_array.Capacity; }
      // List<T> throws ArgumentOutOfRangeException if the new capacity is below Count.
      set { m_array.Capacity = value;}
    }

    public virtual int AddRange (IEnumerable<T> collection)
    {
      m_array.AddRange(collection);
      // Unlike Add, this returns the new Count rather than an index.
      return m_array.Count;
    }

    public virtual int AddRangeUnique (IEnumerable<T> collection)
    {
      if (collection == null) throw new ArgumentNullException ("collection");
      // Each item is checked against the list as it grows, so repeats inside the collection are
      // dropped too: {a} plus {b, a, b} becomes {a, b} and returns 2.
      foreach (T iterator in collection)
      {
        if (!m_array.Contains (iterator))
          m_array.Add (iterator);
      }

      return m_array.Count;
    }

    public virtual void Reverse ()
    {
      m_array.Reverse();
    }

    public virtual IFLDList<T> NewReverse ()
    {
      // Reverses a copy, leaving this vector's order unchanged.
      TypedVector<T> t = new TypedVector<T>(this);
      t.Reverse();
      return t;
    }

    public virtual int AddRangeReverse (TypedVector<T> tv)
    {
      if (tv == null) throw new ArgumentNullException ("tv");
      // GetRange copies tv's items before reversing, so tv keeps its order and tv may be this
      // vector itself: {a, b} becomes {a, b, b, a}.
      List<T> a = tv.m_array.GetRange (0, tv.m_array.Count);
      a.Reverse ();
      m_array.AddRange (a);
      return m_array.Count;
    }
    
    public virtual int AddRangeReverse (IEnumerable<T> collection)
    {
			// Copying first also lets the collection be enumerated fully before anything is
			// appended to this list.
			List<T> a = new List<T>(collection);
      a.Reverse ();
      m_array.AddRange (a);
      return m_array.Count;
    }

    public virtual object SyncRoot
    {
      get { return ((ICollection) m_array).SyncRoot; }
    }

    public virtual bool IsSynchronized
    {
      get { return false; } // in general not synchronized
    }

    public virtual T[] Array
    {
      // Builds a new array on every read, so writes to it don't reach the vector.
      get { return m_array.ToArray(); }
    }
			
		public void Sort ()
		{
			// Uses the default comparer of T, which throws InvalidOperationException when T has no
			// comparison.
			m_array.Sort();
		}
		
		public void Sort (Comparison<T> comparison)
		{
			m_array.Sort(comparison);
		}
		
		public void Sort (IComparer<T> comparer)
		{
			m_array.Sort(comparer);
		}

		public void Sort (int index, int count, IComparer<T> comparer)
		{
			m_array.Sort(index, count, comparer);
		}

		public int BinarySearch(T item)
		{
			// Needs the list sorted by the same default comparer; a missing item returns the
			// bitwise complement of its insertion point, so searching 4 in {1, 3, 5} gives ~2,
			// which is -3.
			return m_array.BinarySearch(item);
		}

    System.Collections.IEnumerator  IEnumerable.GetEnumerator ()
    {
      return GetEnumerator();
    }

    public virtual IEnumerator<T> GetEnumerator()
    {
      // Iterates through List<T>'s own enumerator, so changing the list during the loop throws
      // InvalidOperationException at the next step.
      foreach (T o in m_array) yield return o;
    }

    public virtual IEnumerable<T> GetStdEnumerator()
    {
      foreach (T o in m_array) yield return o;
    }
    
    public virtual IEnumerable<T> GetInsensitiveEnumerator ()
    {
      // Reads by index and rechecks Count on every step, so changes during the loop don't throw:
      // items added at the end are visited, and a removal before the current position shifts the
      // next item back so it is skipped.
      for (int i = 0; i < m_array.Count; i++) yield return m_array[i];
    }

    public virtual T[] ToArray ()
    {
      return m_array.ToArray ();
    }

    public virtual IEnumerable<T> GetBackwardEnumerator ()
    {
      // The start index is fixed when iteration begins; removing the current item is harmless
      // because lower indices don't move, but removing several items can make a later index out of
      // range.
      for (int i = m_array.Count-1; i >= 0; i--) yield return m_array[i];
    }

    public virtual IEnumerable<T> GetCopiedEnumerator ()
    {
      // Being an iterator, the copy is taken when enumeration starts rather than when this method
      // is called; after that the loop runs over the snapshot and the original may be changed
      // freely.
      TypedVector<T> copy = new TypedVector<T>(this);
      foreach (T iterator in copy) yield return iterator;
    }

    void ICollection<T>.Add (T item)
    {
      // Discards the index that Add returns, as ICollection<T>.Add has no result.
      Add (item);
    }

    void ICollection<T>.CopyTo (T[] array, int arrayIndex)
    {
      if (array == null) throw new ArgumentNullException ("array");
      if (arrayIndex < 0) throw new ArgumentOutOfRangeException ("arrayIndex", "arrayIndex is < 0");
      // The target needs room for every element after arrayIndex: with array length 5, arrayIndex
      // 2 and Count 4, 5 < 6 so this throws.
      if (array.Length < arrayIndex + m_array.Count) throw new ArgumentException ("array is to small", "array");
      
      for (int i = 0; i < m_array.Count; i++)
      {
        array[i + arrayIndex] = m_array[i];
      }
    }

    bool ICollection<T>.Remove (T item)
    {
      // Remove drops only the first occurrence, so the result is true only when no equal item is
      // left afterwards, and false for a missing item.
      if (IndexOf (item) == -1) return false;
      Remove (item);
      return IndexOf (item) == -1;
    }

    public virtual bool IsFixedSize
    {
      get { return false;}
    }

    public virtual bool IsReadOnly
    {
      get { return false;}
    }

    public static TypedVector<T> ReadOnly (TypedVector<T> list)
    {
      if (list == null) throw new System.ArgumentNullException ("list");
      // Wraps the given vector without copying it, so later changes made through the original are
      // visible through the wrapper.
      return new ReadOnlyTypedVector(list);
    }

    public static TypedVector<T> Synchronized (TypedVector<T> list)
    {
      if (list == null) throw new System.ArgumentNullException ("list");
      // The wrapper shares the list's SyncRoot, so callers that lock SyncRoot themselves are
      // serialized with the wrapper's own calls.
      return new SyncTypedVector (list);
    }

    /// <summary>
    /// Forwards reads to the wrapped vector and throws NotSupportedException from each mutator it
    /// overrides.
    /// </summary>
    private class ReadOnlyTypedVector
      : TypedVector<T>
    {      
      /// <summary>
      /// Reference to the wrapped vector, not a copy; the inherited element list stays empty.
      /// </summary>
      private TypedVector<T> m_collection;

      internal ReadOnlyTypedVector (TypedVector<T> list)
        : base()
      {
        m_collection = list;
      }

      public override int Count
      { get { return m_collection.Count; } }

      public override bool IsSynchronized
      { get { return m_collection.IsSynchronized; } }
      
      public override T[] Array
      { get { return m_collection.Array; } }
            
      public override object SyncRoot
      { get { return m_collection.SyncRoot; } }
            
      public override T this[int i]
      { get { return m_collection[i]; } 
        set {throw new System.NotSupportedException ("This is a Read Only Collection and can not be modified");}
      }

      public override int Add (T x)
      {
        throw new System.NotSupportedException ("This is a Read Only Collection and can not be modified");
      }

      public override void Clear ()
      {
        throw new System.NotSupportedException ("This is a Read Only Collection and can not be modified");
      }

      public override bool Contains (T x)
      {
        return m_collection.Contains (x);
      }

      public override int IndexOf (T x)
      {
        return m_collection.IndexOf (x);
      }
      
      public override void Insert (int pos, T x)
      {
        throw new System.NotSupportedException ("This is a Read Only Collection and can not be modified");
      }
      
      public override void InsertRange (int index, T[] items)
      {
        throw new System.NotSupportedException ("This is a Read Only Collection and can not be modified");
      }
      
      public override void MoveElementToIndex (int index, T item)
      {
        throw new System.NotSupportedException ("This is a Read Only Collection and can not be modified");
      }

      public override void Remove (T x)
      {
        throw new System.NotSupportedException ("This is a Read Only Collection and can not be modified");
      }

      public override void RemoveAt (int pos)
      {
        throw new System.NotSupportedException ("This is a Read Only Collection and can not be modified");
      }

      public override void RemoveRange (TypedVector<T> tv)
      {
        throw new System.NotSupportedException ("This is a Read Only Collection and can not be modified");
      }

      public override bool IsFixedSize
      {
        // Reports a fixed size because the add and remove members overridden here refuse to run.
        get { return true;}
      }

      public override bool IsReadOnly
      {
        get { return true;}
      }

      /// <summary>
      /// Returns an enumerator that can iterate through a collection.
      /// </summary>
      /// <returns>
      /// An <see cref="T:System.Collections.IEnumerator"/> that can be used to iterate through a collection.
      /// </returns>
      /// <filterpriority>1</filterpriority>
      public override IEnumerator<T> GetEnumerator ()
      {
        return m_collection.GetEnumerator ();
      }

      public override IEnumerable<T> GetStdEnumerator ()
      {
        return m_collection.GetStdEnumerator ();
      }

      public override IEnumerable<T> GetCopiedEnumerator ()
      {
        return m_collection.GetCopiedEnumerator ();
      }

      public override IEnumerable<T> GetInsensitiveEnumerator ()
      {
        return m_collection.GetInsensitiveEnumerator ();
      }

      public override T[] ToArray ()
      {
        return m_collection.ToArray ();
      }

      public override IEnumerable<T> GetBackwardEnumerator ()
      {
        return m_collection.GetBackwardEnumerator();
      }

      public override int Capacity
      {
        get { return m_collection.Capacity; }
        set { throw new System.NotSupportedException ("This is a Read Only Collection and can not be modified"); }
      }

      public override int AddRange (IEnumerable<T> collection)
      {
        throw new System.NotSupportedException ("This is a Read Only Collection and can not be modified");
      }

      public override int AddRangeUnique (IEnumerable<T> collection)
      {
        throw new System.NotSupportedException ("This is a Read Only Collection and can not be modified");
      }
    }

    /// <summary>
    /// Runs each overridden member on the wrapped vector while holding that vector's SyncRoot.
    /// </summary>
    private class SyncTypedVector
      : TypedVector<T>
    {
      private TypedVector<T> m_collection;
      private object m_root;

      internal SyncTypedVector (TypedVector<T> list)
        : base()
      {
        // Taken from the wrapped list at construction, so every SyncTypedVector over the same list
        // locks the same object.
        m_root = list.SyncRoot;
        m_collection = list;
      }

      public override int Count
      {
        get { lock (m_root) { return m_collection.Count; } }
      }

      /// <summary>
      /// Reports true, unlike a plain vector's false.
      /// </summary>
      public override bool IsSynchronized
      { get { return true; } }
      
      public override T[] Array
      { get { lock (m_root) { return m_collection.Array; } } }
      
      public override object SyncRoot
      { get { return m_root; } }

      public override T this[int i]
      {
        get { lock (m_root) { return m_collection[i]; } }
        set { lock (m_root) { m_collection[i] = value; } }
      }

      public override int Add (T x)
      {
        lock (m_root)
        {
          return m_collection.Add (x);
        }
      }

      public override void Clear ()
      {
        lock (m_root)
        {
          m_collection.Clear ();
        }
      }

      public override bool Contains (T x)
      {
        lock (m_root)
        {
          return m_collection.Contains (x);
        }
      }

      public override int IndexOf (T x)
      {
        lock (m_root)
        {
          return m_collection.IndexOf (x);
        }
      }

      public override void Insert (int pos, T x)
      {
        lock (m_root)
        {
          m_collection.Insert (pos, x);
        }
      }
      
      public override void InsertRange (int index, T[] items)
      {
        lock (m_root)
        {
          m_collection.InsertRange (index, items);
        }
      }
      
      public override void MoveElementToIndex (int index, T item)
      {
        lock (m_root)
        {
          m_collection.MoveElementToIndex (index, item);
        }
      }

      public override void Remove (T x)
      {
        lock (m_root)
        {
          m_collection.Remove (x);
        }
      }

      public override void RemoveAt (int pos)
      {
        lock (m_root)
        {
          m_collection.RemoveAt (pos);
        }
      }

      public override void RemoveRange (TypedVector<T> tv)
      {
        lock (m_root)
        {
          m_collection.RemoveRange (tv);
        }
      }

      public override bool IsFixedSize
      {
        // Forwarded without the lock; in the shown classes these properties return constants and
        // read no element state.
        get { return m_collection.IsFixedSize; }
      }

      public override bool IsReadOnly
      {
        get { return m_collection.IsReadOnly; }
      }
          
      public override IEnumerator<T> GetEnumerator ()
      {
        lock (m_root)
        {
          return m_collection.GetEnumerator ();
        }
      }

      public override IEnumerable<T> GetStdEnumerator ()
      {
        lock (m_root)
        {
          return m_collection.GetStdEnumerator ();
        }
      }

      public override IEnumerable<T> GetCopiedEnumerator ()
      {
        lock (m_root)
        {
          return m_collection.GetCopiedEnumerator ();
        }
      }

      public override IEnumerable<T> GetInsensitiveEnumerator ()
      {
        lock (m_root)
        {
          return m_collection.GetInsensitiveEnumerator ();
        }
      }

      public override T[] ToArray ()
      {
        lock (m_root)
        {
          return m_collection.ToArray ();
        }
      }

      public override IEnumerable<T> GetBackwardEnumerator ()
      {
        lock (m_root)
        {
          return m_collection.GetBackwardEnumerator ();
        }
      }

      public override int Capacity
      {
        get { lock (m_root) { return m_collection.Capacity; } }
        set { lock (m_root) { m_collection.Capacity = value; } }
      }

      public override int AddRange (IEnumerable<T> x)
      {
        lock (m_root)
        {
          return m_collection.AddRange (x);
        }
      }

      public override int AddRangeUnique (IEnumerable<T> collection)
      {
        lock (m_root)
        {
          return m_collection.AddRangeUnique(collection);
        }
      }
    }
	}
}
