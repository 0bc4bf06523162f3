/*
 * Wraps a StringArrayBuffer as a growable list of non-null strings, exposed through IList,
 * IList<string> and ICollection<string>. The public and explicit interface members cast their
 * arguments or forward them to a small set of internal members. Those internal members check index
 * ranges and then delegate to the buffer. Each buffer mutator returns the buffer to use from then
 * on, which may be a new copy when the current one is shared, so every mutation reassigns
 * m_ArrayBuffer. Equality, hashing and ordering are handed to the buffer.
 */
namespace Siemens.Welrator.Lang.Model.Documents
{
  // Usings
  using System;
  using System.Collections.Generic;
  using System.Collections;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.ObjectFrame.Private;
  using Siemens.Automation.ObjectFrame.Meta;

  // Interface of class Siemens.Welrator.Lang.Model.Documents.StringArray
  [Serializable, System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
  internal sealed class StringArray : CoreArray,
                                      IList,
                                      IList<System.String>,
                                      ICoreArrayInternal,
                                      IComparable
  {
    /// <summary>
    /// Current storage, replaced whenever a buffer mutator returns a different instance, so a
    /// reference to it taken before a mutation may be out of date afterwards.
    /// </summary>
    private StringArrayBuffer m_ArrayBuffer;

    /// <summary>
    /// Creates a new instance with initial capacity, default capacity is 16.
    /// </summary>
    public StringArray()
    {
      m_ArrayBuffer  = new StringArrayBuffer(16);
    }

    /// <summary>
    /// Creates a new instance with a specified capacity.
    /// </summary>
    public StringArray(int capacity)
    {
      // Zero is allowed; the buffer then grows to 16 slots on the first add.
      if (capacity < 0) throw new ArgumentOutOfRangeException("capacity", capacity, "capacity must be 0 or larger");

      m_ArrayBuffer = new StringArrayBuffer(capacity);
    }

    // Creates an instance of Core.Array.String with an initial dataset.
    internal StringArray(System.String[] initialData)
    {
      // A null dataset falls back to an empty 16-slot buffer instead of throwing, while the
      // buffer's own array constructor rejects null.
      if (initialData != null)
      {
        m_ArrayBuffer = new StringArrayBuffer(initialData);
      }
      else
      {
        m_ArrayBuffer = new StringArrayBuffer(16);
      }
    }

    // Used for arrays constructed publicly.
    internal StringArray(StringArrayBuffer buffer)
    {
      // The given buffer is adopted as is; CreateCoreArray passes the result of Clone here.
      m_ArrayBuffer = buffer;
    }

    #region IList Members

    public bool IsFixedSize { get { return false; } }

    public bool IsReadOnly { get { return false; } }

    /// <summary>
    /// A value that is not a string fails the cast with InvalidCastException, while null passes the
    /// cast and is then rejected by the buffer with ArgumentNullException.
    /// </summary>
    Object IList.this[int index]
    {
      get
      {
        return this[index];
      }
      set
      {
        this[index] = (System.String)value;
      }
    }

    System.String IList<System.String>.this[int index]
    {
      get
      {
        return this[index];
      }
      set
      {
        this[index] = (System.String)value;
      }
    }

    /// <summary>
    /// Both accessors limit the index to 0..Count-1 before touching the buffer, because the backing
    /// array may be longer than Count and its spare slots must stay unreachable.
    /// </summary>
    internal System.String this[int index]
    {
      get
      {
        if (index < 0)
          throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
        if (index >= m_ArrayBuffer.Count)
          throw new ArgumentOutOfRangeException("index", "Index is greater than Count.");

        return m_ArrayBuffer.GetItem(index);
      }
      set
      {
        if (index < 0)
          throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
        if (index >= m_ArrayBuffer.Count)
          throw new ArgumentOutOfRangeException("index", "Index is equal to or greater than Count.");

        // Reassigned because a shared buffer is copied before the write.
        m_ArrayBuffer = m_ArrayBuffer.SetItem(index, value);
      }
    }

    int IList.Add(Object value)
    {
      return Add((System.String)value);
    }

    // Returns index where value was added
    internal int Add(System.String value)
    {
      int index;
      // The buffer appends at its current count, so the returned index is the old Count; for
      // example, adding to three items yields 3.
      m_ArrayBuffer = m_ArrayBuffer.AddItem(value, out index);
      return index;
    }

    public void Clear()
    {
      m_ArrayBuffer = m_ArrayBuffer.Clear();
    }

    bool IList.Contains(Object value)
    {
      return Contains((System.String)value);
    }

    bool ICollection<System.String>.Contains(System.String item)
    {
      return Contains(item);
    }

    internal bool Contains(System.String item)
    {
      // Throws ArgumentNullException for a null item, because IndexOf does.
      return IndexOf(item) >= 0;
    }

    int IList.IndexOf(Object value)
    {
      return IndexOf((System.String)value);
    }

    internal int IndexOf(System.String value)
    {
      if (value == null) throw new ArgumentNullException("value");

      // Searches from the start, so with duplicates the first matching index is returned.
      for (int i = 0; i < m_ArrayBuffer.Count; ++i)
      {
        if (value.Equals(m_ArrayBuffer.GetItem(i)))
        {
          return i;
        }
      }
      return -1;
    }

    void IList.Insert(int index, Object value)
    {
      Insert(index, (System.String)value);
    }

    internal void Insert(int index, System.String value)
    {
      if (index < 0) throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
      // An index equal to Count is accepted and appends; with 3 items, Insert(3, s) behaves like
      // Add(s), while Insert(4, s) throws.
      if (index > m_ArrayBuffer.Count) throw new ArgumentOutOfRangeException("index", "Index is greater than Count.");

      m_ArrayBuffer = m_ArrayBuffer.InsertItem(index, value);
    }

    /// <summary>
    /// Routes through ICollection&lt;string&gt;.Remove, so only the first match is removed and a
    /// value that is not present is ignored.
    /// </summary>
    void IList.Remove(Object value)
    {
      ((ICollection<System.String>)this).Remove((System.String)value);
    }

    /// <summary>
    /// The success flag from the collection Remove is discarded here.
    /// </summary>
    internal void Remove(System.String value)
    {
      ((ICollection<System.String>)this).Remove(value);
    }

    public void RemoveAt(int index)
    {
      if (index < 0) throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
      if (index >= m_ArrayBuffer.Count) throw new ArgumentOutOfRangeException("index", "Index is greater or equal than Count.");

      m_ArrayBuffer = m_ArrayBuffer.RemoveItemAt(index);
    }

    int IList<System.String>.IndexOf(System.String item)
    {
      return IndexOf(item);
    }

    void IList<System.String>.Insert(int index, System.String item)
    {
      Insert(index, item);
    }
    #endregion

    #region ICollection Members

    public override int Count { get { return m_ArrayBuffer.Count; } }

    public override bool IsSynchronized { get { return false; } }

    /// <summary>
    /// Locks would be taken on the instance itself; no member of this class synchronizes
    /// internally.
    /// </summary>
    public override object SyncRoot { get { return this; } }

    public override void CopyTo(Array array, int index)
    {
      if (array == null) throw new ArgumentNullException("array");
      if (index < 0) throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
      // Rejects copies that would run past the end; with Count 3 and an array of length 5, index 2
      // fills slots 2 to 4, while index 3 throws.
      if (index + m_ArrayBuffer.Count > array.Length) throw new ArgumentOutOfRangeException("index", "Index is greater or equal than Count.");
      m_ArrayBuffer.CopyTo(array, index);
    }

    #endregion

    #region ICollection<System.String> Members

    /// <summary>
    /// Add an element to the list.
    /// </summary>
    void ICollection<System.String>.Add(System.String value)
    {
      Add(value);
    }

    bool ICollection<System.String>.Remove(System.String value)
    {
      int index = IndexOf(value);
      if (0 <= index)
      {
        // Removes the first occurrence found by IndexOf.
        RemoveAt(index);
        return true;
      }

      return false;
    }

    void ICollection<System.String>.CopyTo(System.String[] array, int index)
    {
      if (array == null) throw new ArgumentNullException("array");
      // Delegates to the non-generic overload, which applies the index and length checks.
      CopyTo(array, index);
    }
    #endregion

    #region IEnumerable Members

    public override IEnumerator GetEnumerator()
    {
      return new CoreArrayEnumerator<System.String>(this);
    }

    IEnumerator<System.String> IEnumerable<System.String>.GetEnumerator()
    {
      return new CoreArrayEnumerator<System.String>(this);
    }
    #endregion

    #region ICoreArrayInternal Members

    /// <summary>
    /// Exposes whichever buffer is current at the moment of the call.
    /// </summary>
    CoreArrayBuffer ICoreArrayInternal.Buffer
    {
      get
      {
        return m_ArrayBuffer;
      }
    }
    #endregion

    #region IComparable Members

    // CompareTo interprets value following this list:
    // -1: This instance is less than other
    //  0: This instance is equal than other
    //  1: This instance is greater than other
    public int CompareTo(Object obj)
    {
      // Null and objects that are not a StringArray both rank below this instance.
      if (obj == null)
        return 1;

      StringArray rhs = obj as StringArray;
      if (rhs == null)
        return 1;

      return m_ArrayBuffer.CompareTo(rhs.m_ArrayBuffer);
    }
    #endregion

    /// <summary>
    /// Shared by all instances and built from the same id as StringArrayBuffer's type id.
    /// </summary>
    private static readonly ArrayId s_TypeId = GeneratedCodeHelper.CreateArrayId(2248193); // Core:Array:String
    public override ArrayId TypeId
    {
      get { return s_TypeId; }
    }

    public override bool Equals(object obj)
    {
      // Requires the exact same runtime type, not just assignability, before the buffers are
      // compared.
      bool isEqual = obj != null && obj.GetType() == GetType();
      if (isEqual)
      {
        StringArray rhs = (StringArray)obj;

        isEqual = m_ArrayBuffer.Equals(rhs.m_ArrayBuffer);
      }
      return isEqual;
    }

    public override int GetHashCode()
    {
      return m_ArrayBuffer.GetHashCode();
    }
  } // end of class Siemens.Welrator.Lang.Model.Documents.StringArray
} // end of Namespace Siemens.Welrator.Lang.Model.Documents
