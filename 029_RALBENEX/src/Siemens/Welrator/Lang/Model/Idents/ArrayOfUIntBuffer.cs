namespace Siemens.Welrator.Lang.Model.Idents
{
	using System;
	using System.Runtime.Serialization;
	
	using Siemens.Automation.ObjectFrame;
	using Siemens.Automation.ObjectFrame.Private;
	using Siemens.Automation.ObjectFrame.Meta;
	
	[Serializable]
	[System.CLSCompliant(false)]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	public class ArrayOfUIntBuffer : CoreArrayBuffer, System.IComparable
	{
		#region serialization
		
		protected ArrayOfUIntBuffer(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			
			this.m_Data = (uint[])info.GetValue("arraydata", typeof(uint[]));
			this.m_Count = (int)info.GetValue("arraycount", typeof(int));
		}
		
		#endregion
		
		public ArrayOfUIntBuffer() : this(16) {}
		
		public ArrayOfUIntBuffer(int capacity)
		{
			this.m_Data = new uint[capacity];
			this.m_Count = 0;
		}
		
		public ArrayOfUIntBuffer(uint[] initialData)
		{
			if (initialData == null)
			{
				throw new ArgumentNullException("initialData");
			}
			this.m_Data = new uint[initialData.Length];
			this.m_Count = initialData.Length;
			for (int i = 0; i < this.m_Count; i++)
			{
				this.m_Data[i] = initialData[i];
			}
		}

		public override CoreArray CreateCoreArray()
		{
			return new Siemens.Welrator.Lang.Model.Idents.ArrayOfUInt((Siemens.Welrator.Lang.Model.Idents.ArrayOfUIntBuffer)this.Clone());
		}

		protected virtual ArrayOfUIntBuffer GetCopy()
		{
			ArrayOfUIntBuffer other = (ArrayOfUIntBuffer)base.MemberwiseClone();
			other.m_Data = new uint[this.m_Count];
			
			for (int i = 0; i < other.m_Count; i++)
			{
				other.m_Data[i] = m_Data[i];
			}
			other.UsageCount = (short)1;
			
			if (UsageCount < Int16.MaxValue)
				UsageCount--;
				
			
			return other;
		}

		public override void RemoveFromMemory()
		{
			base.RemoveFromMemory ();
		}

		public override bool Equals(Object obj)
		{
			ArrayOfUIntBuffer rhs = obj as ArrayOfUIntBuffer;
			if (rhs == null)
			{
				return false;
			}
			
			return GeneratedCodeHelper.EquateArrays(this.m_Data, rhs.m_Data, this.m_Count, rhs.m_Count);
		}
		
		public override int GetHashCode()
		{
			if (this.m_Count == 0 || this.m_Data == null)
			{
				return 0;
			}
			int result = this.m_Count * 7 << 1;
			for ( int i = 0; i < this.m_Count; i++ ) 
			{
				result += this.m_Data[i].GetHashCode();
			}
			return result;
		}
		
		public override int CompareTo(Object obj)
		{
			int valDiff = 0;
			if (obj == null)
			{
				valDiff = 1;
			}
			else
			{
				ArrayOfUIntBuffer o = obj as ArrayOfUIntBuffer;
				if (o == null)
				{
					return 1;
				}
				valDiff = GeneratedCodeHelper.CompareArrays(this.m_Data, o.m_Data, this.m_Count, o.m_Count );
			}
			return valDiff;
		}

		public override void GetData(Array data)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			Array.Copy(this.m_Data, data, this.m_Count);
		}

		public override void SetData(Array data)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			
			this.m_Count = data.Length;
			this.m_Data = (uint[])data;
		}

		public override int ElementCount
		{
			get
			{
				return this.m_Count;
			}
		}
		
		public override ArrayId TypeId
		{
			get
			{
				return ArrayOfUIntBuffer.s_TypeId;
			}
		}

		protected override int GetEstimatedSize()
		{
			int size = GeneratedCodeHelper.AlignedSize(base.GetEstimatedSize()+4 // m_Count
			                                           +System.IntPtr.Size); // m_Data-Reference
			
			if (m_Data != null)
			{
				size += GeneratedCodeHelper.AlignedSize(GeneratedCodeHelper.ValueTypeArrayOverhead + (this.m_Data.Length * 4)); // m_Data
			}
			
			return size;
		}
		
		#region Inner implementation

		#region read-only properties
		
		public int Count
		{
			get
			{
				return this.m_Count;
			}
		}
		
		#endregion
		
		public ArrayOfUIntBuffer SetItem(int index, uint value)
		{
			ArrayOfUIntBuffer retBuffer = this;
			if (UsageCount > 1)
			{
				retBuffer = GetCopy();
				return retBuffer.SetItem(index, value);
			}
			else
			{
				uint val = value;
				this.m_Data[index] = val;
			}
			return retBuffer;
		}

		public uint GetItem(int index)
		{
			return this.m_Data[index];
		}

		public ArrayOfUIntBuffer AddItem(uint value, out int index)
		{
			ArrayOfUIntBuffer retBuffer = this;
			if (UsageCount > 1)
			{
				retBuffer = GetCopy();
				return retBuffer.AddItem(value, out index);
			}
			else
			{
				GrowBuffer();
				uint val = value;
				this.m_Data[this.m_Count++] = val;
				index = this.m_Count - 1;
			}
			return retBuffer;
		}

		public ArrayOfUIntBuffer Clear()
		{
			ArrayOfUIntBuffer retBuffer = this;
			if (UsageCount > 1)
			{
				retBuffer = GetCopy();
				return retBuffer.Clear();
			}
			else
			{
				this.m_Data = new uint[this.m_Count];
				this.m_Count = 0;
			}
			return retBuffer;
		}

		public ArrayOfUIntBuffer InsertItem(int index, uint value)
		{
			ArrayOfUIntBuffer retBuffer = this;
			if (UsageCount > 1)
			{
				retBuffer = GetCopy();
				return retBuffer.InsertItem(index, value);
			}
			else
			{
				GrowBuffer();
				uint val = value;
				if (index == this.m_Count)
				{
					this.m_Data[index] = val;
					this.m_Count++;
				}
				else
				{
					for (int i = this.m_Count; i > index; i--)
					{
						this.m_Data[i] = m_Data[i-1];
					}
					this.m_Data[index] = val;
					this.m_Count++;
				}
			}
			return retBuffer;
		}

		public ArrayOfUIntBuffer RemoveItemAt(int index)
		{
			ArrayOfUIntBuffer retBuffer = this;
			if (UsageCount > 1)
			{
				retBuffer = GetCopy();
				return retBuffer.RemoveItemAt(index);
			}
			else
			{
				if (index == this.m_Count - 1)
				{
					this.m_Count--;
				}
				else
				{
					for (int i = index; i < m_Count - 1; i++)
					{
						this.m_Data[i] = m_Data[i+1];
					}
					this.m_Count--;
				}
			}
			return retBuffer;
		}

		public void CopyTo(Array array, int index)
		{
			if (array == null)
			{
				throw new ArgumentNullException("array");
			}
			Array.Copy(this.m_Data, 0, array, index, this.m_Count);
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			
			ShrinkBuffer();
			info.AddValue("arraydata", this.m_Data);
			info.AddValue("arraycount", this.m_Count);
		}

		#region resizing
		
		private void GrowBuffer()
		{
			if (this.m_Count >= this.m_Data.Length)
			{
				Array.Resize(ref this.m_Data, (m_Data.Length<16?16:m_Data.Length*2));
			}
		}
		
		private void ShrinkBuffer()
		{
			if (this.m_Count < this.m_Data.Length)
			{
				Array.Resize(ref this.m_Data, this.m_Count);
			}
		}
		
		#endregion
		
		#endregion
		
		#region member variables
		
		private readonly static ArrayId s_TypeId = GeneratedCodeHelper.CreateArrayId(2245129);
		
		private uint[] m_Data;
		private int m_Count;
		
		#endregion
	}
}
