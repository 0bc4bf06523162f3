/*
 * Holds a validated five-field record value and a list of CompilerSelectorElement values whose
 * storage is shared until it is changed. FailsafeVersionElement keeps a UTC build time, an ID, a
 * 16-bit type and two strings of at most 128 characters that pass through NormalizationHelper. The
 * same five fields, always in the same order, feed its positional arrays, serialization keys "0"
 * to "4", ordering, equality and hashing. ArrayOfCompilerSelectorElements is the public list: it
 * checks indices and then hands each change to ArrayOfCompilerSelectorElementsBuffer. When the
 * buffer's UsageCount is above 1, the buffer first copies itself and returns the copy it changed,
 * and the list stores that returned buffer in place of the old one.
 */
namespace Siemens.Welrator.Safety.Model {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;
    using Siemens.Automation.ObjectFrame.Data;
    /// <summary>
    /// Value type for one version record. The public constructor and the BuildTime, Description and
    /// Name setters enforce the UTC and 128-character rules. SetData and the deserialization
    /// constructor store the values they are given as they are.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), Serializable, System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public struct FailsafeVersionElement: IStructureData, IDynamicTypeInfo, ICopyOnModifySupport, ICopyOnModifySupport<FailsafeVersionElement>, ISerializable, IComparable, IManagedMemoryInfo, IEquatable<FailsafeVersionElement>, IComparable<FailsafeVersionElement> {
        /// <summary>
        /// Declaration order matches index 0 to 4 in GetData and SetData and the serialization keys
        /// "0" to "4". A new field has to be added to all of these and to ElementCount, CompareTo,
        /// Equals, GetHashCode and GetEstimatedSize.
        /// </summary>
        private System.DateTime m_BuildTime;
        private string m_Description;
        private int m_ID;
        private string m_Name;
        private System.Int16 m_Type;
        /// <summary>
        /// A DateTime whose Kind is Local or Unspecified is rejected even when its clock value is
        /// right, so convert it with ToUniversalTime or SpecifyKind first. Null strings skip the
        /// length check and go straight to Normalize.
        /// </summary>
        public FailsafeVersionElement(System.DateTime paramBuildTime, string paramDescription, int paramID, string paramName, System.Int16 paramType) {
            if (paramBuildTime.Kind != System.DateTimeKind.Utc) {
                throw new ArgumentOutOfRangeException("paramBuildTime", paramBuildTime.ToString());
            }
            this.m_BuildTime = paramBuildTime;
            // Length counts UTF-16 characters before normalization, so 128 characters are accepted
            // and 129 throw.
            if ((paramDescription != null) && (paramDescription.Length > 128)) {
                throw new ArgumentOutOfRangeException("paramDescription", paramDescription);
            }
            this.m_Description = NormalizationHelper.Normalize(paramDescription);
            this.m_ID = paramID;
            if ((paramName != null) && (paramName.Length > 128)) {
                throw new ArgumentOutOfRangeException("paramName", paramName);
            }
            this.m_Name = NormalizationHelper.Normalize(paramName);
            this.m_Type = paramType;
        }
        /// <summary>
        /// Reads the fields back by the same string keys GetObjectData writes. Renaming or
        /// reordering a key in only one of the two methods breaks round-tripping, and a missing key
        /// makes GetValue throw SerializationException.
        /// </summary>
        public FailsafeVersionElement(SerializationInfo info, StreamingContext context) {
            if (info == null) {
                throw new ArgumentNullException("info");
            }
            this.m_BuildTime = ((System.DateTime)(info.GetValue("0", typeof(System.DateTime))));
            this.m_Description = ((string)(info.GetValue("1", typeof(string))));
            this.m_ID = ((int)(info.GetValue("2", typeof(int))));
            this.m_Name = ((string)(info.GetValue("3", typeof(string))));
            this.m_Type = ((System.Int16)(info.GetValue("4", typeof(System.Int16))));
        }
        /// <summary>
        /// GetData and SetData use slots 0 to 4, so any array passed to them needs at least this
        /// many elements.
        /// </summary>
        int IStructureData.ElementCount {
            get {
                return 5;
            }
        }
        void IStructureData.GetData(object[] data) {
            if (data == null) {
                throw new ArgumentNullException("data");
            }
            data[0] = this.m_BuildTime;
            data[1] = this.m_Description;
            data[2] = this.m_ID;
            data[3] = this.m_Name;
            data[4] = this.m_Type;
        }
        /// <summary>
        /// A null slot leaves its field unchanged, so a caller can pass only the values it wants to
        /// change. The casts unbox, so each slot must hold exactly its field's type: a boxed int in
        /// data[4] throws InvalidCastException instead of converting to Int16.
        /// </summary>
        void IStructureData.SetData(object[] data) {
            if (data == null) {
                throw new ArgumentNullException("data");
            }
            if (data[0] != null) {
                this.m_BuildTime = ((System.DateTime)(data[0]));
            }
            if (data[1] != null) {
                this.m_Description = ((string)(data[1]));
            }
            if (data[2] != null) {
                this.m_ID = ((int)(data[2]));
            }
            if (data[3] != null) {
                this.m_Name = ((string)(data[3]));
            }
            if (data[4] != null) {
                this.m_Type = ((System.Int16)(data[4]));
            }
        }
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) {
            if (info == null) {
                throw new ArgumentNullException("info");
            }
            info.AddValue("0", this.m_BuildTime);
            info.AddValue("1", this.m_Description);
            info.AddValue("2", this.m_ID);
            info.AddValue("3", this.m_Name);
            info.AddValue("4", this.m_Type);
        }
        /// <summary>
        /// The meta argument must also implement IMetaInfoSupport, otherwise the cast throws
        /// InvalidCastException. The type is looked up by a fixed custom data type id.
        /// </summary>
        IDataTypeInfo IDynamicTypeInfo.GetDataType(IMetaInfo meta) {
            if (meta == null) {
                throw new ArgumentNullException("meta");
            }
            return ((IMetaInfoSupport)(meta)).GetCustomDataType(GeneratedCodeHelper.CreateCustomDataTypeId(6306317));
        }
        object ICopyOnModifySupport.Clone() {
            return ((ICopyOnModifySupport<FailsafeVersionElement>)(this)).Clone();
        }
        /// <summary>
        /// Returning this yields a copy, because a struct is returned by value. The fields are
        /// value types or immutable strings, so the copy shares nothing that can change.
        /// </summary>
        FailsafeVersionElement ICopyOnModifySupport<FailsafeVersionElement>.Clone() {
            return this;
        }
        /// <summary>
        /// The struct holds nothing to release, so there is nothing to do.
        /// </summary>
        void ICopyOnModifySupport.RemoveFromMemory() {
        }
        /// <summary>
        /// Null sorts before every element, so the result is 1. Any other non-null argument is
        /// unboxed, and an object of another type throws InvalidCastException rather than giving a
        /// result.
        /// </summary>
        public int CompareTo(object obj) {
            int compare = 0;
            if (obj == null) {
                compare = 1;
            }
            else {
                FailsafeVersionElement o = ((FailsafeVersionElement)(obj));
                compare = this.CompareTo(o);
            }
            return compare;
        }
        /// <summary>
        /// Keys are compared in field order: BuildTime, Description, ID, Name, Type. Each
        /// non-string key is compared only while the result so far is 0, and the two string keys
        /// pass the running result into CompareStrings. For example, with equal build times and
        /// descriptions, IDs 3 and 7 make the ID step return a negative value.
        /// </summary>
        public int CompareTo(FailsafeVersionElement o) {
            int compare = 0;
            if (compare == 0) {
                compare = Comparer.Default.Compare(this.m_BuildTime, o.m_BuildTime);
            }
            compare = GeneratedCodeHelper.CompareStrings(compare, this.m_Description, o.m_Description);
            if (compare == 0) {
                compare = Comparer.Default.Compare(this.m_ID, o.m_ID);
            }
            compare = GeneratedCodeHelper.CompareStrings(compare, this.m_Name, o.m_Name);
            if (compare == 0) {
                compare = Comparer.Default.Compare(this.m_Type, o.m_Type);
            }
            return compare;
        }
        /// <summary>
        /// The 14 bytes are the value fields: DateTime 8, int 4 and Int16 2, aligned. Each string
        /// then adds one reference-sized slot plus its own estimate, so in a 64-bit process each
        /// string costs 8 bytes plus its content.
        /// </summary>
        int IManagedMemoryInfo.GetEstimatedSize() {
            return ((GeneratedCodeHelper.AlignedSize(14) + (System.IntPtr.Size + GeneratedCodeHelper.EstimateSizeOfString(this.m_Description))) + (System.IntPtr.Size + GeneratedCodeHelper.EstimateSizeOfString(this.m_Name)));
        }
        /// <summary>
        /// The exact-type test means only a boxed FailsafeVersionElement can compare equal. Null or
        /// any other object returns false without throwing.
        /// </summary>
        public override bool Equals(object obj) {
            if (((obj == null) || (obj.GetType() != this.GetType()))) {
                return false;
            }
            return Equals(((FailsafeVersionElement)(obj)));
        }
        public bool Equals(FailsafeVersionElement obj) {
            // Starts from true and feeds all five fields, in CompareTo's order, through nested
            // helpers. The two strings are checked with EquateStrings and the other fields with
            // EquateStructureMembers.
            return GeneratedCodeHelper.EquateStructureMembers(GeneratedCodeHelper.EquateStrings(GeneratedCodeHelper.EquateStructureMembers(GeneratedCodeHelper.EquateStrings(GeneratedCodeHelper.EquateStructureMembers(true, this.m_BuildTime, obj.m_BuildTime), this.m_Description, obj.m_Description), this.m_ID, obj.m_ID), this.m_Name, obj.m_Name), this.m_Type, obj.m_Type);
        }
        /// <summary>
        /// Adds up the field hashes, and a null string adds nothing. Addition does not depend on
        /// order, so swapping the Name and Description texts gives the same hash; Equals still
        /// tells such values apart.
        /// </summary>
        public override int GetHashCode() {
            int hash = 0;
            hash = (hash + this.m_BuildTime.GetHashCode());
            if ((this.m_Description != null)) {
                hash = (hash + this.m_Description.GetHashCode());
            }
            hash = (hash + this.m_ID.GetHashCode());
            if ((this.m_Name != null)) {
                hash = (hash + this.m_Name.GetHashCode());
            }
            hash = (hash + this.m_Type.GetHashCode());
            return hash;
        }
        public System.DateTime BuildTime {
            get {
                return this.m_BuildTime;
            }
            set {
                // Applies the constructor's UTC rule to later assignments too.
                if (value.Kind != System.DateTimeKind.Utc) {
                    throw new ArgumentOutOfRangeException("value", "BuildTime");
                }
                this.m_BuildTime = value;
            }
        }
        public string Description {
            get {
                return this.m_Description;
            }
            // Applies the same 128-character limit and normalization as the constructor, so a
            // value set here and one passed to the constructor end up treated alike.
            set {
                if ((value != null) && (value.Length > 128)) {
                    throw new ArgumentOutOfRangeException("value", "Description");
                }
                this.m_Description = NormalizationHelper.Normalize(value);
            }
        }
        public int ID {
            get {
                return this.m_ID;
            }
            set {
                this.m_ID = value;
            }
        }
        public string Name {
            get {
                return this.m_Name;
            }
            set {
                if ((value != null) && (value.Length > 128)) {
                    throw new ArgumentOutOfRangeException("value", "Name");
                }
                this.m_Name = NormalizationHelper.Normalize(value);
            }
        }
        public System.Int16 Type {
            get {
                return this.m_Type;
            }
            set {
                this.m_Type = value;
            }
        }
    }
    /// <summary>
    /// Storage for the list: m_Data has spare capacity, only the first m_Count slots are live, and
    /// m_EstimatedContentSize caches the element sizes. SetItem, AddItem, Clear, InsertItem and
    /// RemoveItemAt copy first when UsageCount, inherited from CoreArrayBuffer, is above 1. They
    /// then return the buffer they changed, and the caller has to keep that reference.
    /// </summary>
    [Serializable, System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public class ArrayOfCompilerSelectorElementsBuffer: CoreArrayBuffer, IComparable {
        /// <summary>
        /// Built from the same id as the list class's s_TypeId, so the buffer and the list report
        /// the same ArrayId.
        /// </summary>
        private static readonly ArrayId s_TypeId = GeneratedCodeHelper.CreateArrayId(6310402);
        private CompilerSelectorElement[] m_Data;
        private int m_Count;
        /// <summary>
        /// SetItem, AddItem, InsertItem and RemoveItemAt adjust this cache by the size of the entry
        /// involved. The constructors, Clear and SetData recompute it from the whole array.
        /// </summary>
        private int m_EstimatedContentSize;
        /// <summary>
        /// The stored array is the one GetObjectData trimmed to m_Count, so after deserialization
        /// the capacity equals the count. The size estimate is recomputed here, not read from the
        /// stream.
        /// </summary>
        protected ArrayOfCompilerSelectorElementsBuffer(SerializationInfo info, StreamingContext context) {
            if (info == null) {
                throw new ArgumentNullException("info");
            }
            this.m_Data = ((CompilerSelectorElement[])(info.GetValue("arraydata", typeof(CompilerSelectorElement[]))));
            this.m_Count = ((int)(info.GetValue("arraycount", typeof(int))));
            this.m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfArray(this.m_Data, false);
        }
        public ArrayOfCompilerSelectorElementsBuffer(): this(16) {
        }
        /// <summary>
        /// A negative capacity makes the array allocation throw OverflowException. The list's
        /// capacity constructor rejects negative values before reaching this point.
        /// </summary>
        public ArrayOfCompilerSelectorElementsBuffer(int capacity) {
            this.m_Data = new CompilerSelectorElement[capacity];
            this.m_Count = 0;
            this.m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfArray(this.m_Data, false);
        }
        /// <summary>
        /// Stores a Clone of each input entry, not the caller's array. Capacity equals the input
        /// length, so the first AddItem grows the array: 3 entries grow to 16, and 20 grow to 40.
        /// </summary>
        public ArrayOfCompilerSelectorElementsBuffer(CompilerSelectorElement[] initialData) {
            if (initialData == null) {
                throw new ArgumentNullException("initialData");
            }
            this.m_Data = new CompilerSelectorElement[initialData.Length];
            this.m_Count = initialData.Length;
            for (int i = 0; (i < this.m_Count); i++) {
                this.m_Data[i] = ((ICopyOnModifySupport<CompilerSelectorElement>)(initialData[i])).Clone();
            }
            this.m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfArray(this.m_Data, false);
        }
        /// <summary>
        /// The new list gets the result of Clone, not this instance.
        /// </summary>
        public override CoreArray CreateCoreArray() {
            return new ArrayOfCompilerSelectorElements(((ArrayOfCompilerSelectorElementsBuffer)(this.Clone())));
        }
        /// <summary>
        /// MemberwiseClone copies the count, the size estimate and the base fields. The copy then
        /// gets its own array, exactly m_Count long, holding a Clone of each entry. The copy starts
        /// at UsageCount 1. This buffer's count drops by one unless it sits at Int16.MaxValue,
        /// where it stays unchanged.
        /// </summary>
        protected virtual ArrayOfCompilerSelectorElementsBuffer GetCopy() {
            ArrayOfCompilerSelectorElementsBuffer copy = ((ArrayOfCompilerSelectorElementsBuffer)(this.MemberwiseClone()));
            copy.m_Data = new CompilerSelectorElement[this.m_Count];
            for (int i = 0; (i < copy.m_Count); i++) {
                copy.m_Data[i] = ((ICopyOnModifySupport<CompilerSelectorElement>)(this.m_Data[i])).Clone();
            }
            copy.UsageCount = ((System.Int16)(1));
            if ((this.UsageCount < System.Int16.MaxValue)) {
                this.UsageCount = ((System.Int16)((this.UsageCount - 1)));
            }
            return copy;
        }
        /// <summary>
        /// Entries are released only when UsageCount is 0 after the base call. A buffer whose count
        /// is still above 0 keeps its entries.
        /// </summary>
        public override void RemoveFromMemory() {
            base.RemoveFromMemory();
            if ((this.UsageCount == 0)) {
                for (int i = 0; (i < this.m_Count); i++) {
                    ((ICopyOnModifySupport)(this.m_Data[i])).RemoveFromMemory();
                }
            }
        }
        /// <summary>
        /// Only the first m_Count entries of each side are compared, so spare capacity does not
        /// affect equality. Because of the as cast, a non-buffer or null argument returns false.
        /// </summary>
        public override bool Equals(object obj) {
            ArrayOfCompilerSelectorElementsBuffer buffer = (obj as ArrayOfCompilerSelectorElementsBuffer);
            if ((buffer == null)) {
                return false;
            }
            return GeneratedCodeHelper.EquateArrays(this.m_Data, buffer.m_Data, this.m_Count, buffer.m_Count);
        }
        /// <summary>
        /// Starts from (Count * 7) &lt;&lt; 1, which is Count * 14, and adds each live entry's
        /// hash. For example, two entries hashing to 5 and 9 give 28 + 5 + 9 = 42.
        /// </summary>
        public override int GetHashCode() {
            if (((this.m_Count == 0) || (this.m_Data == null))) {
                return 0;
            }
            int hash = ((this.m_Count * 7) << 1);
            for (int i = 0; (i < this.m_Count); i++) {
                hash = (hash + this.m_Data[i].GetHashCode());
            }
            return hash;
        }
        /// <summary>
        /// Null and non-buffer arguments both sort this buffer after them, by returning 1.
        /// </summary>
        public override int CompareTo(object obj) {
            int compare = 0;
            if (obj == null) {
                compare = 1;
            }
            else {
                ArrayOfCompilerSelectorElementsBuffer buffer = (obj as ArrayOfCompilerSelectorElementsBuffer);
                if ((buffer == null)) {
                    return 1;
                }
                compare = GeneratedCodeHelper.CompareArrays(this.m_Data, buffer.m_Data, this.m_Count, buffer.m_Count);
            }
            return compare;
        }
        /// <summary>
        /// Copies only the live entries into the start of data, so data must hold at least m_Count
        /// elements.
        /// </summary>
        public override void GetData(Array data) {
            if (data == null) {
                throw new ArgumentNullException("data");
            }
            Array.Copy(this.m_Data, data, this.m_Count);
        }
        /// <summary>
        /// Replaces the whole contents. The count becomes data.Length, a new array is allocated
        /// only when the current one is too small, and slots past the new count are cleared.
        /// Entries are read through a cast of data to object[] and stored without Clone. This
        /// method does not check UsageCount and returns nothing, so it changes this instance in
        /// place.
        /// </summary>
        public override void SetData(Array data) {
            if (data == null) {
                throw new ArgumentNullException("data");
            }
            this.m_Count = data.Length;
            if ((this.m_Count > this.m_Data.Length)) {
                this.m_Data = new CompilerSelectorElement[this.m_Count];
            }
            System.Array.Clear(this.m_Data, this.m_Count, this.m_Data.Length - this.m_Count);
            for (int i = 0; (i < this.m_Count); i++) {
                this.m_Data[i] = ((CompilerSelectorElement)(((object[])(data))[i]));
            }
            this.m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfArray(this.m_Data, false);
        }
        public override int ElementCount {
            get {
                return this.m_Count;
            }
        }
        public override ArrayId TypeId {
            get {
                return s_TypeId;
            }
        }
        /// <summary>
        /// Adds 8 bytes for m_Count and m_EstimatedContentSize and one reference for m_Data to the
        /// base size, aligns the sum, then adds the cached entry sizes.
        /// </summary>
        protected override int GetEstimatedSize() {
            return (GeneratedCodeHelper.AlignedSize((base.GetEstimatedSize() + (8 + System.IntPtr.Size))) + this.m_EstimatedContentSize);
        }
        public int Count {
            get {
                return this.m_Count;
            }
        }
        /// <summary>
        /// When the buffer is shared, the copy performs the change and is returned instead of this.
        /// The new entry is a Clone of value, passed with the old entry through
        /// PrepareCoreStructure. The estimate then swaps the old entry's size for the new one's.
        /// The index is not checked here; the list indexer checks it.
        /// </summary>
        public ArrayOfCompilerSelectorElementsBuffer SetItem(int index, CompilerSelectorElement value) {
            ArrayOfCompilerSelectorElementsBuffer arr = this;
            if ((this.UsageCount > 1)) {
                arr = this.GetCopy();
                return arr.SetItem(index, value);
            }
            CompilerSelectorElement oldValue = this.m_Data[index];
            CompilerSelectorElement dest = ((CompilerSelectorElement)(GeneratedCodeHelper.PrepareCoreStructure(((ICopyOnModifySupport)(this.m_Data[index])), ((ICopyOnModifySupport)(((ICopyOnModifySupport)(value)).Clone())))));
            this.m_Data[index] = dest;
            this.m_EstimatedContentSize = (this.m_EstimatedContentSize - ((IManagedMemoryInfo)(oldValue)).GetEstimatedSize());
            this.m_EstimatedContentSize = (this.m_EstimatedContentSize + ((IManagedMemoryInfo)(dest)).GetEstimatedSize());
            return arr;
        }
        /// <summary>
        /// Hands out a Clone so the stored entry is never returned directly.
        /// </summary>
        public CompilerSelectorElement GetItem(int index) {
            return ((ICopyOnModifySupport<CompilerSelectorElement>)(this.m_Data[index])).Clone();
        }
        /// <summary>
        /// GrowBuffer runs first so slot m_Count exists. The out index is the new last position:
        /// adding to 3 entries gives index 3 and Count 4.
        /// </summary>
        public ArrayOfCompilerSelectorElementsBuffer AddItem(CompilerSelectorElement value, out int index) {
            ArrayOfCompilerSelectorElementsBuffer arr = this;
            if ((this.UsageCount > 1)) {
                arr = this.GetCopy();
                return arr.AddItem(value, out index);
            }
            this.GrowBuffer();
            CompilerSelectorElement dest = ((ICopyOnModifySupport<CompilerSelectorElement>)(value)).Clone();
            this.m_Data[this.m_Count++] = dest;
            index = (this.m_Count - 1);
            this.m_EstimatedContentSize = (this.m_EstimatedContentSize + ((IManagedMemoryInfo)(dest)).GetEstimatedSize());
            return arr;
        }
        /// <summary>
        /// Calls RemoveFromMemory on each live entry before dropping them. The new array's length
        /// is the old count, so the capacity shrinks to the number of entries that were live.
        /// </summary>
        public ArrayOfCompilerSelectorElementsBuffer Clear() {
            ArrayOfCompilerSelectorElementsBuffer arr = this;
            if ((this.UsageCount > 1)) {
                arr = this.GetCopy();
                return arr.Clear();
            }
            for (int i = 0; (i < this.m_Count); i++) {
                ((ICopyOnModifySupport)(this.m_Data[i])).RemoveFromMemory();
            }
            this.m_Data = new CompilerSelectorElement[this.m_Count];
            this.m_Count = 0;
            this.m_EstimatedContentSize = GeneratedCodeHelper.EstimateSizeOfArray(this.m_Data, false);
            return arr;
        }
        /// <summary>
        /// An index equal to Count appends. Otherwise entries move up one slot, starting from the
        /// end so none is overwritten before it moves. For example, inserting at 1 into [A, B, C]
        /// moves C to 3 and B to 2, then writes the new value at 1. GrowBuffer guarantees the extra
        /// slot.
        /// </summary>
        public ArrayOfCompilerSelectorElementsBuffer InsertItem(int index, CompilerSelectorElement value) {
            ArrayOfCompilerSelectorElementsBuffer arr = this;
            if ((this.UsageCount > 1)) {
                arr = this.GetCopy();
                return arr.InsertItem(index, value);
            }
            this.GrowBuffer();
            CompilerSelectorElement dest = ((ICopyOnModifySupport<CompilerSelectorElement>)(value)).Clone();
            if ((index == this.m_Count)) {
                this.m_Data[index] = dest;
                ++this.m_Count;
            }
            else {
                for (int i = this.m_Count; (i > index); --i) {
                    this.m_Data[i] = this.m_Data[(i - 1)];
                }
                this.m_Data[index] = dest;
                ++this.m_Count;
            }
            this.m_EstimatedContentSize = (this.m_EstimatedContentSize + ((IManagedMemoryInfo)(dest)).GetEstimatedSize());
            return arr;
        }
        /// <summary>
        /// RemoveFromMemory runs on the entry before later entries shift down over it. The estimate
        /// subtracts the removed entry's size. For example, removing index 0 from [A, B, C] copies
        /// B to 0 and C to 1 and leaves Count at 2.
        /// </summary>
        public ArrayOfCompilerSelectorElementsBuffer RemoveItemAt(int index) {
            ArrayOfCompilerSelectorElementsBuffer arr = this;
            if ((this.UsageCount > 1)) {
                arr = this.GetCopy();
                return arr.RemoveItemAt(index);
            }
            ((ICopyOnModifySupport)(this.m_Data[index])).RemoveFromMemory();
            CompilerSelectorElement value = this.m_Data[index];
            if ((index == (this.m_Count - 1))) {
                --this.m_Count;
            }
            else {
                for (int i = index; (i < (this.m_Count - 1)); i++) {
                    this.m_Data[i] = this.m_Data[(i + 1)];
                }
                --this.m_Count;
            }
            this.m_EstimatedContentSize = (this.m_EstimatedContentSize - ((IManagedMemoryInfo)(value)).GetEstimatedSize());
            return arr;
        }
        public void CopyTo(Array array, int index) {
            if (array == null) {
                throw new ArgumentNullException("array");
            }
            Array.Copy(this.m_Data, 0, array, index, this.m_Count);
        }
        /// <summary>
        /// Trims the live array to m_Count before writing it, so the stream carries no spare
        /// capacity. The next AddItem or InsertItem grows it again.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
            if (info == null) {
                throw new ArgumentNullException("info");
            }
            this.ShrinkBuffer();
            info.AddValue("arraydata", this.m_Data);
            info.AddValue("arraycount", this.m_Count);
        }
        /// <summary>
        /// Grows only when every slot is used. An array shorter than 16 jumps to 16, including the
        /// empty array from capacity 0; a longer one doubles, so 16 becomes 32.
        /// </summary>
        private void GrowBuffer() {
            if ((this.m_Count >= this.m_Data.Length)) {
                Array.Resize(ref this.m_Data, (((this.m_Data.Length < 16)) ? 16 : (this.m_Data.Length * 2)));
            }
        }
        private void ShrinkBuffer() {
            if ((this.m_Count < this.m_Data.Length)) {
                Array.Resize(ref this.m_Data, this.m_Count);
            }
        }
    }
    /// <summary>
    /// Public list over one buffer. Every change is written as m_ArrayBuffer =
    /// m_ArrayBuffer.Method(...), so when the buffer is shared the list moves to its own copy and
    /// other holders keep the old contents. Index checks happen here before the buffer is called.
    /// </summary>
    [Serializable, System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public sealed class ArrayOfCompilerSelectorElements: CoreArray, IList, ICollection, IEnumerable, IList<CompilerSelectorElement>, ICollection<CompilerSelectorElement>, IEnumerable<CompilerSelectorElement>, ICoreArrayInternal, IComparable {
        /// <summary>
        /// Made from the same id as the buffer's s_TypeId.
        /// </summary>
        private static readonly ArrayId s_TypeId = GeneratedCodeHelper.CreateArrayId(6310402);
        private ArrayOfCompilerSelectorElementsBuffer m_ArrayBuffer;
        public ArrayOfCompilerSelectorElements() {
            this.m_ArrayBuffer = new ArrayOfCompilerSelectorElementsBuffer(16);
        }
        public ArrayOfCompilerSelectorElements(int capacity) {
            if ((capacity < 0)) {
                throw new ArgumentOutOfRangeException("capacity", capacity, "capacity must be 0 or larger");
            }
            this.m_ArrayBuffer = new ArrayOfCompilerSelectorElementsBuffer(capacity);
        }
        public ArrayOfCompilerSelectorElements(CompilerSelectorElement[] initialData) {
            if ((initialData != null)) {
                this.m_ArrayBuffer = new ArrayOfCompilerSelectorElementsBuffer(initialData);
            }
            else {
                this.m_ArrayBuffer = new ArrayOfCompilerSelectorElementsBuffer(16);
            }
        }
        /// <summary>
        /// Uses the given buffer as is, without copying. CreateCoreArray passes a cloned buffer
        /// here.
        /// </summary>
        internal ArrayOfCompilerSelectorElements(ArrayOfCompilerSelectorElementsBuffer buffer) {
            this.m_ArrayBuffer = buffer;
        }
        public bool IsFixedSize {
            get {
                return false;
            }
        }
        public bool IsReadOnly {
            get {
                return false;
            }
        }
        /// <summary>
        /// The value is cast directly, so an object of another type throws InvalidCastException.
        /// </summary>
        object IList.this[int index] {
            get {
                return this[index];
            }
            set {
                this[index] = ((CompilerSelectorElement)(value));
            }
        }
        /// <summary>
        /// Valid indices run from 0 to Count - 1 for both get and set. The getter returns the
        /// buffer's clone, so changing the returned value does not change the list unless it is
        /// assigned back.
        /// </summary>
        public CompilerSelectorElement this[int index] {
            get {
                if ((index < 0)) {
                    throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
                }
                if ((index >= this.m_ArrayBuffer.Count)) {
                    throw new ArgumentOutOfRangeException("index", "Index is greater than Count.");
                }
                return ((CompilerSelectorElement)(this.m_ArrayBuffer.GetItem(index)));
            }
            set {
                if ((index < 0)) {
                    throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
                }
                if ((index >= this.m_ArrayBuffer.Count)) {
                    throw new ArgumentOutOfRangeException("index", "Index is equal to or greater than Count.");
                }
                this.m_ArrayBuffer = ((ArrayOfCompilerSelectorElementsBuffer)(this.m_ArrayBuffer.SetItem(index, value)));
            }
        }
        int IList.Add(object value) {
            return this.Add(((CompilerSelectorElement)(value)));
        }
        /// <summary>
        /// Returns the position the buffer reports for the new entry, which is always the old
        /// Count.
        /// </summary>
        public int Add(CompilerSelectorElement value) {
            int index;
            this.m_ArrayBuffer = ((ArrayOfCompilerSelectorElementsBuffer)(this.m_ArrayBuffer.AddItem(value, out index)));
            return index;
        }
        public void Clear() {
            this.m_ArrayBuffer = ((ArrayOfCompilerSelectorElementsBuffer)(this.m_ArrayBuffer.Clear()));
        }
        bool IList.Contains(object value) {
            return this.Contains(((CompilerSelectorElement)(value)));
        }
        public bool Contains(CompilerSelectorElement item) {
            return (this.IndexOf(item) >= 0);
        }
        int IList.IndexOf(object value) {
            return this.IndexOf(((CompilerSelectorElement)(value)));
        }
        /// <summary>
        /// Searches from the start, so the first equal entry's index is returned. As a result, Remove
        /// deletes the first match.
        /// </summary>
        public int IndexOf(CompilerSelectorElement value) {
            for (int i = 0; (i < this.m_ArrayBuffer.Count); i++) {
                if (value.Equals(this.m_ArrayBuffer.GetItem(i))) {
                    return i;
                }
            }
            return -1;
        }
        void IList.Insert(int index, object value) {
            this.Insert(index, ((CompilerSelectorElement)(value)));
        }
        /// <summary>
        /// Unlike the indexer, this allows index == Count, which appends at the end.
        /// </summary>
        public void Insert(int index, CompilerSelectorElement value) {
            if ((index < 0)) {
                throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
            }
            if ((index > this.m_ArrayBuffer.Count)) {
                throw new ArgumentOutOfRangeException("index", "Index is greater than Count.");
            }
            this.m_ArrayBuffer = ((ArrayOfCompilerSelectorElementsBuffer)(this.m_ArrayBuffer.InsertItem(index, value)));
        }
        void IList.Remove(object value) {
            ((ICollection<CompilerSelectorElement>)(this)).Remove(((CompilerSelectorElement)(value)));
        }
        /// <summary>
        /// Uses the ICollection version and drops its result, so a value that is not found gives no
        /// signal.
        /// </summary>
        public void Remove(CompilerSelectorElement value) {
            ((ICollection<CompilerSelectorElement>)(this)).Remove(value);
        }
        public void RemoveAt(int index) {
            if ((index < 0)) {
                throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
            }
            if ((index >= this.m_ArrayBuffer.Count)) {
                throw new ArgumentOutOfRangeException("index", "Index is greater or equal than Count.");
            }
            this.m_ArrayBuffer = ((ArrayOfCompilerSelectorElementsBuffer)(this.m_ArrayBuffer.RemoveItemAt(index)));
        }
        int IList<CompilerSelectorElement>.IndexOf(CompilerSelectorElement item) {
            return this.IndexOf(item);
        }
        void IList<CompilerSelectorElement>.Insert(int index, CompilerSelectorElement item) {
            this.Insert(index, item);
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
        public override object SyncRoot {
            get {
                return this;
            }
        }
        /// <summary>
        /// Needs index + Count &lt;= array.Length. For example, 3 entries fit into a 5-element
        /// array at index 0, 1 or 2, and index 3 throws.
        /// </summary>
        public override void CopyTo(Array array, int index) {
            if (array == null) {
                throw new ArgumentNullException("array");
            }
            if ((index < 0)) {
                throw new ArgumentOutOfRangeException("index", "Index is less than zero.");
            }
            if (((index + this.m_ArrayBuffer.Count) > array.Length)) {
                throw new ArgumentOutOfRangeException("index", "Index is greater or equal than Count.");
            }
            this.m_ArrayBuffer.CopyTo(array, index);
        }
        void ICollection<CompilerSelectorElement>.Add(CompilerSelectorElement value) {
            this.Add(value);
        }
        /// <summary>
        /// Uses IndexOf for the position and RemoveAt for the removal, so the copy-on-write and
        /// size bookkeeping of RemoveItemAt apply. Returns false and changes nothing when no entry
        /// matches.
        /// </summary>
        bool ICollection<CompilerSelectorElement>.Remove(CompilerSelectorElement value) {
            int index = this.IndexOf(value);
            if ((0 <= index)) {
                this.RemoveAt(index);
                return true;
            }
            return false;
        }
        void ICollection<CompilerSelectorElement>.CopyTo(CompilerSelectorElement[] array, int index) {
            if (array == null) {
                throw new ArgumentNullException("array");
            }
            this.CopyTo(array, index);
        }
        /// <summary>
        /// Both enumerators wrap this list, not a buffer, so they read through whichever buffer the
        /// list holds at that time.
        /// </summary>
        public override IEnumerator GetEnumerator() {
            return new CoreArray.CoreArrayEnumerator<CompilerSelectorElement>(this);
        }
        IEnumerator<CompilerSelectorElement> IEnumerable<CompilerSelectorElement>.GetEnumerator() {
            return new CoreArray.CoreArrayEnumerator<CompilerSelectorElement>(this);
        }
        /// <summary>
        /// Exposes the current buffer. After the next change the list may hold a different buffer,
        /// so a reference kept from here can go stale.
        /// </summary>
        CoreArrayBuffer ICoreArrayInternal.Buffer {
            get {
                return ((CoreArrayBuffer)(this.m_ArrayBuffer));
            }
        }
        /// <summary>
        /// Null or a different type sorts this list after it, by returning 1. Otherwise the buffers
        /// compare their live entries.
        /// </summary>
        public int CompareTo(object obj) {
            if (obj == null) {
                return 1;
            }
            ArrayOfCompilerSelectorElements arr = (obj as ArrayOfCompilerSelectorElements);
            if (arr == null) {
                return 1;
            }
            return this.m_ArrayBuffer.CompareTo(arr.m_ArrayBuffer);
        }
        public override ArrayId TypeId {
            get {
                return s_TypeId;
            }
        }
        /// <summary>
        /// Needs the exact same runtime type, then compares the buffers' live entries. GetHashCode
        /// also comes from the buffer, so equal lists always hash alike.
        /// </summary>
        public override bool Equals(object obj) {
            bool ret = ((obj != null) 
                        && (obj.GetType() == this.GetType()));
            if (ret) {
                ArrayOfCompilerSelectorElements arr = (obj as ArrayOfCompilerSelectorElements);
                ret = ((object)(this.m_ArrayBuffer)).Equals(arr.m_ArrayBuffer);
            }
            return ret;
        }
        public override int GetHashCode() {
            return ((object)(this.m_ArrayBuffer)).GetHashCode();
        }
    }
}
