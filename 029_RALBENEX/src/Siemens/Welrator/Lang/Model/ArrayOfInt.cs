#pragma warning disable 1591, 1584, 1573

#region Using directives

using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Collections;
using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Private;
using Siemens.Automation.ObjectFrame.Meta;
#endregion

namespace Siemens.Welrator.Lang.Model
{
namespace Idents
{
		/// <summary>
		/// This buffer class stores the actual integers.
		/// </summary>
		[Serializable]
		[System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
		public class ArrayOfIntBuffer
		: CoreArrayBuffer,
		  IComparable
  	{

		    private static readonly ArrayId s_TypeId = GeneratedCodeHelper.CreateArrayId(2245123);
				private int [] m_Data;
				private int m_Count;

				/// <summary>
				/// Initializes a new instance of the ArrayOfIntBuffer class that is serializable with the specified SerializationInfo and StreamingContext.
				/// </summary>
				protected ArrayOfIntBuffer(SerializationInfo info, StreamingContext context)
				{
					if(info == null)
					{
						throw new ArgumentNullException( "info" );
					}

					m_Data = (int [])info.GetValue("arraydata", typeof(int []));
					m_Count = (Int32)info.GetValue("arraycount", typeof(Int32));
				}

			  /// <summary>
				/// Initializes a new instance of the ArrayOfIntBuffer class with the default initial capacity.
				/// </summary>
				public ArrayOfIntBuffer()
				: this( DefaultCapacity )
				{
				}

			    /// <summary>
				/// Initializes a new instance of the ArrayOfIntBuffer class with the specified initial capacity.
				/// </summary>
				public ArrayOfIntBuffer(Int32 capacity)
				{
					m_Data = new int [capacity];
					m_Count = 0;
				}

			    /// <summary>
				/// Initializes a new instance of the ArrayOfIntBuffer class with the specified values.
				/// </summary>
				public ArrayOfIntBuffer(int [] initialData)
			  {
					if(initialData == null)
					{
						throw new ArgumentNullException( "initialData" );
					}

					m_Data = new int [initialData.Length];
					m_Count = initialData.Length;

					for(Int32 i = 0; i < m_Count; ++i)
					{
						m_Data[i] = initialData[i];
					}
			  }

			    
		/// <summary>
		/// Creates a new core array instance using a shallow copy of this buffer.
		/// </summary>
		public override CoreArray CreateCoreArray()
		{
			return new ArrayOfInt( (ArrayOfIntBuffer)Clone() );
		}
				/// <summary>
				/// Get a copy of this buffer.
				/// </summary>
				protected virtual ArrayOfIntBuffer GetCopy()
				{
					ArrayOfIntBuffer ret = (ArrayOfIntBuffer)MemberwiseClone();

					ret.m_Data = new int [m_Count];
					for(Int32 i = 0; i < ret.m_Count; ++i)
					{
						ret.m_Data[i] = m_Data[i];
					}

					ret.UsageCount = 1;
					if(UsageCount < short.MaxValue)
					{
						--UsageCount;
					}

					return ret;
				}

			      public override void RemoveFromMemory()
			      {
			        base.RemoveFromMemory();
			      }

					public override Boolean Equals(object obj)
					{
						ArrayOfIntBuffer other = obj as ArrayOfIntBuffer;
						if(other == null)
						{
							return false;
						}								
						return GeneratedCodeHelper.EquateArrays<int>( m_Data, other.m_Data, m_Count, other.m_Count );
					}

					public override int GetHashCode()
					{
						if(m_Count == 0 || m_Data == null)
						{
							return 0;
						}
						Int32 ret = (m_Count * 7) << 1;
						for(Int32 i = 0; i < m_Count; ++i)
						{
							ret += m_Data[i].GetHashCode();
						}
						return ret;
					}

					#region IComparable Members

					public override int CompareTo(object obj)
					{
						Int32 comp = 0;

						if(obj == null)
						{
							comp = 1;
						}
						else
						{
							ArrayOfIntBuffer other = obj as ArrayOfIntBuffer;
							if(other == null)
							{
								return 1;
							}
							comp = GeneratedCodeHelper.CompareArrays<int>( m_Data, other.m_Data, m_Count, other.m_Count );
						}
						return comp;
					}

					#endregion

					public override void GetData(Array data)
					{
						if(data == null)
						{
							throw new ArgumentNullException("data");
						}
						Array.Copy(m_Data, data, m_Count);
					}

					public override void SetData(Array data)
					{
						if(data == null)
						{
							throw new ArgumentNullException("data");
						}
						m_Count = data.Length;
						m_Data = (int [])data;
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
						int size = GeneratedCodeHelper.AlignedSize(base.GetEstimatedSize() + 4 + System.IntPtr.Size);
						if(m_Data != null)
						{
							size += GeneratedCodeHelper.AlignedSize(GeneratedCodeHelper.ValueTypeArrayOverhead + m_Data.Length * 4);
						}
						return size;
					}
					
			  /// <summary>
				/// The number of integers in this buffer.
				/// </summary>
				public Int32 Count
				{
			    get
			    {
			      return m_Count;
			    }
				}

			    /// <summary>
				/// Copy-on-Write function for sets.
				/// </summary>
				public ArrayOfIntBuffer SetItem(Int32 index, int value)
				{
					ArrayOfIntBuffer ret = this; // assume this buffer is still valid
					if(UsageCount > 1)
					{
						ret = GetCopy();
						ret = ret.SetItem(index, value);
					}
					else
					{
						int usagevalue = value;
						m_Data[index] = usagevalue;
					}
					return ret;
				}

			    /// <summary>
				/// Get the value at the specified index.
				/// </summary>
				public int GetItem(Int32 index)
				{
						return m_Data[index];
				}

			    /// <summary>
				/// Append a free-standing object to the end of the array.
				/// </summary>
				public ArrayOfIntBuffer AddItem(int value, out Int32 index)
				{
					ArrayOfIntBuffer ret = this; // assume this buffer is still valid
					if(UsageCount > 1)
					{
						ret = GetCopy();
						ret = ret.AddItem(value, out index);
					}
					else
					{
						GrowBuffer();
						int usagevalue = value;
						m_Data[m_Count++] = usagevalue;
						index = m_Count - 1;
					}
					return ret;
				}

			    /// <summary>
				/// Removes all items in the array.
				/// </summary>
				public ArrayOfIntBuffer Clear()
				{
					ArrayOfIntBuffer ret = this; // assume this buffer is still valid
					if(UsageCount > 1)
					{
						ret = GetCopy();
						ret = ret.Clear();
					}
					else
					{
							m_Data = new int [m_Count];
							m_Count = 0;
					}
					return ret;
				}

			    /// <summary>
				/// Insert a free-standing object into the buffer at the specified position.
				/// </summary>
				public ArrayOfIntBuffer InsertItem(
					Int32 index,
					int value)
				{
					ArrayOfIntBuffer ret = this; // assume this buffer is still valid
					if(UsageCount > 1)
					{
						ret = GetCopy();
						ret = ret.InsertItem(index, value);
					}
					else
					{
						GrowBuffer();
						int usagevalue = value;
						if(index == m_Count)
						{
							m_Data[index] = usagevalue;
							++m_Count;
						}
						else
						{
							for(int i = m_Count; i > index; --i)
							{
								m_Data[i] = m_Data[i-1];
							}
							m_Data[index] = usagevalue;
							++m_Count;
						}
					}
					return ret;
				}

			    /// <summary>
				/// Removes a free-standing object at a given position from the collection.
				/// </summary>
				public ArrayOfIntBuffer RemoveItemAt(Int32 index)
				{
					ArrayOfIntBuffer ret = this; // assume this buffer is still valid
					if(UsageCount > 1)
					{
						ret = GetCopy();
						ret = ret.RemoveItemAt(index);
					}
					else
					{
						if(index == m_Count - 1)
						{
							--m_Count;
						}
						else
						{
							for(int i = index; i < m_Count - 1; ++i)
							{
								m_Data[i] = m_Data[i+1];
							}
							--m_Count;
						}
					}
					return ret;
				}

			    public void CopyTo(Array array, int index)
			    {
			      if(array == null)
			      {
			        throw new ArgumentNullException("array");
			      }
			      Array.Copy(m_Data, 0, array, index < 0 ? 0 : index, m_Count);
			    }
			
			[SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
			override public void GetObjectData(SerializationInfo info, StreamingContext context)
			{
				if(info == null)
				{
					throw new System.ArgumentNullException("info");
				}

				ShrinkBuffer(); // reduce serialized data size

					info.AddValue( "arraydata", m_Data );
					info.AddValue( "arraycount", m_Count );
			}

				void GrowBuffer()
				{
					if(m_Count >= m_Data.Length)
					{
						Array.Resize(ref m_Data, (m_Data.Length < DefaultCapacity) ? DefaultCapacity : (m_Data.Length * 2));
					}
				}
				void ShrinkBuffer()
				{
					if(m_Count < m_Data.Length)
					{
						Array.Resize(ref m_Data, m_Count);
					}
				}

			}
			/// <summary>
			/// This class is used to group free-standing integers in an array.
			/// </summary>
			[Serializable]
			[System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
			public sealed class ArrayOfInt
			:
				CoreArray,
				IList,
				IList<int>,
				ICoreArrayInternal
    				,IComparable
			{
				#region Construction
			    private static readonly ArrayId s_TypeId = GeneratedCodeHelper.CreateArrayId(2245123);

			    private ArrayOfIntBuffer m_ArrayBuffer;		

			    /// <summary>
				/// Constructs an instance of ArrayOfInt with the default capacity.
				/// </summary>
				public ArrayOfInt()
				{
					m_ArrayBuffer = new ArrayOfIntBuffer(DefaultCapacity);
				}

        /// <summary>
        /// Constructs an instance of ArrayOfInt with the specified capacity.
        /// </summary>
        public ArrayOfInt(int capacity)
        {
            if (capacity < 0)
            {
                throw new ArgumentOutOfRangeException("capacity", capacity, "capacity must be 0 or larger");
            }
						m_ArrayBuffer = new ArrayOfIntBuffer(capacity);
        }

			    /// <summary>
				/// Constructs an instance of ArrayOfInt with the specified contents.
				/// </summary>
				public ArrayOfInt(int [] initialData)
				{
					if(initialData != null)
					{
						m_ArrayBuffer = new ArrayOfIntBuffer(initialData);
					}
					else
					{
						m_ArrayBuffer = new ArrayOfIntBuffer(DefaultCapacity);
					}
				}

			    /// <summary>
				/// Constructs an instance of ArrayOfInt from the specified buffer instance.
				/// </summary>
				internal ArrayOfInt(ArrayOfIntBuffer buffer)
				{
					m_ArrayBuffer = buffer;
				}

				#endregion

				#region Methods and Properties

				public bool IsFixedSize
				{
					get
					{
						return false;
					}
				}

				public bool IsReadOnly
				{
					get
					{
						return false;
					}
				}

				#region IList Methods

				object IList.this[int index]
				{
					get
					{
						return this[index];
					}
					set
					{
						this[index] = (int)value;
					}
				}

				public int this[
					int index]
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
						m_ArrayBuffer = m_ArrayBuffer.SetItem(index, value);
					}
				}

				int IList.Add(object value)
				{
					return Add((int)value);
				}

			    public int Add(int value)
			    {
						int addIndex;
						m_ArrayBuffer = m_ArrayBuffer.AddItem( value
							, out addIndex
							);
			      return addIndex;
			    }

			    public void Clear()
			    {
			      m_ArrayBuffer = m_ArrayBuffer.Clear();
			    }

			    bool IList.Contains(object value)
			    {
			      return Contains((int)value);
			    }

			    public bool Contains(int item)
			    {
			      return IndexOf(item) >= 0;
			    }

			    int IList.IndexOf(object value)
			    {
			      return IndexOf((int)value);
			    }

			    public int IndexOf(int value)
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
			      Insert(index, (int)value);
			    }

					public void Insert(int index, int value)
			    {
						if(index < 0)
						{
							throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
						}
						if(index > m_ArrayBuffer.Count)
						{
							throw new ArgumentOutOfRangeException("index", "Index is greater than Count.");
						}
			      m_ArrayBuffer = m_ArrayBuffer.InsertItem(index, value);
			    }

			    void IList.Remove(object value)
			    {
			      Remove((int)value);
			    }

			    public void Remove(int value)
			    {
			      ((ICollection<int>)this).Remove(value);
			    }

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
			      m_ArrayBuffer = m_ArrayBuffer.RemoveItemAt(index);
			    }
			    #endregion

