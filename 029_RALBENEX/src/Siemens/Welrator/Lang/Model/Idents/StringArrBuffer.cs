using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;
using System.Runtime.Serialization;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Idents {
	/// <summary>
	/// StringArrBufferRelationOperations implements the mutators and observers of the StringArrBuffer
	/// </summary>
	[Serializable]
	[System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	public class StringArrBuffer : CoreArrayBuffer, IComparable {
		/// <summary>
		/// The constructor is used by the .NET serializer.
		/// </summary>
		protected StringArrBuffer(SerializationInfo info, StreamingContext context) 
		{
			if (null == info)
			{
				throw new System.ArgumentNullException("info");
			}
			m_Data = (string[])(info.GetValue("arraydata", typeof(string[])));
			m_Count = (int)(info.GetValue("arraycount", typeof(int)));
			m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfStringArray(m_Data);
		}
		/// <summary>
		/// Builds a new StringArrBuffer with a default initial capacity.
		/// </summary>
		public StringArrBuffer() : this(0x10) {
		}
  		
		/// <summary>
		/// Builds a new StringArrBuffer with the specified initial capacity.
		/// </summary>
		/// <param name="capacity">The number of elements that the new StringArrBuffer is initially capable of storing before it needs to dynamically extend the internal buffer size.</param>
		public StringArrBuffer(int capacity) {
			m_Data = new string[capacity];
			m_Count = 0;
			m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfStringArray(m_Data);
		}
  		
		/// <summary>
		/// Builds a new StringArrBuffer that contains all values in the specified array.
		/// The initial capacity and Count of the new StringArrBuffer will be equal to the number of elements in the specified array.
		/// </summary>
		public StringArrBuffer(string[] initialData) {
			if( null == initialData ) {
				throw new System.ArgumentNullException("initialData");
			}
			m_Data = new string[initialData.Length];
			m_Count = initialData.Length;
			for(int i = 0; i < m_Count; ++i) {
				m_Data[i] = NormalizationHelper.Normalize(initialData[i]);
			}
			m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfStringArray(m_Data);
		}
  		
		public override CoreArray CreateCoreArray() {
			return new StringArr((StringArrBuffer)this.Clone());
		}
  		
		#region Copy operation
		protected virtual StringArrBuffer GetCopy() {
			var copy = (StringArrBuffer)MemberwiseClone();
			copy.m_Data = new string[m_Count];
			for(int i = 0; i < copy.m_Count; ++i) {
				copy.m_Data[i] = m_Data[i];
			}
			copy.UsageCount = 1;
			if (UsageCount < Int16.MaxValue) {
				UsageCount--;
			}
  			return copy;
		}
		#endregion
  		
		#region ICoreObject Members
		public override void RemoveFromMemory() {
			base.RemoveFromMemory();
			int usageCount = UsageCount;
		}
  		
		#endregion
		#region OverrideEquals
		public override bool Equals(object obj) {
			var other = obj as StringArrBuffer;
			if (null == other) 
				return false;
			return GeneratedCodeHelper.EquateStringArrays(m_Data, other.m_Data, m_Count, other.m_Count);
		}
		/// <summary>
		/// Serves as a hash function for the
		/// Siemens.Automation.ObjectFrame.ModelObjects.StringArrBuffer class.
		/// </summary>
		/// <returns>A hash code for the current object.</returns>
		public override int GetHashCode() {
			if (0 == m_Count || null == m_Data) {
				return 0;
			}
			else {
				int result = m_Count*7<<1;
				for(int i = 0; i < m_Count; ++i) {
					result += m_Data[i].GetHashCode();
				}
				return result;
			}
		}
		#endregion
		#region IComparable Members
		/// <summary>
		/// CompareTo() is a support function for serialization.
		/// All instances of Simatic Framework CoreDataEntities
		/// implement this function to ensure deterministic serialization
		/// and deserialization.
		/// Note that destructive changes of member variables
		/// will separate all copies of this CoreDataEntity and make
		/// inconsistencies visible. (Example: assume serialization
		/// first sorts the elements using CompareTo() then it
		/// serializes them only the first CoreDataEntity
		/// would be serialized as an array element and the secund
		/// one would instead reference the first one.)
		/// </summary>
		public override int CompareTo(object obj) {
			int result = 0;
			if (null == obj)
				result = 1;
			else {
				StringArrBuffer item = obj as StringArrBuffer;
				if(null == item) return 1;
				result = GeneratedCodeHelper.CompareStringArrays(m_Data, item.m_Data, m_Count, item.m_Count);
			}
			return result;
		}
		#endregion
		#region CoreArrayRelationOperations Members
  		
		public override void GetData(Array data) {
			if (null == data) {
				throw new ArgumentNullException("data");
			}
			Array.Copy(m_Data, data, m_Count);
		}
  		
		/// <exception cref="ArgumentNullException">
		/// Thrown when data is a <c>null</c> reference 
		///  </exception>
		public override void SetData(Array data) {
			if (null == data) {
				throw new ArgumentNullException("data");
			}
			m_Count = data.Length;
			m_Data = (string[])data;
			m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfStringArray(m_Data);
		}
  		
		public override int ElementCount {
			get { 
				return m_Count;
			}
		}
		#endregion
		#region Type Code Support
		public override ArrayId TypeId {
			get { return s_TypeId; }
		}
  		
		#endregion
		#region UnsafeCoreArrayBufferOperations
		/// <summary>GetEstimatedSize()</summary>
		protected override int GetEstimatedSize() {
			int estimatedSize = base.GetEstimatedSize() + 2 * 4 + IntPtr.Size;
			return GeneratedCodeHelper.AlignedSize(estimatedSize) + m_EstimatedContentSize;
		}
		#endregion
		#region StringArrBufferMemberAccessOperations
		public int Count {
			get {
				return m_Count;
			}
		}
  		
		/// <summary>
		/// SetItem is an explicit mutator
		/// </summary>
		/// <exception cref="T:System.ArgumentNullException">
		///	<paramref name="value"/> is a null reference (Nothing in Visual Basic).
		///   </exception>
		/// <exception cref="T:System.IndexOutOfRangeException">
		///	<paramref name="index"/> is negative or larger than count-1
		///   </exception>
		public StringArrBuffer SetItem(int index, string value)
		{
			if( null == value ) {
				throw new System.ArgumentNullException("value");
			}
			StringArrBuffer result = this;
			if (1 < UsageCount) {
				result = GetCopy();
				result = result.SetItem(index, value);
				return result;
			}
			string ovalue = m_Data[index];
			var normValue = NormalizationHelper.Normalize(value);
			m_Data[index] = normValue;
			m_EstimatedContentSize -= GeneratedCodeHelper.EstimateSizeOfString(ovalue);
			m_EstimatedContentSize += GeneratedCodeHelper.EstimateSizeOfString(normValue);
			return result;
  		}
  		
		/// <exception cref="T:System.IndexOutOfRangeException">
		///	<paramref name="index"/> is negative or larger than count-1.
		///   </exception>
		public string GetItem(int index)
		{
			return m_Data[index];
		}
  		
		/// <summary>
		/// AddItem is an explicit mutator. 
		/// </summary>
		/// <exception cref="T:System.ArgumentNullException">
		///	<paramref name="value"/> is a null reference (Nothing in Visual Basic).
		///   </exception>
		public StringArrBuffer AddItem(string value, out int index) {
			if (null == value) {
				throw new System.ArgumentNullException("value");
			}
			StringArrBuffer result = this;
			if (1 < UsageCount) {
				result = GetCopy();
				result = result.AddItem(value, out index);
				return result;
			}
			GrowBuffer();
			var normValue = NormalizationHelper.Normalize(value);
			m_Data[m_Count] = normValue;
			m_Count++;
			index = m_Count - 1;
			m_EstimatedContentSize += GeneratedCodeHelper.EstimateSizeOfString(normValue);
			return result;
		}
		public StringArrBuffer Clear() {
			StringArrBuffer result = this;
			if (1 < UsageCount) {
				result = GetCopy();
				result = result.Clear();
				return result;
			}
			m_Data = new string[m_Count];
			m_Count = 0;
			m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfStringArray(m_Data);
			return result;
		}
  		
		/// <exception cref="T:System.ArgumentNullException">
		///	<paramref name="value"/> is a null reference (Nothing in Visual Basic).
		///   </exception>
		/// <exception cref="T:System.IndexOutOfRangeException">
		///	<paramref name="index"/> is negative or larger than count-1.
		///  </exception>
		public StringArrBuffer InsertItem(int index, string value) {
			if( null == value ) {
				throw new System.ArgumentNullException("value");
			}
			StringArrBuffer result = this;
			if (1 < UsageCount) {
				result = GetCopy();
				result = result.InsertItem(index, value);
				return result;
			}
			GrowBuffer();
			var normValue = NormalizationHelper.Normalize(value);
			if(index==m_Count) {
				m_Data[index] = normValue;
				m_Count++;
			}
			else {
				for(int i = m_Count; i > index; i--) {
					m_Data[i] = m_Data[i-1];
				}
				m_Data[index] = normValue;
				m_Count++;
			}
			m_EstimatedContentSize += GeneratedCodeHelper.EstimateSizeOfString(normValue);
			return result;
		}
  		
		/// <exception cref="T:System.IndexOutOfRangeException">
		///	<paramref name="index"/> is negative or larger than count-1
		///   </exception>
		public StringArrBuffer RemoveItemAt(int index) {
			StringArrBuffer result = this;
			if (1 < UsageCount) {
				result = GetCopy();
				result = result.RemoveItemAt(index);
				return result;
			}
			string ovalue = m_Data[index];
			if (index==m_Count-1)
				m_Count--;
			else {
				for(int i = index; i < m_Count-1; i++) {
		  			m_Data[i]=m_Data[i+1];
				}
				m_Count--;
			}
			m_EstimatedContentSize -= GeneratedCodeHelper.EstimateSizeOfString(ovalue);
			return result;
		}
  		
		/// <exception cref="T:System.ArgumentNullException">
		///	<paramref name="array"/> is a null reference (Nothing in Visual Basic).
		///   </exception>
		public void CopyTo(Array array, int index) {
			if( array == null ) {
				throw new System.ArgumentNullException("array");
			}
			Array.Copy(m_Data, 0, array, index, m_Count);
		}
		#endregion
		#region Custom Serialization Member
		/// <summary>
		/// The function is used by the .NET serializer.
		///	(o.GetObjectData(info, ctxt): Serializes o into info.)
		/// </summary>
		/// <exception cref="T:System.ArgumentNullException">
		///	<paramref name="info"/> is a null reference (Nothing in Visual Basic).
		///   </exception>
		/// <exception cref="SerializationException"> if serialization fails.</exception>
		public override void GetObjectData(SerializationInfo info, StreamingContext context) 
		{
			if (null == info)
			{
				throw new System.ArgumentNullException("info");
			}
			ShrinkBuffer(); // NOTE to working this helps the deserializer to check the capacity
			info.AddValue("arraydata", m_Data);
			info.AddValue("arraycount", m_Count);
		}
		#endregion
		private void GrowBuffer() {
			if(m_Count >= m_Data.Length) {
				m_EstimatedContentSize -= m_Data.Length * IntPtr.Size;
				Array.Resize(ref m_Data, (m_Data.Length < 0x10) ? 0x10 : (m_Data.Length * 2));
				m_EstimatedContentSize += m_Data.Length * IntPtr.Size;
			}
		}
  		
		private void ShrinkBuffer() {
			if(m_Count < m_Data.Length) {
				Array.Resize(ref m_Data, m_Count);
			}
		}
  		
		string[] m_Data;
		int m_Count;
		/// <summary>Estimated content size xml raw length</summary>
		int m_EstimatedContentSize;
		private static readonly ArrayId s_TypeId = GeneratedCodeHelper.CreateArrayId((uint)2245132);
	}
}
