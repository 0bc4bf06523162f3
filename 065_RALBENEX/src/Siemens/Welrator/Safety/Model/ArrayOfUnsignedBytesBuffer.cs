namespace Siemens.Welrator.Safety.Model
{
	using System;
	using System.CodeDom.Compiler;
	using System.Runtime.Serialization;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Automation.ObjectFrame.Meta;
	using Siemens.Automation.ObjectFrame.Private;

[Serializable()]
[GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
public class ArrayOfUnsignedBytesBuffer: CoreArrayBuffer, IComparable
{

	[NonSerialized] private static readonly ArrayId s_TypeId = GeneratedCodeHelper.CreateArrayId(6310401); 

	// The buffer with the byte data. The buffer is not necessarily full.
	private byte[] m_Data;
	// The number of filled items in the buffer.
	private int m_Count;

	/// <summary>
	/// Serialization based construction
	/// </summary>
	///
	/// <remarks>
	///Use GetObjectData to serialize an object state.
	///</remarks>
	///
	///<param name="info">The serialization info.</param>
	///<param name="context">The source for this deserialization.</param>
	///
	protected ArrayOfUnsignedBytesBuffer(SerializationInfo info, StreamingContext context)
	{
		if(info==null)
		{
			throw new ArgumentNullException("info");
		}
		m_Data = (byte[]) info.GetValue("arraydata", typeof(byte[]));
		m_Count = (int) info.GetValue("arraycount", typeof(int));
	}

	///
	///<summary> Initializes a new instance of the <see cref="ArrayOfUnsignedBytesBuffer" /> class.</summary>
	///
	public ArrayOfUnsignedBytesBuffer()
	: this(16)
	{
	}

	///
	///<summary> Initializes a new instance of the <see cref="ArrayOfUnsignedBytesBuffer" /> class.</summary>
	///
	///<param name="capacity">The initial size of the buffer.</param>
	///
	public ArrayOfUnsignedBytesBuffer(int capacity)
	{
		m_Data = new byte[capacity];
		m_Count = 0;
	}

	///
	///<summary> Initializes a new instance of the  <see cref="ArrayOfUnsignedBytesBuffer" /> class.</summary>
	///
	///<param name="initialData">The items with which the buffer is created.</param>
	///
	public ArrayOfUnsignedBytesBuffer(byte[] initialData)
	{
		if(initialData == null)
		{
			throw new ArgumentNullException("initialData");
		}
		m_Data = new byte[initialData.Length];
		m_Count = initialData.Length;
		for(int i=0; i < m_Count; i++)
		{
			m_Data[i] = initialData[i];
		}
	}

	///
	///<summary >CreateCoreArray returns a new instance of the class that has this CoreArrayBuffer as it's content.</summary>
	///
	public override CoreArray CreateCoreArray()
	{
	  return new ArrayOfUnsignedBytes((ArrayOfUnsignedBytesBuffer) this.Clone());
	}

	///
	///<summary >GetCopy returns a new instance of the class with a new buffer.</summary>
	///
	protected virtual ArrayOfUnsignedBytesBuffer GetCopy()
	{
		ArrayOfUnsignedBytesBuffer result = (ArrayOfUnsignedBytesBuffer) this.MemberwiseClone();
		result.m_Data= new byte[m_Count];
		for(int t=0; t < result.m_Count; ++t)
			{
				result.m_Data[t]= m_Data[t];
			}
		result.UsageCount=1;
		if(UsageCount<short.MaxValue)
		{
			--UsageCount;
		}
		return result;
	}

	///
	///<summary >Removes this instance from memory.</summary>
	///
	public override void RemoveFromMemory()
	{
		base.RemoveFromMemory();
	}

	///
	///<summary >Determines whether the specified object is equal to the current object.</summary>
	///
	///<param name="obj">An object to test</param>
	///<returns>Returns true if the objects are of the same type and all public data members are equal.</returns>
	///
	public override bool Equals(Object obj)
	{
ArrayOfUnsignedBytesBuffer other = obj as ArrayOfUnsignedBytesBuffer;
if(other == null) return false;
return GeneratedCodeHelper.EquateArrays<byte>(m_Data, other.m_Data, m_Count, other.m_Count	);
	}

	/// <summary >See Object.GetHashCode() for details on this method</summary>
public override int GetHashCode()
{
if((0== m_Count)||(null == m_Data)) return 0;
int result = m_Count*7<<1;
for(int i=0; i<m_Count; i++)
{
result += m_Data[i].GetHashCode(); // Sum up the hash codes.
}
return result;
}

	///
	///<summary >Compares the current instance with another object of the same type and returns an integer that indicates whether the current instance precedes, follows, or occurs in the same position in the sorting order as the other object.</summary>
	/// <returns>Returns 1 when obj is null or of another type, else the result of comparing the contents.</returns>
	///
	///<param name="obj">An object that is compared with this instance.</param>
	///
	public override int CompareTo(object obj)
	{
		int result = 0;
		if(null == obj)
		{
			result = 1;
		}
		else
		{
ArrayOfUnsignedBytesBuffer other = obj as ArrayOfUnsignedBytesBuffer;
if(null == other) return 1;
result = GeneratedCodeHelper.CompareArrays<byte>(this.m_Data, other.m_Data, m_Count, other.m_Count);
		}
		return result;
	}

	///
	///<summary >Gets the data in an existing array.</summary>
	///<param name="data">An array with the other type, holding already the data array size.</param>
	public override void GetData(System.Array data)
	{
if (data == null)
{
throw new ArgumentNullException("data");
}
Array.Copy(m_Data, data, m_Count);
	}

	///
	///<summary >Sets the data in the buffer.</summary>
	///<param name="data">An array with the other type, holding already the data array size.</param>
	public override void SetData(Array data)
	{
if (data == null)
{
throw new ArgumentNullException("data");
}
m_Count=data.Length;
m_Data=(byte[]) data;
	}

	/// <summary >Gets the number of elements in the array.</summary>
	/// <returns > Returns the number of elements in the array.</returns>
	public override int ElementCount
	{
		get
		{
			return m_Count;
		}
	}

	/// <summary >Get the unique ArrayTypeId for this instance of the ArrayOfUnsignedBytesBuffer type. </summary>		
	public override ArrayId TypeId
	{
		get
		{
			return s_TypeId;
		}
	}

	/// <summary >Gets the estimated buffer size.</summary>
	protected override int GetEstimatedSize()
	{
		// Aligned size as a subclass
		int result = GeneratedCodeHelper.AlignedSize(base.GetEstimatedSize() + 4 + IntPtr.Size);
		// Buffer itself, probably a step too big if not all elements are used.
		if(m_Data != null)
		{
			result += GeneratedCodeHelper.AlignedSize(GeneratedCodeHelper.ValueTypeArrayOverhead + m_Data.Length);
		}
		return result;
	} // Method GetEstimatedSize.

	/// <summary >Gets the number of elements in the buffer.</summary>
	///
	public int Count
	{
		get
		{
			return m_Count;
		}
	}

	public ArrayOfUnsignedBytesBuffer SetItem(int index, byte value)
	{
		ArrayOfUnsignedBytesBuffer clonedBuffer = this;
		if(1 < UsageCount)
			{
				clonedBuffer = GetCopy();
				// Recursive call.
				clonedBuffer = clonedBuffer.SetItem(index, value);
				return clonedBuffer;
			}
		byte x = value;
		m_Data[index] = x;
		return clonedBuffer;
	}

	public byte GetItem(int index)
	{
		return m_Data[index];
	}

	public ArrayOfUnsignedBytesBuffer AddItem(byte value, out int index)
	{
		ArrayOfUnsignedBytesBuffer clonedBuffer = this;
		if(1 < UsageCount)
			{
				clonedBuffer = GetCopy();
				// Recursive call.
				clonedBuffer = clonedBuffer.AddItem(value, out index);
				return clonedBuffer;
			}
		GrowBuffer();
		byte x = value;
		m_Data[m_Count++] = x;
		index = m_Count-1;
		return clonedBuffer;
	}


	public ArrayOfUnsignedBytesBuffer Clear()
	{
		ArrayOfUnsignedBytesBuffer clonedBuffer = this;
		if(1 < UsageCount)
			{
				clonedBuffer = GetCopy();
				clonedBuffer = clonedBuffer.Clear();
				return clonedBuffer;
			}
		m_Data = new byte[m_Count];
		m_Count = 0;
		return clonedBuffer;
	}

	public ArrayOfUnsignedBytesBuffer InsertItem(int index, byte value)
	{
		ArrayOfUnsignedBytesBuffer clonedBuffer = this;
		if(1 < UsageCount)
			{
				clonedBuffer = GetCopy();
				// recursive call
				clonedBuffer = clonedBuffer.InsertItem(index, value);
				return clonedBuffer;
			}
		GrowBuffer();
		byte val = value;
		if(index == m_Count)
		{
			m_Data[index] = val;
			++m_Count;
		}
		else
		{
			// Move up all elements above the index
			for(int i = m_Count; i > index; --i)
			{
				m_Data[i]=m_Data[i-1];
			}
			m_Data[index] = val;
			++m_Count;
		}
		return clonedBuffer;
	}

	public ArrayOfUnsignedBytesBuffer RemoveItemAt(int index)
	{
		ArrayOfUnsignedBytesBuffer clonedBuffer = this;
		if(1 < UsageCount)
		{
			clonedBuffer = GetCopy();
			// Recursive call.
			clonedBuffer = clonedBuffer.RemoveItemAt(index);
			return clonedBuffer;
		}

		if(index == m_Count - 1)
		{
			--m_Count;
		}
		else
		{
			for(int i=index; i < m_Count - 1; ++i)
			{
				m_Data[i]=m_Data[i+1];
			}
			--m_Count;
		}
		return clonedBuffer;
	}

	public void CopyTo(Array array, int index)
	{
		if(array == null)
		{
			throw new ArgumentNullException("array");
		}
		Array.Copy(m_Data, 0, array, index, m_Count);
	}

	///
	///<summary >Populate a SerializationInfo with the data needed to serialize the target object.</summary>
	///
	///<param name="info">The info.</param>
	///<param name="context">The source for this serialization.</param>
	public override void GetObjectData(
		SerializationInfo info,
		StreamingContext context)
	{
		if(info == null)
		{
			throw new ArgumentNullException("info");
		}
		ShrinkBuffer();
		info.AddValue("arraydata", m_Data);
		info.AddValue("arraycount", m_Count);
	} // Method GetObjectData.

#region Internal helper methods

	/// <summary >Enlarges the buffer if it is full.</summary>
	private void GrowBuffer()
	{
		if(m_Count >= m_Data.Length)
		{
			Array.Resize(ref m_Data, (m_Data.Length < 16)? 16 : 2 * m_Data.Length);
		}
	} // Method GrowBuffer.

	/// <summary >Shrinks the buffer to the actual data size.</summary>
	private void ShrinkBuffer()
	{
		if(m_Count < m_Data.Length)
		{
			Array.Resize(ref m_Data, m_Count);
		}
	} // Method ShrinkBuffer.

#endregion
	} // Class ArrayOfUnsignedBytesBuffer.
}
