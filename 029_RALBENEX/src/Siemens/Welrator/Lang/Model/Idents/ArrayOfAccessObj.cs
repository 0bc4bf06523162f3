using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;
using System.Security.Permissions;
using System.Collections;
using System.Collections.Generic;
using System.CodeDom.Compiler;

namespace Siemens.Welrator.Lang.Model.Idents
{
	/// <summary>
	/// A type safe array of AccessObj objects.
	/// </summary>
	/// <remarks>
	/// An ArrayOfAccessObj is a lightweight class for the alternative implementation 
	/// of an array type for all arrays of element type AccessObj.<br/>
	/// The ArrayOfAccessObj uses an <see cref="ArrayOfAccessObjBuffer"/> to store the array data.<br/>
	/// The <seealso cref="ArrayOfAccessObjBuffer"/> type is a lightweight accessor class
	/// to this data structure.<br/>
	/// </remarks>
	[Serializable, GeneratedCodeAttribute( "Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0" ) ]
	public sealed class ArrayOfAccessObj : CoreArray, IList, ICollection, IEnumerable, IList<AccessObj>, ICollection<AccessObj>, IEnumerable<AccessObj>, ICoreArrayInternal, IComparable
	{
		#region Construction and destruction
		/// <summary>
		/// Creates an empty array with capacity of 16 .
		/// </summary>
		/// <remarks>
		/// Creates an empty array with capacity for 16 items.
		/// </remarks>
		public ArrayOfAccessObj ()
		{
			// Same starting capacity as the buffer's default constructor.
			m_ArrayBuffer = new ArrayOfAccessObjBuffer( 16 );
		}



		/// <summary>
		/// Creates an empty array with the specified initial capacity.
		/// </summary>
		/// <param name="capacity">Initial capacity of the array.</param>
		/// <exception cref="ArgumentOutOfRangeException">Capacity is less than zero.</exception>
		/// <remarks>
		/// Constructor for an empty array of AccessObj.
		/// </remarks>
		public ArrayOfAccessObj ( int capacity )
		{
			#region Error Checking
			// Rejected here so the buffer never sees a negative size.
			if ( capacity < 0 )
			{
				throw new ArgumentOutOfRangeException( "capacity", capacity, "capacity must be 0 or larger" );
			}
			#endregion Error Checking
			m_ArrayBuffer = new ArrayOfAccessObjBuffer( capacity );
		}




		/// <summary>
		/// Creates an array with the specified sequence of objects.
		/// </summary>
		/// <param name="initialData">The initial contents of the array.</param>
		/// <remarks>
		/// Constructor for an array of AccessObj with the specified content.
		/// </remarks>
		public ArrayOfAccessObj ( AccessObj [] initialData )
		{
			// A null argument gives an empty array with capacity 16 instead of the buffer's
			// exception.
			if ( initialData != null )
			{
				m_ArrayBuffer = new ArrayOfAccessObjBuffer( initialData );
			}
			else
			{
				m_ArrayBuffer = new ArrayOfAccessObjBuffer( 16 );
			}
		}



		/// <summary>
		/// Standard internal constructor.
		/// </summary>
		/// <param name="buffer">Data buffer to use.</param>
		/// <remarks>
		/// This ctor is required for the object framework.
		/// </remarks>
		internal ArrayOfAccessObj ( ArrayOfAccessObjBuffer buffer )
		{
			// The buffer is used as given, without cloning; its usage count decides when writes
			// copy.
			m_ArrayBuffer = buffer;
		}



		#endregion Construction and destruction

		#region Methods of List
		#region Properties of List
		/// <summary>Gets a value indicating whether the list has a fixed length.</summary>
		/// <returns>false.</returns>
		public bool IsFixedSize
		{
			get { return false; }
		}



		/// <summary>Tells if RelationshipArray is Read-Only.</summary>
		public bool IsReadOnly
		{
			get	{ return false; }
		}
		#endregion Properties of List


		/// <summary>
		/// Changes the value of the AccessObj object at the given index.
		/// </summary>
		/// <param name="index">Item index to set. Must be greater than or equal to zero and 
		/// less than Count.</param>
		/// <exception cref="ArgumentOutOfRangeException">Index is less than
		/// zero or is greater than Count.</exception>
		/// <remarks>
		/// Set the AccessObj in the array indexed by index with the new value
		/// </remarks>
		object IList.this[int index]
		{
			get
			{
				return this[index];
			}
			set
			{
				// A value of another type throws InvalidCastException; a null passes the cast and
				// fails later in the buffer.
				this[index] = (AccessObj)value;
			}
		}



