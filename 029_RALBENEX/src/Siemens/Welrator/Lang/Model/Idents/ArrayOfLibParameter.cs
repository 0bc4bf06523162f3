namespace Siemens.Welrator.Lang.Model.Idents
{
  using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

  /// <summary>
  /// A reference type that manages an array with value semantic (copy on modify) of elements of the type LibParameter. It supports the following interfaces:
  /// IList, ICollection, IEnumerable, IList<LibParameter>, ICollection<LibParameter>, IEnumerable<LibParameter>
  /// </summary>
  [Serializable()]
  [System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
  public sealed class ArrayOfLibParameter : CoreArray, System.Collections.IList, System.Collections.Generic.IList<LibParameter>, ICoreArrayInternal, IComparable
  {
    private static readonly ArrayId s_TypeId = GeneratedCodeHelper.CreateArrayId(2245124);

    /// <summary>
    /// The internal buffer of this array instance.
    /// </summary>
    private ArrayOfLibParameterBuffer m_ArrayBuffer;

    /// <summary>
    /// Initializes a new CoreArray instance.
    /// </summary>
    public ArrayOfLibParameter()
    {
      m_ArrayBuffer = new ArrayOfLibParameterBuffer(16);
    }

    /// <summary>
    /// Initializes a new CoreArray instance with a specified capacity.
    /// </summary>
    /// <param name="capacity">Specifies the initial capacity that the array can hold.</param>
    public ArrayOfLibParameter(int capacity)
    {
      if (capacity < 0)
      {
        throw new ArgumentOutOfRangeException("capacity", capacity, "capacity must be 0 or larger");
      }

      m_ArrayBuffer = new ArrayOfLibParameterBuffer(capacity);
    }

    /// <summary>
    /// Initializes a new CoreArray instance that contains elements copied from the specified initial data.
    /// </summary>
    /// <param name="initialData">Specifies the initial data. 'null' is not allowed.</param>
    public ArrayOfLibParameter(LibParameter[] initialData)
    {
      if (initialData != null) 
      {
        m_ArrayBuffer = new ArrayOfLibParameterBuffer(initialData);
      }
      else
      {
        m_ArrayBuffer = new ArrayOfLibParameterBuffer(16);
      }
    }

    /// <summary>
    /// Initializes a new CoreArray using the specified ArrayCoreValuesBuffer object
    /// as its internal buffer.
    /// </summary>
    /// <param name="buffer">Specifies the buffer to be used for this CoreArray object.</param>
    internal ArrayOfLibParameter(ArrayOfLibParameterBuffer buffer)
    {
      m_ArrayBuffer = buffer;
    }

    /// <summary>
    /// Always returns false.
    /// </summary>
    public bool IsFixedSize
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Always returns false.
    /// </summary>
    public bool IsReadOnly
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Gets or sets the element at a specified position.
    /// </summary>
    object System.Collections.IList.this[int index]
    {
      get
      {
        return this[index];
      }
      set
      {
        this[index] = (LibParameter)value;
      }
    }

    /// <summary>
    /// Gets or sets the element at a specified position.
    /// </summary>
    public LibParameter this[int index]
    {
      get
      {
        if (index < 0)
        { 
          throw new System.ArgumentOutOfRangeException("index", "Index is less than zero.");
        }
        else if (index >= m_ArrayBuffer.Count)
        {
          throw new System.ArgumentOutOfRangeException("index", "Index is greater than Count.");
        }

        return m_ArrayBuffer.GetItem(index);
      }
      set
      {
        if (index < 0)
        {
          throw new System.ArgumentOutOfRangeException("index", "Index is less than zero.");
        }
        else if (index >= m_ArrayBuffer.Count)
        {
          throw new System.ArgumentOutOfRangeException("index", "Index is equal to or greater than Count.");
        }

        m_ArrayBuffer = m_ArrayBuffer.SetItem(index, value);
      }
    }

    /// <summary>
    /// Adds an item to the CoreArray.
    /// </summary>
    /// <param name="value">The item to be added the CoreArray.</param>
    int System.Collections.IList.Add(object value)
    {
      return Add((LibParameter)value);
    }

    /// <summary>
    /// Adds an item to the CoreArray.
    /// </summary>
    /// <param name="value">The item to be added the CoreArray.</param>
    public int Add(LibParameter value)
    {
      int index;
      m_ArrayBuffer = m_ArrayBuffer.AddItem(value, out index);
      return index;
    }

    /// <summary>
    /// Removes all items from the CoreArray.
    /// </summary>
    public void Clear()
    {
      m_ArrayBuffer = m_ArrayBuffer.Clear();
    }

    /// <summary>
    /// Determines wheter the CoreArray contains a given item.
    /// </summary>
    /// <param name="value">The item to search for.</param>
    /// <returns>True, if the item has been found. Otherwise false.</returns>
    bool System.Collections.IList.Contains(object value)
    {
      return Contains((LibParameter)value);
    }

    /// <summary>
    /// Determines wheter the CoreArray contains a given item.
    /// </summary>
    /// <param name="item">The item to search for.</param>
    /// <returns>True, if the item has been found. Otherwise false.</returns>
    public bool Contains(LibParameter item)
    {
      return IndexOf(item) >= 0;
    }

    /// <summary>
    /// Determines the index of an CoreArray item for a given value.
    /// </summary>
    /// <param name="value">The item searched for.</param>
    /// <returns>The index of the given value, if found. If not found returns -1.</returns>
    int System.Collections.IList.IndexOf(object value)
    {
      return IndexOf((LibParameter)value);
    }

    /// <summary>
    /// Determines the index of an CoreArray item for a given value.
    /// </summary>
    /// <param name="value">The item searched for.</param>
    /// <returns>The index of the given value, if found. If not found returns -1.</returns>
    public int IndexOf(LibParameter value)
    {
      for (int index = 0; index < m_ArrayBuffer.Count; index++)
      {
        if (value.Equals(m_ArrayBuffer.GetItem(index)))
        {
          return index;
        }
      }
      return -1;
    }

    /// <summary>
    /// Inserts a given value at a position into the CoreArray.
    /// </summary>
    /// <param name="index">The index at which to add the element.</param>
    /// <param name="value">The new element.</param>
    void System.Collections.IList.Insert(int index, object value)
    {
      Insert(index, (LibParameter) value);
    }

    /// <summary>
    /// Inserts a given value at a position into the CoreArray.
    /// </summary>
    /// <param name="index">The index at which to add the element.</param>
    /// <param name="value">The new element.</param>
    public void Insert(int index, LibParameter value)
    {
      if (index < 0)
      {
        throw new System.ArgumentOutOfRangeException("index", "Index is less than zero.");
      }
      else if (index > m_ArrayBuffer.Count)
      {
        throw new System.ArgumentOutOfRangeException("index", "Index is greater than Count.");
      }

      m_ArrayBuffer = m_ArrayBuffer.InsertItem(index, value);
    }

    /// <summary>
    /// Removes the first occurrence of a specified item from the CoreArray.
    /// </summary>
    /// <param name="value">The element value to remove.</param>
    void System.Collections.IList.Remove(object value)
    {
      ((System.Collections.Generic.ICollection<LibParameter>)this).Remove((LibParameter)value);
    }

    /// <summary>
    /// Removes the first occurrence of a specified item from the CoreArray.
    /// </summary>
    /// <param name="value">The element value to remove.</param>
    public void Remove(LibParameter value)
    {
      ((System.Collections.Generic.ICollection<LibParameter>)this).Remove(value);
    }

    /// <summary>
    /// Removes the elements at a specified position from the CoreArray.
    /// </summary>
    /// <param name="index">The position of the element which should be removed.</param>
    public void RemoveAt(int index)
    {
      if (index < 0) 
      {
        throw new System.ArgumentOutOfRangeException("index", "Index is less than zero.");
      }
      else if (index >= m_ArrayBuffer.Count) 
      {
        throw new System.ArgumentOutOfRangeException("index", "Index is greater or equal than Count.");
      }

      m_ArrayBuffer = m_ArrayBuffer.RemoveItemAt(index);
    }

    /// <summary>
    /// Determines the index of an CoreArray item for a given value.
    /// </summary>
    /// <param name="item">The item searched for.</param>
    /// <returns>The index of the given value, if found. If not found returns -1.</returns>
    int System.Collections.Generic.IList<LibParameter>.IndexOf(LibParameter item)
    {
      return IndexOf(item);
    }

    /// <summary>
    /// Inserts a given value at a position into the CoreArray.
    /// </summary>
    /// <param name="index">The index at which to add the element.</param>
    /// <param name="item">The new element.</param>
    void System.Collections.Generic.IList<LibParameter>.Insert(int index, LibParameter item)
    {
      Insert(index, item);
    }

    /// <summary>
    /// Gets the number of element actually contained in the CoreArray.
    /// </summary>
    public override int Count
    {
      get
      {
        return m_ArrayBuffer.Count;
      }
    }

    /// <summary>
    /// Gets a value indicating whether access to the CoreArray is synchronized (thread safe).
    /// This object is not synchronized.
    /// </summary>
    public override bool IsSynchronized
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Gets an object that can be used to synchronize access to the CoreArray.
    /// </summary>
    public override object SyncRoot
    {
      get
      {
        return this;
      }
    }

    /// <summary>
    /// Copies the elements of the CoreArray to a Array, starting at a particular Array index.
    /// </summary>
    /// <param name="array">The array. may not be null.</param>
    /// <param name="index">Starting index in array.</param>
    public override void CopyTo(System.Array array, int index)
    {
      if (array == null)
      {
        throw new ArgumentNullException("array");
      }
      else if (index < 0) 
      {
        throw new System.ArgumentOutOfRangeException("index", "Index is less than zero.");
      }
      else if (index + m_ArrayBuffer.Count > array.Length)
      {
        throw new System.ArgumentOutOfRangeException("index", "Index is greater or equal than Count.");
      }

      m_ArrayBuffer.CopyTo(array, index);
    }

    /// <summary>
    /// Adds an item to the CoreArray.
    /// </summary>
    /// <param name="value">The item to be added the CoreArray.</param>
    void System.Collections.Generic.ICollection<LibParameter>.Add(LibParameter value)
    {
      // Delegate to internal type safe implementation to prevent cast out of implicit interface.
      this.Add(value);
    }

    /// <summary>
    /// Removes the first occurrence of a specified item from the CoreArray.
    /// </summary>
    /// <param name="value">The element value to remove.</param>
    /// <returns>True if value has been successfully removed.</returns>
    bool System.Collections.Generic.ICollection<LibParameter>.Remove(LibParameter value)
    {
      int index = this.IndexOf(value);
      if (0 <= index)
      {
        this.RemoveAt(index);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Copies the elements of the CoreArray to an array of type T, starting at a particular CoreArray index.
    /// </summary>
    /// <param name="array">The array. may not be null.</param>
    /// <param name="index">Starting index in array.</param>
    void System.Collections.Generic.ICollection<LibParameter>.CopyTo(LibParameter[] array, int index)
    {
      if (array == null) { throw new ArgumentNullException("array"); }
      this.CopyTo(array, index);
    }

    /// <summary>
    /// Returns an CoreArrayEnumerator that enumerates the CoreArray.
    /// Using foreach on an explicit type, the usage of CoreArray[index] is faster then
    /// accessing the array elements via foreach.
    /// </summary>
    /// <returns>The enumerator</returns>
    public override System.Collections.IEnumerator GetEnumerator()
    {
      return new CoreArray.CoreArrayEnumerator<LibParameter>(this);
    }

    /// <summary>
    /// Returns an CoreArrayEnumerator that enumerates the CoreArray.
    /// Using foreach on an explicit type, the usage of CoreArray[index] is faster then
    /// accessing the array elements via foreach.
    /// </summary>
    /// <returns>The enumerator</returns>
    System.Collections.Generic.IEnumerator<LibParameter> System.Collections.Generic.IEnumerable<LibParameter>.GetEnumerator()
    {
      return new CoreArray.CoreArrayEnumerator<LibParameter>(this);
    }

    /// <summary>
    /// Returns the internal array buffer.
    /// </summary>
    CoreArrayBuffer ICoreArrayInternal.Buffer
    {
      get
      {
        return m_ArrayBuffer;
      }
    }

    public int CompareTo(object obj)
    {
      if (obj == null)
        return 1;

      ArrayOfLibParameter castObj = obj as ArrayOfLibParameter;
      if (castObj == null)
        return 1;

      return m_ArrayBuffer.CompareTo(castObj.m_ArrayBuffer);
    }

    public override ArrayId TypeId
    {
      get
      {
        return s_TypeId;
      }
    }

    public override bool Equals(object obj)
    {
      bool isEqual = obj != null && obj.GetType() == this.GetType();
      if (isEqual)
      {
        ArrayOfLibParameter value = obj as ArrayOfLibParameter;
        isEqual = m_ArrayBuffer.Equals(value.m_ArrayBuffer);
      }

      return isEqual;
    }

    public override int GetHashCode()
    {
      return m_ArrayBuffer.GetHashCode();
    }
  }
}
