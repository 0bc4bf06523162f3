namespace Siemens.Welrator.Safety.Model
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.CodeDom.Compiler;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Automation.ObjectFrame.Meta;
	using Siemens.Automation.ObjectFrame.Private;

///
///<summary>
///<para>Implements an array of values. You can access the values in the object via the indexer. You can also get an enumerator over the values.</para>
///<para>Represents a collection which can contain any number of elements. The object supports exactly the same methods as <see cref="System.Collections.IList" />.</para>
///</summary>
///
[Serializable()]
[GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
public sealed class ArrayOfUnsignedBytes: CoreArray, IList, IList<byte>, ICoreArrayInternal, IComparable
{
	private static readonly ArrayId s_TypeId = GeneratedCodeHelper.CreateArrayId(6310401);
	private ArrayOfUnsignedBytesBuffer m_ArrayBuffer;
	// New instance with an  empty buffer
	///
	///<summary> Initializes a new instance of the <see cref="ArrayOfUnsignedBytes" />.</summary>
	///
	public ArrayOfUnsignedBytes()
	{
		m_ArrayBuffer = new ArrayOfUnsignedBytesBuffer(16);
	}

	// New instance with an  empty buffer
	///
	///<summary> Initializes a new instance of the <see cref="ArrayOfUnsignedBytes" />.</summary>
	///<param name="capacity">The initial number of elements that the array can contain.</param>
	///
	public ArrayOfUnsignedBytes(int capacity)
	{
		if(capacity < 0)
		{
			throw new ArgumentOutOfRangeException("capacity", capacity, "capacity must be 0 or larger");
		}
		m_ArrayBuffer = new ArrayOfUnsignedBytesBuffer(capacity);
	}

	// New instance with an initial content
	///
	///<summary> Initializes a new instance of the  <see cref="ArrayOfUnsignedBytes" />.</summary>
	///<param name="initialData">The initial content.</param>
	///
	public ArrayOfUnsignedBytes(byte[] initialData)
	{
		if(initialData != null)
		{
			m_ArrayBuffer = new ArrayOfUnsignedBytesBuffer(initialData);
		}
		else
		{
			m_ArrayBuffer = new ArrayOfUnsignedBytesBuffer(16);
		}
	}

	internal ArrayOfUnsignedBytes(ArrayOfUnsignedBytesBuffer buffer)
	{
		m_ArrayBuffer = buffer;
	}

	///
	///<summary>
	///<para>Gets a value indicating whether the <see cref="ArrayOfUnsignedBytes" /> has a fixed size.</para>
	///</summary>
	///
	public bool IsFixedSize
	{
		get
		{
			return false;
		}
	}

	///
	///<summary>
	///<para>Gets a value indicating whether the <see cref="ArrayOfUnsignedBytes" /> is read-only.</para>
	///</summary>
	///
	public bool IsReadOnly
	{
		get
		{
			return false;
		}
	}

	object IList.this[int index]
	{
		get
		{
			return this[index];
		}
		set
		{
			this[index] = (byte)value;
		}
	}

	///
	///<summary>
	///<para>Gets or sets the element at the specified index.</para>
	///</summary>
	///
	///
	public byte this[int index]
	{

		get
		{
			if(index < 0)
			{
				throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
			}
			if(index >= m_ArrayBuffer.Count)
			{
				throw new ArgumentOutOfRangeException("index", "Index is greater than Count.");
			}
			return m_ArrayBuffer.GetItem(index);
		}
		set
		{
			if(index < 0)
			{
				throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
			}
			if(index >= m_ArrayBuffer.Count)
			{
				throw new ArgumentOutOfRangeException("index", "Index is equal to or greater than Count.");
			}
			ArrayOfUnsignedBytesBuffer temp = m_ArrayBuffer.SetItem(index, value);
// Thread safety:
m_ArrayBuffer = temp; // atomic replacement
		}
	}

	int IList.Add(object value)
	{
		return Add((byte)value);
	}

	///
	///<summary>
	///<para>Adds an item to the <see cref="ArrayOfUnsignedBytes" /> collection.</para>
	///</summary>
	///
	///
	public int Add(byte value)
	{
		int index;
		ArrayOfUnsignedBytesBuffer temp = m_ArrayBuffer.AddItem(value, out index);
// Thread safety:
m_ArrayBuffer = temp; // atomic replacement
		return index;
	}

	///
	///<summary>
	///<para>Removes all elements from the <see cref="ArrayOfUnsignedBytes" />.</para>
	///</summary>
	///
	///
	public void Clear()
	{
		ArrayOfUnsignedBytesBuffer temp = m_ArrayBuffer.Clear();
// Thread safety:
m_ArrayBuffer = temp; // atomic replacement
	}

	bool IList.Contains(object value)
	{
		return Contains((byte)value);
	}

	///
	///<summary>
	///<para>Determines whether an element is in the <see cref="ArrayOfUnsignedBytes" />.</para>
	///</summary>
	///
	///
	public bool Contains(byte item)
	{
		return IndexOf(item) >= 0;

	}

	int IList.IndexOf(object value)
	{
		return IndexOf((byte)value);
	}

	///
	///<summary>
	///<para>Searches for the specified element and returns the zero-based index of the first occurrence within the entire <see cref="ArrayOfUnsignedBytes" />.</para>
	///</summary>
	///
	///
	public int IndexOf(byte value)
	{
		for(int i = 0; i < m_ArrayBuffer.Count; i++)
		{
			if(value.Equals(m_ArrayBuffer.GetItem(i)))
				{
					return i;
				}
		}
		return -1;
	}

	void IList.Insert(int index, object value)
	{
		Insert(index, (byte)value);
	}

	///
	///<summary>
	///<para>Inserts an element into the <see cref="ArrayOfUnsignedBytes" /> at the specified index.</para>
	///</summary>
	///
	///
	public void Insert(int index, byte value)
	{
		if(index < 0)
		{
			throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
		}
		if(index > m_ArrayBuffer.Count)
		{
			throw new ArgumentOutOfRangeException("index", "Index is greater than Count.");
		}
		ArrayOfUnsignedBytesBuffer temp = m_ArrayBuffer.InsertItem(index, value);
// Thread safety:
m_ArrayBuffer = temp; // atomic replacement
	}

	void IList.Remove(object value)
	{
		Remove((byte)value);
	}

	///
	///<summary>
	///<para>Removes the first occurrence of a specific object from the <see cref="ArrayOfUnsignedBytes" />.</para>
	///</summary>
	///
	///
	public void Remove(byte value)
	{
		((ICollection<byte>)this).Remove(value);
  }

	///
	///<summary>
	///<para>Removes the element at the specified index of the <see cref="ArrayOfUnsignedBytes" />.</para>
	///</summary>
	///
	///
	public void RemoveAt(int index)
	{
		if(index < 0)
		{
			throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
		}
		if(index >= m_ArrayBuffer.Count)
		{
			throw new ArgumentOutOfRangeException("index", "Index is greater or equal than Count.");
		}
		ArrayOfUnsignedBytesBuffer temp = m_ArrayBuffer.RemoveItemAt(index);
// Thread safety:
m_ArrayBuffer = temp; // atomic replacement
	}

	int IList<byte>.IndexOf(byte item)
	{
		return IndexOf(item);
	}

	void IList<byte>.Insert(int index, byte item)
	{
		Insert(index, item);
	}

	///
	///<summary>
	///<para>Gets the number of elements contained in the <see cref="ArrayOfUnsignedBytes" />.</para>
	///</summary>
	///
	///
	public override int Count
	{
		get
		{
			return m_ArrayBuffer.Count;
		}
	}

	///
	///<summary>
	///<para>Gets a value indicating whether access to the <see cref="ArrayOfUnsignedBytes" /> is synchronized (thread-safe).</para>
	///</summary>
	///
	///
	public override bool IsSynchronized
	{
		get
		{
			return false;
		}
	}

	///
	///<summary>
	///<para>Gets the object that can be used to synchronize access to the <see cref="ArrayOfUnsignedBytes" />.</para>
	///</summary>
	///
	///
	public override object SyncRoot
	{
		get
		{
			return this;
		}
	}

	///
	///<summary>
	///<para>Copies the <see cref="ArrayOfUnsignedBytes" /> to, or inserts into, an array, starting at a particular array index.</para>
	///</summary>
	///
	///
	///<param name="array">The one-dimensional array that is the destination of the elements copied from the <see cref="ArrayOfUnsignedBytes" />. The array must have zero-based indexing.</param>
	///<param name="index">The zero-based index in array at which copying or inserting begins.</param>
	///
	///
	public override void CopyTo(System.Array array, int index)
	{
		if(array == null)
		{
			throw new ArgumentNullException("array");
		}
		if(index < 0)
		{
			throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
		}
		if(index + m_ArrayBuffer.Count > array.Length)
		{
			throw new ArgumentOutOfRangeException("index", "Index is greater or equal than Count.");
		}
		m_ArrayBuffer.CopyTo(array, index);
	}

	void ICollection<byte>.Add(byte value)
	{
		Add(value);
	}

	bool ICollection<byte>.Remove(byte value)
	{
			int i = IndexOf(value);
			if (0 <= i)
				{
					RemoveAt(i);
					return true;
				}
			return false;
	}

	///
	///<summary>
	///<para>Copies the <see cref="ArrayOfUnsignedBytes" />  to an array, starting at a particular array index.</para>
	///</summary>
	///
	///
	///<param name="array">The one-dimensional array that is the destination of the elements copied from the <see cref="ArrayOfUnsignedBytes" />. The array must have zero-based indexing.</param>
	///<param name="index">The zero-based index in array at which copying or inserting begins.</param>
	///
	///
	void ICollection<byte>.CopyTo(byte[] array, int index)
	{
		 if (array == null)
			 {
				 throw new ArgumentNullException("array");
			 }
		CopyTo(array, index);
	}

	///
	///<summary>
	///<para>Returns an enumerator that can iterate through the <see cref="ArrayOfUnsignedBytes" />.</para>
	///</summary>
	///
	///
	///<returns>A <see cref="IEnumerator" /> for the <see cref="ArrayOfUnsignedBytes" />..</returns>
	///
	///
	public override IEnumerator GetEnumerator()
	{
		return new CoreArrayEnumerator<byte>(this);
	}

	///
	///<summary>
	///<para>Returns an enumerator that can iterate through the <see cref="ArrayOfUnsignedBytes" />.</para>
	///</summary>
	///
	///
	///<returns>A <see cref="IEnumerator{T}" /> for the <see cref="ArrayOfUnsignedBytes" />..</returns>
	///
	///
	IEnumerator<byte> IEnumerable<byte>.GetEnumerator()
	{
		return new CoreArrayEnumerator<byte>(this);
	}

	///
	///<summary>
	///<para><see cref="CoreArrayBuffer" /></para>
	///</summary>
	///
	///
	CoreArrayBuffer ICoreArrayInternal.Buffer
	{
		get
		{
			return m_ArrayBuffer;
		}
	}

	///
	///<summary>
	///<para>Compares the current instance with another object of the same type and returns an integer that indicates whether the current instance precedes, follows, or occurs in the same position in the sorting order as the other object.</para>
	///</summary>
	///
	///
	///<param name="obj">An object that is compared with this instance.</param>
	///
	///
	///<returns>A signed number indicating the relative values of this instance and the <paramref name="obj" /> parameter.
	///  <list>
	///<item>If the value is zero, this instance and <paramref name="obj" /> are equal.</item>
	///<item>If greater than zero, this instance follows <paramref name="obj" />.</item>
	///<item>If less than zero, this instance precedes <paramref name="obj" />.</item></list></returns>
	///
	///
	public int CompareTo(object obj)
	{
		if(obj == null)
		{
			return 1;
		}
		
ArrayOfUnsignedBytes other = obj as ArrayOfUnsignedBytes; 
		if(other == null)
		{
			return 1;
		}
		return m_ArrayBuffer.CompareTo(other.m_ArrayBuffer);
	}
	///
	///<summary>
	///<para>Gets the unique identifier for the <see cref="ArrayOfUnsignedBytes" />.</para>
	///</summary>
	///
	///
	public override ArrayId TypeId
	{
		get
		{
			return s_TypeId;
		}
	}

	///
	///<summary>
	///<para>Determines whether the specified <see cref="System.Object" /> is equal to the <see cref="ArrayOfUnsignedBytes" />. </para>
	///</summary>
	///
	///
	///<param name="obj">An object to compare with this object.</param>
	///
	///
	///<returns>Returns true if the objects have the same type and all public elements are equal; otherwise, false.</returns>
	///
	///
	public override bool Equals(object obj)
	{
		bool same = obj!=null && (obj.GetType()==this.GetType());
		if(same)
		{
			ArrayOfUnsignedBytes other = obj as ArrayOfUnsignedBytes;
			same = m_ArrayBuffer.Equals(other.m_ArrayBuffer);
		}
		return same;
	}
	///
	///<summary>
	///<para>Returns the hash code for this <see cref="ArrayOfUnsignedBytes" />. </para>
	///</summary>
	///
	///
	///<returns>A 32-bit signed integer hash code.</returns>
	///
	///
	public override int GetHashCode()
	{
		return m_ArrayBuffer.GetHashCode();
	}

}
}