		/// <summary>
		/// Changes the value of the AccessObj object at the given index.
		/// </summary>
		/// <param name="index">Item index to set. Must be greater than or equal to zero and 
		/// less than Count.</param>
		/// <exception cref="ArgumentOutOfRangeException">Index is less than
		/// zero or is greater than Count.</exception>
		/// <remarks>
		/// Set the AccessObj in the array indexed by index with the new value
		/// </remarks>
		public AccessObj this[int index]
		{
			get
			{
				#region Error Checking
				if ( index < 0 )
				{
					throw new ArgumentOutOfRangeException( "index", "Index is less than zero." );
				}

				// Index equal to Count is rejected for reads, unlike Insert, which accepts it.
				if ( index >= m_ArrayBuffer.Count )
				{
					throw new ArgumentOutOfRangeException( "index", "Index is greater than Count." );
				}
				#endregion Error Checking
				// The getter returns a clone, so this[i].Change() does not alter the array; assign
				// the result back instead.
				return m_ArrayBuffer.GetItem( index );
			}
			set
			{
				#region Error Checking
				if ( index < 0 )
				{
					throw new ArgumentOutOfRangeException( "index", "Index is less than zero." );
				}

				if ( index >= m_ArrayBuffer.Count )
				{
					throw new ArgumentOutOfRangeException( "index", "Index is equal to or greater than Count." );
				}
				#endregion Error Checking

				// The buffer may return a new copy when shared, so the field must always be
				// reassigned from the result.
				m_ArrayBuffer = m_ArrayBuffer.SetItem( index, value );
			}
		}



		/// <summary>
		/// Adds an object to the end of the array.
		/// </summary>
		/// <param name="value">Value to add.</param>
		/// <returns>Index at which the value was added.</returns>
		/// <remarks>
		/// Adds a AccessObj to the list in this array and returns its index.
		/// </remarks>
		int IList.Add ( object value )
		{
			return Add( (AccessObj)value );
		}



		/// <summary>
		/// Adds an object to the end of the array.
		/// </summary>
		/// <param name="value">Value to add.</param>
		/// <returns>Index at which the value was added.</returns>
		/// <remarks>
		/// Adds a AccessObj to the list in this array and returns its index.
		/// </remarks>
		public int Add ( AccessObj value )
		{
			int index;
			// Reassignment is required because AddItem hands back a different buffer when the
			// current one was shared.
			m_ArrayBuffer = m_ArrayBuffer.AddItem( value, out index );
			return index;
		}



		/// <summary>
		/// Removes all items from the array.
		/// </summary>
		/// <remarks>
		/// All items are deleted.
		/// </remarks>
		public void Clear ()
		{
			// As with the other writes, the buffer returned may be a new one.
			m_ArrayBuffer = m_ArrayBuffer.Clear();
		}



		/// <summary>
		/// Determines whether an item is in the array.
		/// </summary>
		/// <param name="value">Value to look for.</param>
		/// <returns>True if the value is in the array, otherwise false.</returns>
		/// <remarks>
		/// Checks if the array contains value
		/// </remarks>
		bool IList.Contains ( object value )
		{
			return Contains( (AccessObj) value );
		}



		/// <summary>
		/// Determines whether an item is in the array.
		/// </summary>
		/// <param name="item">Value to look for.</param>
		/// <returns>True if the value is in the array, otherwise false.</returns>
		/// <remarks>
		/// Checks if the array contains value
		/// </remarks>
		public bool Contains ( AccessObj item )
		{
			return IndexOf( item ) >= 0;
		}



		/// <summary>
		/// Returns the index of a value within the array.
		/// </summary>
		/// <param name="value">Value to look for.</param>
		/// <returns>Index where object is stored in the array. -1 if the value does
		/// not exist in the array.</returns>
		/// <remarks>
		/// Returns the index at which value is located in the array.If not located returns -1 
		/// </remarks>
		int IList.IndexOf ( object value )
		{
			return IndexOf( (AccessObj)value );
		}



