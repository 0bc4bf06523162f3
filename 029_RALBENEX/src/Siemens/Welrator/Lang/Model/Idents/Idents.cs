using System;
using System.CodeDom.Compiler;
using System.Runtime.Versioning;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Private;
namespace Siemens.Welrator.Lang.Model.Idents
{
#pragma warning disable CS0168, CS1573, CS1591
	/// <summary>Wraps changes to the <see cref="T:Siemens.Welrator.Lang.Model.Idents.ArrayOfPayLoadStringBuffer" />.</summary>
	[System.Serializable]
	[System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	public class ArrayOfPayLoadStringBuffer : CoreArrayBuffer, System.IComparable
	{
		protected ArrayOfPayLoadStringBuffer(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			if (info == null)
				throw new System.ArgumentNullException(nameof(info));
			m_Data = (PayLoadString[])info.GetValue("arraydata", typeof(PayLoadString[]));
			m_Count = (int)info.GetValue("arraycount", typeof(int));
			m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfArray(m_Data, false);
		}
		public ArrayOfPayLoadStringBuffer() : this(16)
		{}
		public ArrayOfPayLoadStringBuffer(int capacity)
		{
			m_Data = new PayLoadString[capacity];
			m_Count = 0;
			m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfArray(m_Data, false);
		}
		public ArrayOfPayLoadStringBuffer(PayLoadString[] initialData)
		{
			if (initialData == null)
                throw new System.ArgumentNullException(nameof(initialData));
			m_Data = new PayLoadString[initialData.Length];
			m_Count = initialData.Length;
			for (int	i = 0;	i < m_Count;	i++)
				m_Data[i] = ((ICopyOnModifySupport< PayLoadString>)initialData[i]).Clone();
			m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfArray(m_Data, false);
		}
		#region CoreArrayBuffer implementation
		public override CoreArray CreateCoreArray()
		{
			return new ArrayOfPayLoadString((ArrayOfPayLoadStringBuffer)((ICopyOnModifySupport)this).Clone());
		}
		protected virtual ArrayOfPayLoadStringBuffer GetCopy()
		{
			//call parent and then do more copying.
			ArrayOfPayLoadStringBuffer result = (ArrayOfPayLoadStringBuffer)base.MemberwiseClone();
			result.m_Data = new PayLoadString[m_Count];
			for (int	i = 0;	i < result.m_Count;	i++)
				result.m_Data[i] = ((ICopyOnModifySupport< PayLoadString>)m_Data[i]).Clone();
			result.UsageCount = 1;
			if (UsageCount < short.MaxValue)
				UsageCount --;
			return result;
		}
		public override void RemoveFromMemory()
		{
			base.RemoveFromMemory();
			if (UsageCount == 0)
			{
				for (int	i = 0;	i < m_Count;	i++)
					((ICopyOnModifySupport)m_Data[i]).RemoveFromMemory();
			}
		}
		public override bool Equals(object obj)
		{
			ArrayOfPayLoadStringBuffer rhs = obj as ArrayOfPayLoadStringBuffer;
			if ((object)rhs == null)
				return false;
			return GeneratedCodeHelper.EquateArrays(m_Data, rhs.m_Data, m_Count, rhs.m_Count);
		}
		public override int GetHashCode()
		{
			if (this.m_Count == 0 || this.m_Data == null)
				return 0;
			int result = this.m_Count * 7
				<< 1;
			for (int i = 0; i < this.m_Count; ++i)
				result += this.m_Data[i].GetHashCode();
			return result;
		}
		public override int CompareTo(object obj)
		{
			int res = 0;
			if (obj == null)
			{
				res = 1;
			}
			else
			{
				ArrayOfPayLoadStringBuffer rhs = obj as ArrayOfPayLoadStringBuffer;
				if ((object)rhs == null)
					return 1; // not valid
				res = GeneratedCodeHelper.CompareArrays(m_Data, rhs.m_Data, m_Count, rhs.m_Count);
			}
			return res;
		}
		public override void GetData(System.Array data)
		{
			if (data == null)
				throw new System.ArgumentNullException(nameof(data));
			System.Array.Copy(m_Data, data, m_Count);
		}
		public override void SetData(System.Array data)
		{
			if (data == null)
				throw new System.ArgumentNullException(nameof(data));
			m_Count = data.Length;
			if (m_Count > m_Data.Length)
				m_Data = new PayLoadString[m_Count];
			System.Array.Clear(m_Data, m_Count, m_Data.Length - m_Count);
			for (int	i = 0;	i < m_Count;	i++)
				m_Data[i] = (PayLoadString)((object[])data)[i];
			m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfArray(m_Data, false);
		}
		/// <summary>Gets the number of elements that array currently holds.</summary>
		/// <value>non-negative number</value>
		public override int ElementCount
		{
			get { return m_Count; }
		}
		public override ArrayId TypeId
		{
			get { return s_TypeId; }
		}
		#endregion //CoreArrayBuffer implementation
		#region custom implementation
		#region Memory management methods
		protected override int GetEstimatedSize()
		{
			return GeneratedCodeHelper.AlignedSize(base.GetEstimatedSize() + 8 + IntPtr.Size) + m_EstimatedContentSize;
		}
		#endregion
		#region Array element methods
		public int Count { get { return m_Count; } }
		/// <summary>Sets the item.</summary>
		/// <param name="index">The index.</param>
		/// <returns>ArrayOfPayLoadStringBuffer.</returns>
		public ArrayOfPayLoadStringBuffer SetItem(int index, PayLoadString value)
		{
			//Copy if shared
			ArrayOfPayLoadStringBuffer core_temp = this;
			if (UsageCount > 1)
			{
				core_temp = GetCopy();
				return core_temp.SetItem(index, value);
			}
			// swap items and calculate memory
			PayLoadString old_value = m_Data[index];
			PayLoadString new_value = (PayLoadString)GeneratedCodeHelper.PrepareCoreStructure(m_Data[index], (ICopyOnModifySupport)((ICopyOnModifySupport)value).Clone());
			m_Data[index] = new_value;
			m_EstimatedContentSize -= ((IManagedMemoryInfo)old_value).GetEstimatedSize();
			m_EstimatedContentSize += ((IManagedMemoryInfo)new_value).GetEstimatedSize();
			// return summary core structure
			return core_temp;
		}
		/// <summary>Gets the item.</summary>
		/// <param name="index">The index.</param>
		/// <returns>PayLoadString.</returns>
		public PayLoadString GetItem(int index)
		{
			return ((ICopyOnModifySupport< PayLoadString>)m_Data[index]).Clone();
		}
		public ArrayOfPayLoadStringBuffer AddItem(PayLoadString value, out int index)
		{
			//Copy if shared
			ArrayOfPayLoadStringBuffer core_temp = this;
			if (UsageCount > 1)
			{
				core_temp = GetCopy();
				return core_temp.AddItem(value, out index);
			}
			GrowBuffer();
			PayLoadString new_value = ((ICopyOnModifySupport< PayLoadString>)value).Clone();
			m_Data[m_Count++] = new_value;
			index = m_Count - 1;
			m_EstimatedContentSize += ((IManagedMemoryInfo)new_value).GetEstimatedSize();
			return core_temp;
		}
		public ArrayOfPayLoadStringBuffer Clear()
		{
			//Copy if shared
			ArrayOfPayLoadStringBuffer core_temp = this;
			if (UsageCount > 1)
			{
				core_temp = GetCopy();
				return core_temp.Clear();
			}
			for (int i = 0; i < m_Count; ++i)
				((ICopyOnModifySupport)m_Data[i]).RemoveFromMemory();
			m_Data = new PayLoadString[m_Count];
			m_Count = 0;
			m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfArray(m_Data, false);
			return core_temp;
		}
		public ArrayOfPayLoadStringBuffer InsertItem(int index, PayLoadString value)
		{
			//Copy if shared
			ArrayOfPayLoadStringBuffer core_temp = this;
			if (UsageCount > 1)
			{
				core_temp = GetCopy();
				return core_temp.InsertItem(index, value);
			}
			GrowBuffer();
			PayLoadString new_value = ((ICopyOnModifySupport< PayLoadString>)value).Clone();
			if (index == m_Count)
			{
				m_Data[index] = new_value;
				++m_Count;
			}
			else
			{
				for (int i = m_Count; i > index; --i)
					m_Data[i] = m_Data[i - 1];
				m_Data[index] = new_value;
				++m_Count;
			}
			m_EstimatedContentSize += ((IManagedMemoryInfo)new_value).GetEstimatedSize();
			return core_temp;
		}
		public ArrayOfPayLoadStringBuffer RemoveItemAt(int index)
		{
			//Copy if shared
			ArrayOfPayLoadStringBuffer core_temp = this;
			if (UsageCount > 1)
			{
				core_temp = GetCopy();
				return core_temp.RemoveItemAt(index);
			}
			((ICopyOnModifySupport)m_Data[index]).RemoveFromMemory();
			PayLoadString old_value = m_Data[index];
			if (index == m_Count - 1)
				--m_Count;
			else
			{
				for (int i = index; i < m_Count - 1; ++i)
					m_Data[i] = m_Data[i + 1];
				--m_Count;
			}
			m_EstimatedContentSize -= ((IManagedMemoryInfo)old_value).GetEstimatedSize();
			return core_temp;
		}
		#region CopyToMethods
		public void CopyTo(System.Array array, int index)
		{
			if (array == null)
				throw new System.ArgumentNullException(nameof(array));
			System.Array.Copy(m_Data, 0, array, index, m_Count);
		}
		#endregion
		#region Serialization specific members
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			if (info == null)
				throw new System.ArgumentNullException(nameof(info));
			ShrinkBuffer();
			info.AddValue("arraydata", m_Data);
			info.AddValue("arraycount", m_Count);
		}
		#endregion	
		#endregion Array element methods

		#region Private members
		/// <summary>Grows the buffer.
		/// </summary>
		private void GrowBuffer()
		{
			if (m_Count >= m_Data.Length)
			{
				Array.Resize(ref m_Data, m_Data.Length < 16 ? 16 : m_Data.Length * 2);
			}
		}
		/// <summary>
		/// Shrinks the buffer to the number of elements it holds.
		/// </summary>
		private void ShrinkBuffer()
		{
			if (m_Count < m_Data.Length)
				Array.Resize(ref m_Data, m_Count);
		}
		PayLoadString[] m_Data;
		int m_Count;
		// estimated memory allocated for array structure.
		int m_EstimatedContentSize;
		#endregion
		#endregion //custom implementation
		static readonly ArrayId s_TypeId = GeneratedCodeHelper.CreateArrayId(0x00224206);
	}