			    #region IList<int> Implementation

			    int IList<int>.IndexOf(int item)
			    {
			      return IndexOf(item);
			    }

			    void IList<int>.Insert(int index, int item)
			    {
			      Insert(index, item);
			    }
			    #endregion
			    #region ICollection Methods

					public override int Count
					{
						get
						{
							return m_ArrayBuffer.Count;
						}
					}

					public override bool IsSynchronized
					{
						get
						{
							return false;
						}
					}

					public override object SyncRoot
					{
						get
						{
							return this;
						}
					}

				public override void CopyTo(Array array, int index)
				{
					if(array == null)
					{
						throw new ArgumentNullException("array");
					}
					if(index < 0)
					{
						throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
					}
					if((index + m_ArrayBuffer.Count) > array.Length)
					{
						throw new ArgumentOutOfRangeException("index", "Index is greater or equal than Count.");
					}
					m_ArrayBuffer.CopyTo(array, index);
				}

			    void System.Collections.Generic.ICollection<int>.Add(int value)
			    {
						Add(value);
			    }

			    bool System.Collections.Generic.ICollection<int>.Remove(int value)
			    {
						int index = IndexOf(value);
						if (0 <= index)
						{
						  RemoveAt(index);
						  return true;
						}
						return false;
			    }

			    void ICollection<int>.CopyTo(int[] array, int index)
			    {
					if(array == null)
					{
						throw new ArgumentNullException("array");
					}
					CopyTo(array, index);
			    }

