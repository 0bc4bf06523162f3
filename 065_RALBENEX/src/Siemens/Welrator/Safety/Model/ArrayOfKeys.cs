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
///<para>Represents a strongly typed collection of keys. This class is sealed.</para>
///</summary>
///
[Serializable()]
[GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
public sealed class ArrayOfKeys: CoreArray, IList, IList<FKeyStructure>, ICoreArrayInternal, IComparable
{
	private static readonly ArrayId s_TypeId = GeneratedCodeHelper.CreateArrayId(6310403);
	private ArrayOfKeysBuffer m_ArrayBuffer;
	// New instance with an  empty buffer
	///
	///<summary> Initializes a new instance of the <see cref="ArrayOfKeys" />.</summary>
	///
	public ArrayOfKeys()
	{
		m_ArrayBuffer = new ArrayOfKeysBuffer(16);
	}

	// New instance with an  empty buffer
	///
	///<summary> Initializes a new instance of the <see cref="ArrayOfKeys" />.</summary>
	///<param name="capacity">The initial number of elements that the array can contain.</param>
	///
	public ArrayOfKeys(int capacity)
	{
		if(capacity < 0)
		{
			throw new ArgumentOutOfRangeException("capacity", capacity, "capacity must be 0 or larger");
		}
		m_ArrayBuffer = new ArrayOfKeysBuffer(capacity);
	}

	// New instance with an initial content
	///
	///<summary> Initializes a new instance of the  <see cref="ArrayOfKeys" />.</summary>
	///<param name="initialData">The initial content.</param>
	///
	public ArrayOfKeys(FKeyStructure[] initialData)
	{
		if(initialData != null)
		{
			m_ArrayBuffer = new ArrayOfKeysBuffer(initialData);
		}
		else
		{
			m_ArrayBuffer = new ArrayOfKeysBuffer(16);
		}
	}

	internal ArrayOfKeys(ArrayOfKeysBuffer buffer)
	{
		m_ArrayBuffer = buffer;
	}

	///
	///<summary>
	///<para>Gets a value indicating whether the <see cref="ArrayOfKeys" /> has a fixed size.</para>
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
	///<para>Gets a value indicating whether the <see cref="ArrayOfKeys" /> is read-only.</para>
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
			this[index] = (FKeyStructure)value;
		}
	}

	///
	///<summary>
	///<para>Gets or sets the element at the specified index.</para>
	///</summary>
	///
	///
	public FKeyStructure this[int index]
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
			ArrayOfKeysBuffer temp = m_ArrayBuffer.SetItem(index, value);
// Thread safety:
m_ArrayBuffer = temp; // atomic replacement
		}
	}

	int IList.Add(object value)
	{
		return Add((FKeyStructure)value);
	}

	///
	///<summary>
	///<para>Adds an item to the <see cref="ArrayOfKeys" /> collection.</para>
	///</summary>
	///
	///
	public int Add(FKeyStructure value)
	{
		int index;
		ArrayOfKeysBuffer temp = m_ArrayBuffer.AddItem(value, out index);
// Thread safety:
m_ArrayBuffer = temp; // atomic replacement
		return index;
	}

	///
	///<summary>
	///<para>Removes all elements from the <see cref="ArrayOfKeys" />.</para>
	///</summary>
	///
	///
	public void Clear()
	{
		ArrayOfKeysBuffer temp = m_ArrayBuffer.Clear();
// Thread safety:
m_ArrayBuffer = temp; // atomic replacement
	}

	bool IList.Contains(object value)
	{
		return Contains((FKeyStructure)value);
	}

	///
	///<summary>
	///<para>Determines whether an element is in the <see cref="ArrayOfKeys" />.</para>
	///</summary>
	///
	///
	public bool Contains(FKeyStructure item)
	{
		return IndexOf(item) >= 0;

	}

	int IList.IndexOf(object value)
	{
		return IndexOf((FKeyStructure)value);
	}

	///
	///<summary>
	///<para>Searches for the specified element and returns the zero-based index of the first occurrence within the entire <see cref="ArrayOfKeys" />.</para>
	///</summary>
	///
	///
	public int IndexOf(FKeyStructure value)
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
		Insert(index, (FKeyStructure)value);
	}

	///
	///<summary>
	///<para>Inserts an element into the <see cref="ArrayOfKeys" /> at the specified index.</para>
	///</summary>
	///
	///
	public void Insert(int index, FKeyStructure value)
	{
		if(index < 0)
		{
			throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
		}
		if(index > m_ArrayBuffer.Count)
		{
			throw new ArgumentOutOfRangeException("index", "Index is greater than Count.");
		}
		ArrayOfKeysBuffer temp = m_ArrayBuffer.InsertItem(index, value);
// Thread safety:
m_ArrayBuffer = temp; // atomic replacement
	}

	void IList.Remove(object value)
	{
		Remove((FKeyStructure)value);
	}

	///
	///<summary>
	///<para>Removes the first occurrence of a specific object from the <see cref="ArrayOfKeys" />.</para>
	///</summary>
	///
	///
	public void Remove(FKeyStructure value)
	{
		((ICollection<FKeyStructure>)this).Remove(value);
  }

	///
	///<summary>
	///<para>Removes the element at the specified index of the <see cref="ArrayOfKeys" />.</para>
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
		ArrayOfKeysBuffer temp = m_ArrayBuffer.RemoveItemAt(index);