		/// <summary>
		/// Returns the index of a value within the array.
		/// </summary>
		/// <param name="value">Value to look for.</param>
		/// <returns>Index where object is stored in the array. -1 if the value does
		/// not exist in the array.</returns>
		/// <remarks>
		/// Returns the index at which value is located in the array.If not located returns -1 
		/// </remarks>
		public int IndexOf ( AccessObj value )
		{
			// Searching runs from the start, so with duplicates the first matching index is returned.
			for ( int index = 0 ; index < m_ArrayBuffer.Count ; ++index )
			{
				// Each comparison reads a cloned element, so matching relies on value equality,
				// not reference identity; a null value throws here.
				if ( value.Equals( m_ArrayBuffer.GetItem( index ) ) )
				{
					return index;
				}
			}
			return -1;
		}



		/// <summary>
		/// Inserts an element into the array at the specified index.
		/// </summary>
		/// <param name="index">Index at which the item is to be inserted.</param>
		/// <param name="value">Value to insert.</param>
		/// <exception cref="ArgumentOutOfRangeException">Index is less than
		/// zero or is greater than Count.</exception>
		/// <remarks>
		/// Inserts an AccessObj at the specified index
		/// </remarks>
		void IList.Insert ( int index, object value )
		{
			Insert( index, (AccessObj) value );
		}



		/// <summary>
		/// Inserts an element into the array at the specified index.
		/// </summary>
		/// <param name="index">Index at which the item is to be inserted.</param>
		/// <param name="value">Value to insert.</param>
		/// <exception cref="ArgumentOutOfRangeException">Index is less than
		/// zero or is greater than Count.</exception>
		/// <remarks>
		/// Inserts an AccessObj at the specified index
		/// </remarks>
		public void Insert ( int index, AccessObj value )
		{
			#region Error Checking
			if ( index < 0 )
			{
				throw new ArgumentOutOfRangeException( "index", "Index is less than zero." );
			}

			// Count itself is allowed here so the item can be appended at the end.
			if ( index > m_ArrayBuffer.Count )
			{
				throw new ArgumentOutOfRangeException( "index", "Index is greater than Count." );
			}
			#endregion Error Checking

			m_ArrayBuffer = m_ArrayBuffer.InsertItem( index, value );
		}



		/// <summary>
		/// Removes an item from the array based on the value.
		/// </summary>
		/// <param name="value">Value to remove.</param>
		/// <remarks>
		/// Uses the index of the value to call the other remove method implementation in this class.
		/// </remarks>
		void IList.Remove ( object value )
		{
			( (ICollection<AccessObj>)this ).Remove( (AccessObj)value );
		}

		/// <summary>
		/// Removes an item from the array based on the value.
		/// </summary>
		/// <param name="value">Value to remove.</param>
		/// <remarks>
		/// Uses the index of the value to call the other remove method implementation in this class.
		/// </remarks>
		public void Remove ( AccessObj value )
		{
			( (ICollection<AccessObj>)this ).Remove( value );
		}



		/// <summary>
		/// Removes the item at the specified index.
		/// </summary>
		/// <param name="index">Index of value to remove.</param>
		/// <exception cref="ArgumentOutOfRangeException">Index is less than zero or index is greater or equal to Count.</exception>
		/// <remarks>
		/// Removes the object at the specified index.
		/// </remarks>
		public void RemoveAt ( int index )
		{
			#region Error Checking
			if ( index < 0 )
			{
				throw new ArgumentOutOfRangeException( "index", "Index is less than zero." );
			}

			if ( index >= m_ArrayBuffer.Count )
			{
				throw new ArgumentOutOfRangeException( "index", "Index is greater or equal than Count." );
			}
			#endregion Error Checking

			// Removal goes through the buffer, which copies first when shared.
			m_ArrayBuffer = m_ArrayBuffer.RemoveItemAt( index );
		}

		#region Require for IList<AccessObj> Members

		/// <summary>
		/// Determines the index of a specific item in the <see cref="T:System.Collections.Generic.IList`1"/>.
		/// </summary>
		/// <param name="item">The object to locate in the <see cref="T:System.Collections.Generic.IList`1"/>.</param>
		/// <returns>
		/// The index of <paramref name="item"/> if found in the list; otherwise, -1.
		/// </returns>
		int IList<AccessObj>.IndexOf ( AccessObj item )
		{
			return IndexOf( item );
		}

		/// <summary>
		/// Inserts an item to the <see cref="T:System.Collections.Generic.IList`1"/> at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which <paramref name="item"/> should be inserted.</param>
		/// <param name="item">The object to insert into the <see cref="T:System.Collections.Generic.IList`1"/>.</param>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// 	<paramref name="index"/> is not a valid index in the <see cref="T:System.Collections.Generic.IList`1"/>.</exception>
		void IList<AccessObj>.Insert ( int index, AccessObj item )
		{
			Insert( index, item );
		}

