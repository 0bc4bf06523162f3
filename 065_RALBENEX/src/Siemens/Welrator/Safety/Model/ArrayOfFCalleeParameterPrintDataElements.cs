/*
 * Stores, as an object-frame array, the print data of the F parameters a block is called with; the
 * elements sit in a separate buffer that more than one array can share. The array type checks
 * indexes and passes reads, copies and enumeration on to its current buffer. Add and Clear let the
 * buffer do the change and then keep the buffer it returns. The buffer decides by its UsageCount
 * whether to change itself or a private copy, so a change made through one array is never seen by
 * another array that shares the old buffer.
 */
namespace Siemens.Welrator.Safety.Model {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;
    /// <summary>
    /// The shared storage behind ArrayOfFCalleeParameterPrintDataElements, copied before a change
    /// while more than one array uses it. Every mutator returns the buffer the caller must keep.
    /// </summary>
    [Serializable]
    public class ArrayOfFCalleeParameterPrintDataElementsBuffer: CoreArrayBuffer {
        // The array ids of this model count up from 6310401; this array takes the next one.
        internal static readonly ArrayId s_TypeId = GeneratedCodeHelper.CreateArrayId(6310404);
        /// <summary>
        /// Each buffer made by GetCopy gets its own list. SetData and deserialization replace the
        /// whole list.
        /// </summary>
        private List<FCalleeParameterPrintDataElement> m_Data;
        /// <summary>
        /// Reads the element array that GetObjectData wrote under "arraydata" into a fresh list.
        /// </summary>
        protected ArrayOfFCalleeParameterPrintDataElementsBuffer(SerializationInfo info, StreamingContext context) {
            this.m_Data = new List<FCalleeParameterPrintDataElement>((FCalleeParameterPrintDataElement[])(info.GetValue("arraydata", typeof(FCalleeParameterPrintDataElement[]))));
        }
        public ArrayOfFCalleeParameterPrintDataElementsBuffer() {
            this.m_Data = new List<FCalleeParameterPrintDataElement>();
        }
        public int Count {
            get {
                return this.m_Data.Count;
            }
        }
        public override int ElementCount {
            get {
                return this.m_Data.Count;
            }
        }
        public override ArrayId TypeId {
            get {
                return s_TypeId;
            }
        }
        /// <summary>
        /// The new array is built over the buffer Clone returns, cast back to this type, and not
        /// over this buffer directly.
        /// </summary>
        public override CoreArray CreateCoreArray() {
            return new ArrayOfFCalleeParameterPrintDataElements(((ArrayOfFCalleeParameterPrintDataElementsBuffer)(this.Clone())));
        }
        /// <summary>
        /// There is no range check here, so a bad index throws from the list. The array's indexer
        /// checks the index first.
        /// </summary>
        public FCalleeParameterPrintDataElement GetItem(int index) {
            return this.m_Data[index];
        }
        public ArrayOfFCalleeParameterPrintDataElementsBuffer AddItem(FCalleeParameterPrintDataElement value, out int index) {
            // A UsageCount above 1 means other arrays hold this buffer. The value is then added to
            // a copy, and they keep seeing the old elements. With a single user the list is
            // changed in place.
            ArrayOfFCalleeParameterPrintDataElementsBuffer arr = this.UsageCount > 1 ? this.GetCopy() : this;
            arr.m_Data.Add(value);
            // This is the position of the value just appended. With three elements already stored,
            // the index is 3.
            index = arr.m_Data.Count - 1;
            return arr;
        }
        public ArrayOfFCalleeParameterPrintDataElementsBuffer Clear() {
            ArrayOfFCalleeParameterPrintDataElementsBuffer arr = this.UsageCount > 1 ? this.GetCopy() : this;
            arr.m_Data.Clear();
            return arr;
        }
        /// <summary>
        /// Goes through ICollection so that any Array whose element type fits can be the target.
        /// </summary>
        public void CopyTo(Array array, int index) {
            ((ICollection)(this.m_Data)).CopyTo(array, index);
        }
        public override void GetData(Array data) {
            this.CopyTo(data, 0);
        }
        public override void SetData(Array data) {
            // The data must be an FCalleeParameterPrintDataElement array, or the cast throws. It
            // replaces the list without the UsageCount check that AddItem and Clear make.
            this.m_Data = new List<FCalleeParameterPrintDataElement>((FCalleeParameterPrintDataElement[])(data));
        }
        public override int CompareTo(object obj) {
            ArrayOfFCalleeParameterPrintDataElementsBuffer buffer = (obj as ArrayOfFCalleeParameterPrintDataElementsBuffer);
            // Null, or an object that is not such a buffer, sorts before this one.
            if (buffer == null) {
                return 1;
            }
            return GeneratedCodeHelper.CompareArrays(this.m_Data.ToArray(), buffer.m_Data.ToArray(), this.m_Data.Count, buffer.m_Data.Count);
        }
        public override bool Equals(object obj) {
            return this.CompareTo(obj) == 0;
        }
        public override int GetHashCode() {
            // Only the count is hashed, so buffers that compare equal, and so have equal counts,
            // hash alike.
            return this.m_Data.Count;
        }
        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
            info.AddValue("arraydata", this.m_Data.ToArray());
            info.AddValue("arraycount", this.m_Data.Count);
        }
        /// <summary>
        /// Copy-on-write split: the copy gets one user, and this buffer loses the caller as a user.
        /// </summary>
        private ArrayOfFCalleeParameterPrintDataElementsBuffer GetCopy() {
            ArrayOfFCalleeParameterPrintDataElementsBuffer copy = ((ArrayOfFCalleeParameterPrintDataElementsBuffer)(this.MemberwiseClone()));
            // MemberwiseClone copies the reference to the list as well. A new list is needed so
            // the copy and this buffer stop sharing elements.
            copy.m_Data = new List<FCalleeParameterPrintDataElement>(this.m_Data);
            copy.UsageCount = 1;
            this.RemoveFromMemory();
            return copy;
        }
    }
    /// <summary>
    /// The print data of the F parameters a block is called with, as a list over a copy-on-write buffer.
    /// </summary>
    [Serializable]
    public sealed class ArrayOfFCalleeParameterPrintDataElements: CoreArray, IEnumerable<FCalleeParameterPrintDataElement>, ICoreArrayInternal {
        private ArrayOfFCalleeParameterPrintDataElementsBuffer m_ArrayBuffer;
        public ArrayOfFCalleeParameterPrintDataElements() {
            this.m_ArrayBuffer = new ArrayOfFCalleeParameterPrintDataElementsBuffer();
        }
        /// <summary>
        /// Takes the buffer as it is. CreateCoreArray passes a clone here.
        /// </summary>
        internal ArrayOfFCalleeParameterPrintDataElements(ArrayOfFCalleeParameterPrintDataElementsBuffer buffer) {
            this.m_ArrayBuffer = buffer;
        }
        public FCalleeParameterPrintDataElement this[int index] {
            get {
                // An index of Count or more, or below zero, throws before the buffer is read.
                if ((index < 0) || (index >= this.m_ArrayBuffer.Count)) {
                    throw new ArgumentOutOfRangeException("index", "Index is less than zero or not less than Count.");
                }
                return this.m_ArrayBuffer.GetItem(index);
            }
        }
        public int Add(FCalleeParameterPrintDataElement value) {
            int index;
            // The reference must be replaced, because AddItem may return a copy and not this
            // buffer.
            this.m_ArrayBuffer = this.m_ArrayBuffer.AddItem(value, out index);
            return index;
        }
        public void Clear() {
            this.m_ArrayBuffer = this.m_ArrayBuffer.Clear();
        }
        public override int Count {
            get {
                return this.m_ArrayBuffer.Count;
            }
        }
        public override bool IsSynchronized {
            get {
                return false;
            }
        }
        /// <summary>
        /// SyncRoot is the array itself, and IsSynchronized is false, so callers must lock it
        /// themselves.
        /// </summary>
        public override object SyncRoot {
            get {
                return this;
            }
        }
        public override ArrayId TypeId {
            get {
                return ArrayOfFCalleeParameterPrintDataElementsBuffer.s_TypeId;
            }
        }
        public override void CopyTo(Array array, int index) {
            if (array == null) {
                throw new ArgumentNullException("array");
            }
            this.m_ArrayBuffer.CopyTo(array, index);
        }
        public override IEnumerator GetEnumerator() {
            return new CoreArray.CoreArrayEnumerator<FCalleeParameterPrintDataElement>(this);
        }
        IEnumerator<FCalleeParameterPrintDataElement> IEnumerable<FCalleeParameterPrintDataElement>.GetEnumerator() {
            return new CoreArray.CoreArrayEnumerator<FCalleeParameterPrintDataElement>(this);
        }
        /// <summary>
        /// Gives the object frame the current buffer, which changes after an Add or Clear on a
        /// shared buffer.
        /// </summary>
        CoreArrayBuffer ICoreArrayInternal.Buffer {
            get {
                return this.m_ArrayBuffer;
            }
        }
        public override bool Equals(object obj) {
            ArrayOfFCalleeParameterPrintDataElements arr = (obj as ArrayOfFCalleeParameterPrintDataElements);
            // Anything that is not such an array is unequal. Otherwise the buffers compare element
            // by element through their CompareTo.
            return (arr != null) && this.m_ArrayBuffer.Equals(arr.m_ArrayBuffer);
        }
        public override int GetHashCode() {
            return this.m_ArrayBuffer.GetHashCode();
        }
    }
}
