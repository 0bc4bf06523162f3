using System;
using System.Runtime.Serialization;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Private;
using System.Security.Permissions;
using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Lang.Model.Idents
{
	/// <summary>
	/// A type safe array of AccessObj objects. 
	/// </summary>
	/// <remarks>
	/// An ArrayOfAccessObjBuffer is the base type for the array CoreObject class (<see cref="ArrayOfAccessObj"/>) and allows only the creation of
	/// arrays with values of type AccessObj or from derrived types. <see cref="ArrayOfAccessObj"/> is a 
	/// lightweight accessor class for this data structure. <br/>
	/// </remarks>
	[Serializable, GeneratedCode( "Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0" ) ]
	public class ArrayOfAccessObjBuffer : CoreArrayBuffer, IComparable
	{
		#region fields
		/// <summary>Array elements.</summary>
		private AccessObj[] m_Data;
		/// <summary>Number of used elements.</summary>
		private int m_Count;
		/// <summary>Estimated size of the contained elements.</summary>
		private int m_EstimatedContentSize;
		/// <summary>Meta description of the array.</summary>
		private static readonly ArrayId s_TypeId = GeneratedCodeHelper.CreateArrayId( 2245121 );
		#endregion fields

		#region Construction and destruction

		/// <summary>
		/// Standard serialization constructor.
		/// </summary>
		/// <remarks>
		/// This ctor is required for the object framework.
		/// </remarks>
		protected ArrayOfAccessObjBuffer ( SerializationInfo info, StreamingContext context )
		{
			#region Error Checking
			// The framework may call this with a null info only by mistake; failing early keeps
			// the casts below from hiding the cause.
			if( info == null )
			{
				throw new ArgumentNullException( "info" );
			}
			#endregion Error Checking

			m_Data = (AccessObj[]) info.GetValue( "arraydata", typeof( AccessObj[] ) );
			m_Count = (int) info.GetValue( "arraycount", typeof ( int ) );
			// The estimate covers the whole deserialized array, which after ShrinkBuffer on the
			// writing side has exactly m_Count slots.
			m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfArray(m_Data,false);
		}

		/// <summary>
		/// Creates an empty array with capacity for 16 items .
		/// </summary>
		/// <remarks>
		/// Constructor for an empty array of AccessObj with capacity for 16 items .
		/// </remarks>
		public ArrayOfAccessObjBuffer () : this( 16 )
		{}



		/// <summary>
		/// Creates an empty array with the specified initial capacity.
		/// </summary>
		/// <param name="capacity">Initial capacity of the array.</param>
		/// <remarks>
		/// Constructor for an empty array of AccessObj with specified initial capacity.
		/// </remarks>
		public ArrayOfAccessObjBuffer ( int capacity )
		{
			// A negative capacity throws here; the public wrapper checks for it first, but direct
			// callers of this buffer get the runtime exception.
			m_Data = new AccessObj[capacity];
			m_Count = 0;
			m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfArray(m_Data,false);
		}




		/// <summary>
		/// Creates an array with the specified sequence of objects.
		/// </summary>
		/// <param name="initialData">The initial contents of the array.</param>
		/// <remarks>
		/// Constructor for an array of AccessObj with the specified content.
		/// </remarks>
		public ArrayOfAccessObjBuffer ( AccessObj [] initialData )
		{
			#region Error Checking
			if ( initialData == null )
			{
				throw new ArgumentNullException( "initialData" );
			}
			#endregion Error Checking

			// The new array is sized exactly to the input, so the first AddItem or InsertItem will
			// grow it via GrowBuffer.
			m_Data = new AccessObj[initialData.Length];
			m_Count = initialData.Length;
			for( int i = 0; i < m_Count; i++ )
			{
				//We are using Clone to prepare the new child objects to be able to pass them out clone later.

				m_Data[i] = (AccessObj)((ICopyOnModifySupport<AccessObj>)initialData[i] ).Clone();
			}
			// Estimated once over the cloned elements, so the size reflects the buffer's own
			// copies rather than the caller's objects.
			m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfArray(m_Data,false);
		}



		#endregion Construction and destruction


		#region ICloneable Members

		/// <summary>
		/// Creates a new ArrayOfAccessObj that is a copy of the specified <see cref="ArrayOfAccessObjBuffer(CoreArrayBuffer)"/>.
		/// </summary>
		/// <returns>
		/// An object that is a copy of the value of the specified <see cref="ArrayOfAccessObjBuffer(CoreArrayBuffer)"/>.
		/// </returns>
		/// <remarks>
		/// After Clone() has been called <c>UsageCount</c> can never be 1. 
		/// This will cause all actions on the object or its children to make a copy.
		/// </remarks>
		public override CoreArray CreateCoreArray ()
		{
			// Clone raises the usage count instead of copying data, so the new wrapper shares this
			// buffer until one side writes.
			return new ArrayOfAccessObj( (ArrayOfAccessObjBuffer) Clone() );
		}

		#endregion ICloneable Members

		#region ICopyOnModifySupport

		/// <summary>
		/// Gets an object with a new buffer.
		/// </summary>
		/// <remarks>
		/// Get a new copy of the buffer that can be modified and set the current array to this new buffer.
		/// </remarks>
		protected virtual ArrayOfAccessObjBuffer GetCopy ()
		{
			// MemberwiseClone copies m_Count and m_EstimatedContentSize too; only the element
			// array must be replaced so both sides stop sharing it.
			ArrayOfAccessObjBuffer result = (ArrayOfAccessObjBuffer) MemberwiseClone();
			// The copy is sized to m_Count, not to the old capacity, so spare slots are dropped;
			// GrowBuffer restores room on the next add.
			result.m_Data = new AccessObj[m_Count];
			for ( int i = 0; i < result.m_Count; i++ )
			{
				result.m_Data[i] = ((ICopyOnModifySupport<AccessObj>) m_Data[i]).Clone();
			}
			// The copy has exactly one owner, so the caller can modify it in place without copying
			// again.
			result.UsageCount = 1;

			// short.MaxValue is left untouched so a buffer pinned at that count is never released
			// by copying.
			if( UsageCount != short.MaxValue )
				--UsageCount;

			return result;
		}


		/// <summary>
		/// Remove the object from memory.
		/// </summary>
		/// <remarks>
		/// This call may have no immediate effect, because other objects are still referencing
		/// the object. If the referenced object count becomes 0 this call removed the object and
		/// its subobjects from memory. The memory of the data structure is later reused.
		/// </remarks>
		public override void RemoveFromMemory ()
		{
			base.RemoveFromMemory();
			// Children are only released when no other holder remains; otherwise they are still
			// reachable through the shared buffer.
			if( UsageCount == 0 )
			{
				for( int i = 0; i < m_Count; ++i )
					((ICopyOnModifySupport)m_Data[i]).RemoveFromMemory();
			}
		}


		#endregion ICopyOnModifySupport




		#region System.Object


		/// <summary>
		/// Determines whether the specified Object is equal to the current Parm.
		/// </summary>
		public override bool Equals ( object obj )
		{
			ArrayOfAccessObjBuffer anotherArray = obj as ArrayOfAccessObjBuffer;
			// check for null casting result or null param
			if ( anotherArray == null )
			{
				return false;
			}


			// Only the first m_Count slots are compared, so spare capacity never affects equality.
			return GeneratedCodeHelper.EquateArrays<AccessObj>(m_Data, anotherArray.m_Data, m_Count, anotherArray.m_Count);
		}

		/// <summary>
		/// Gets the hash code for the current object.
		/// </summary>
		/// <returns>Programming aid for identifying objects.</returns>
		public override int GetHashCode ()
		{
			// An empty array hashes to 0 whatever its capacity, matching Equals, which ignores
			// unused slots.
			if ( m_Count == 0 || m_Data == null )
			{
				return 0;
			}
			// The count is mixed in first, e.g. 3 elements start at (3*7)<<1 = 42 before the
			// element hashes are added.
			int hashCode = ( m_Count * 7 ) << 1;

			for ( int i = 0 ; i < m_Count ; ++i )
				hashCode += m_Data[i].GetHashCode();

			return hashCode;
		}
		#endregion System.Object

		#region IComparable Members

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
		public override int CompareTo ( object obj )
		{
			int result = 0;

			if( obj == null )
			{
				// Objects are not considered to have anything before null. The
				// value null is less than any other value.

				result = 1;
			}
			else
			{
				ArrayOfAccessObjBuffer anotherArray = obj as ArrayOfAccessObjBuffer;
				// check for null casting result or null param
				if ( anotherArray == null )
				{
					// Any object of another type is ordered after this one rather than raising an
					// exception.
					return 1;
				}



				result = GeneratedCodeHelper.CompareArrays<AccessObj>(m_Data, anotherArray.m_Data, m_Count, anotherArray.m_Count);
			}
			return result;
		}

		#endregion IComparable Members




		#region Transfer class methods



		/// <summary>
		/// Copies the object list to the specified array.
		/// </summary>
		/// <param name="data">Destination of the copied data.</param>
		/// <exception cref="ArgumentNullException">Data is a null reference.</exception>
		public override void GetData ( System.Array data )
		{
			#region Error Checking
			if ( data == null )
			{
				throw new ArgumentNullException( "data" );
			}
			#endregion Error Checking


			// Copies only the used elements; the destination must have at least m_Count slots.
			System.Array.Copy( m_Data, data, m_Count );
		}


		/// <summary>
		/// Sets the specified array as the object list.
		/// </summary>
		/// <param name="data">Template to be copied to the data structure.</param>
		/// <exception cref="ArgumentNullException">Data is a null reference.</exception>
		public override void SetData ( System.Array data )
		{
			#region Error Checking
			if ( data == null )
			{
				throw new ArgumentNullException( "data" );
			}
			#endregion Error Checking

			// The count is set before the array check so the new array below is sized for the
			// incoming data.
			m_Count = data.Length;
			// The old array is reused when large enough; slots past the new count are cleared.
			if ( m_Count > m_Data.Length )
			{
				m_Data = new AccessObj[m_Count];
			}
			System.Array.Clear( m_Data, m_Count, m_Data.Length - m_Count );

			for ( int i = 0; i < m_Count; i++ )
			{
				// The cast assumes data is an object-compatible reference array; a value-type
				// array throws here.
				m_Data[i] = (AccessObj) (( object [] ) data)[i];
			}
			m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfArray(m_Data,false);
		}
		#endregion Transfer class methods



		#region properties
		/// <summary>Get count of elements in the array, specific to core array buffer classes.</summary>
		public override int ElementCount
		{
			get { return m_Count; }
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
		/// <summary>Get estimated size of the object including sub object.</summary>
		/// <returns>The estimated size.</returns>
		protected override int GetEstimatedSize()
		{
			// Fixed overhead is 8 bytes for the two int fields plus one pointer for the array
			// reference, aligned, then the element estimate.
			return GeneratedCodeHelper.AlignedSize( base.GetEstimatedSize() + 8 + IntPtr.Size ) + m_EstimatedContentSize;
		}

		#endregion properties
		#region List member access methods



		/// <summary>Get the number of elements in the array.</summary>
		public int Count
		{
			get	{ return m_Count; }
		}



		/// <summary>
		/// Changes the value of the AccessObj object at the given index.
		/// </summary>
		/// <param name="index">Item index to set. Must be greater than or equal to zero and 
		/// less than Count.</param>
		/// <param name="value">AccessObj to set at the specified index.</param>
		/// <remarks>
		/// Set the AccessObj in the array indexed by index with the new value
		/// </remarks>
		public ArrayOfAccessObjBuffer SetItem ( int index, AccessObj value )
		{
			ArrayOfAccessObjBuffer result = this;
			//Copy data if it is not the only reference source
			if( UsageCount > 1 )
			{
				result = GetCopy();
				// The recursive call runs on the copy, whose usage count is 1, so it takes the
				// in-place path.
				return result.SetItem( index, value);
			}
			AccessObj oldItem = m_Data[index];

			// The value is cloned first so the caller's object and the stored one do not share
			// state.
			AccessObj newItem = (AccessObj)GeneratedCodeHelper.PrepareCoreStructure( m_Data[index],
				((ICopyOnModifySupport)value).Clone() );
			m_Data[index] = newItem;
			// The estimate is adjusted by the difference of the old and new element sizes instead
			// of being recomputed for the whole array.
			m_EstimatedContentSize = m_EstimatedContentSize - ((IManagedMemoryInfo)oldItem).GetEstimatedSize();
			m_EstimatedContentSize = m_EstimatedContentSize + ((IManagedMemoryInfo)newItem).GetEstimatedSize();

			return result;
		}

		/// <summary>
		/// Gets the AccessObj object at the given index.
		/// </summary>
		/// <param name="index">Array index of the AccessObj to get. Must be greater than
		/// or equal to zero and less than Count.</param>
		/// <returns>AccessObj with value from the array specified by index.</returns>
		/// <remarks>
		/// Returns the AccessObj at the given index.
		/// </remarks>
		public AccessObj GetItem ( int index )
		{
			// Each read returns a clone, so callers changing the result never alter the stored
			// element.
			return ((ICopyOnModifySupport<AccessObj>)m_Data[index]).Clone();
		}


		/// <summary>
		/// Adds an object to the end of the array.
		/// </summary>
		/// <param name="value">Value to add.</param>
		/// <returns>Index at which the value was added.</returns>
		/// <remarks>
		/// Adds a AccessObj to the list in this array and returns its index.
		/// </remarks>
		public ArrayOfAccessObjBuffer AddItem ( AccessObj value, out int index )
		{
			ArrayOfAccessObjBuffer result = this;
			//Copy data if it is not the only reference source
			if( UsageCount > 1 )
			{
				result = GetCopy();
				return result.AddItem( value, out index );
			}
			// Capacity is ensured before the write because m_Count may equal the array length.
			GrowBuffer();

			//We are using Clone to prepare the new child objects to be able to pass them out clone later.
			AccessObj cloneValue = (AccessObj) ( ((ICopyOnModifySupport<AccessObj>)value).Clone() );
			// The post-increment stores at the old count, so index is the slot just written.
			m_Data[m_Count++] = cloneValue;
			index = m_Count - 1;
			m_EstimatedContentSize = m_EstimatedContentSize + ((IManagedMemoryInfo)cloneValue).GetEstimatedSize();

			return result;
		}



		/// <summary>
		/// Removes all items from the array.
		/// </summary>
		/// <remarks>
		/// Clears the array by removeing all its values.
		/// </remarks>
		public ArrayOfAccessObjBuffer Clear ()
		{
			ArrayOfAccessObjBuffer result = this;
			//Copy data if it is not the only reference source
			if( UsageCount > 1 )
			{
				result = GetCopy();
				return result.Clear();
			}
			// Elements are released before the array is dropped so their own usage counts fall.
			for( int i = 0; i < m_Count; i++ )
			{
				((ICopyOnModifySupport)m_Data[i]).RemoveFromMemory();
			}

			// The fresh array has the old count as capacity, e.g. clearing 5 items leaves room for
			// 5 without growing.
			m_Data = new AccessObj[m_Count];
			m_Count = 0;

			m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfArray(m_Data,false);
			return result;
		}



		/// <summary>
		/// Inserts an element into the array at the specified index.
		/// </summary>
		/// <param name="index">Index location where value will be placed.</param>
		/// <param name="value">Value to insert.</param>
		/// <remarks>
		/// Inserts an AccessObj at the specified index.
		/// </remarks>
		public ArrayOfAccessObjBuffer InsertItem ( int index, AccessObj value )
		{
			ArrayOfAccessObjBuffer result = this;
			//Copy data if it is not the only reference source
			if( UsageCount > 1 )
			{
				result = GetCopy();
				return result.InsertItem( index, value );
			}
			// Grow happens before shifting because the shift writes to slot m_Count.
			GrowBuffer();

			//We are using Clone to prepare the new child objects to be able to pass them out clone later.
			AccessObj cloneValue = ((ICopyOnModifySupport<AccessObj>)value).Clone();
			// Inserting at m_Count is a plain append; index must be between 0 and m_Count, which
			// only the wrapper checks.
			if ( index == m_Count )
			{
				m_Data[index] = cloneValue;
				m_Count++;
			}
			else
			{
				// Shifting runs from the end backwards so each element moves before its slot is
				// overwritten, e.g. inserting at 1 in [a,b,c] gives [a,x,b,c].
				for ( int i = m_Count; i > index; i-- )
				{
					m_Data[i] = m_Data[i-1];
				}
				m_Data[index] = cloneValue;
				m_Count++;
			}
			m_EstimatedContentSize = m_EstimatedContentSize + ((IManagedMemoryInfo)cloneValue).GetEstimatedSize();

			return result;
		}



		/// <summary>
		/// Removes the AccessObj at the specified index.
		/// </summary>
		/// <param name="index">Index location of where to remove the AccessObj.</param>
		public ArrayOfAccessObjBuffer RemoveItemAt ( int index )
		{
			ArrayOfAccessObjBuffer result = this;
			//Copy data if it is not the only reference source
			if( UsageCount > 1 )
			{
				result = GetCopy();
				return result.RemoveItemAt( index );
			}
			((ICopyOnModifySupport)m_Data[index]).RemoveFromMemory();

			// The reference is kept so its size can still be subtracted after the slot is
			// overwritten by the shift.
			AccessObj removedItem = m_Data[index];
			if ( index == m_Count - 1 )
			{
				m_Count--;
			}
			else
			{
				// Elements after index move down one place; the last used slot keeps a stale
				// reference beyond the new count.
				for ( int i = index; i < m_Count - 1; i++ )
				{
					m_Data[i] = m_Data[i+1];
				}
				m_Count--;
			}
			m_EstimatedContentSize = m_EstimatedContentSize - ((IManagedMemoryInfo)removedItem).GetEstimatedSize();

			return result;
		}
		#endregion List member access methods



		#region Methods of ICollection



		/// <summary>
		/// Copies the elements of an RelationshipArray to an Array, starting at a particular Array index.
		/// </summary>
		/// <param name="array">The one-dimensional Array that is the destination of the elements copied from
		/// RelationshipArray. The Array must have zero-based indexing.</param>
		/// <param name="index">The zero-based index in the array at which copying begins.</param>
		/// <exception cref="ArgumentNullException">Array is a null reference.</exception>
		public void CopyTo ( Array array, int index )
		{
			#region Error Checking
			if ( array == null )
			{
				throw new ArgumentNullException( "array" );
			}
			#endregion Error Checking

			// A negative index is clamped to 0 here instead of failing; the wrapper rejects
			// negatives before calling this.
			System.Array.Copy( m_Data, 0, array, index < 0 ? 0 : index, m_Count );
		}




		#endregion Methods of ICollection

		#region ISerializable

		/// <summary>
		/// Populates the serialization info with the array data.
		/// </summary>
		/// <param name="info">The serialization info to fill.</param>
		/// <param name="context">The streaming context.</param>
		/// <exception cref="ArgumentNullException">Info is a null reference.</exception>
		public override void GetObjectData ( SerializationInfo info, StreamingContext context )
		{
			#region Error Checking
			if( info == null )
			{
				throw new ArgumentNullException( "info" );
			}
			#endregion Error Checking

			// Trimming before writing makes the serialized array hold exactly m_Count items, so
			// the reading side gets no spare slots.
			ShrinkBuffer();
			info.AddValue( "arraydata", m_Data );
			info.AddValue( "arraycount", m_Count );
		}

		#endregion ISerializable

		#region Buffer management

		/// <summary>
		/// Enlarges the internal storage when it is full.
		/// </summary>
		private void GrowBuffer ()
		{
			// Growing only when full keeps amortized appends constant time.
			if ( m_Count >= m_Data.Length )
			{
				// Capacity jumps to at least 16, then doubles, e.g. 0 becomes 16, 16 becomes 32.
				System.Array.Resize<AccessObj>( ref m_Data, m_Data.Length < 16 ? 16 : m_Data.Length * 2 );
			}
		}

		/// <summary>
		/// Trims the internal storage to the number of used elements.
		/// </summary>
		private void ShrinkBuffer ()
		{
			// Only shrinks; the array is never enlarged here.
			if ( m_Count < m_Data.Length )
			{
				System.Array.Resize<AccessObj>( ref m_Data, m_Count );
			}
		}

		#endregion Buffer management

	}
}
