/*
 * Holds the strings of a Core.Array.String value in an over-allocated array plus a count, and
 * keeps an estimate of its memory footprint up to date as items change. Mutators follow
 * copy-on-write. When UsageCount is above 1 they copy the data through GetCopy, apply the change
 * to the copy and return it. Otherwise they change this instance and return it, so callers must
 * keep the returned reference. Incoming values are normalized, capacity grows by doubling from a
 * minimum of 16, and serialization first trims the array to the count so only live items are
 * stored.
 */
namespace Siemens.Welrator.Lang.Model.Documents
{
  // Usings
  using System;
  using System.Runtime.Serialization;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.ObjectFrame.Private;
  using Siemens.Automation.ObjectFrame.Meta;

  /// <summary>
  /// Implements the storage area for the content of an array "Core.Array.String".
  /// </summary>
  [Serializable, System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
  internal class StringArrayBuffer : CoreArrayBuffer, IComparable
  {
    /// <summary>
    /// Slots at index m_Count and beyond are spare capacity and are not part of the value.
    /// </summary>
    private System.String[] m_Data;
    private int m_Count;
    /// <summary>
    /// Running estimate of the array and string sizes; mutators adjust it step by step, and it is
    /// recomputed whenever the array is replaced.
    /// </summary>
    private int m_EstimatedContentSize;

    protected StringArrayBuffer(SerializationInfo info, StreamingContext context)
    {
      if (info == null)
        throw new ArgumentNullException("info");
      // Data written by GetObjectData was trimmed by ShrinkBuffer first, so array length and count
      // agree.
      m_Data  = (System.String[])info.GetValue("arraydata", typeof(System.String[]));
      m_Count = (int)info.GetValue("arraycount", typeof(int));
      m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfStringArray(m_Data);
    }

    public StringArrayBuffer() : this(16)
    {
    }

    public StringArrayBuffer(int capacity)
    {
      m_Data = new System.String[capacity];
      m_Count = 0;
      
      m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfStringArray(m_Data);
    }

    internal StringArrayBuffer(System.String[] initialData)
    {
      if (initialData == null) 
        throw new ArgumentNullException("initialData");

      m_Data = new System.String[initialData.Length];
      m_Count = initialData.Length;
      for (int i = 0; i < m_Count; i++)
      {
        // Each incoming string is normalized, just as SetItem, AddItem and InsertItem do for
        // single values.
        m_Data[i] = NormalizationHelper.Normalize(initialData[i]);
      }
      
      m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfStringArray(m_Data);
    }

    // Must be overridden by inheriting classes to return a copy of the (possibly static and unique) buffer object
    public override CoreArray CreateCoreArray()
    {
      return new StringArray((StringArrayBuffer)Clone());
    }

    /// <summary>
    /// Create a copy of the array buffer and set usage counter of copy to 1.
    /// If called copy is a static buffer, origin usage counter will be decremented as well.
    /// </summary>
    protected virtual StringArrayBuffer GetCopy()
    {
      // The shallow copy inherits the count and the size estimate; only the array is replaced,
      // sized to exactly m_Count, so a copy of 5 items has 5 slots and grows to 16 on its first
      // add.
      StringArrayBuffer buffer = (StringArrayBuffer)MemberwiseClone();
      buffer.m_Data = new System.String[m_Count];
      for (int i=0; i<buffer.m_Count; ++i)
      {
        buffer.m_Data[i] = m_Data[i];
      }
      // The copy has one user, and the original loses one because the caller switches to the copy;
      // a count at Int16.MaxValue is left unchanged.
      buffer.UsageCount = 1;
      if (UsageCount < Int16.MaxValue) UsageCount--;
      return buffer;
    }

    public override void RemoveFromMemory()
    {
      base.RemoveFromMemory ();
    }

    public override bool Equals(object obj)
    {
      StringArrayBuffer rhs = obj as StringArrayBuffer;
      if (rhs == null) return false;
      
      
      
      // The counts are passed along with the arrays because each array may hold spare slots beyond
      // its count.
      return GeneratedCodeHelper.EquateStringArrays(m_Data, rhs.m_Data, m_Count, rhs.m_Count);
    }

    public override int GetHashCode()
    {
      if (m_Count == 0 || m_Data == null) return 0;

      // Multiplication binds before the shift, so the seed is m_Count*14; three items start from
      // 42 and then add each string's hash.
      int hashCode = m_Count*7 << 1;
      for (int i = 0; i < m_Count; i++)
      {
        hashCode += m_Data[i].GetHashCode();
      }

      return hashCode;
    }

    public override int CompareTo(object obj)
    {
      int compareResult = 0;
      if (obj == null)
      {
        compareResult = 1;
      }
      else
      {
        StringArrayBuffer rhs = obj as StringArrayBuffer;
        if (rhs == null)
        {
          return 1;
        }
        
        
        
        
        compareResult = GeneratedCodeHelper.CompareStringArrays(m_Data, rhs.m_Data, m_Count, rhs.m_Count);
      }
      return compareResult;
    }

    // Return array data in C#, C++, Java, VB data type
    public override void GetData(System.Array data)
    {
      if (data == null) throw new ArgumentNullException("data");

      // Copies only the first m_Count items, so the target must hold at least that many.
      Array.Copy(m_Data, data, m_Count);
          }
    public override void SetData(System.Array data)
    {
      if (data == null) throw new ArgumentNullException("data");

      // The passed array becomes the storage itself, with no copy and no normalization, and its
      // full length counts as items; an array that is not a string array fails the cast.
      m_Count = data.Length;
      m_Data = (System.String[])data;
      
      m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfStringArray(m_Data);
    }

    public override int ElementCount
    {
      get
      {
        return m_Count;
      }
    }

    private static readonly ArrayId s_TypeId = GeneratedCodeHelper.CreateArrayId(2248193); // Core:Array:String
    public override ArrayId TypeId
    {
      get { return s_TypeId; }
    }

    protected override int GetEstimatedSize()
    {
      // Only the fixed per-object part is aligned; the content estimate is added afterwards.
      return GeneratedCodeHelper.AlignedSize(base.GetEstimatedSize() + /*System.String[]*/8 + IntPtr.Size) + m_EstimatedContentSize;
    }

    public int Count { get { return m_Count; } }
    internal StringArrayBuffer SetItem(int index, System.String value)
    {
      if (value == null) throw new ArgumentNullException("value");

      StringArrayBuffer stringArrayBuffer = this;
      // For a shared buffer, the change is made on a private copy that is returned, leaving the
      // shared instance unchanged for its other users; the other mutators follow the same pattern.
      if (UsageCount > 1)
      {
        stringArrayBuffer = GetCopy();
        stringArrayBuffer = stringArrayBuffer.SetItem(index, value);
        return stringArrayBuffer;
      }

      // The old string's size is subtracted from the estimate and the new one's added, so the
      // estimate follows the content without a full recount.
      System.String oldValue = m_Data[index];
      System.String newValue = NormalizationHelper.Normalize(value);

      m_Data[index] = newValue;
      m_EstimatedContentSize -= GeneratedCodeHelper.EstimateSizeOfString(oldValue);
      m_EstimatedContentSize += GeneratedCodeHelper.EstimateSizeOfString(newValue);
      
      return stringArrayBuffer;
    }

    internal System.String GetItem(int index)
    {
      // No bounds check here; StringArray validates the index against Count before calling.
      return m_Data[index];
    }

    internal StringArrayBuffer AddItem(System.String value, out int index)
    {
      if (value == null) throw new ArgumentNullException("value");

      StringArrayBuffer stringArrayBuffer = this;
      if (UsageCount > 1)
      {
        stringArrayBuffer = GetCopy();
        stringArrayBuffer = stringArrayBuffer.AddItem(value, out index);
        return stringArrayBuffer;
      }
      
      // Overallocate buffer if necessary
      GrowBuffer();
      
      // GrowBuffer above guarantees that slot m_Data[m_Count] exists before the post-increment
      // write below.
      System.String newValue = NormalizationHelper.Normalize(value);

      m_Data[m_Count++] = newValue;
      index = m_Count-1;

      m_EstimatedContentSize += GeneratedCodeHelper.EstimateSizeOfString(newValue);
      
      return stringArrayBuffer;
    }

    internal StringArrayBuffer Clear()
    {
      StringArrayBuffer stringArrayBuffer = this;
      if (UsageCount > 1)
      {
        stringArrayBuffer = GetCopy();
        stringArrayBuffer = stringArrayBuffer.Clear();
        return stringArrayBuffer;
      }

      // A fresh array replaces the old one instead of the old one being wiped; its length is the
      // old count, and a zero length still grows to 16 on the next add.
      m_Data = new System.String[m_Count];
      m_Count = 0;
      
      m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfStringArray(m_Data);
      
      return stringArrayBuffer;
    }

    internal StringArrayBuffer InsertItem(int index, System.String value)
    {
      if (value == null) throw new ArgumentNullException("value");

      StringArrayBuffer stringArrayBuffer = this;
      if (UsageCount > 1)
      {
        stringArrayBuffer = GetCopy();
        stringArrayBuffer = stringArrayBuffer.InsertItem(index, value);
        return stringArrayBuffer;
      }
      
      // Overallocate buffer if necessary
      GrowBuffer();
      
      System.String newValue = NormalizationHelper.Normalize(value);

      // Both branches rely on GrowBuffer having made slot m_Count available.
      if (index == m_Count)
      {
        // no shift needed
        m_Data[index] = newValue;
        ++m_Count;
      }
      else
      {
        // make room for new item by shifting following items by one
        for (int i = m_Count; i > index; i--)
        {
          // Walks from the end so that nothing is overwritten before it has moved; inserting x at
          // 1 into [a,b,c] gives [a,x,b,c].
          m_Data[i] = m_Data[i-1];
        }
        m_Data[index] = newValue;
        ++m_Count;
      }

      m_EstimatedContentSize += GeneratedCodeHelper.EstimateSizeOfString(newValue);
      
      return stringArrayBuffer;
    }

    internal StringArrayBuffer RemoveItemAt(int index)
    {
      StringArrayBuffer stringArrayBuffer = this;
      if (UsageCount > 1)
      {
        stringArrayBuffer = GetCopy();
        stringArrayBuffer = stringArrayBuffer.RemoveItemAt(index);
        return stringArrayBuffer;
      }

      // Read before the shift so its size can be subtracted from the estimate afterwards.
      System.String oldValue = m_Data[index];

      if (index == m_Count-1)
      {
        // remove last, no shift needed
        --m_Count;
      }
      else
      {
        // shift following items by one, overwriting removed item
        for (int i = index; i < m_Count-1; i++)
        {
          // Removing index 1 from [a,b,c,d] leaves [a,c,d] with a count of 3.
          m_Data[i] = m_Data[i+1];
        }
        --m_Count;
      }

      m_EstimatedContentSize -= GeneratedCodeHelper.EstimateSizeOfString(oldValue);
      
      return stringArrayBuffer;
    }

    public void CopyTo(Array array, int index)
    {
      // StringArray.CopyTo checks the index and length before calling this method.
      if (array == null) throw new ArgumentNullException("array");

      // NOTE: The index parameter is used to start copying
      //       at a specific position in target array.
      Array.Copy(m_Data, 0, array, index, m_Count);
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      if (info == null)
        throw new ArgumentNullException("info");

      // Trims the array in place so the serialized array length equals the count; later adds grow
      // it again.
      ShrinkBuffer();
      info.AddValue("arraydata", m_Data);
      info.AddValue("arraycount", m_Count);
    }

    /// <summary>
    /// Makes sure that one value might be added to array without the need for growing it.
    /// </summary>
    private void GrowBuffer()
    {
      if (m_Count >= m_Data.Length)
      {
        // The pointer-sized slot cost moves from the old capacity to the new one; 16 full slots
        // become 32, so the estimate rises by 16 pointers.
        m_EstimatedContentSize -= m_Data.Length * IntPtr.Size;
        Array.Resize(ref m_Data, m_Data.Length < 16 ? 16 : m_Data.Length * 2);
        m_EstimatedContentSize += m_Data.Length * IntPtr.Size;
      }
    }

    /// <summary>
    /// Revert any overallocated memory by shrinking data buffer to effectively used length.
    /// </summary>
    private void ShrinkBuffer()
    {
      if (m_Count < m_Data.Length)
      {
        Array.Resize(ref m_Data, m_Count);
      }
    }
  } // end of class Siemens.Welrator.Lang.Model.Documents.StringArrayBuffer
} // end of Namespace Siemens.Welrator.Lang.Model.Documents
