namespace Siemens.Welrator.Lang.Model.Idents
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	
	using Siemens.Automation.ObjectFrame;
	using Siemens.Automation.ObjectFrame.Private;
	using Siemens.Automation.ObjectFrame.Meta;
	
	[Serializable]
	[System.CLSCompliant(false)]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	public sealed class ArrayOfUInt : CoreArray, System.Collections.IList, System.Collections.Generic.IList<uint>, Siemens.Automation.ObjectFrame.Private.ICoreArrayInternal, System.IComparable
	{
		public ArrayOfUInt()
		{
			this.m_ArrayBuffer = new ArrayOfUIntBuffer(16);
		}
		
		public ArrayOfUInt(int capacity)
		{
			if (capacity < 0)
			{
				throw new ArgumentOutOfRangeException("capacity", capacity, "capacity must be 0 or larger");
			}
			
			this.m_ArrayBuffer = new ArrayOfUIntBuffer(capacity);
		}
		
		public ArrayOfUInt(uint[] initialData)
		{
			if (initialData != null)
			{
				this.m_ArrayBuffer = new ArrayOfUIntBuffer(initialData);
			}
			else
			{
				this.m_ArrayBuffer = new ArrayOfUIntBuffer(16);
			}
		}
		
		internal ArrayOfUInt(ArrayOfUIntBuffer buffer)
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
				this[index] = (uint)value;
			}
		}
		
		public uint this[int index]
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
			return this.Add((uint)value);
		}
		
		public int Add(uint value)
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
			return this.Contains((uint)value);
		}
		
		public bool Contains(uint item)
		{
			return IndexOf(item) >= 0;
		}
		
		int System.Collections.IList.IndexOf(System.Object value)
		{
			return this.IndexOf((uint)value);
		}
		
		public int IndexOf(uint value)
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
			this.Insert(index, (uint)value);
		}
		
		public void Insert(int index, uint value)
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
			this.Remove((uint)value);
		}
		
		public void Remove(uint value)
		{
			((System.Collections.Generic.ICollection<uint>)this).Remove(value);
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
		
		#region IList<uint> Members
		
		int System.Collections.Generic.IList<uint>.IndexOf(uint item)
		{
			return IndexOf(item);
		}
		
		void System.Collections.Generic.IList<uint>.Insert(int index, uint item)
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
		
		#region ICollection<uint> Members
		
		void System.Collections.Generic.ICollection<uint>.Add(uint value)
		{
			Add(value);
		}
		
		bool System.Collections.Generic.ICollection<uint>.Remove(uint value)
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
		
		void System.Collections.Generic.ICollection<uint>.CopyTo(uint[] array, int index)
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
			return new Siemens.Automation.ObjectFrame.CoreArray.CoreArrayEnumerator<uint>(this);
		}
		
		System.Collections.Generic.IEnumerator<uint> System.Collections.Generic.IEnumerable<uint>.GetEnumerator()
		{
			return new Siemens.Automation.ObjectFrame.CoreArray.CoreArrayEnumerator<uint>(this);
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
			
			ArrayOfUInt typedObj = obj as Siemens.Welrator.Lang.Model.Idents.ArrayOfUInt;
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
				return ArrayOfUInt.s_TypeId;
			}
		}
		
		public override bool Equals(Object obj)
		{
			if (obj != null && obj.GetType() == this.GetType())
			{
				ArrayOfUInt rhs = obj as ArrayOfUInt;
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
		
		private readonly static ArrayId s_TypeId = GeneratedCodeHelper.CreateArrayId(2245129);
		
		private ArrayOfUIntBuffer m_ArrayBuffer;
	}
}
