using System;
using System.Runtime.Serialization;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Private;
using System.Security.Permissions;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Lang.Model.Idents
{
	/// <summary>
	/// A type safe array of IBlockParameterInfo objects.
	/// </summary>
	/// <remarks>
	/// An ArrayOfBlockParameterInfosBuffer is the base type for the array CoreObject class (<see cref="ArrayOfBlockParameterInfos"/>) and allows only the creation of
	/// arrays with values of type IBlockParameterInfo or from derrived types. <see cref="ArrayOfBlockParameterInfos"/> is a 
	/// lightweight accessor class for this data structure. <br/>
	/// </remarks>
	[Serializable, GeneratedCode( "Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0" ) ]
	public class ArrayOfBlockParameterInfosBuffer : CoreArrayBuffer, IComparable
	{
		#region fields
		/// <summary>Array elements.</summary>
		private IBlockParameterInfoData[] m_Data;
		/// <summary>Number of used elements.</summary>
		private int m_Count;
		/// <summary>Estimated size of the contained elements.</summary>
		private int m_EstimatedContentSize;
		/// <summary>Meta description of the array.</summary>
		private static readonly ArrayId s_TypeId = GeneratedCodeHelper.CreateArrayId( 2245122 );
		#endregion fields

		#region Construction and destruction

		/// <summary>
		/// Standard serialization constructor.
		/// </summary>
		/// <remarks>
		/// This ctor is required for the object framework.
		/// </remarks>
		protected ArrayOfBlockParameterInfosBuffer ( SerializationInfo info, StreamingContext context )
		{
			#region Error Checking
			if( info == null )
			{
				throw new ArgumentNullException( "info" );
			}
			#endregion Error Checking

			// The element array comes from the serialized form written after ShrinkBuffer, so its
			// length equals the stored count.
			m_Data = (IBlockParameterInfoData[]) info.GetValue( "arraydata", typeof( IBlockParameterInfoData[] ) );
			m_Count = (int) info.GetValue( "arraycount", typeof ( int ) );
			m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfArray(m_Data,false);
		}

		/// <summary>
		/// Creates an empty array with capacity for 16 items .
		/// </summary>
		/// <remarks>
		/// Constructor for an empty array of IBlockParameterInfo with capacity for 16 items .
		/// </remarks>
		public ArrayOfBlockParameterInfosBuffer () : this( 16 )
		{}



		/// <summary>
		/// Creates an empty array with the specified initial capacity.
		/// </summary>
		/// <param name="capacity">Initial capacity of the array.</param>
		/// <remarks>
		/// Constructor for an empty array of IBlockParameterInfo with specified initial capacity.
		/// </remarks>
		public ArrayOfBlockParameterInfosBuffer ( int capacity )
		{
			// A negative capacity throws here; this buffer has no separate check.
			m_Data = new IBlockParameterInfoData[capacity];
			m_Count = 0;
			m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfArray(m_Data,false);
		}




		/// <summary>
		/// Creates an array with the specified sequence of objects.
		/// </summary>
		/// <param name="initialData">The initial contents of the array.</param>
		/// <remarks>
		/// Constructor for an array of IBlockParameterInfo with the specified content.
		/// </remarks>
		public ArrayOfBlockParameterInfosBuffer ( IBlockParameterInfoData [] initialData )
		{
			#region Error Checking
			if ( initialData == null )
			{
				throw new ArgumentNullException( "initialData" );
			}
			#endregion Error Checking

			// Sized exactly to the input; the next add will grow it.
			m_Data = new IBlockParameterInfoData[initialData.Length];
			m_Count = initialData.Length;
			for( int i = 0; i < m_Count; i++ )
			{
				//We are using Clone to prepare the new child objects to be able to pass them out clone later.

				m_Data[i] = (IBlockParameterInfoData)((ICopyOnModifySupport<IBlockParameterInfoData>)initialData[i] ).Clone();
			}
			m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfArray(m_Data,false);
		}



		#endregion Construction and destruction


		#region ICloneable Members

		/// <summary>
		/// Creates a new ArrayOfBlockParameterInfos that is a copy of the specified <see cref="ArrayOfBlockParameterInfosBuffer(CoreArrayBuffer)"/>.
		/// </summary>
		/// <returns>
		/// An object that is a copy of the value of the specified <see cref="ArrayOfBlockParameterInfosBuffer(CoreArrayBuffer)"/>.
		/// </returns>
		/// <remarks>
		/// After Clone() has been called <c>UsageCount</c> can never be 1. 
		/// This will cause all actions on the object or its children to make a copy.
		/// </remarks>
		public override CoreArray CreateCoreArray ()
		{
			// Clone raises the usage count rather than copying, so the new wrapper shares this
			// buffer until a write.
			return new ArrayOfBlockParameterInfos( (ArrayOfBlockParameterInfosBuffer) Clone() );
		}

		#endregion ICloneable Members

		#region ICopyOnModifySupport

		/// <summary>
		/// Gets an object with a new buffer.
		/// </summary>
		/// <remarks>
		/// Get a new copy of the buffer that can be modified and set the current array to this new buffer.
		/// </remarks>
		protected virtual ArrayOfBlockParameterInfosBuffer GetCopy ()
		{
			ArrayOfBlockParameterInfosBuffer result = (ArrayOfBlockParameterInfosBuffer) MemberwiseClone();
			// Only the used elements are copied, so spare capacity is dropped in the private copy.
			result.m_Data = new IBlockParameterInfoData[m_Count];
			for ( int i = 0; i < result.m_Count; i++ )
			{
				result.m_Data[i] = ((ICopyOnModifySupport<IBlockParameterInfoData>) m_Data[i]).Clone();
			}
			// The copy has a single owner and may be changed in place.
			result.UsageCount = 1;

			// short.MaxValue is left as is so such a buffer is never released by copying.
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
			// Children are released only when no holder remains.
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
			ArrayOfBlockParameterInfosBuffer anotherArray = obj as ArrayOfBlockParameterInfosBuffer;
			// check for null casting result or null param
			if ( anotherArray == null )
			{
				return false;
			}


			// Only the first m_Count slots take part, so capacity never affects equality.
			return GeneratedCodeHelper.EquateArrays<IBlockParameterInfoData>(m_Data, anotherArray.m_Data, m_Count, anotherArray.m_Count);
		}

		/// <summary>
		/// Gets the hash code for the current object.
		/// </summary>
		/// <returns>Programming aid for identifying objects.</returns>
		public override int GetHashCode ()
		{
			if ( m_Count == 0 || m_Data == null )
			{
				return 0;
			}
			// The count seeds the hash, e.g. 2 elements start at (2*7)<<1 = 28.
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
				ArrayOfBlockParameterInfosBuffer anotherArray = obj as ArrayOfBlockParameterInfosBuffer;
				// check for null casting result or null param
				if ( anotherArray == null )
				{
					return 1;
				}



				result = GeneratedCodeHelper.CompareArrays<IBlockParameterInfoData>(m_Data, anotherArray.m_Data, m_Count, anotherArray.m_Count);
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

			m_Count = data.Length;
			// The old array is reused when it is large enough; slots past the count keep earlier
			// references.
			if ( m_Count > m_Data.Length )
			{
				m_Data = new IBlockParameterInfoData[m_Count];
			}

			System.Array.Clear(m_Data, m_Count, m_Data.Length - m_Count);
			for ( int i = 0; i < m_Count; i++ )
			{
				// data must be a reference-type array; other arrays fail the cast.
				m_Data[i] = (IBlockParameterInfoData) (( object [] ) data)[i];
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
			// 8 bytes for the two int fields plus one pointer for the array reference, aligned,
			// then the element estimate.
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
		/// Changes the value of the IBlockParameterInfo object at the given index.
		/// </summary>
		/// <param name="index">Item index to set. Must be greater than or equal to zero and 
		/// less than Count.</param>
		/// <param name="value">IBlockParameterInfo to set at the specified index.</param>
		/// <remarks>
		/// Set the IBlockParameterInfo in the array indexed by index with the new value
		/// </remarks>
		public ArrayOfBlockParameterInfosBuffer SetItem ( int index, IBlockParameterInfoData value )
		{
			ArrayOfBlockParameterInfosBuffer result = this;
			//Copy data if it is not the only reference source
			if( UsageCount > 1 )
			{
				result = GetCopy();
				return result.SetItem( index, value);
			}
			IBlockParameterInfoData oldItem = m_Data[index];

			// The value is cloned so the caller's object and the stored element stay separate.
			IBlockParameterInfoData newItem = (IBlockParameterInfoData)GeneratedCodeHelper.PrepareCoreStructure( m_Data[index],
				((ICopyOnModifySupport)value).Clone() );
			m_Data[index] = newItem;
			// The estimate changes by the size difference between the old and new element.
			m_EstimatedContentSize = m_EstimatedContentSize - ((IManagedMemoryInfo)oldItem).GetEstimatedSize();
			m_EstimatedContentSize = m_EstimatedContentSize + ((IManagedMemoryInfo)newItem).GetEstimatedSize();

			return result;
		}

		/// <summary>
		/// Gets the IBlockParameterInfo object at the given index.
		/// </summary>
		/// <param name="index">Array index of the IBlockParameterInfo to get. Must be greater than
		/// or equal to zero and less than Count.</param>
		/// <returns>IBlockParameterInfo with value from the array specified by index.</returns>
		/// <remarks>
		/// Returns the IBlockParameterInfo at the given index.
		/// </remarks>
		public IBlockParameterInfoData GetItem ( int index )
		{
			// Returns a clone so the stored element cannot be changed through the result.
			return ((ICopyOnModifySupport<IBlockParameterInfoData>)m_Data[index]).Clone();
		}


		/// <summary>
		/// Adds an object to the end of the array.
		/// </summary>
		/// <param name="value">Value to add.</param>
		/// <returns>Index at which the value was added.</returns>
		/// <remarks>
		/// Adds a IBlockParameterInfo to the list in this array and returns its index.
		/// </remarks>
		public ArrayOfBlockParameterInfosBuffer AddItem ( IBlockParameterInfoData value, out int index )
		{
			ArrayOfBlockParameterInfosBuffer result = this;
			//Copy data if it is not the only reference source
			if( UsageCount > 1 )
			{
				result = GetCopy();
				return result.AddItem( value, out index );
			}
			// Capacity is ensured before the write at m_Count.
			GrowBuffer();

			//We are using Clone to prepare the new child objects to be able to pass them out clone later.
			IBlockParameterInfoData cloneValue = (IBlockParameterInfoData) ( ((ICopyOnModifySupport<IBlockParameterInfoData>)value).Clone() );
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
		public ArrayOfBlockParameterInfosBuffer Clear ()
		{
			ArrayOfBlockParameterInfosBuffer result = this;
			//Copy data if it is not the only reference source
			if( UsageCount > 1 )
			{
				result = GetCopy();
				return result.Clear();
			}
			for( int i = 0; i < m_Count; i++ )
			{
				((ICopyOnModifySupport)m_Data[i]).RemoveFromMemory();
			}

			// The fresh array keeps the old count as capacity.
			m_Data = new IBlockParameterInfoData[m_Count];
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
		/// Inserts an IBlockParameterInfo at the specified index.
		/// </remarks>
		public ArrayOfBlockParameterInfosBuffer InsertItem ( int index, IBlockParameterInfoData value )
		{
			ArrayOfBlockParameterInfosBuffer result = this;
			//Copy data if it is not the only reference source
			if( UsageCount > 1 )
			{
				result = GetCopy();
				return result.InsertItem( index, value );
			}
			GrowBuffer();

			//We are using Clone to prepare the new child objects to be able to pass them out clone later.
			IBlockParameterInfoData cloneValue = ((ICopyOnModifySupport<IBlockParameterInfoData>)value).Clone();
			// Inserting at m_Count appends; the index range is not checked in this buffer.
			if ( index == m_Count )
			{
				m_Data[index] = cloneValue;
				m_Count++;
			}
			else
			{
				// Shifts from the end backwards so no element is overwritten before it moves.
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
		/// Removes the IBlockParameterInfo at the specified index.
		/// </summary>
		/// <param name="index">Index location of where to remove the IBlockParameterInfo.</param>
		public ArrayOfBlockParameterInfosBuffer RemoveItemAt ( int index )
		{
			ArrayOfBlockParameterInfosBuffer result = this;
			//Copy data if it is not the only reference source
			if( UsageCount > 1 )
			{
				result = GetCopy();
				return result.RemoveItemAt( index );
			}
			((ICopyOnModifySupport)m_Data[index]).RemoveFromMemory();

			// Kept so its size can be subtracted after the shift overwrites the slot.
			IBlockParameterInfoData removedItem = m_Data[index];
			if ( index == m_Count - 1 )
			{
				m_Count--;
			}
			else
			{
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


		#region Methods of System.Array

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

			// A negative index is clamped to 0 rather than rejected.
			Array.Copy( m_Data, 0, array, index < 0 ? 0 : index, m_Count );
		}



		#endregion Methods of System.Array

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

			// Trims first so exactly m_Count items are written.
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
			if ( m_Count >= m_Data.Length )
			{
				// Capacity grows to at least 16, then doubles.
				System.Array.Resize<IBlockParameterInfoData>( ref m_Data, m_Data.Length < 16 ? 16 : m_Data.Length * 2 );
			}
		}

		/// <summary>
		/// Trims the internal storage to the number of used elements.
		/// </summary>
		private void ShrinkBuffer ()
		{
			if ( m_Count < m_Data.Length )
			{
				System.Array.Resize<IBlockParameterInfoData>( ref m_Data, m_Count );
			}
		}

		#endregion Buffer management
	}
}
