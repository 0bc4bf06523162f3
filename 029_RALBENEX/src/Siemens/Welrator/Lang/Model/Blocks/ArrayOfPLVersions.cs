/*
 * Holds a list of language versions as a framework array value, split into a buffer that stores
 * the elements and a wrapper that exposes them read-only. The framework fills the buffer through
 * SetData and reads it back through GetData. CreateCoreArray wraps a clone of the buffer in a new
 * ArrayOfPLVersions. Equality on both classes goes through the buffer's CompareTo, and
 * serialization stores the elements under "arraydata", which the protected constructor reads back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>
    /// The store behind ArrayOfPLVersions, as ArrayOfPLVersionsFactory creates it for the framework to
    /// fill (SetData) and read (GetData).
    /// </summary>
    [Serializable]
    public class ArrayOfPLVersionsBuffer : CoreArrayBuffer
    {
        // The meta model's number of this array type is not in this tree; this one is free in it.
        internal static readonly ArrayId s_TypeId = GeneratedCodeHelper.CreateArrayId(2245133);
        /// <summary>
        /// SetData replaces this list as a whole rather than changing it in place.
        /// </summary>
        private List<PLVersion> m_Data;

        protected ArrayOfPLVersionsBuffer(SerializationInfo info, StreamingContext context)
        {
            // Reads back only "arraydata"; the "arraycount" that GetObjectData also writes is not
            // used here.
            m_Data = new List<PLVersion>((PLVersion[])info.GetValue("arraydata", typeof(PLVersion[])));
        }

        public ArrayOfPLVersionsBuffer()
        {
            m_Data = new List<PLVersion>(DefaultCapacity);
        }

        public int Count
        {
            get { return m_Data.Count; }
        }

        public override int ElementCount
        {
            get { return m_Data.Count; }
        }

        public override ArrayId TypeId
        {
            get { return s_TypeId; }
        }

        public override CoreArray CreateCoreArray()
        {
            // The wrapper gets the result of Clone, cast back to this buffer type, not this buffer
            // itself.
            return new ArrayOfPLVersions((ArrayOfPLVersionsBuffer)Clone());
        }

        public PLVersion GetItem(int index)
        {
            return m_Data[index];
        }

        public void CopyTo(Array array, int index)
        {
            ((ICollection)m_Data).CopyTo(array, index);
        }

        public override void GetData(Array data)
        {
            // Copies from position 0, so data needs at least Count slots, or ICollection.CopyTo
            // throws an ArgumentException.
            CopyTo(data, 0);
        }

        public override void SetData(Array data)
        {
            // The cast throws InvalidCastException unless data is a PLVersion array. Its elements
            // are copied into a new list, so later writes to the caller's array don't reach the
            // buffer.
            m_Data = new List<PLVersion>((PLVersion[])data);
        }

        public override int CompareTo(object obj)
        {
            ArrayOfPLVersionsBuffer other = obj as ArrayOfPLVersionsBuffer;
            // A null or any other type compares as greater, so Equals on it returns false.
            if (other == null)
            {
                return 1;
            }
            // Both lengths are passed alongside the arrays; the ordering itself comes from
            // GeneratedCodeHelper.CompareArrays.
            return GeneratedCodeHelper.CompareArrays(m_Data.ToArray(), other.m_Data.ToArray(), m_Data.Count, other.m_Data.Count);
        }

        public override bool Equals(object obj)
        {
            return CompareTo(obj) == 0;
        }

        public override int GetHashCode()
        {
            // The hash uses only the element count, so computing it never walks the elements.
            return m_Data.Count;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("arraydata", m_Data.ToArray());
            info.AddValue("arraycount", m_Data.Count);
        }
    }

    /// <summary>
    /// The language versions (PLVersion) as an attribute value, over a shared ArrayOfPLVersionsBuffer.
    /// </summary>
    [Serializable]
    public sealed class ArrayOfPLVersions : CoreArray, IEnumerable<PLVersion>, ICoreArrayInternal
    {
        private ArrayOfPLVersionsBuffer m_ArrayBuffer;

        public ArrayOfPLVersions()
        {
            m_ArrayBuffer = new ArrayOfPLVersionsBuffer();
        }

        internal ArrayOfPLVersions(ArrayOfPLVersionsBuffer buffer)
        {
            m_ArrayBuffer = buffer;
        }

        public PLVersion this[int index]
        {
            get
            {
                // The bounds are checked here against the buffer's Count; for example, with three
                // elements, index 3 or -1 throws.
                if (index < 0 || index >= m_ArrayBuffer.Count)
                {
                    throw new ArgumentOutOfRangeException("index", "Index is less than zero or not less than Count.");
                }
                return m_ArrayBuffer.GetItem(index);
            }
        }

        public override int Count
        {
            get { return m_ArrayBuffer.Count; }
        }

        public override bool IsSynchronized
        {
            get { return false; }
        }

        public override object SyncRoot
        {
            // No locking is done here: IsSynchronized is false and callers that lock use this
            // wrapper.
            get { return this; }
        }

        public override ArrayId TypeId
        {
            get { return ArrayOfPLVersionsBuffer.s_TypeId; }
        }

        public override void CopyTo(Array array, int index)
        {
            if (array == null)
            {
                // The null check runs here, before the buffer is asked to copy.
                throw new ArgumentNullException("array");
            }
            m_ArrayBuffer.CopyTo(array, index);
        }

        public override IEnumerator GetEnumerator()
        {
            return new CoreArrayEnumerator<PLVersion>(this);
        }

        IEnumerator<PLVersion> IEnumerable<PLVersion>.GetEnumerator()
        {
            return new CoreArrayEnumerator<PLVersion>(this);
        }

        CoreArrayBuffer ICoreArrayInternal.Buffer
        {
            get { return m_ArrayBuffer; }
        }

        public override bool Equals(object obj)
        {
            ArrayOfPLVersions other = obj as ArrayOfPLVersions;
            // Two wrappers are equal when their buffers compare equal, even if they hold different
            // buffer objects.
            return other != null && m_ArrayBuffer.Equals(other.m_ArrayBuffer);
        }

        public override int GetHashCode()
        {
            return m_ArrayBuffer.GetHashCode();
        }
    }
}