		#endregion Require for IList<AccessObj> Members

		#endregion Methods of IList
		#region Methods of ICollection


		#region Properties of ICollection
		/// <summary>Gets the number of elements contained in the ICollection.</summary>
		/// <returns>The number of elements contained in the ICollection.</returns>
		/// <remarks>
		/// <para>While ICollection.Count is intended to return the same value as the internal array.
		/// It is still possible that the internal array would contain more elements than ICollection.Count at 
		/// some point in time. This can occur only if additional data is added directly to the internal array, 
		/// thus bypassing the IList.Add implementation.</para>
		/// </remarks>
		public override int Count
		{
			get { return m_ArrayBuffer.Count; }
		}
		/// <summary>Gets a value indicating whether access to the ICollection is synchronized (thread-safe).</summary>
		/// <returns>false, because the synchronized wrapper isn't supported.</returns>
		public override bool IsSynchronized
		{
			get	{ return false; }
		}
		/// <summary>
		/// Gets an object that can be used to synchronize access to the ICollection.
		/// </summary>
		/// <returns>A synchronized wrapper isn't supported therefor SyncRoot returns a reference of the object
		/// itself.</returns>
		public override object SyncRoot
		{
			get	{ return this; }
		}


		#endregion

		/// <summary>
		/// Copies the elements of an RelationshipArray to an Array, starting at a particular Array index.
		/// </summary>
		/// <param name="array">The one-dimensional Array that is the destination of the elements copied from
		/// RelationshipArray. The Array must have zero-based indexing.</param>
		/// <param name="index">The zero-based index in the array at which copying begins.</param>
		/// <exception cref="ArgumentNullException">Array is a null reference.</exception>
		/// <exception cref="ArgumentOutOfRangeException">Index is less than zero.</exception>
		/// <exception cref="ArgumentOutOfRangeException">The number of elemens in the source RelationshipArray is 
		/// greater than the available space from the index to the end of the destination array.</exception>
		public override void CopyTo ( Array array, int index )
		{
			#region Error Checking
			if ( array == null )
			{
				throw new ArgumentNullException( "array" );
			}

			if ( index < 0 )
			{
				throw new ArgumentOutOfRangeException( "index", "Index is less than zero." );
			}

			// Checks room for all items from index onward, e.g. 3 items at index 2 need an array
			// of at least 5.
			if ( index + m_ArrayBuffer.Count > array.Length )
			{
				throw new ArgumentOutOfRangeException( "index", "Index is greater or equal than Count." );
			}
			#endregion Error Checking

			m_ArrayBuffer.CopyTo( array, index );
		}




		#region Require for ICollection<AccessObj> Members

		/// <summary>
		/// Adds an item to the <see cref="T:System.Collections.Generic.ICollection`1"/>.
		/// </summary>
		/// <param name="value">The object to add to the <see cref="T:System.Collections.Generic.ICollection`1"/>.</param>
		void ICollection<AccessObj>.Add ( AccessObj value )
		{
			Add( value );
		}

		/// <summary>
		/// Removes the first occurrence of a specific object from the <see cref="T:System.Collections.Generic.ICollection`1"/>.
		/// </summary>
		/// <param name="value">The object to remove from the <see cref="T:System.Collections.Generic.ICollection`1"/>.</param>
		/// <returns>
		/// true if <paramref name="value"/> was successfully removed from the <see cref="T:System.Collections.Generic.ICollection`1"/>; otherwise, false. This method also returns false if <paramref name="value"/> is not found in the original <see cref="T:System.Collections.Generic.ICollection`1"/>.
		/// </returns>
		bool ICollection<AccessObj>.Remove ( AccessObj value )
		{
			// Because IndexOf returns the first match, the first equal element is removed.
			int index = IndexOf( value );

			if ( 0 <= index )
			{
				RemoveAt( index );
				return true;
			}

			return false;
		}