			    #endregion

			    #region IEnumerable Methods

					public override System.Collections.IEnumerator GetEnumerator()
					{
						return new CoreArray.CoreArrayEnumerator<int>(this);
					}

			    System.Collections.Generic.IEnumerator<int> IEnumerable<int>.GetEnumerator()
			    {
						return new CoreArray.CoreArrayEnumerator<int>(this);
			    }

			    #endregion

			    #region ICoreArrayInternal Members

					CoreArrayBuffer ICoreArrayInternal.Buffer
					{
						get
						{
							return m_ArrayBuffer;
						}
					}
				#endregion

				#region IComparable Members

				public int CompareTo(object obj)
				{
					if(obj == null)
					{
						return 1;
					}

					ArrayOfInt other = obj as ArrayOfInt;
					if(other == null)
					{
						return 1;
					}
					return m_ArrayBuffer.CompareTo(other.m_ArrayBuffer);
				}

				#endregion

				public override ArrayId TypeId
				{
					get
					{
						return s_TypeId;
					}
				}

				public override Boolean Equals(object obj)
				{
					if(obj == null || obj.GetType() != GetType())
					{
						return false;
					}

					ArrayOfInt other = obj as ArrayOfInt;

					return m_ArrayBuffer.Equals( other.m_ArrayBuffer );
				}

				public override int GetHashCode()
				{
					return m_ArrayBuffer.GetHashCode();
				}
				#endregion
			}
		}
}
