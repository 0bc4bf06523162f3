using System;
using System.Collections;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;
using System.Collections.Generic;
using System.Collections;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Idents {
	/// <summary>StringArr is an immutable implementation of the IList interface. Other than StringArr, CoreArray objects can be serialized and deserialized together with the enclosing CoreDataEntity object or using the CLI serialization mechanism.</summary>
	[Serializable]
	[System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	public sealed class StringArr : CoreArray, IList, ICollection, IEnumerable, IList<string>, ICollection<string>, IEnumerable<string>, ICoreArrayInternal, IComparable {
		private StringArrBuffer m_ArrayBuffer;

		/// <summary>
		/// Builds a new StringArr with a default initial capacity.
		/// </summary>
		public StringArr() {
			m_ArrayBuffer = new StringArrBuffer(0x10);
		}
  		
		/// <summary>
		/// Builds a new StringArr with the specified initial capacity.
		/// </summary>
		/// <param name="capacity">The number of elements that the new StringArr is initially capable of storing before it needs to dynamically extend the internal buffer size.</param>
		public StringArr(int capacity) {
			if( capacity < 0 ) {
				throw new System.ArgumentOutOfRangeException("capacity", capacity, "capacity must be 0 or larger");
			}
			m_ArrayBuffer = new StringArrBuffer(capacity);
		}
  		
		/// <summary>
		/// Builds a new StringArr that contains all values in the specified array.
		/// The initial capacity and Count of the new StringArr will be equal to the number of elements in the specified array.
		/// </summary>
		public StringArr(string[] initialData) {
			if ( initialData != null) {
				m_ArrayBuffer = new StringArrBuffer(initialData);
			} else {
				m_ArrayBuffer = new StringArrBuffer(16);
			}
		}
  		
		///<summary>
		///The constructor is used internally during creation of the object.
		/// </summary>
		internal StringArr(StringArrBuffer buffer) {
			m_ArrayBuffer = buffer;
		}
		#region IList Members
  		
		public bool IsFixedSize {
			get { return false; }
		}
  		
		public bool IsReadOnly {
			get { return false;  }
		}
  		
		object IList.this[int index] {
			get { 
				return this[index];
			}
			set { 
				this[index] = (string)value; 
			}
		}
  		
		/// <summary>
		/// Gets or sets the element at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the element to get.</param>
		/// <returns>
		/// The element at the specified index.
		/// </returns>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// 	<paramref name="index"/> is less than 0. -or-<paramref name="index"/> is equal to or greater than <see cref="P:Siemens.Automation.DomainServices.Idents.StringArr.CoreArray.Count"/>.
		///   </exception>
		/// <exception cref="T:System.ArgumentNullException">
		///	<paramref name="value"/> is a null reference (Nothing in Visual Basic).
		///   </exception>
		public string this[int index] {
			get  {
				if( index < 0 ) {
					throw new System.ArgumentOutOfRangeException("index", "Index is less than zero.");
				}
				else if( index >= m_ArrayBuffer.Count ) {
					throw new System.ArgumentOutOfRangeException("index", "Index is greater than Count.");
				}
				// copy avoidance
				return m_ArrayBuffer.GetItem(index);
			}
			set  {
				if( index < 0 ) {
					throw new System.ArgumentOutOfRangeException("index", "Index is less than zero.");
				}
				else if( index >= m_ArrayBuffer.Count ) {
					throw new System.ArgumentOutOfRangeException("index", "Index is equal to or greater than Count.");
				}
				m_ArrayBuffer = m_ArrayBuffer.SetItem(index, value);
			}
		}
  		
		int IList.Add(object value) {
			return this.Add((string)value);
		}
  		
		/// <summary>
		/// Adds an object value to the end of the StringArr.
		/// </summary>
		/// <param name="value">The object to be added to the end of the StringArr. The object must not be null.</param>
		/// <returns>The StringArr index at which the value has been added.</returns>
		public int Add(string value) {
			int retindex;
			m_ArrayBuffer = m_ArrayBuffer.AddItem(value, out retindex);
			return retindex;
		}
  		
		/// <summary>
		/// Removes all elements from the StringArr.
		/// </summary>
		public void Clear() {
			m_ArrayBuffer = m_ArrayBuffer.Clear();
		}
  		
		bool IList.Contains(object value) {
			return this.Contains((string)value);
		}
  		
		/// <summary>
		/// Determines whether an element is in the StringArr.
		/// </summary>
		/// <param name="value">The object to locate in the StringArr.</param>
		/// <returns>true if <paramref name="value"/> is found in the StringArr; otherwise, false.</returns>
		public bool Contains(string item) {
			return (IndexOf(item) >= 0);
		}
  		
		int IList.IndexOf(object value) {
			return this.IndexOf((string)value);
		}
  		
		/// <summary>
		/// Determines the index of a specific item in the StringArr.
		/// </summary>
		/// <param name="value">The object to locate in the StringArr. The object must not be null.</param>
		/// <returns>The index of <paramref name="value"/> if found in the StringArr; otherwise, -1.</returns>
		public int IndexOf(string value) { 
			if( null == value ) { 
				throw new System.ArgumentNullException("value"); 
			}
			// Always do start at the end
			// It is a heuristic assumption that this method has been called by remove
			// and the item to remove is more likely at the end
			// Since due to IMutableDataTransaction.Remove semantics remove
			// the index shifts in case multiple items are removed current
			// complexity overally is smaller than use of std IndexOf
			for( int i = m_ArrayBuffer.Count - 1; i >= 0; --i ) {
				if(value.Equals(m_ArrayBuffer.GetItem(i))) {
					return i;
				}
			}
			return -1;
		}
  		
		void IList.Insert(int index, object value) {
			this.Insert(index, (string)value);
		}
  		
		/// <summary>
		/// Inserts an object value into the StringArr at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which <paramref name="value"/> should be inserted.</param>
		/// <param name="value">The object to be inserted. The object must not be null.</param>
		///<exception cref="T:System.ArgumentOutOfRangeException">
		/// 	<paramref name="index"/> is less than zero. -or-<paramref name="index"/> is greater than <see cref="P:Siemens.Automation.DomainServices.Idents.StringArr.CoreArray.Count"/>.
		///   </exception>
		///<exception cref="T:System.ArgumentNullException">
		///	<paramref name="value"/> is a null reference (Nothing in Visual Basic).
		///   </exception>
		public void Insert(int index, string value) { 
			if( index < 0 ) {
				throw new System.ArgumentOutOfRangeException("index", "Index is less than zero.");
			}
			else if( index > m_ArrayBuffer.Count ) {
				throw new System.ArgumentOutOfRangeException("index", "Index is greater than Count.");
			}
			m_ArrayBuffer = m_ArrayBuffer.InsertItem(index, value);
		}
  		
		void IList.Remove(object value) {
			((ICollection<string>)this).Remove((string)value);
		}
  		
		/// <summary>
		/// Removes the first occurrence of a specific object from the StringArr.
		/// </summary>
		/// <param name="value">The object to remove from the StringArr. The object must not be null.</param>
		public void Remove(string value) {
			((ICollection<string>)this).Remove(value);
		}
  		
		/// <summary>
		/// Removes the element at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the element to remove.</param>
		///<exception cref="T:System.ArgumentOutOfRangeException">
		/// 	<paramref name="index"/> is less than zero. -or-<paramref name="index"/> is greater than <see cref="P:Siemens.Automation.DomainServices.Idents.StringArr.CoreArray.Count"/>.
		///   </exception>
		public void RemoveAt(int index) {
			if( index < 0 ) {
				throw new System.ArgumentOutOfRangeException("index", "Index is less than zero.");
			}
			else if( index >= m_ArrayBuffer.Count ) {
				throw new System.ArgumentOutOfRangeException("index", "Index is greater or equal than Count.");
			}
			m_ArrayBuffer = m_ArrayBuffer.RemoveItemAt(index);
		}
		#endregion
		#region IList<string> Members
		int IList<string>.IndexOf(string item) {
			return this.IndexOf(item);
		}
  		
		void IList<string>.Insert(int index, string item) {
			this.Insert(index, item);
		}
		#endregion
		#region ICollection Members
		/// <summary>
		/// Gets the number of elements in the StringArr.
		/// </summary>
		/// <value>The number of elements in the StringArr.</value>
		public override int Count {
			get { return m_ArrayBuffer.Count; }
		}
  		
		/// <summary>
		/// Gets a value indicating whether the StringArr is synchronized (thread-safe).
		/// </summary>
		/// <value>Returns false because internally synchronization of the StringArr
		/// is realized by copying the internal buffer memory and therefore
		/// any synchronization is irrelevant because a copy is used for all write operations.
		/// <para/>
		/// If a read-modify-write operation needs to be performed on an StringArr,
		/// the external code must block read accesses with a lock during the write-operation 
        /// and then perform an atomic synchronized compare-and-exchange (SetDataChecked) operation</value>.
		public override bool IsSynchronized {
			get { return false; }
		}
  		
		/// <summary>
		/// Gets the object that can be used to synchronize access to the StringArr.
		/// </summary>
		/// <value>returns the reference to the StringArr itself,
		/// this is not functional since internally synchronization of the StringArr
		/// is realized by copying the internal buffer memory and therefore
		/// any synchronization is irrelevant because a copy is used for all write operations.
		/// <para/>
		/// If a read-modify-write operation needs to be performed on an StringArr,
		/// the external code must block read accesses with a lock during the write-operation 
        /// and then perform an atomic synchronized compare-and-exchange (SetDataChecked) operation</value>.
		public override object SyncRoot {
			get { return this; }
		}
  		
		/// <summary>
		/// Copies the elements of the StringArr to an Array, starting at a particular index.
		/// </summary>
		/// <param name="array">The one-dimensional Array that is the destination of the elements copied from StringArr. The Array must have zero-based indexing</param>
		/// <param name="index">The zero-based index in array at which copying begins.</param>
		///<exception cref="T:System.ArgumentNullException">
		///	<paramref name="array"/> is a null reference (Nothing in Visual Basic).
		///   </exception>
		///<exception cref="T:System.ArgumentOutOfRangeException">
		/// 	<paramref name="index"/> is less than zero. -or-The number of elements in the source StringArr is greater than the available space from index to the end of the destination array.
		///	-or- The element type of this CoreArray is not assignable to the element type of the target array.
		///   </exception>
		public override void CopyTo(Array array, int index) { 
			// Use the internal implementation to avoid the copy operation
			// Use custom implementation to check arguments in the same order as BCL
			if( null == array ) {
				throw new System.ArgumentNullException("array");
			}
			if( index < 0 ) { 
				throw new System.ArgumentOutOfRangeException("index", "Index is less than zero.");
			}
			// Explicit index + count computation to avoid an overflow in rare case
			else if( index + m_ArrayBuffer.Count > array.Length ) { 
				throw new System.ArgumentOutOfRangeException("index", "Index is greater or equal than Count.");
			}
			// Element type assignability will be checked internally by the Array
			m_ArrayBuffer.CopyTo(array, index);
		}
  		
		#endregion
		#region ICollection<string> Members
		void ICollection<string>.Add(string value) {
			this.Add(value);
		}
  		
		bool ICollection<string>.Remove(string value) {
			int index = this.IndexOf(value);
			if( 0 <= index ) {
				RemoveAt(index);
				return true;
			}
			return false;
		}
  		
		void ICollection<string>.CopyTo(string[] array, int index) {
			if( array == null ) {
				throw new System.ArgumentNullException("array");
			}
			CopyTo (array, index);
		}
		#endregion
		#region IEnumerable Members
		public override IEnumerator GetEnumerator() {
			return new CoreArrayEnumerator<string>(this);
		}
  		
		IEnumerator<string> IEnumerable<string>.GetEnumerator() {
			return new CoreArrayEnumerator<string>(this);
		}
		#endregion
		#region ICoreArrayInternal Members
		CoreArrayBuffer ICoreArrayInternal.Buffer {
			get { return m_ArrayBuffer; }
		}
		#endregion
		#region IComparable Members
		/// <summary>
		/// This function is rarely used in normal applications.
		/// It is used to sort the content of CoreDataEntities
		/// in a deterministic way e.g. in ChangeSets.
		/// It defines a strict total order.
		/// It does not recursively compare the content.
		/// </summary>
		public int CompareTo(object obj) {
			if (obj == null)
				return 1;
			StringArr other = obj as StringArr;
			if (other == null)
				return 1;
			return m_ArrayBuffer.CompareTo(other.m_ArrayBuffer);
		}
		#endregion
		#region CDM Member
  		
		/// <summary>
		/// Returns the type code of the elements of this CoreArray.
		/// The type code is stable across sessions.
		/// </summary>
		public override ArrayId TypeId {
			get { return s_TypeId; }
		}
		#endregion
		#region Object Member
		/// <summary>
		/// Returns a value indicating whether this instance is equal
		/// to the specified Object. 
		/// <para />
		/// Deep-equality semantics is used. Two StringArr references
		/// are regarded to be equal if the objects they are referencing
		/// have the same size and the elements are comparable with Equals().
		/// </summary>
		/// <param name="obj">An object to compare with this instance. </param>
		/// <returns>
		/// true if <paramref name="obj"/> is an instance of StringArr and equals the value of this instance.
		/// </returns>
		public override bool Equals(object obj) {
			var handled = obj != null && obj.GetType() == GetType();
			if (handled)
			{
				var other = obj as StringArr;
				handled = m_ArrayBuffer.Equals(other.m_ArrayBuffer);
			}
			return handled;
		}
  		
		/// <summary>
		/// Returns the hash code for this StringArr.
		/// </summary>
		/// <returns>A 32-bit signed integer hash code</returns>
		/// <remarks>GetHashCode returns an Int32 value for an StringArr object. 
		/// Hashing algorithms and data structures, such as a hash table, require this value.
		/// <para />
		/// The GetHashCode method can be overridden by a descendant class that implements
		/// a hashing algorithm in order to create a hashing data structure such as a Hashtable.
		/// In order for the algorithm to be successful, the implementation must meet the following
		/// requirements:
		/// <para />
		/// If two objects of the same type represent the same value, the GetHashCode method
		/// must return the same value for both objects. For example, if Cat is a class
		/// that implements hashing and overrides the Object.Equals method so that two Cat
		/// objects with the same value are considered equal, then the GetHashCode
		/// method must return the same value for both Cat objects. 
		/// <para/>
		/// For the best performance, a hash function must generate as several different hash values.
		/// This is important for efficient retrieval from a hash table.
		/// </remarks>
		public override int GetHashCode() {
			return m_ArrayBuffer.GetHashCode();
		}
		#endregion
		private static readonly ArrayId s_TypeId = GeneratedCodeHelper.CreateArrayId((uint)2245132);
	}
}
