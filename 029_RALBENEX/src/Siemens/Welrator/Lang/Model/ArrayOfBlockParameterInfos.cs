#pragma warning disable 1591, 1584, 1573

#region Using directives

using System;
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
			[Serializable]
			[System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
			public sealed class ArrayOfBlockParameterInfos
			:
				CoreArray,
				IList,
				IList<global::Siemens.Welrator.Lang.Model.Idents.IBlockParameterInfoData>,
				ICoreArrayInternal
				,IComparable
			{
				#region Construction
			    private static readonly ArrayId s_TypeId = GeneratedCodeHelper.CreateArrayId(2245122);

			    private ArrayOfBlockParameterInfosBuffer m_ArrayBuffer;		

			    /// <summary>
				/// Constructs an instance of ArrayOfBlockParameterInfos with the default capacity.
				/// </summary>
				public ArrayOfBlockParameterInfos()
				{
					m_ArrayBuffer = new ArrayOfBlockParameterInfosBuffer(DefaultCapacity);
				}

        /// <summary>
        /// Constructs an instance of ArrayOfBlockParameterInfos with the specified capacity.
        /// </summary>
        public ArrayOfBlockParameterInfos(int capacity)
        {
            if (capacity < 0)
            {
                throw new ArgumentOutOfRangeException("capacity", capacity, "capacity must be 0 or larger");
            }
						m_ArrayBuffer = new ArrayOfBlockParameterInfosBuffer(capacity);
        }

			    /// <summary>
				/// Constructs an instance of ArrayOfBlockParameterInfos with the specified contents.
				/// </summary>
				public ArrayOfBlockParameterInfos(global::Siemens.Welrator.Lang.Model.Idents.IBlockParameterInfoData[] initialData)
				{
					if(initialData != null)
					{
						m_ArrayBuffer = new ArrayOfBlockParameterInfosBuffer(initialData);
					}
					else
					{
						m_ArrayBuffer = new ArrayOfBlockParameterInfosBuffer(DefaultCapacity);
					}
				}

			    /// <summary>
				/// Constructs an instance of ArrayOfBlockParameterInfos from the specified buffer instance.
				/// </summary>
				internal ArrayOfBlockParameterInfos(ArrayOfBlockParameterInfosBuffer buffer)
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
						this[index] = (global::Siemens.Welrator.Lang.Model.Idents.IBlockParameterInfoData)value;
					}
				}

				public global::Siemens.Welrator.Lang.Model.Idents.IBlockParameterInfoData this[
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
					return Add((global::Siemens.Welrator.Lang.Model.Idents.IBlockParameterInfoData)value);
				}

			    public int Add(global::Siemens.Welrator.Lang.Model.Idents.IBlockParameterInfoData value)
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
			      return Contains((global::Siemens.Welrator.Lang.Model.Idents.IBlockParameterInfoData)value);
			    }

			    public bool Contains(global::Siemens.Welrator.Lang.Model.Idents.IBlockParameterInfoData item)
			    {
			      return IndexOf(item) >= 0;
			    }

			    int IList.IndexOf(object value)
			    {
			      return IndexOf((global::Siemens.Welrator.Lang.Model.Idents.IBlockParameterInfoData)value);
			    }

			    public int IndexOf(global::Siemens.Welrator.Lang.Model.Idents.IBlockParameterInfoData value)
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
			      Insert(index, (global::Siemens.Welrator.Lang.Model.Idents.IBlockParameterInfoData)value);
			    }

					public void Insert(int index, global::Siemens.Welrator.Lang.Model.Idents.IBlockParameterInfoData value)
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
			      Remove((global::Siemens.Welrator.Lang.Model.Idents.IBlockParameterInfoData)value);
			    }

			    public void Remove(global::Siemens.Welrator.Lang.Model.Idents.IBlockParameterInfoData value)
			    {
			      ((ICollection<global::Siemens.Welrator.Lang.Model.Idents.IBlockParameterInfoData>)this).Remove(value);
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

			    #region IList<global::Siemens.Welrator.Lang.Model.Idents.IBlockParameterInfoData> Implementation

			    int IList<global::Siemens.Welrator.Lang.Model.Idents.IBlockParameterInfoData>.IndexOf(global::Siemens.Welrator.Lang.Model.Idents.IBlockParameterInfoData item)
			    {
			      return IndexOf(item);
			    }

			    void IList<global::Siemens.Welrator.Lang.Model.Idents.IBlockParameterInfoData>.Insert(int index, global::Siemens.Welrator.Lang.Model.Idents.IBlockParameterInfoData item)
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

			    void System.Collections.Generic.ICollection<global::Siemens.Welrator.Lang.Model.Idents.IBlockParameterInfoData>.Add(global::Siemens.Welrator.Lang.Model.Idents.IBlockParameterInfoData value)
			    {
						Add(value);
			    }

			    bool System.Collections.Generic.ICollection<global::Siemens.Welrator.Lang.Model.Idents.IBlockParameterInfoData>.Remove(global::Siemens.Welrator.Lang.Model.Idents.IBlockParameterInfoData value)
			    {
						int index = IndexOf(value);
						if (0 <= index)
						{
						  RemoveAt(index);
						  return true;
						}
						return false;
			    }

			    void ICollection<global::Siemens.Welrator.Lang.Model.Idents.IBlockParameterInfoData>.CopyTo(global::Siemens.Welrator.Lang.Model.Idents.IBlockParameterInfoData[] array, int index)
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
						return new CoreArray.CoreArrayEnumerator<global::Siemens.Welrator.Lang.Model.Idents.IBlockParameterInfoData>(this);
					}

			    System.Collections.Generic.IEnumerator<global::Siemens.Welrator.Lang.Model.Idents.IBlockParameterInfoData> IEnumerable<global::Siemens.Welrator.Lang.Model.Idents.IBlockParameterInfoData>.GetEnumerator()
			    {
						return new CoreArray.CoreArrayEnumerator<global::Siemens.Welrator.Lang.Model.Idents.IBlockParameterInfoData>(this);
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

					ArrayOfBlockParameterInfos other = obj as ArrayOfBlockParameterInfos;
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

					ArrayOfBlockParameterInfos other = obj as ArrayOfBlockParameterInfos;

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