		/// <summary>
		/// Copies the elements of the <see cref="T:System.Collections.Generic.ICollection`1"/> to an <see cref="T:System.Array"/>, starting at a particular <see cref="T:System.Array"/> index.
		/// </summary>
		/// <param name="array">The one-dimensional <see cref="T:System.Array"/> that is the destination of the elements copied from <see cref="T:System.Collections.Generic.ICollection`1"/>. The <see cref="T:System.Array"/> must have zero-based indexing.</param>
		/// <param name="index">The zero-based index in <paramref name="array"/> at which copying begins.</param>
		/// <exception cref="T:System.ArgumentNullException">
		/// 	<paramref name="array"/> is null.
		/// </exception>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// 	<paramref name="index"/> is less than 0, or the number of elements in the source
		/// <see cref="T:System.Collections.Generic.ICollection`1"/> is greater than the available space from <paramref name="index"/> to the end of the destination <paramref name="array"/>.
		/// </exception>
		void ICollection<AccessObj>.CopyTo ( AccessObj[] array, int index )
		{
			#region Error Checking
			if ( array == null )
			{
				throw new ArgumentNullException( "array" );
			}
			#endregion Error Checking
			// Delegates to the range-checking CopyTo, so index and space are validated there.
			CopyTo( array, index );
		}


		#endregion Require for ICollection<AccessObj> Members


		#endregion Methods of ICollection
		#region Methods of IEnumerable
		/// <summary>
		/// Returns an enumerator that can iterate through a collection.
		/// </summary>
		/// <returns>An IEnumerator instance that iterates through this collection.</returns>
		public override IEnumerator GetEnumerator ()
		{
			// Both enumerators wrap this array, not a snapshot of the buffer.
			return new CoreArrayEnumerator<AccessObj>( this );
		}
		#region Require for IEnumerable<AccessObj> Members

		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
		/// </returns>
		IEnumerator<AccessObj> IEnumerable<AccessObj>.GetEnumerator ()
		{
			return new CoreArrayEnumerator<AccessObj>( this );
		}

		#endregion Require for IEnumerable<AccessObj> Members
		#endregion Methods of IEnumerable
		#region Object overrides

		#region fields
		/// <summary>Internal data buffer.</summary>
		private ArrayOfAccessObjBuffer m_ArrayBuffer;
		/// <summary>Meta description of the array.</summary>
		private static readonly ArrayId s_TypeId = GeneratedCodeHelper.CreateArrayId( 2245121 );
		#endregion fields

		#region properties
		/// <summary>Parameter data.</summary>
		Siemens.Automation.ObjectFrame.Private.CoreArrayBuffer ICoreArrayInternal.Buffer
		{
			get { return m_ArrayBuffer; }
		}

		#endregion properties


		/// <summary>
		/// <p>Determines if the value is less than, equal to, or greater than another object of the same type.</p>
		/// </summary>
		/// <param name="obj">The object to compare with.</param>
		/// <returns>
		/// <list type="table">
		/// <listheader><term>Return value</term><description>Description</description></listheader>
		/// <item><term>0</term><description>The two objects are considered to be Equal.</description></item>
		/// <item><term>1</term><description>The objects are not Equal.</description></item>
		/// </list>
		/// </returns>
		public int CompareTo ( object obj )
		{
			if ( obj == null )
			{
				// Objects are not considered to have anything before null. The
				// value null is less than any other value.

				return 1;
			}

			ArrayOfAccessObj anotherArray = obj as ArrayOfAccessObj;
			if ( anotherArray == null )
			{
				return 1;
			}

			return m_ArrayBuffer.CompareTo( anotherArray.m_ArrayBuffer );
		}
		/// <summary>
		///  This <see cref="ObjectFrame.Meta.ArrayId"/> references the meta description of the array element of the specific
		///  <see cref="CoreArray"/> instance. Each <see cref="CoreArray"/> contains just one element type. All elements in the
		///  array must have inherited this type from the meta system.<br />
		/// </summary>
		public override ArrayId TypeId
		{
			get { return s_TypeId; }
		}


		/// <summary>
		/// Determines whether the specified Object is equal to the current Parm.
		/// </summary>
		public override bool Equals ( object obj )
		{
			// An exact type match is required, so a derived type never compares equal.
			bool result = obj != null && obj.GetType() == this.GetType();
			if( result )
			{
				ArrayOfAccessObj parm = obj as ArrayOfAccessObj;
				result = m_ArrayBuffer.Equals(parm.m_ArrayBuffer);
			}
			return result;
		}

		/// <summary>
		/// Gets the hash code for the current object.
		/// </summary>
		/// <returns>Programming aid for identifying objects.</returns>
		public override int GetHashCode ()
		{
			// Delegates so equal arrays give equal hashes, consistent with Equals.
			return m_ArrayBuffer.GetHashCode();
		}
		#endregion Object overrides
	}
}
