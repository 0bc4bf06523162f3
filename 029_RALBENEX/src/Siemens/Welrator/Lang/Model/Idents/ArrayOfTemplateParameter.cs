namespace Siemens.Welrator.Lang.Model.Idents
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	
	using Siemens.Automation.ObjectFrame;
	using Siemens.Automation.ObjectFrame.Private;
	using Siemens.Automation.ObjectFrame.Meta;
	
	[Serializable]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	public sealed class ArrayOfTemplateParameter : CoreArray, System.Collections.IList, System.Collections.Generic.IList<TemplateParameter>, Siemens.Automation.ObjectFrame.Private.ICoreArrayInternal, System.IComparable
	{
		public ArrayOfTemplateParameter()
		{
			this.m_ArrayBuffer = new ArrayOfTemplateParameterBuffer(16);
		}
		
		public ArrayOfTemplateParameter(int capacity)
		{
			if (capacity < 0)
			{
				throw new ArgumentOutOfRangeException("capacity", capacity, "capacity must be 0 or larger");
			}
			
			this.m_ArrayBuffer = new ArrayOfTemplateParameterBuffer(capacity);
		}
		
		public ArrayOfTemplateParameter(TemplateParameter[] initialData)
		{
			if (initialData != null)
			{
				this.m_ArrayBuffer = new ArrayOfTemplateParameterBuffer(initialData);
			}
			else
			{
				this.m_ArrayBuffer = new ArrayOfTemplateParameterBuffer(16);
			}
		}
		
		internal ArrayOfTemplateParameter(ArrayOfTemplateParameterBuffer buffer)
		{
			this.m_ArrayBuffer = buffer;
		}
		
		#region IList Members
		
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
		
		System.Object System.Collections.IList.this[int index]
		{
			get
			{
				return this[index];
			}
			set
			{
				this[index] = (TemplateParameter)value;
			}
		}
		
		public TemplateParameter this[int index]
		{
			get
			{
				if (index < 0)
				{
					throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
				}
				else if (index >= this.m_ArrayBuffer.Count)
				{
					throw new ArgumentOutOfRangeException("index", "Index is greater than Count.");
				}
				
				return this.m_ArrayBuffer.GetItem(index);
			}
			set
			{
				if (index < 0)
				{
					throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
				}
				else if (index >= this.m_ArrayBuffer.Count)
				{
					throw new ArgumentOutOfRangeException("index", "Index is equal to or greater than Count.");
				}
				
				this.m_ArrayBuffer = this.m_ArrayBuffer.SetItem(index, value);
			}
		}
		
		int System.Collections.IList.Add(System.Object value)
		{
			return this.Add((TemplateParameter)value);
		}
		
		public int Add(TemplateParameter value)
		{
			int index;
			this.m_ArrayBuffer = this.m_ArrayBuffer.AddItem(value, out index);
			return index;
		}
		
		public void Clear()
		{
			this.m_ArrayBuffer = this.m_ArrayBuffer.Clear();
		}
		
		bool System.Collections.IList.Contains(System.Object value)
		{
			return this.Contains((TemplateParameter)value);
		}
		
		public bool Contains(TemplateParameter item)
		{
			return IndexOf(item) >= 0;
		}
		
		int System.Collections.IList.IndexOf(System.Object value)
		{
			return this.IndexOf((TemplateParameter)value);
		}
		
		public int IndexOf(TemplateParameter value)
		{
			for (int i = 0; i < this.m_ArrayBuffer.Count; i++)
			{
				if (value.Equals(this.m_ArrayBuffer.GetItem(i)))
				{
					return i;
				}
			}
			
			return -1;
		}
		
		void System.Collections.IList.Insert(int index, System.Object value)
		{
			this.Insert(index, (TemplateParameter)value);
		}
		
		public void Insert(int index, TemplateParameter value)
		{
			if (index < 0)
			{
				throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
			}
			else if (index > this.m_ArrayBuffer.Count)
			{
				throw new ArgumentOutOfRangeException("index", "Index is greater than Count.");
			}
			
			this.m_ArrayBuffer = this.m_ArrayBuffer.InsertItem(index, value);
		}
		
		void System.Collections.IList.Remove(System.Object value)
		{
			this.Remove((TemplateParameter)value);
		}
		
		public void Remove(TemplateParameter value)
		{
			((System.Collections.Generic.ICollection<TemplateParameter>)this).Remove(value);
		}
		
		public void RemoveAt(int index)
		{
			if (index < 0)
			{
				throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
			}
			else if (index >= this.m_ArrayBuffer.Count)
			{
				throw new ArgumentOutOfRangeException("index", "Index is greater or equal than Count.");
			}
			
			this.m_ArrayBuffer = this.m_ArrayBuffer.RemoveItemAt(index);
		}
		
		#endregion
		
		#region IList<TemplateParameter> Members
		
		int System.Collections.Generic.IList<TemplateParameter>.IndexOf(TemplateParameter item)
		{
			return IndexOf(item);
		}
		
		void System.Collections.Generic.IList<TemplateParameter>.Insert(int index, TemplateParameter item)
		{
			Insert(index, item);
		}
		
		#endregion
		
		#region ICollection Members
		
		public override int Count
		{
			get
			{
				return this.m_ArrayBuffer.Count;
			}
		}
		
		public override bool IsSynchronized
		{
			get
			{
				return false;
			}
		}
		
		public override Object SyncRoot
		{
			get
			{
				return this;
			}
		}
		
		public override void CopyTo(Array array, int index)
		{
			if (array == null)
			{
				throw new ArgumentNullException("array");
			}
			else if (index < 0)
			{
				throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
			}
			else if (index + this.m_ArrayBuffer.Count > array.Length)
			{
				throw new ArgumentOutOfRangeException("index", "Index is greater or equal than Count.");
			}
			
			this.m_ArrayBuffer.CopyTo(array, index);
		}
		
		#endregion
		
		#region ICollection<TemplateParameter> Members
		
		void System.Collections.Generic.ICollection<TemplateParameter>.Add(TemplateParameter value)
		{
			Add(value);
		}
		
		bool System.Collections.Generic.ICollection<TemplateParameter>.Remove(TemplateParameter value)
		{
			int index = this.IndexOf(value);
			if (0 <= index)
			{
				this.RemoveAt(index);
				return true;
			}
			else
			{
				return false;
			}
		}
		
		void System.Collections.Generic.ICollection<TemplateParameter>.CopyTo(TemplateParameter[] array, int index)
		{
			if (array == null)
			{
				throw new ArgumentNullException("array");
			}
			CopyTo((Array)array, index);
		}
		
		#endregion
		
		#region IEnumerable Members
		
		public override IEnumerator GetEnumerator()
		{
			return new Siemens.Automation.ObjectFrame.CoreArray.CoreArrayEnumerator<TemplateParameter>(this);
		}
		
		System.Collections.Generic.IEnumerator<TemplateParameter> System.Collections.Generic.IEnumerable<TemplateParameter>.GetEnumerator()
		{
			return new Siemens.Automation.ObjectFrame.CoreArray.CoreArrayEnumerator<TemplateParameter>(this);
		}
		
		#endregion
		
		#region ICoreArrayInternal Members
		
		CoreArrayBuffer ICoreArrayInternal.Buffer
		{
			get
			{
				return this.m_ArrayBuffer;
			}
		}
		
		public int CompareTo(Object obj)
		{
			if (obj == null)
			{
				return 1;
			}
			
			ArrayOfTemplateParameter typedObj = obj as Siemens.Welrator.Lang.Model.Idents.ArrayOfTemplateParameter;
			if (typedObj == null)
			{
				return 1;
			}
			
			return this.m_ArrayBuffer.CompareTo(typedObj.m_ArrayBuffer);
		}
		#endregion
		
		public override ArrayId TypeId
		{
			get
			{
				return ArrayOfTemplateParameter.s_TypeId;
			}
		}
		
		public override bool Equals(Object obj)
		{
			if (obj != null && obj.GetType() == this.GetType())
			{
				ArrayOfTemplateParameter rhs = obj as ArrayOfTemplateParameter;
				return this.m_ArrayBuffer.Equals(rhs.m_ArrayBuffer);
			}
			else
			{
				return false;
			}
		}
		
		public override int GetHashCode()
		{
			return this.m_ArrayBuffer.GetHashCode();
		}
		
		private readonly static ArrayId s_TypeId = GeneratedCodeHelper.CreateArrayId(2245128);
		
		private ArrayOfTemplateParameterBuffer m_ArrayBuffer;
	}
}
