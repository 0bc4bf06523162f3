namespace Siemens.Welrator.Lang.Model.Idents
{
  using System;
  using System.Runtime.Serialization;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.ObjectFrame.Meta;
  using Siemens.Automation.ObjectFrame.Private;
  using ObjectFrame = Siemens.Automation.ObjectFrame;

  [Serializable()]
  [System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
  public class ArrayOfPayLoadBoolBuffer : ObjectFrame.Private.CoreArrayBuffer, IComparable
  {
    private static readonly ArrayId s_TypeId = ObjectFrame.Private.GeneratedCodeHelper.CreateArrayId(2245125);

    private PayLoadBool[] m_Data;
    private int m_Count;
    private int m_EstimatedContentSize;

    // special constructor for deserialization
    //
    protected ArrayOfPayLoadBoolBuffer(SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
      if (info == null) { throw new ArgumentNullException("info"); }
      m_Data = (PayLoadBool[])info.GetValue("arraydata", typeof(PayLoadBool[]));
      m_Count = (int)info.GetValue("arraycount", typeof(int));
      m_EstimatedContentSize = ObjectFrame.Private.GeneratedCodeHelper.EstimateSizeOfArray(m_Data, false);
    }

    public ArrayOfPayLoadBoolBuffer()
      : this(16)
    {
    }

    public ArrayOfPayLoadBoolBuffer(int capacity)
    {
      this.m_Data = new PayLoadBool[capacity];
      m_Count = 0;
      m_EstimatedContentSize = ObjectFrame.Private.GeneratedCodeHelper.EstimateSizeOfArray(m_Data, false);
    }

    public ArrayOfPayLoadBoolBuffer(PayLoadBool[] initialData)
    {
      if (initialData == null)
      {
        throw new ArgumentNullException("initialData");
      }

      m_Data = new PayLoadBool[initialData.Length];
      m_Count = initialData.Length;
      for (int i = 0; i < m_Count; i++) m_Data[i] = ((ICopyOnModifySupport<PayLoadBool>)initialData[i]).Clone();
      m_EstimatedContentSize = ObjectFrame.Private.GeneratedCodeHelper.EstimateSizeOfArray(m_Data, false);
    }

    public override CoreArray CreateCoreArray()
    {
      return new ArrayOfPayLoadBool((ArrayOfPayLoadBoolBuffer)Clone());
    }

    protected virtual ArrayOfPayLoadBoolBuffer GetCopy()
    {
      ArrayOfPayLoadBoolBuffer thisCopy = (ArrayOfPayLoadBoolBuffer)MemberwiseClone();

      PayLoadBool[] data = new PayLoadBool[m_Count];
      for (int i = 0; i < thisCopy.m_Count; i++) data[i] = ((ICopyOnModifySupport<PayLoadBool>)m_Data[i]).Clone();
      thisCopy.m_Data = data;

      thisCopy.UsageCount = 1;
      if (this.UsageCount < short.MaxValue)
        this.UsageCount--;

      return thisCopy;
    }

    public override void RemoveFromMemory()
    {
      base.RemoveFromMemory();
      if (UsageCount == 0)
      {
        for (int i = 0; i < m_Count; i++) ((ICopyOnModifySupport)m_Data[i]).RemoveFromMemory();
      }
    }

    public override bool Equals(object obj)
    {
      ArrayOfPayLoadBoolBuffer thisValue = obj as ArrayOfPayLoadBoolBuffer;
      if (thisValue==null)
        return false;

      return GeneratedCodeHelper.EquateArrays(m_Data, thisValue.m_Data, m_Count, thisValue.m_Count);
    }

    public override int GetHashCode()
    {
      if ((m_Count == 0) || (m_Data == null))
        return 0;
      int hashCode = m_Count*7<<1;
      for (int i = 0; i < m_Count; i++)
        hashCode += m_Data[i].GetHashCode();

      return hashCode;
    }

    public override int CompareTo(object obj)
    {
      int res = 0;

      if (obj == null)
        res = 1;
      else
      {
        if (!(obj is ArrayOfPayLoadBoolBuffer thisValue))
        {
          return 1;
        }

        res = GeneratedCodeHelper.CompareArrays(m_Data, thisValue.m_Data, m_Count, thisValue.m_Count);
      }

      return res;
    }

    public override void GetData(System.Array data)
    {
      if (data == null) { throw new ArgumentNullException("data"); }
      Array.Copy(m_Data, data, m_Count);
    }

    public override void SetData(System.Array data)
    {
      if (data == null) { throw new ArgumentNullException("data"); }

      m_Count = data.Length;
      if (m_Count > m_Data.Length)
      {
        m_Data = new PayLoadBool[m_Count];
      }
      System.Array.Clear(m_Data, m_Count, m_Data.Length - m_Count);
      for (int i = 0; i < m_Count; i++) m_Data[i] = (PayLoadBool)((object[])data)[i];
      m_EstimatedContentSize = ObjectFrame.Private.GeneratedCodeHelper.EstimateSizeOfArray(m_Data, false);
    }

    public override int ElementCount
    {
      get
      {
        return m_Count;
      }
    }

    public override ArrayId TypeId
    {
      get
      {
        return s_TypeId;
      }
    }

    protected override int GetEstimatedSize()
    {
      return ObjectFrame.Private.GeneratedCodeHelper.AlignedSize(base.GetEstimatedSize()
                                + 8
                                + IntPtr.Size /* m_Data */ ) 
         + m_EstimatedContentSize;
    }

    /// <summary>
    /// Current number of elements in the buffer.
    /// </summary>
    public int Count
    {
      get
      {
        return m_Count;
      }
    }


    /// <summary>
    /// Replaces an element at a specified position.
    /// </summary>
    /// <param name="index">index to position at which to replace one element with new element.</param>
    /// <param name="value">The new element.</param>
    public ArrayOfPayLoadBoolBuffer SetItem(int index, PayLoadBool value)
    {
      ArrayOfPayLoadBoolBuffer thisGen = this;
      if (UsageCount > 1)
      {
        thisGen = GetCopy();
        thisGen = thisGen.SetItem(index, value);
        return thisGen;
      }
      PayLoadBool old = this.m_Data[index];
      PayLoadBool newParam = (PayLoadBool)GeneratedCodeHelper.PrepareCoreStructure((ICopyOnModifySupport)m_Data[index], (ICopyOnModifySupport)((ICopyOnModifySupport)value).Clone());
      m_Data[index] = newParam;
      m_EstimatedContentSize -= ((ObjectFrame.Private.IManagedMemoryInfo)old).GetEstimatedSize();
      m_EstimatedContentSize += ((ObjectFrame.Private.IManagedMemoryInfo)newParam).GetEstimatedSize();
      return thisGen;
    }

    /// <summary>
    /// Gets an element at a specified position.
    /// </summary>
    /// <param name="index">position of the element.</param>
    /// <returns>value of the element.</returns>
    public PayLoadBool GetItem(int index)
    {
      PayLoadBool returnValue = ((ICopyOnModifySupport<PayLoadBool>)m_Data[index]).Clone();
      return returnValue;
    }

    /// <summary>
    /// Adds an element.
    /// </summary>
    /// <param name="value">The new element.</param>
    /// <param name="index">Receives the index of the new element.</param>
    /// <returns>the buffer holding the new element.</returns>
    public ArrayOfPayLoadBoolBuffer AddItem(PayLoadBool value, out int index)
    {
      ArrayOfPayLoadBoolBuffer thisGen = this;
      if (UsageCount > 1)
      {
        thisGen = GetCopy();
        thisGen = thisGen.AddItem(value, out index);
        return thisGen;
      }
      GrowBuffer();
      PayLoadBool item = ((ICopyOnModifySupport<PayLoadBool>)value).Clone();
      m_Data[m_Count++] = item;
      index = m_Count - 1;
      m_EstimatedContentSize += ((ObjectFrame.Private.IManagedMemoryInfo)item).GetEstimatedSize();
      return thisGen;
    }

    /// <summary>
    /// Removes all elements
    /// </summary>
    public ArrayOfPayLoadBoolBuffer Clear()
    {
      ArrayOfPayLoadBoolBuffer thisGen = this;
      if (UsageCount > 1)
      {
        thisGen = GetCopy();
        thisGen = thisGen.Clear();
        return thisGen;
      }
      for (int i = 0; i < m_Count; i++) ((ICopyOnModifySupport)m_Data[i]).RemoveFromMemory();

      m_Data = new PayLoadBool[m_Count];
      m_Count = 0;
      m_EstimatedContentSize = ObjectFrame.Private.GeneratedCodeHelper.EstimateSizeOfArray(m_Data,false);
      return thisGen;
    }

    /// <summary>
    /// Inserts an element at a position
    /// </summary>
    /// <param name="index">Position where to insert.</param>
    /// <param name="value">The new item.</param>
    public ArrayOfPayLoadBoolBuffer InsertItem(int index, PayLoadBool value)
    {
      ArrayOfPayLoadBoolBuffer thisGen = this;
      if (UsageCount > 1)
      {
        thisGen = GetCopy();
        thisGen = thisGen.InsertItem(index, value);
        return thisGen;
      }
      GrowBuffer();
      PayLoadBool item = ((ICopyOnModifySupport<PayLoadBool>)value).Clone();
      if (index == m_Count)
      {
        m_Data[index] = item;
        m_Count++;
      }
      else
      {
        for (int i = m_Count; i > index; i--)
          m_Data[i] = m_Data[i-1];

        m_Data[index] = item;
        m_Count++;
      }
      m_EstimatedContentSize += ((ObjectFrame.Private.IManagedMemoryInfo)item).GetEstimatedSize();
      return thisGen;
    }

    /// <summary>
    /// Removes an element at a position
    /// </summary>
    /// <param name="index">The position where to remove the element.</param>
    public ArrayOfPayLoadBoolBuffer RemoveItemAt(int index)
    {
      ArrayOfPayLoadBoolBuffer thisGen = this;
      if (UsageCount > 1)
      {
        thisGen = GetCopy();
        thisGen = thisGen.RemoveItemAt(index);
        return thisGen;
      }

      ((ICopyOnModifySupport)m_Data[index]).RemoveFromMemory();
      PayLoadBool old = m_Data[index];
      if (index == m_Count - 1)
      {
        m_Count--;
      }
      else
      {
        for (int i = index; i < m_Count - 1; i++)
          m_Data[i] = m_Data[i+1];

        m_Count--;
      }
      m_EstimatedContentSize -= ((ObjectFrame.Private.IManagedMemoryInfo)old).GetEstimatedSize();
      return thisGen;
    }

    /// <summary>
    /// Copies the buffer to an existing array
    /// </summary>
    /// <param name="array">The array to copy into.</param>
    /// <param name="index">The starting position in the array.</param>
    public void CopyTo(System.Array array, int index)
    {
      if (array == null) { throw new ArgumentNullException("array"); }
      Array.Copy(m_Data, 0, array, index < 0 ? 0 : index, m_Count);
    }

    public override void GetObjectData(SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
      if (info == null) { throw new ArgumentNullException("info"); }
      ShrinkBuffer();
      info.AddValue("arraydata", m_Data);
      info.AddValue("arraycount", m_Count);
    }

    private void GrowBuffer()
    {
      if (m_Count >= m_Data.Length)
      {
        Array.Resize(ref m_Data, m_Data.Length < 16 ? 16 : m_Data.Length * 2);
      }
    }

    private void ShrinkBuffer()
    {
      if (m_Count < m_Data.Length) 
      {
        Array.Resize(ref m_Data, m_Count);
      }
    }
  }
}