// Thread safety:
m_ArrayBuffer = temp; // atomic replacement
	}

	int IList<FKeyStructure>.IndexOf(FKeyStructure item)
	{
		return IndexOf(item);
	}

	void IList<FKeyStructure>.Insert(int index, FKeyStructure item)
	{
		Insert(index, item);
	}

	///
	///<summary>
	///<para>Gets the number of elements contained in the <see cref="ArrayOfKeys" />.</para>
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
	///<para>Gets a value indicating whether access to the <see cref="ArrayOfKeys" /> is synchronized (thread-safe).</para>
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
	///<para>Gets the object that can be used to synchronize access to the <see cref="ArrayOfKeys" />.</para>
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
	///<para>Copies the <see cref="ArrayOfKeys" /> to, or inserts into, an array, starting at a particular array index.</para>
	///</summary>
	///
	///
	///<param name="array">The one-dimensional array that is the destination of the elements copied from the <see cref="ArrayOfKeys" />. The array must have zero-based indexing.</param>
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

	void ICollection<FKeyStructure>.Add(FKeyStructure value)
	{
		Add(value);
	}

	bool ICollection<FKeyStructure>.Remove(FKeyStructure value)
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
	///<para>Copies the <see cref="ArrayOfKeys" />  to an array, starting at a particular array index.</para>
	///</summary>
	///
	///
	///<param name="array">The one-dimensional array that is the destination of the elements copied from the <see cref="ArrayOfKeys" />. The array must have zero-based indexing.</param>
	///<param name="index">The zero-based index in array at which copying or inserting begins.</param>
	///
	///
	void ICollection<FKeyStructure>.CopyTo(FKeyStructure[] array, int index)
	{
		 if (array == null)
			 {
				 throw new ArgumentNullException("array");
			 }
		CopyTo(array, index);
	}

	///
	///<summary>
	///<para>Returns an enumerator that can iterate through the <see cref="ArrayOfKeys" />.</para>
	///</summary>
	///
	///
	///<returns>A <see cref="IEnumerator" /> for the <see cref="ArrayOfKeys" />..</returns>
	///
	///
	public override IEnumerator GetEnumerator()
	{
		return new CoreArrayEnumerator<FKeyStructure>(this);
	}

	///
	///<summary>
	///<para>Returns an enumerator that can iterate through the <see cref="ArrayOfKeys" />.</para>
	///</summary>
	///
	///
	///<returns>A <see cref="IEnumerator{T}" /> for the <see cref="ArrayOfKeys" />..</returns>
	///
	///
	IEnumerator<FKeyStructure> IEnumerable<FKeyStructure>.GetEnumerator()
	{
		return new CoreArrayEnumerator<FKeyStructure>(this);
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
		
ArrayOfKeys other = obj as ArrayOfKeys; 
		if(other == null)
		{
			return 1;
		}
		return m_ArrayBuffer.CompareTo(other.m_ArrayBuffer);
	}
	///
	///<summary>
	///<para>Gets the unique identifier for the <see cref="ArrayOfKeys" />.</para>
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
	///<para>Determines whether the specified <see cref="System.Object" /> is equal to the <see cref="ArrayOfKeys" />. </para>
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
			ArrayOfKeys other = obj as ArrayOfKeys;
			same = m_ArrayBuffer.Equals(other.m_ArrayBuffer);
		}
		return same;
	}
	///
	///<summary>
	///<para>Returns the hash code for this <see cref="ArrayOfKeys" />. </para>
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