	#region ArrayOf PayLoadString

	[System.Serializable()]
	[System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	public sealed class ArrayOfPayLoadString : CoreArray, System.Collections.IList, 
		System.Collections.Generic.IList<PayLoadString>, ICoreArrayInternal
		, System.IComparable
	{
		public ArrayOfPayLoadString() 
		{
			m_ArrayBuffer = new ArrayOfPayLoadStringBuffer (16);
		}

		public ArrayOfPayLoadString (int capacity) 
		{ 
			if (capacity < 0)
				throw new System.ArgumentOutOfRangeException("capacity", capacity, "capacity must be 0 or larger");
			m_ArrayBuffer = new ArrayOfPayLoadStringBuffer (capacity); 
		}

		public ArrayOfPayLoadString(PayLoadString[] initialData)
		{ 
			if (initialData != null) 
				m_ArrayBuffer = new ArrayOfPayLoadStringBuffer (initialData);
			else 
				m_ArrayBuffer = new ArrayOfPayLoadStringBuffer (16); 
		}

		internal ArrayOfPayLoadString (ArrayOfPayLoadStringBuffer buffer) { m_ArrayBuffer = buffer; }

		#region IList Members
		public bool IsFixedSize
		{
			get { return false; }
		}
		public bool IsReadOnly
		{
			get { return false; }
		}
		object System.Collections.IList.this[int index]
		{
			get { return this[index]; }
			set { this[index] = (PayLoadString)value; }
		}
		public PayLoadString this[int index]
		{
			get
			{
				if (index < 0)
					throw new System.ArgumentOutOfRangeException("index", "Index is less than zero.");
				if (index >= m_ArrayBuffer.Count)
					throw new System.ArgumentOutOfRangeException("index", "Index is greater than Count.");
				return m_ArrayBuffer.GetItem(index);
			}
			set
			{
				if (index < 0)
					throw new System.ArgumentOutOfRangeException("index", "Index is less than zero.");
				if (index >= m_ArrayBuffer.Count)
					throw new System.ArgumentOutOfRangeException("index", "Index is equal to or greater than Count.");
				m_ArrayBuffer = m_ArrayBuffer.SetItem(index, value);
			}
		}
		int System.Collections.IList.Add(object value)
		{
			return Add((PayLoadString)value);
		}
		public int Add(PayLoadString value)
		{
			int index;
			m_ArrayBuffer = m_ArrayBuffer.AddItem(value, out index);
			return index;
		}
		public void Clear()
		{
			m_ArrayBuffer = m_ArrayBuffer.Clear();
		}
		bool System.Collections.IList.Contains(object value)
		{
			return Contains((PayLoadString)value);
		}
		public bool Contains(PayLoadString item)
		{
			return IndexOf(item) >= 0;
		}
		int System.Collections.IList.IndexOf(object value)
		{
			return IndexOf((PayLoadString)value);
		}
		public int IndexOf(PayLoadString value)
		{
			for (int index = 0; index < m_ArrayBuffer.Count; ++index) if (value.Equals(m_ArrayBuffer.GetItem(index))) return index;
			return -1;
		}
		void System.Collections.IList.Insert(int index, object value)
		{
			Insert(index, (PayLoadString)value);
		}
		public void Insert(int index, PayLoadString value)
		{
			if (index < 0)
				throw new System.ArgumentOutOfRangeException("index", "Index is less than zero.");
			if (index > m_ArrayBuffer.Count)
				throw new System.ArgumentOutOfRangeException("index", "Index is greater than Count.");
			m_ArrayBuffer = m_ArrayBuffer.InsertItem(index, value);
		}
		void System.Collections.IList.Remove(object value)
		{
			Remove((PayLoadString)value);
		}
		public void Remove(PayLoadString value)
		{
			((System.Collections.Generic.ICollection<PayLoadString>)this).Remove(value);
		}
		public void RemoveAt(int index)
		{
			if (index < 0)
				throw new System.ArgumentOutOfRangeException("index", "Index is less than zero.");
			if (index >= m_ArrayBuffer.Count)
				throw new System.ArgumentOutOfRangeException("index", "Index is greater or equal than Count.");
			m_ArrayBuffer = m_ArrayBuffer.RemoveItemAt(index);
		}
		#endregion //IList Members
		#region IList<PayLoadString> Members
		int System.Collections.Generic.IList<PayLoadString>.IndexOf(PayLoadString item)
		{
			return IndexOf(item);
		}
		void System.Collections.Generic.IList<PayLoadString>.Insert(int index, PayLoadString item)
		{
			Insert(index, item);
		}
		#endregion //IList<PayLoadString> Members
		#region ICollection Members
		public override int Count
		{
			get { return (m_ArrayBuffer.Count); }
		}
		public override bool IsSynchronized
		{
			get { return false; }
		}
		public override object SyncRoot
		{
			get { return this; }
		}
		public override void CopyTo(System.Array array, int index)
		{
			if (array == null)
				throw new System.ArgumentNullException("array");
			if (index < 0)
				throw new System.ArgumentOutOfRangeException("index", "Index is less than zero.");
			if (index + m_ArrayBuffer.Count > array.Length)
				throw new System.ArgumentOutOfRangeException("index", "Index is greater or equal than Count.");

			m_ArrayBuffer.CopyTo(array, index);
		}
		#endregion //ICollection Members

		#region ICollection<PayLoadString> Members
		void System.Collections.Generic.ICollection<PayLoadString>.Add(PayLoadString value)
		{
			Add(value);
		}

		bool System.Collections.Generic.ICollection<PayLoadString>.Remove(PayLoadString value)
		{
			int index = IndexOf(value);
			if (0 <= index)
			{
				RemoveAt(index);
				return true;
			}
			return false;
		}
		void System.Collections.Generic.ICollection<PayLoadString>.CopyTo(PayLoadString[] array, int index)
		{
			if (array == null)
				throw new System.ArgumentNullException("array");
			CopyTo(array, index);
		}
		#endregion
		#region IEnumerable Members
		public override System.Collections.IEnumerator GetEnumerator()
		{
			return new CoreArrayEnumerator< PayLoadString>(this);
		}
		#endregion

		#region IEnumerable<PayLoadString> Members
		System.Collections.Generic.IEnumerator< PayLoadString> System.Collections.Generic.IEnumerable< PayLoadString>.GetEnumerator ()
		{
			return new CoreArrayEnumerator< PayLoadString>(this);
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
			if (obj == null)
				return 1;
			ArrayOfPayLoadString rhs = obj as ArrayOfPayLoadString;
			if (rhs == null)
				return 1;
			return m_ArrayBuffer.CompareTo(rhs.m_ArrayBuffer);
		}

		#endregion

		#region CoreArray abstract members
		public override ArrayId TypeId
		{
			get { return s_TypeId; }
		}
		#endregion

		#region Object overridden methods
		public override bool Equals(object obj)
		{
			bool isEqual = obj != null && obj.GetType() == GetType();
			if (isEqual)
			{
				ArrayOfPayLoadString rhs = obj as ArrayOfPayLoadString;
				isEqual = ((object)m_ArrayBuffer).Equals(rhs.m_ArrayBuffer);
			}
			return isEqual;
		}
		public override int GetHashCode()
		{
			return ((object)m_ArrayBuffer).GetHashCode();
		}
		#endregion

		#region Member variables
		ArrayOfPayLoadStringBuffer m_ArrayBuffer;
		#endregion
		static readonly ArrayId s_TypeId = GeneratedCodeHelper.CreateArrayId(0x00224206);
	}
	#endregion //typeArrayOf PayLoadString
	/// <summary>Wraps changes to the <see cref="T:Siemens.Welrator.Lang.Model.Idents.ArrayOfTemplateParameterBuffer" />.</summary>
	[System.Serializable]
	[System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	public class ArrayOfTemplateParameterBuffer : CoreArrayBuffer, System.IComparable
	{
		protected ArrayOfTemplateParameterBuffer(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			if (info == null)
				throw new System.ArgumentNullException(nameof(info));
			m_Data = (TemplateParameter[])info.GetValue("arraydata", typeof(TemplateParameter[]));
			m_Count = (int)info.GetValue("arraycount", typeof(int));
			m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfArray(m_Data, false);
		}
		public ArrayOfTemplateParameterBuffer() : this(16)
		{}
		public ArrayOfTemplateParameterBuffer(int capacity)
		{
			m_Data = new TemplateParameter[capacity];
			m_Count = 0;
			m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfArray(m_Data, false);
		}
		public ArrayOfTemplateParameterBuffer(TemplateParameter[] initialData)
		{
			if (initialData == null)
                throw new System.ArgumentNullException(nameof(initialData));
			m_Data = new TemplateParameter[initialData.Length];
			m_Count = initialData.Length;
			for (int	i = 0;	i < m_Count;	i++)
				m_Data[i] = ((ICopyOnModifySupport< TemplateParameter>)initialData[i]).Clone();
			m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfArray(m_Data, false);
		}
		#region CoreArrayBuffer implementation
		public override CoreArray CreateCoreArray()
		{
			return new ArrayOfTemplateParameter((ArrayOfTemplateParameterBuffer)((ICopyOnModifySupport)this).Clone());
		}
		protected virtual ArrayOfTemplateParameterBuffer GetCopy()
		{
			//call parent and then do more copying.
			ArrayOfTemplateParameterBuffer result = (ArrayOfTemplateParameterBuffer)base.MemberwiseClone();
			result.m_Data = new TemplateParameter[m_Count];
			for (int	i = 0;	i < result.m_Count;	i++)
				result.m_Data[i] = ((ICopyOnModifySupport< TemplateParameter>)m_Data[i]).Clone();
			result.UsageCount = 1;
			if (UsageCount < short.MaxValue)
				UsageCount --;
			return result;
		}
		public override void RemoveFromMemory()
		{
			base.RemoveFromMemory();
			if (UsageCount == 0)
			{
				for (int	i = 0;	i < m_Count;	i++)
					((ICopyOnModifySupport)m_Data[i]).RemoveFromMemory();
			}
		}
		public override bool Equals(object obj)
		{
			ArrayOfTemplateParameterBuffer rhs = obj as ArrayOfTemplateParameterBuffer;
			if ((object)rhs == null)
				return false;
			return GeneratedCodeHelper.EquateArrays(m_Data, rhs.m_Data, m_Count, rhs.m_Count);
		}
		public override int GetHashCode()
		{
			if (this.m_Count == 0 || this.m_Data == null)
				return 0;
			int result = this.m_Count * 7
				<< 1;
			for (int i = 0; i < this.m_Count; ++i)
				result += this.m_Data[i].GetHashCode();
			return result;
		}
		public override int CompareTo(object obj)
		{
			int res = 0;
			if (obj == null)
			{
				res = 1;
			}
			else
			{
				ArrayOfTemplateParameterBuffer rhs = obj as ArrayOfTemplateParameterBuffer;
				if ((object)rhs == null)
					return 1; // not valid
				res = GeneratedCodeHelper.CompareArrays(m_Data, rhs.m_Data, m_Count, rhs.m_Count);
			}
			return res;
		}
		public override void GetData(System.Array data)
		{
			if (data == null)
				throw new System.ArgumentNullException(nameof(data));
			System.Array.Copy(m_Data, data, m_Count);
		}
		public override void SetData(System.Array data)
		{
			if (data == null)
				throw new System.ArgumentNullException(nameof(data));
			m_Count = data.Length;
			if (m_Count > m_Data.Length)
				m_Data = new TemplateParameter[m_Count];
			System.Array.Clear(m_Data, m_Count, m_Data.Length - m_Count);
			for (int	i = 0;	i < m_Count;	i++)
				m_Data[i] = (TemplateParameter)((object[])data)[i];
			m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfArray(m_Data, false);
		}
		/// <summary>Gets the number of elements that array currently holds.</summary>
		/// <value>non-negative number</value>
		public override int ElementCount
		{
			get { return m_Count; }
		}
		public override ArrayId TypeId
		{
			get { return s_TypeId; }
		}
		#endregion //CoreArrayBuffer implementation
		#region custom implementation
		#region Memory management methods
		protected override int GetEstimatedSize()
		{
			return GeneratedCodeHelper.AlignedSize(base.GetEstimatedSize() + 8 + IntPtr.Size) + m_EstimatedContentSize;
		}
		#endregion
		#region Array element methods
		public int Count { get { return m_Count; } }
		/// <summary>Sets the item.</summary>
		/// <param name="index">The index.</param>
		/// <returns>ArrayOfTemplateParameterBuffer.</returns>
		public ArrayOfTemplateParameterBuffer SetItem(int index, TemplateParameter value)
		{
			//Copy if shared
			ArrayOfTemplateParameterBuffer core_temp = this;
			if (UsageCount > 1)
			{
				core_temp = GetCopy();
				return core_temp.SetItem(index, value);
			}
			// swap items and calculate memory
			TemplateParameter old_value = m_Data[index];
			TemplateParameter new_value = (TemplateParameter)GeneratedCodeHelper.PrepareCoreStructure(m_Data[index], (ICopyOnModifySupport)((ICopyOnModifySupport)value).Clone());
			m_Data[index] = new_value;
			m_EstimatedContentSize -= ((IManagedMemoryInfo)old_value).GetEstimatedSize();
			m_EstimatedContentSize += ((IManagedMemoryInfo)new_value).GetEstimatedSize();
			// return summary core structure
			return core_temp;
		}
		/// <summary>Gets the item.</summary>
		/// <param name="index">The index.</param>
		/// <returns>TemplateParameter.</returns>
		public TemplateParameter GetItem(int index)
		{
			return ((ICopyOnModifySupport< TemplateParameter>)m_Data[index]).Clone();
		}
		public ArrayOfTemplateParameterBuffer AddItem(TemplateParameter value, out int index)
		{
			//Copy if shared
			ArrayOfTemplateParameterBuffer core_temp = this;
			if (UsageCount > 1)
			{
				core_temp = GetCopy();
				return core_temp.AddItem(value, out index);
			}
			GrowBuffer();
			TemplateParameter new_value = ((ICopyOnModifySupport< TemplateParameter>)value).Clone();
			m_Data[m_Count++] = new_value;
			index = m_Count - 1;
			m_EstimatedContentSize += ((IManagedMemoryInfo)new_value).GetEstimatedSize();
			return core_temp;
		}
		public ArrayOfTemplateParameterBuffer Clear()
		{
			//Copy if shared
			ArrayOfTemplateParameterBuffer core_temp = this;
			if (UsageCount > 1)
			{
				core_temp = GetCopy();
				return core_temp.Clear();
			}
			for (int i = 0; i < m_Count; ++i)
				((ICopyOnModifySupport)m_Data[i]).RemoveFromMemory();
			m_Data = new TemplateParameter[m_Count];
			m_Count = 0;
			m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfArray(m_Data, false);
			return core_temp;
		}
		public ArrayOfTemplateParameterBuffer InsertItem(int index, TemplateParameter value)
		{
			//Copy if shared
			ArrayOfTemplateParameterBuffer core_temp = this;
			if (UsageCount > 1)
			{
				core_temp = GetCopy();
				return core_temp.InsertItem(index, value);
			}
			GrowBuffer();
			TemplateParameter new_value = ((ICopyOnModifySupport< TemplateParameter>)value).Clone();
			if (index == m_Count)
			{
				m_Data[index] = new_value;
				++m_Count;
			}
			else
			{
				for (int i = m_Count; i > index; --i)
					m_Data[i] = m_Data[i - 1];
				m_Data[index] = new_value;
				++m_Count;
			}
			m_EstimatedContentSize += ((IManagedMemoryInfo)new_value).GetEstimatedSize();
			return core_temp;
		}
		public ArrayOfTemplateParameterBuffer RemoveItemAt(int index)
		{
			//Copy if shared
			ArrayOfTemplateParameterBuffer core_temp = this;
			if (UsageCount > 1)
			{
				core_temp = GetCopy();
				return core_temp.RemoveItemAt(index);
			}
			((ICopyOnModifySupport)m_Data[index]).RemoveFromMemory();
			TemplateParameter old_value = m_Data[index];
			if (index == m_Count - 1)
				--m_Count;
			else
			{
				for (int i = index; i < m_Count - 1; ++i)
					m_Data[i] = m_Data[i + 1];
				--m_Count;
			}
			m_EstimatedContentSize -= ((IManagedMemoryInfo)old_value).GetEstimatedSize();
			return core_temp;
		}
		#region CopyToMethods
		public void CopyTo(System.Array array, int index)
		{
			if (array == null)
				throw new System.ArgumentNullException(nameof(array));
			System.Array.Copy(m_Data, 0, array, index, m_Count);
		}
		#endregion
		#region Serialization specific members
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			if (info == null)
				throw new System.ArgumentNullException(nameof(info));
			ShrinkBuffer();
			info.AddValue("arraydata", m_Data);
			info.AddValue("arraycount", m_Count);
		}
		#endregion	
		#endregion Array element methods

		#region Private members
		/// <summary>Grows the buffer.
		/// </summary>
		private void GrowBuffer()
		{
			if (m_Count >= m_Data.Length)
			{
				Array.Resize(ref m_Data, m_Data.Length < 16 ? 16 : m_Data.Length * 2);
			}
		}
		/// <summary>
		/// Shrinks the buffer to the number of elements it holds.
		/// </summary>
		private void ShrinkBuffer()
		{
			if (m_Count < m_Data.Length)
				Array.Resize(ref m_Data, m_Count);
		}
		TemplateParameter[] m_Data;
		int m_Count;
		// estimated memory allocated for array structure.
		int m_EstimatedContentSize;
		#endregion
		#endregion //custom implementation
		static readonly ArrayId s_TypeId = GeneratedCodeHelper.CreateArrayId(0x00224208);
	}

	#region ArrayOf TemplateParameter

	[System.Serializable()]
	[System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	public sealed class ArrayOfTemplateParameter : CoreArray, System.Collections.IList, 
		System.Collections.Generic.IList<TemplateParameter>, ICoreArrayInternal
		, System.IComparable
	{
		public ArrayOfTemplateParameter() 
		{
			m_ArrayBuffer = new ArrayOfTemplateParameterBuffer (16);
		}

		public ArrayOfTemplateParameter (int capacity) 
		{ 
			if (capacity < 0)
				throw new System.ArgumentOutOfRangeException("capacity", capacity, "capacity must be 0 or larger");
			m_ArrayBuffer = new ArrayOfTemplateParameterBuffer (capacity); 
		}

		public ArrayOfTemplateParameter(TemplateParameter[] initialData)
		{ 
			if (initialData != null) 
				m_ArrayBuffer = new ArrayOfTemplateParameterBuffer (initialData);
			else 
				m_ArrayBuffer = new ArrayOfTemplateParameterBuffer (16); 
		}

		internal ArrayOfTemplateParameter (ArrayOfTemplateParameterBuffer buffer) { m_ArrayBuffer = buffer; }

		#region IList Members
		public bool IsFixedSize
		{
			get { return false; }
		}
		public bool IsReadOnly
		{
			get { return false; }
		}
		object System.Collections.IList.this[int index]
		{
			get { return this[index]; }
			set { this[index] = (TemplateParameter)value; }
		}
		public TemplateParameter this[int index]
		{
			get
			{
				if (index < 0)
					throw new System.ArgumentOutOfRangeException("index", "Index is less than zero.");
				if (index >= m_ArrayBuffer.Count)
					throw new System.ArgumentOutOfRangeException("index", "Index is greater than Count.");
				return m_ArrayBuffer.GetItem(index);
			}
			set
			{
				if (index < 0)
					throw new System.ArgumentOutOfRangeException("index", "Index is less than zero.");
				if (index >= m_ArrayBuffer.Count)
					throw new System.ArgumentOutOfRangeException("index", "Index is equal to or greater than Count.");
				m_ArrayBuffer = m_ArrayBuffer.SetItem(index, value);
			}
		}
		int System.Collections.IList.Add(object value)
		{
			return Add((TemplateParameter)value);
		}
		public int Add(TemplateParameter value)
		{
			int index;
			m_ArrayBuffer = m_ArrayBuffer.AddItem(value, out index);
			return index;
		}
		public void Clear()
		{
			m_ArrayBuffer = m_ArrayBuffer.Clear();
		}
		bool System.Collections.IList.Contains(object value)
		{
			return Contains((TemplateParameter)value);
		}
		public bool Contains(TemplateParameter item)
		{
			return IndexOf(item) >= 0;
		}
		int System.Collections.IList.IndexOf(object value)
		{
			return IndexOf((TemplateParameter)value);
		}
		public int IndexOf(TemplateParameter value)
		{
			for (int index = 0; index < m_ArrayBuffer.Count; ++index) if (value.Equals(m_ArrayBuffer.GetItem(index))) return index;
			return -1;
		}
		void System.Collections.IList.Insert(int index, object value)
		{
			Insert(index, (TemplateParameter)value);
		}
		public void Insert(int index, TemplateParameter value)
		{
			if (index < 0)
				throw new System.ArgumentOutOfRangeException("index", "Index is less than zero.");
			if (index > m_ArrayBuffer.Count)
				throw new System.ArgumentOutOfRangeException("index", "Index is greater than Count.");
			m_ArrayBuffer = m_ArrayBuffer.InsertItem(index, value);
		}
		void System.Collections.IList.Remove(object value)
		{
			Remove((TemplateParameter)value);
		}
		public void Remove(TemplateParameter value)
		{
			((System.Collections.Generic.ICollection<TemplateParameter>)this).Remove(value);
		}
		public void RemoveAt(int index)
		{
			if (index < 0)
				throw new System.ArgumentOutOfRangeException("index", "Index is less than zero.");
			if (index >= m_ArrayBuffer.Count)
				throw new System.ArgumentOutOfRangeException("index", "Index is greater or equal than Count.");
			m_ArrayBuffer = m_ArrayBuffer.RemoveItemAt(index);
		}
		#endregion //IList Members
		#region IList<TemplateParameter> Members
		int System.Collections.Generic.IList<TemplateParameter>.IndexOf(TemplateParameter item)
		{
			return IndexOf(item);
		}
		void System.Collections.Generic.IList<TemplateParameter>.Insert(int index, TemplateParameter item)
		{
			Insert(index, item);
		}
		#endregion //IList<TemplateParameter> Members
		#region ICollection Members
		public override int Count
		{
			get { return (m_ArrayBuffer.Count); }
		}
		public override bool IsSynchronized
		{
			get { return false; }
		}
		public override object SyncRoot
		{
			get { return this; }
		}
		public override void CopyTo(System.Array array, int index)
		{
			if (array == null)
				throw new System.ArgumentNullException("array");
			if (index < 0)
				throw new System.ArgumentOutOfRangeException("index", "Index is less than zero.");
			if (index + m_ArrayBuffer.Count > array.Length)
				throw new System.ArgumentOutOfRangeException("index", "Index is greater or equal than Count.");

			m_ArrayBuffer.CopyTo(array, index);
		}
		#endregion //ICollection Members

		#region ICollection<TemplateParameter> Members
		void System.Collections.Generic.ICollection<TemplateParameter>.Add(TemplateParameter value)
		{
			Add(value);
		}

		bool System.Collections.Generic.ICollection<TemplateParameter>.Remove(TemplateParameter value)
		{
			int index = IndexOf(value);
			if (0 <= index)
			{
				RemoveAt(index);
				return true;
			}
			return false;
		}
		void System.Collections.Generic.ICollection<TemplateParameter>.CopyTo(TemplateParameter[] array, int index)
		{
			if (array == null)
				throw new System.ArgumentNullException("array");
			CopyTo(array, index);
		}
		#endregion
		#region IEnumerable Members
		public override System.Collections.IEnumerator GetEnumerator()
		{
			return new CoreArrayEnumerator< TemplateParameter>(this);
		}
		#endregion

		#region IEnumerable<TemplateParameter> Members
		System.Collections.Generic.IEnumerator< TemplateParameter> System.Collections.Generic.IEnumerable< TemplateParameter>.GetEnumerator ()
		{
			return new CoreArrayEnumerator< TemplateParameter>(this);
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
			if (obj == null)
				return 1;
			ArrayOfTemplateParameter rhs = obj as ArrayOfTemplateParameter;
			if (rhs == null)
				return 1;
			return m_ArrayBuffer.CompareTo(rhs.m_ArrayBuffer);
		}

		#endregion

		#region CoreArray abstract members
		public override ArrayId TypeId
		{
			get { return s_TypeId; }
		}
		#endregion

		#region Object overridden methods
		public override bool Equals(object obj)
		{
			bool isEqual = obj != null && obj.GetType() == GetType();
			if (isEqual)
			{
				ArrayOfTemplateParameter rhs = obj as ArrayOfTemplateParameter;
				isEqual = ((object)m_ArrayBuffer).Equals(rhs.m_ArrayBuffer);
			}
			return isEqual;
		}
		public override int GetHashCode()
		{
			return ((object)m_ArrayBuffer).GetHashCode();
		}
		#endregion

		#region Member variables
		ArrayOfTemplateParameterBuffer m_ArrayBuffer;
		#endregion
		static readonly ArrayId s_TypeId = GeneratedCodeHelper.CreateArrayId(0x00224208);
	}
	#endregion //typeArrayOf TemplateParameter
#pragma warning restore CS0168, CS1573, CS1591
}
