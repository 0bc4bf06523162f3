#pragma warning disable 1591, 1573
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using System;
using System.Runtime.Serialization;
using Siemens.Automation.ObjectFrame.Private;
using System.Runtime.InteropServices;
using System.Collections;
using System.CodeDom.Compiler;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Model
{

#region ArrayOfFailsafeVersionsBuffer class

/// <summary>
/// Provides the buffer part for a <see cref="ArrayOfFailsafeVersions"/> instance.
/// </summary>
[Serializable]
[ GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
public class ArrayOfFailsafeVersionsBuffer : CoreArrayBuffer, IComparable
{
    // ID for this array type.
    private static readonly ArrayId s_TypeId = GeneratedCodeHelper.CreateArrayId(6306318);

    private FailsafeVersionElement[] m_Data;
    private int m_Count;
    private int m_EstimatedContentSize;

    //lint -esym(1725, Siemens.Automation.ObjectFrame.Private.CoreArrayBuffer.info, Siemens.Automation.ObjectFrame.Private.CoreArrayBuffer.context)
    //lint -esym(1726, Siemens.Automation.ObjectFrame.Private.CoreArrayBuffer.info, Siemens.Automation.ObjectFrame.Private.CoreArrayBuffer.context)
    /// <summary>
    /// Initializes a new instance of the <see cref="ArrayOfFailsafeVersionsBuffer"/> type with serialized data.
    /// </summary>
    protected ArrayOfFailsafeVersionsBuffer(SerializationInfo info, StreamingContext context)
    {
        if (info == null)
        {
            throw new ArgumentNullException("info");
        }

        m_Data = (FailsafeVersionElement[])info.GetValue("arraydata", typeof(FailsafeVersionElement[]));
        m_Count = (int)info.GetValue("arraycount", typeof(int));

        m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfArray(m_Data, false);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ArrayOfFailsafeVersionsBuffer"/> type.
    /// </summary>
    public ArrayOfFailsafeVersionsBuffer()
        : this(16)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ArrayOfFailsafeVersionsBuffer"/> type with the specific capacity.
    /// </summary>
    /// <param name="capacity">Initial capacity of the buffer. Must be positive or 0.</param>
    public ArrayOfFailsafeVersionsBuffer(int capacity)
    {
        m_Data = new FailsafeVersionElement[capacity];
        m_Count = 0;
        m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfArray(m_Data, false);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ArrayOfFailsafeVersionsBuffer"/> type with the specific data.
    /// </summary>
    /// <param name="initialData">Array containing the initial data. Must not be null.</param>
    public ArrayOfFailsafeVersionsBuffer(FailsafeVersionElement[] initialData)
    {
        if (initialData == null)
        {
            throw new ArgumentNullException("initialData");
        }

        m_Data = new FailsafeVersionElement[initialData.Length];
        m_Count = initialData.Length;

        for (int i = 0; i < m_Count; i++)
        {
            m_Data[i] = ((ICopyOnModifySupport<FailsafeVersionElement>)initialData[i]).Clone();
        }
        m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfArray(m_Data, false);
    }

    /// <summary>
    /// Create a new <see cref="ArrayOfFailsafeVersions" /> instance for the buffer (use <see cref="CoreArray.Set" /> to set it).
    /// </summary>
    /// <returns>The new array instance.</returns>
    public override CoreArray CreateCoreArray()      
    {
      return new ArrayOfFailsafeVersions(this.Clone() as ArrayOfFailsafeVersionsBuffer);
    }

    // Copy if necessary for changing methods (always used if #usageCount > 1).
    protected virtual ArrayOfFailsafeVersionsBuffer GetCopy()
    {
        ArrayOfFailsafeVersionsBuffer result = (ArrayOfFailsafeVersionsBuffer)MemberwiseClone();
        result.m_Data = new FailsafeVersionElement [m_Count];

        for (int i = 0; i < result.m_Count; i++)
        {
            result.m_Data[i] = ((ICopyOnModifySupport<FailsafeVersionElement>)m_Data[i]).Clone();
        }

        result.UsageCount = 1;

        if (UsageCount < short.MaxValue)
        {
            UsageCount--;
        }

        return result;
    }

    //lint -esym(1762, *::RemoveFromMemory) could be made virtual (called in constructor)
    public override void RemoveFromMemory()
    {
        base.RemoveFromMemory();

        if (UsageCount == 0)
        {
            for (int i = 0; i < m_Count; i++)
            {
                ((ICopyOnModifySupport)m_Data[i]).RemoveFromMemory();
            }
        }
    }

    //lint -esym(1762, *::Equals)      Could be made const.
    public override bool Equals(Object  obj)
    {
        ArrayOfFailsafeVersionsBuffer other = obj as ArrayOfFailsafeVersionsBuffer;

        if (other == null)
        {
            return false;
        }

        return GeneratedCodeHelper.EquateArrays(m_Data, other.m_Data, m_Count, other.m_Count);
    }

    //lint -esym(1762, *::GetHashCode)
    public override int GetHashCode()
    {
        if (m_Count == 0 || m_Data == null)
        {
            return 0;
        }

        // Calculate.
        int result = m_Count*7<<1;

        for (int i = 0; i < m_Count; i++)
        {
            result += m_Data[i].GetHashCode();
        }

        return result;
    }

    public override int CompareTo(object obj)
    {
        int result = 0;

        if (obj == null)
        {
            result = 1;
        }
        else
        {
            ArrayOfFailsafeVersionsBuffer other = obj as ArrayOfFailsafeVersionsBuffer;

            if (other == null)
            {
                return 1;
            }
            else
            {
                result = GeneratedCodeHelper.CompareArrays(m_Data, other.m_Data, m_Count, other.m_Count);
            }
        }

        return result;
    }

    //lint -esym(1762, *::GetData)
    public override void GetData(Array data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        Array.Copy(m_Data, data, m_Count);
    }

    public override void SetData(Array data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        m_Count = data.Length;

        if (m_Count > (this.m_Data).Length)
        {
            m_Data = new FailsafeVersionElement[m_Count];
        }

        System.Array.Clear(m_Data, m_Count, m_Data.Length - m_Count);
        for (int i = 0; i < m_Count; i++)
        {
            m_Data[i] = (FailsafeVersionElement)((object[])data)[i];
        }

        m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfArray(m_Data, false);
    }

    //lint -esym(1762, *::ElementCount)  Could be made const.
    public override int ElementCount
    {
        get
        {
            return m_Count;
        }
    }

    //lint -esym(1762, *::TypeId) Could be made const.
    public override ArrayId TypeId
    {
        get
        {
            return s_TypeId;
        }
    }

    //lint -esym(1762, *::GetEstimatedSize) could be made const and virtual (this calls are base handling with some attributes and sizes)
    protected override int GetEstimatedSize()
    {
      var baseSize = GeneratedCodeHelper.AlignedSize(base.GetEstimatedSize() +  8 + IntPtr.Size); // base.GetMemberwiseUsedSize() + object m_Data + int m_Count + (align)
        return baseSize + m_EstimatedContentSize;
    }
    /// <summary>
    /// Gets the number of elements actually contained in the <see cref="ArrayOfFailsafeVersions"/>.
    /// </summary>
    // ReSharper disable once ConvertToAutoProperty
    public int Count
    {
        get
        {
            return m_Count;
        }
    }

    // Methods for accessing or changing elements.

    /// <summary>
    /// Set the value at a specific index.
    /// </summary>
    /// <param name="index">Index of the element to set. Must not be negative or equal or greater than <see cref="m_Count"/>.</param>
    /// <param name="value">Value to set (cloned).</param>
    //lint -esym(818, *::value) could be const
    public ArrayOfFailsafeVersionsBuffer SetItem(int index, FailsafeVersionElement value)
    {
        ArrayOfFailsafeVersionsBuffer buffer = this;

        if (UsageCount > 1)
        {
            buffer = GetCopy();
            buffer = buffer.SetItem(index, value);
            return buffer;
        }

        // Use ref for the array to avoid cloning it and cloned it before writing.
        FailsafeVersionElement original = m_Data[index];
        FailsafeVersionElement clone = (FailsafeVersionElement) (object) GeneratedCodeHelper.PrepareCoreStructure((ICopyOnModifySupport)m_Data[index], (ICopyOnModifySupport)((ICopyOnModifySupport)value).Clone());
        m_Data[index] = clone;

        m_EstimatedContentSize -= ((IManagedMemoryInfo)original).GetEstimatedSize();
        m_EstimatedContentSize += ((IManagedMemoryInfo)clone).GetEstimatedSize();

        return buffer;
    }

    /// <summary>
    /// Get the value at a specific index.
    /// </summary>
    /// <param name="index">The index of the element to get. Must not be negative or equal or greater than <see cref="m_Count"/>.</param>
    /// <returns>The stored value (cloned).</returns>
    public FailsafeVersionElement GetItem(int index)
    {
        return ((ICopyOnModifySupport<FailsafeVersionElement>)m_Data[index]).Clone();
    }

    /// <summary>
    /// Append a value to the end of the array buffer.
    /// </summary>
    /// <param name="value">The value to store in the buffer (cloned). Use Clone outside on a sub structure to create unique sub structures.</param>
    /// <param name="index">Out value that contains the index in value buffer of the added element. Equal to the length of array buffer before it was appended.</param>
    public ArrayOfFailsafeVersionsBuffer AddItem(FailsafeVersionElement value, out int index)
    {
        ArrayOfFailsafeVersionsBuffer buffer = this;

        if (UsageCount > 1)
        {
            buffer = GetCopy();
            buffer = buffer.AddItem(value, out index);
            return buffer;
        }

        GrowBuffer();

        FailsafeVersionElement clone = ((ICopyOnModifySupport<FailsafeVersionElement>)value).Clone();
        m_Data[m_Count++] = clone;
        index             = m_Count - 1;

        m_EstimatedContentSize += ((IManagedMemoryInfo)clone).GetEstimatedSize();

        return buffer;
    }

    /// <summary>
    /// Removes all the elements from the array buffer and sets the <see cref="m_Count"/> property to 0.
    /// </summary>
    public ArrayOfFailsafeVersionsBuffer Clear()
    {
        ArrayOfFailsafeVersionsBuffer buffer = this;

        if (UsageCount > 1)
        {
            buffer = GetCopy();
            buffer = buffer.Clear();
            return buffer;
        }

        for (int i = 0; i < m_Count; i++)
        {
            ((ICopyOnModifySupport)m_Data[i]).RemoveFromMemory();
        }

        m_Data = new FailsafeVersionElement[m_Count];
        m_Count = 0;
        m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfArray(m_Data, false);
        return buffer;
    }

    /// <summary>
    /// Insert a value at an index and move all elements from this index up one index.
    /// </summary>
    /// <param name="index">Index of the array buffer where to insert the value. Equal to the length of the buffer appends it, otherwise must be lower.</param>
    /// <param name="value">Value to insert into the array buffer (cloned). If an existing value was at this index, it and all following are moved up one index.</param>
    public ArrayOfFailsafeVersionsBuffer InsertItem(int index, FailsafeVersionElement value)
    {
        ArrayOfFailsafeVersionsBuffer buffer = this;

        if (UsageCount > 1)
        {
            buffer = GetCopy();
            buffer = buffer.InsertItem(index, value);
            return buffer;
        }

        GrowBuffer();

        FailsafeVersionElement clone = ((ICopyOnModifySupport<FailsafeVersionElement>)value).Clone();

        if (index == m_Count)
        {
            m_Data[index] = clone;
            m_Count++;
        }
        else
        {
            for (int i = m_Count; i > index; i--)
            {
                m_Data[i] = m_Data[i - 1];
            }

            m_Data[index] = clone;
            m_Count++;
        }

        m_EstimatedContentSize += ((IManagedMemoryInfo)clone).GetEstimatedSize();

        return buffer;
    }

    /// <summary>
    /// Removes the element at specified position.
    /// </summary>
    /// <param name="index">Index that specifies the element position to remove in the buffer.</param>
    /// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is out of range.</exception>
    public ArrayOfFailsafeVersionsBuffer RemoveItemAt(int index)
    {
        ArrayOfFailsafeVersionsBuffer buffer = this;

        if (UsageCount > 1)
        {
            buffer   = GetCopy();
            buffer = buffer.RemoveItemAt(index);
            return buffer;
        }

        ((ICopyOnModifySupport)m_Data[index]).RemoveFromMemory();

        // Remove and move all following elements down to the removed place.
        FailsafeVersionElement removedElement = m_Data[index];
        if (index == m_Count - 1)
        {
            m_Count--;
        }
        else
        {
            for (int i = index; i < m_Count - 1; i++)
            {
                m_Data[i] = m_Data[i + 1];
            }

            m_Count--;
        }

        m_EstimatedContentSize -= ((IManagedMemoryInfo)removedElement).GetEstimatedSize();

        return buffer;
    }

    /// <summary>
    /// Copies the entire buffer to a compatible one-dimensional Array, starting at the specified index of the target array.
    /// <b>Copies copies of the data in the buffer: If it is a structure type any data is copied. If it is a String only the string reference.</b>
    /// </summary>
    /// <param name="array"><see cref="Array"/> that is the destination of the elements copied from buffer. Array must have the element type with enough entries to store all copied data.</param>
    /// <param name="index">The index in <paramref name="array"/> at which copying begins.</param>
    public void CopyTo(Array array, int index)
    {
        if (array == null)
        {
            throw new ArgumentNullException("array");
        }

        Array.Copy(m_Data, 0, array, index, m_Count);
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        if (info == null)
        {
            throw new ArgumentNullException("info");
        }

        ShrinkBuffer();
        info.AddValue("arraydata", m_Data);
        info.AddValue("arraycount", m_Count);
    }

    private void GrowBuffer()
    {
        var d = (this.m_Data);
        if (m_Count >= d.Length)
        {
            Array.Resize(ref d, d.Length < 16 ? 16 : d.Length*2);
            (this.m_Data) = d;
        }
    }

    private void ShrinkBuffer()
    {
        var d = (this.m_Data);
        if (m_Count < d.Length)
        {
            Array.Resize(ref d, m_Count);
            (this.m_Data) = d;
        }
    }
}
#endregion //ArrayOfFailsafeVersionsBuffer class

#region ArrayOfFailsafeVersions class

/// <summary>
/// Array buffer wrapper object for <see cref="ArrayOfFailsafeVersionsBuffer"/> class.
/// </summary>
[Serializable]
[GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
public sealed class ArrayOfFailsafeVersions : CoreArray, IList, IList<FailsafeVersionElement>, ICoreArrayInternal, IComparable
{
    // ID for this array type.
    private static readonly ArrayId s_TypeId = GeneratedCodeHelper.CreateArrayId(6306318);

    private ArrayOfFailsafeVersionsBuffer m_ArrayBuffer;

    /// <summary>
    /// Initializes a new instance of the <see cref="ArrayOfFailsafeVersions"/> type. <see cref="CoreArray.Capacity"/> will be set to 0.
    /// </summary>
    public ArrayOfFailsafeVersions()
    {
        m_ArrayBuffer = new ArrayOfFailsafeVersionsBuffer(16);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ArrayOfFailsafeVersions"/> type with the specified capacity value.
    /// </summary>
    /// <param name="capacity">The initial value contained in the <see cref="CoreArray.Capacity"/> of the new instance. Must be 0 or positive.</param>
    /// <exception cref="ArgumentOutOfRangeException"><paramref name="capacity"/> is out of range.</exception>
    public ArrayOfFailsafeVersions(int capacity)
    {
        if (capacity < 0)
        {
            throw new ArgumentOutOfRangeException("capacity", capacity, "capacity must be 0 or larger");
        }

        m_ArrayBuffer = new ArrayOfFailsafeVersionsBuffer(capacity);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ArrayOfFailsafeVersions"/> type with the data values defined by a one-dimensional Array.
    /// </summary>
    /// <param name="initialData">Array containing the initial data. Will be copied (impacting memory usage). Maybe <b>null</b> for creating an empty array.</param>
    public ArrayOfFailsafeVersions(FailsafeVersionElement[] initialData)
    {
      if (initialData != null)
      {
        m_ArrayBuffer = new ArrayOfFailsafeVersionsBuffer(initialData);
      }
      else
      {
        m_ArrayBuffer = new ArrayOfFailsafeVersionsBuffer(16 );
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ArrayOfFailsafeVersions"/> type with specific buffer. See <see cref="CoreArray.Set"/> method for details.
    /// </summary>
    /// <param name="buffer">Buffer to use. Can be <b>null</b> for creating an empty array.</param>
    internal ArrayOfFailsafeVersions(ArrayOfFailsafeVersionsBuffer buffer)
    {
      m_ArrayBuffer = buffer;
    }
    #region IList interface

    /// <summary>
    /// Gets a value indicating whether the <see cref="ArrayOfFailsafeVersions"/> has a fixed size.
    /// </summary>
    public bool IsFixedSize
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Gets a value indicating whether the <see cref="ArrayOfFailsafeVersions"/> is read-only.
    /// </summary>
    public bool IsReadOnly
    {
        get
        {
            return false;
        }
    }

    #endregion //IList interface

    /// <summary>
    /// Gets or sets the element at the specified index.
    /// </summary>
    /// <param name="index">Index of element to retrieve or modify. Must not be negative or equal to or greater than <see cref="CoreArray.Count"/>.</param>
    /// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is out of range.</exception>
    /// <returns>Element with <paramref name="index"/> (get). Copy is returned to avoid side effects.<br/><b>Performance note</b>: The runtime creates a copy of the object on each call. Use this for changing an element: <code language="cs">array[5] = array[5] with {Member = value};</code> Better: Get the element via <see cref="GetItem"/>, call 'with' as needed and set it via <see cref="SetItem"/>.</returns>
    object IList.this[int index]
    {
        get
        {
          return this[index];
        }
        set
        {
          this[index] = (FailsafeVersionElement) value;
        }
    }

    //lint -esym(1762, *::get_Item)
    /// <summary>
    /// Gets or sets the element at the specified index.
    /// </summary>
    /// <param name="index">Index of element to retrieve or modify. Must not be negative or equal to or greater than <see cref="CoreArray.Count"/>.</param>
    /// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is out of range for a get operation.</exception>
    /// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is out of range for a set operation.</exception>
    /// <returns>Element with <paramref name="index"/> (get). Copy is returned to avoid side effects.<br/><b>Performance note</b>: The runtime creates a copy of the object on each call. Use this for changing an element: <code language="cs">array[5] = array[5] with {Member = value};</code> Better: Get the element via <see cref="GetItem"/>, call 'with' as needed and set it via <see cref="SetItem"/>.</returns>
    /// <remarks>See <see cref="SetItem"/> for details for special cases when setting values.</remarks>
    public FailsafeVersionElement this[int index]
    {
        get
        {
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
            }

            if (index >= m_ArrayBuffer.Count)
            {
                throw new ArgumentOutOfRangeException("index", "Index is greater than Count.");
            }

            return m_ArrayBuffer.GetItem(index);
        }

        set
        {
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
            }

            if (index >= m_ArrayBuffer.Count)
            {
                throw new ArgumentOutOfRangeException("index", "Index is equal to or greater than Count.");
            }

            m_ArrayBuffer = m_ArrayBuffer.SetItem(index, value);
        }
    }

    #region IList methods
    /// <summary>
    /// Appends a value at the end to the <see cref="CoreArray.Capacity"/> if not at its limit.
    /// </summary>
    /// <param name="value">Value to store in the buffer. Must not be <b>null</b>.</param>
    /// <returns>Index of the element added. Corresponds to the <see cref="CoreArray.Count"/> value before increasing the buffer.</returns>
    /// <exception cref="NotSupportedException">The array is at its size limit (65535).</exception>
    int IList.Add(Object value)
    {
      return this.Add((FailsafeVersionElement)value);
    }

    /// <summary>
    /// Appends a value at the end to the <see cref="CoreArray.Capacity"/> if not at its limit.
    /// </summary>
    /// <param name="value">Value to store in the buffer. Corresponds to the next free element position (<see cref="CoreArray.Count"/> value before increment).</param>
    /// <returns>Index of the element added. Corresponds to the <see cref="CoreArray.Count"/> value before increasing the buffer.</returns>
    /// <exception cref="NotSupportedException">The array is at its size limit (65535).</exception>
    public int Add(FailsafeVersionElement value)
    {
        int index;
        m_ArrayBuffer = m_ArrayBuffer.AddItem(value, out index);
        return index;
    }

    /// <summary>
    /// Removes all the elements from the value array and sets the <see cref="CoreArray.Count"/> property to 0.
    /// </summary>
    public void Clear()
    {
        m_ArrayBuffer = m_ArrayBuffer.Clear();
    }

    //lint -esym(1762, *::Contains)
    /// <summary>
    /// Determines whether the array contains a specific value.
    /// </summary>
    /// <param name="value">Value to retrieve in the buffer.</param>
    /// <returns><b>true</b> if <paramref name="value"/> found in the array; otherwise, false.</returns>
    bool IList.Contains(Object value)
    {
      return this.Contains((FailsafeVersionElement)value);    
    }

    /// <summary>
    /// Determines whether the array contains a specific value.
    /// </summary>
    /// <param name="item">Value to retrieve in the buffer. Must not be <b>null</b>.</param>
    /// <returns><b>true</b> if <paramref name="item"/> found in the array; otherwise, false.</returns>
    public bool Contains(FailsafeVersionElement item)
    {
        return (IndexOf(item) >= 0);
    }

    //lint -esym(1762, *::IndexOf)
    /// <summary>
    /// Retrieve the index of a specific item in the array.
    /// </summary>
    /// <param name="value">Value to find in the array.</param>
    /// <returns>Index of the element found. Zero-based value. -1 if the element was not found.</returns>
    int IList.IndexOf(Object value)
    {
      return this.IndexOf((FailsafeVersionElement)value);    
    }

    /// <summary>
    /// Determines the index of a specific item in the array.
    /// </summary>
    /// <param name="value">The object to locate in the array. Must not be <b>null</b>.</param>
    /// <returns>The index of <paramref name="value"/> if found in the array; otherwise, -1.</returns>
    public int IndexOf(FailsafeVersionElement value)
    {
        for (int i = 0 ; i < m_ArrayBuffer.Count ; i++)
        {
            if (value.Equals(m_ArrayBuffer.GetItem(i)))
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Inserts an element at the specified index and moves the following elements up one index.
    /// </summary>
    /// <param name="index">The zero-based index at which the element is to be written. Must not be negative or greater than <see cref="CoreArray.Capacity"/>.</param>
    /// <param name="value">The value to set at the <paramref name="index"/> of the array buffer. Must not be <b>null</b>.</param>
    void IList.Insert(Int32 index, Object value)
    {
      this.Insert(index, (FailsafeVersionElement)value);
    }

    /// <summary>
    /// Inserts an element at the specified index and moves the following elements up one index.
    /// </summary>
    /// <param name="index">The zero-based index at which the element is to be written. Must not be negative or greater than <see cref="CoreArray.Count"/>.</param>
    /// <param name="value">The value to set at the <paramref name="index"/> of the array buffer. Must not be <b>null</b>.</param>
    public void Insert(int index, FailsafeVersionElement value)
    {
        if (index < 0)
        {
            throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
        }

        if (index > m_ArrayBuffer.Count)
        {
            throw new ArgumentOutOfRangeException("index", "Index is greater than Count.");
        }

        m_ArrayBuffer = m_ArrayBuffer.InsertItem(index, value);
    }


    /// <summary>
    /// Removes the first occurrence of a specific value from the array.
    /// </summary>
    /// <param name="value">The value to remove from the array. Remove nothing if <b>null</b>.</param>
    void IList.Remove(Object value)
    {
      ((ICollection<FailsafeVersionElement>)this).Remove((FailsafeVersionElement)value);
    }

    /// <summary>
    /// Removes the first occurrence of a specific value from the array.
    /// </summary>
    /// <param name="value">The object to remove from the array. Remove nothing if <b>null</b>.</param>
    public void Remove(FailsafeVersionElement value)
    {
      ((ICollection<FailsafeVersionElement>)this).Remove(value);
    }

    /// <summary>
    /// Removes the element at specified position.
    /// </summary>
    /// <param name="index">The zero-based index of the element to remove. Must not be negative or equal or greater than the <see cref="CoreArray.Count"/>.</param>
    /// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is out of range.</exception>
    public void RemoveAt(int index)
    {
        if (index < 0)
        {
            throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
        }

        if (index >= m_ArrayBuffer.Count)
        {
            throw new ArgumentOutOfRangeException("index", "Index is greater or equal than Count.");
        }

        m_ArrayBuffer = m_ArrayBuffer.RemoveItemAt(index);
    }
    #endregion //IList methods

    #region IList<FailsafeVersionElement> methods
    int IList<FailsafeVersionElement>.IndexOf(FailsafeVersionElement item)
    {
      return this.IndexOf(item);
    }

    void IList<FailsafeVersionElement>.Insert(Int32 index, FailsafeVersionElement item)
    {
      this.Insert(index, item);
    }
    #endregion //IList<FailsafeVersionElement> methods

    #region ICollection implementation

    /// <summary>
    /// Gets the number of elements actually contained in the <see cref="ArrayOfFailsafeVersions"/>.
    /// </summary>
    public override Int32 Count
    {
        get
        {
            return m_ArrayBuffer.Count;
        }
    }

    /// <summary>
    /// Gets a value indicating whether access to the <see cref="CoreArray"/> is synchronized (thread safe).
    /// </summary>
    public override Boolean IsSynchronized
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Gets an object that can be used to synchronize access to the <see cref="CoreArray"/>.
    /// </summary>
    public override Object SyncRoot
    {
        get
        {
            return this;
        }
    }

    //lint -esym(1762, *::CopyTo)
    /// <summary>
    /// Copies the <see cref="ArrayOfFailsafeVersions"/> elements to a one-dimensional <see cref="Array"/> object, starting at the specified index in the target array.
    /// <b>Copies copies of the data in the array buffer. If it is a structure type any data is copied. If it is a String only the string reference.</b>
    /// </summary>
    /// <param name="array">The one-dimensional <see cref="Array"/> that is the destination of the elements copied from the array instance. The Array must have zero-based indexing and the right type.</param>
    /// <param name="index">The zero-based index in <paramref name="array"/> at which copying begins (inactive).</param>
    public override void CopyTo(Array array, Int32 index)
    {
        if (array == null)
        {
            throw new ArgumentNullException("array");
        }

        if (index < 0)
        {
            throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
        }

        if (index + m_ArrayBuffer.Count > array.Length)
        {
            throw new ArgumentOutOfRangeException("index", "Index is greater or equal than Count.");
        }

        m_ArrayBuffer.CopyTo(array, index);
    }
    #endregion //ICollection implementation

    #region ICollection<FailsafeVersionElement> methods

    void ICollection<FailsafeVersionElement>.Add(FailsafeVersionElement value)
    {
      this.Add(value);
    }

    bool ICollection<FailsafeVersionElement>.Remove(FailsafeVersionElement value)
    {
      var index = this.IndexOf(value);
      if (0 <= index)
      {
        this.RemoveAt(index);
        return (true);
      }
      return (false);
    }

    void ICollection<FailsafeVersionElement>.CopyTo(FailsafeVersionElement[] array, int index)
    {
      if (array == null)
      {
        throw new ArgumentNullException("array");
      }
      this.CopyTo(array, index);
    }
    #endregion // ICollection<FailsafeVersionElement> methods

    #region IEnumerable implementation
    //lint -esym(1762, *::GetEnumerator)
    /// <summary>
    /// Returns an enumerator that iterates through the <see cref="ArrayOfFailsafeVersions"/>. Nearly no overhead except testing <see cref="CoreArray.CheckForConcurrentModification"/> state; Use <see cref="ArrayOfFailsafeVersions.CheckForConcurrentModification"/> to switch thread safety on/off. Returned objects are cloned objects.
    /// </summary>
    /// <returns>An <see cref="IEnumerator"/> for the <see cref="ArrayOfFailsafeVersions"/>.</returns>
    public override IEnumerator GetEnumerator()
    {
        return new CoreArrayEnumerator<FailsafeVersionElement>(this);
    }

    /// <summary>
    /// Returns an enumerator that iterates through the <see cref="ArrayOfFailsafeVersions"/>. Nearly no overhead except testing <see cref="CoreArray.CheckForConcurrentModification"/> state; Use <see cref="ArrayOfFailsafeVersions.CheckForConcurrentModification"/> to switch thread safety on/off. Returned objects are cloned objects.
    /// </summary>
    /// <returns>An <see cref="IEnumerator"/> for the <see cref="ArrayOfFailsafeVersions"/>.</returns>
    IEnumerator<FailsafeVersionElement> IEnumerable<FailsafeVersionElement>.GetEnumerator()
    {
      return new CoreArrayEnumerator<FailsafeVersionElement>(this);
    }
    #endregion // IEnumerable implementation

    #region ICoreArrayInternal implementation

    /// <summary>
    /// Get the <see cref="CoreArrayBuffer"/> of this array.
    /// </summary>
    CoreArrayBuffer ICoreArrayInternal.Buffer
    {
        get
        {
            return m_ArrayBuffer;
        }
    }
    #endregion //ICoreArrayInternal implementation

    #region IComparable methods

    //lint -esym(1762, *::CompareTo)
    public int CompareTo(Object obj)
    {
        if (obj == null)
        {
            return 1;
        }

        ArrayOfFailsafeVersions other = obj as ArrayOfFailsafeVersions;
        if (other == null)
        {
            return 1;
        }

        return m_ArrayBuffer.CompareTo(other.m_ArrayBuffer);
    }
    #endregion //IComparable methods

    #region IUsageId methods

    public override ArrayId TypeId
    {
        get
        {
            return s_TypeId;
        }
    }
    #endregion //IUsageId methods

    public override Boolean Equals(Object obj)
    {
        bool result = (obj != null) && (obj.GetType() == GetType());

        if (result == true)
        {
            ArrayOfFailsafeVersions other = obj as ArrayOfFailsafeVersions;
            result = m_ArrayBuffer.Equals(other.m_ArrayBuffer);
        }

        return result;
    }

    //lint -esym(1762, *::GetHashCode)
    public override Int32 GetHashCode()
    {
        return m_ArrayBuffer.GetHashCode();
    }
}
#endregion //ArrayOfFailsafeVersions class

#region ArrayOfKeysBuffer class

/// <summary>
/// Provides the buffer part for a <see cref="ArrayOfKeys"/> instance.
/// </summary>
[Serializable]
[ GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
public class ArrayOfKeysBuffer : CoreArrayBuffer, IComparable
{
    // ID for this array type.
    private static readonly ArrayId s_TypeId = GeneratedCodeHelper.CreateArrayId(6310403);

    private FKeyStructure[] m_Data;
    private int m_Count;

    //lint -esym(1725, Siemens.Automation.ObjectFrame.Private.CoreArrayBuffer.info, Siemens.Automation.ObjectFrame.Private.CoreArrayBuffer.context)
    //lint -esym(1726, Siemens.Automation.ObjectFrame.Private.CoreArrayBuffer.info, Siemens.Automation.ObjectFrame.Private.CoreArrayBuffer.context)
    /// <summary>
    /// Initializes a new instance of the <see cref="ArrayOfKeysBuffer"/> type with serialized data.
    /// </summary>
    protected ArrayOfKeysBuffer(SerializationInfo info, StreamingContext context)
    {
        if (info == null)
        {
            throw new ArgumentNullException("info");
        }

        m_Data = (FKeyStructure[])info.GetValue("arraydata", typeof(FKeyStructure[]));
        m_Count = (int)info.GetValue("arraycount", typeof(int));
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ArrayOfKeysBuffer"/> type.
    /// </summary>
    public ArrayOfKeysBuffer()
        : this(16)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ArrayOfKeysBuffer"/> type with the specific capacity.
    /// </summary>
    /// <param name="capacity">Initial capacity of the buffer. Must be positive or 0.</param>
    public ArrayOfKeysBuffer(int capacity)
    {
        m_Data = new FKeyStructure[capacity];
        m_Count = 0;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ArrayOfKeysBuffer"/> type with the specific data.
    /// </summary>
    /// <param name="initialData">Array containing the initial data. Must not be null.</param>
    public ArrayOfKeysBuffer(FKeyStructure[] initialData)
    {
        if (initialData == null)
        {
            throw new ArgumentNullException("initialData");
        }

        m_Data = new FKeyStructure[initialData.Length];
        m_Count = initialData.Length;

        for (int i = 0; i < m_Count; i++)
        {
            m_Data[i] = ((ICopyOnModifySupport<FKeyStructure>)initialData[i]).Clone();
        }
    }

    /// <summary>
    /// Create a new <see cref="ArrayOfKeys" /> instance for the buffer (use <see cref="CoreArray.Set" /> to set it).
    /// </summary>
    /// <returns>The new array instance.</returns>
    public override CoreArray CreateCoreArray()      
    {
      return new ArrayOfKeys(this.Clone() as ArrayOfKeysBuffer);
    }

    // Copy if necessary for changing methods (always used if #usageCount > 1).
    protected virtual ArrayOfKeysBuffer GetCopy()
    {
        ArrayOfKeysBuffer result = (ArrayOfKeysBuffer)MemberwiseClone();
        result.m_Data = new FKeyStructure [m_Count];

        for (int i = 0; i < result.m_Count; i++)
        {
            result.m_Data[i] = ((ICopyOnModifySupport<FKeyStructure>)m_Data[i]).Clone();
        }

        result.UsageCount = 1;

        if (UsageCount < short.MaxValue)
        {
            UsageCount--;
        }

        return result;
    }

    //lint -esym(1762, *::RemoveFromMemory) could be made virtual (called in constructor)
    public override void RemoveFromMemory()
    {
        base.RemoveFromMemory();

        if (UsageCount == 0)
        {
            for (int i = 0; i < m_Count; i++)
            {
                ((ICopyOnModifySupport)m_Data[i]).RemoveFromMemory();
            }
        }
    }

    //lint -esym(1762, *::Equals)      Could be made const.
    public override bool Equals(Object  obj)
    {
        ArrayOfKeysBuffer other = obj as ArrayOfKeysBuffer;

        if (other == null)
        {
            return false;
        }

        return GeneratedCodeHelper.EquateArrays(m_Data, other.m_Data, m_Count, other.m_Count);
    }

    //lint -esym(1762, *::GetHashCode)
    public override int GetHashCode()
    {
        if (m_Count == 0 || m_Data == null)
        {
            return 0;
        }

        // Calculate.
        int result = m_Count*7<<1;

        for (int i = 0; i < m_Count; i++)
        {
            result += m_Data[i].GetHashCode();
        }

        return result;
    }

    public override int CompareTo(object obj)
    {
        int result = 0;

        if (obj == null)
        {
            result = 1;
        }
        else
        {
            ArrayOfKeysBuffer other = obj as ArrayOfKeysBuffer;

            if (other == null)
            {
                return 1;
            }
            else
            {
                result = GeneratedCodeHelper.CompareArrays(m_Data, other.m_Data, m_Count, other.m_Count);
            }
        }

        return result;
    }

    //lint -esym(1762, *::GetData)
    public override void GetData(Array data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        Array.Copy(m_Data, data, m_Count);
    }

    public override void SetData(Array data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        m_Count = data.Length;

        if (m_Count > (this.m_Data).Length)
        {
            m_Data = new FKeyStructure[m_Count];
        }

        System.Array.Clear(m_Data, m_Count, m_Data.Length - m_Count);
        for (int i = 0; i < m_Count; i++)
        {
            m_Data[i] = (FKeyStructure)((object[])data)[i];
        }
    }

    //lint -esym(1762, *::ElementCount)  Could be made const.
    public override int ElementCount
    {
        get
        {
            return m_Count;
        }
    }

    //lint -esym(1762, *::TypeId) Could be made const.
    public override ArrayId TypeId
    {
        get
        {
            return s_TypeId;
        }
    }

    //lint -esym(1762, *::GetEstimatedSize) could be made const and virtual (this calls are base handling with some attributes and sizes)
    protected override int GetEstimatedSize()
    {
        var baseSize = GeneratedCodeHelper.AlignedSize(base.GetEstimatedSize() + 4 + IntPtr.Size); // base.GetMemberwiseUsedSize() + object m_Data + int m_Count + (align)
        if (m_Data != null)
        {
            baseSize += GeneratedCodeHelper.AlignedSize(GeneratedCodeHelper.ValueTypeArrayOverhead + m_Data.Length * 4);
        }
        return baseSize;
    }
    /// <summary>
    /// Gets the number of elements actually contained in the <see cref="ArrayOfKeys"/>.
    /// </summary>
    // ReSharper disable once ConvertToAutoProperty
    public int Count
    {
        get
        {
            return m_Count;
        }
    }

    // Methods for accessing or changing elements.

    /// <summary>
    /// Set the value at a specific index.
    /// </summary>
    /// <param name="index">Index of the element to set. Must not be negative or equal or greater than <see cref="m_Count"/>.</param>
    /// <param name="value">Value to set (cloned).</param>
    //lint -esym(818, *::value) could be const
    public ArrayOfKeysBuffer SetItem(int index, FKeyStructure value)
    {
        ArrayOfKeysBuffer buffer = this;

        if (UsageCount > 1)
        {
            buffer = GetCopy();
            buffer = buffer.SetItem(index, value);
            return buffer;
        }

        // Use ref for the array to avoid cloning it and cloned it before writing.
        FKeyStructure clone = (FKeyStructure) (object) GeneratedCodeHelper.PrepareCoreStructure((ICopyOnModifySupport)m_Data[index], (ICopyOnModifySupport)((ICopyOnModifySupport)value).Clone());
        m_Data[index] = clone;

        return buffer;
    }

    /// <summary>
    /// Get the value at a specific index.
    /// </summary>
    /// <param name="index">The index of the element to get. Must not be negative or equal or greater than <see cref="m_Count"/>.</param>
    /// <returns>The stored value (cloned).</returns>
    public FKeyStructure GetItem(int index)
    {
        return ((ICopyOnModifySupport<FKeyStructure>)m_Data[index]).Clone();
    }

    /// <summary>
    /// Append a value to the end of the array buffer.
    /// </summary>
    /// <param name="value">The value to store in the buffer (cloned). Use Clone outside on a sub structure to create unique sub structures.</param>
    /// <param name="index">Out value that contains the index in value buffer of the added element. Equal to the length of array buffer before it was appended.</param>
    public ArrayOfKeysBuffer AddItem(FKeyStructure value, out int index)
    {
        ArrayOfKeysBuffer buffer = this;

        if (UsageCount > 1)
        {
            buffer = GetCopy();
            buffer = buffer.AddItem(value, out index);
            return buffer;
        }

        GrowBuffer();

        FKeyStructure clone = ((ICopyOnModifySupport<FKeyStructure>)value).Clone();
        m_Data[m_Count++] = clone;
        index             = m_Count - 1;

        return buffer;
    }

    /// <summary>
    /// Removes all the elements from the array buffer and sets the <see cref="m_Count"/> property to 0.
    /// </summary>
    public ArrayOfKeysBuffer Clear()
    {
        ArrayOfKeysBuffer buffer = this;

        if (UsageCount > 1)
        {
            buffer = GetCopy();
            buffer = buffer.Clear();
            return buffer;
        }

        for (int i = 0; i < m_Count; i++)
        {
            ((ICopyOnModifySupport)m_Data[i]).RemoveFromMemory();
        }

        m_Data = new FKeyStructure[m_Count];
        m_Count = 0;
        return buffer;
    }

    /// <summary>
    /// Insert a value at an index and move all elements from this index up one index.
    /// </summary>
    /// <param name="index">Index of the array buffer where to insert the value. Equal to the length of the buffer appends it, otherwise must be lower.</param>
    /// <param name="value">Value to insert into the array buffer (cloned). If an existing value was at this index, it and all following are moved up one index.</param>
    public ArrayOfKeysBuffer InsertItem(int index, FKeyStructure value)
    {
        ArrayOfKeysBuffer buffer = this;

        if (UsageCount > 1)
        {
            buffer = GetCopy();
            buffer = buffer.InsertItem(index, value);
            return buffer;
        }

        GrowBuffer();

        FKeyStructure clone = ((ICopyOnModifySupport<FKeyStructure>)value).Clone();

        if (index == m_Count)
        {
            m_Data[index] = clone;
            m_Count++;
        }
        else
        {
            for (int i = m_Count; i > index; i--)
            {
                m_Data[i] = m_Data[i - 1];
            }

            m_Data[index] = clone;
            m_Count++;
        }

        return buffer;
    }

    /// <summary>
    /// Removes the element at specified position.
    /// </summary>
    /// <param name="index">Index that specifies the element position to remove in the buffer.</param>
    /// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is out of range.</exception>
    public ArrayOfKeysBuffer RemoveItemAt(int index)
    {
        ArrayOfKeysBuffer buffer = this;

        if (UsageCount > 1)
        {
            buffer   = GetCopy();
            buffer = buffer.RemoveItemAt(index);
            return buffer;
        }

        ((ICopyOnModifySupport)m_Data[index]).RemoveFromMemory();

        // Remove and move all following elements down to the removed place.
        if (index == m_Count - 1)
        {
            m_Count--;
        }
        else
        {
            for (int i = index; i < m_Count - 1; i++)
            {
                m_Data[i] = m_Data[i + 1];
            }

            m_Count--;
        }

        return buffer;
    }

    /// <summary>
    /// Copies the entire buffer to a compatible one-dimensional Array, starting at the specified index of the target array.
    /// <b>Copies copies of the data in the buffer: If it is a structure type any data is copied. If it is a String only the string reference.</b>
    /// </summary>
    /// <param name="array"><see cref="Array"/> that is the destination of the elements copied from buffer. Array must have the element type with enough entries to store all copied data.</param>
    /// <param name="index">The index in <paramref name="array"/> at which copying begins.</param>
    public void CopyTo(Array array, int index)
    {
        if (array == null)
        {
            throw new ArgumentNullException("array");
        }

        Array.Copy(m_Data, 0, array, index, m_Count);
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        if (info == null)
        {
            throw new ArgumentNullException("info");
        }

        ShrinkBuffer();
        info.AddValue("arraydata", m_Data);
        info.AddValue("arraycount", m_Count);
    }

    private void GrowBuffer()
    {
        var d = (this.m_Data);
        if (m_Count >= d.Length)
        {
            Array.Resize(ref d, d.Length < 16 ? 16 : d.Length*2);
            (this.m_Data) = d;
        }
    }

    private void ShrinkBuffer()
    {
        var d = (this.m_Data);
        if (m_Count < d.Length)
        {
            Array.Resize(ref d, m_Count);
            (this.m_Data) = d;
        }
    }
}
#endregion //ArrayOfKeysBuffer class

}
