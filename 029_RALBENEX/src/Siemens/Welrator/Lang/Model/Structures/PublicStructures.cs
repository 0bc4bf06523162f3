using System;
using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame.Private;
using System.Runtime.Serialization;

namespace Siemens.Welrator.Lang.Model.Structures {
    [Serializable]
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [CLSCompliant(false)]
    public struct InterfaceCounter : Siemens.Automation.ObjectFrame.Data.IStructureData, Siemens.Automation.ObjectFrame.Private.IDynamicTypeInfo, Siemens.Automation.ObjectFrame.Private.ICopyOnModifySupport, Siemens.Automation.ObjectFrame.Private.ICopyOnModifySupport<InterfaceCounter>, ISerializable, System.IComparable, Siemens.Automation.ObjectFrame.Private.IManagedMemoryInfo, IEquatable<InterfaceCounter>, IComparable<InterfaceCounter> {
        private ushort m_AtMemberCount;
        
        private uint m_HighestAssignedInternalId;
        
        private uint m_HighestAssignedLocalId;
        
        private uint m_MemberCount;
        
        private ushort m_UserHiddenCount;
        
        public InterfaceCounter(
            ushort paramAtMemberCount,
            uint paramHighestAssignedInternalId,
            uint paramHighestAssignedLocalId,
            uint paramMemberCount,
            ushort paramUserHiddenCount) {
            this.m_AtMemberCount = paramAtMemberCount;
            this.m_HighestAssignedInternalId = paramHighestAssignedInternalId;
            this.m_HighestAssignedLocalId = paramHighestAssignedLocalId;
            this.m_MemberCount = paramMemberCount;
            this.m_UserHiddenCount = paramUserHiddenCount;
        }
        
        /// <summary>
        /// Constructor needed for serialization.
        /// </summary>
        public InterfaceCounter(SerializationInfo info, StreamingContext context) {
            if ((info == null)) {
                throw new System.ArgumentNullException("info");
            }
            this.m_AtMemberCount = ((ushort)(info.GetValue("0", typeof(ushort))));
            this.m_HighestAssignedInternalId = ((uint)(info.GetValue("1", typeof(uint))));
            this.m_HighestAssignedLocalId = ((uint)(info.GetValue("2", typeof(uint))));
            this.m_MemberCount = ((uint)(info.GetValue("3", typeof(uint))));
            this.m_UserHiddenCount = ((ushort)(info.GetValue("4", typeof(ushort))));
        }
        
        int Siemens.Automation.ObjectFrame.Data.IStructureData.ElementCount {
            get {
                return 5;
            }
        }
        
        void Siemens.Automation.ObjectFrame.Data.IStructureData.GetData(object[] data) {
            if ((data == null)) {
                throw new System.ArgumentNullException("data");
            }
            data[0] = this.m_AtMemberCount;
            data[1] = this.m_HighestAssignedInternalId;
            data[2] = this.m_HighestAssignedLocalId;
            data[3] = this.m_MemberCount;
            data[4] = this.m_UserHiddenCount;
        }
        
        void Siemens.Automation.ObjectFrame.Data.IStructureData.SetData(object[] data) {
            if ((data == null)) {
                throw new System.ArgumentNullException("data");
            }
            if ((data[0] != null)) {
                this.m_AtMemberCount = ((ushort)(data[0]));
            }
            if ((data[1] != null)) {
                this.m_HighestAssignedInternalId = ((uint)(data[1]));
            }
            if ((data[2] != null)) {
                this.m_HighestAssignedLocalId = ((uint)(data[2]));
            }
            if ((data[3] != null)) {
                this.m_MemberCount = ((uint)(data[3]));
            }
            if ((data[4] != null)) {
                this.m_UserHiddenCount = ((ushort)(data[4]));
            }
        }
        
        /// <summary>
        /// This method is needed to support serializing this structure. It should never be called manually.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) {
            if ((info == null)) {
                throw new System.ArgumentNullException("info");
            }
            info.AddValue("0", this.m_AtMemberCount);
            info.AddValue("1", this.m_HighestAssignedInternalId);
            info.AddValue("2", this.m_HighestAssignedLocalId);
            info.AddValue("3", this.m_MemberCount);
            info.AddValue("4", this.m_UserHiddenCount);
        }
        
        Siemens.Automation.ObjectFrame.Meta.IDataTypeInfo Siemens.Automation.ObjectFrame.Private.IDynamicTypeInfo.GetDataType(Siemens.Automation.ObjectFrame.Meta.IMetaInfo meta) {
            if ((meta == null)) {
                throw new System.ArgumentNullException("meta");
            }
            return (meta as Siemens.Automation.ObjectFrame.Private.IMetaInfoSupport).GetCustomDataType(GeneratedCodeHelper.CreateCustomDataTypeId(2254337));
        }
        
        object Siemens.Automation.ObjectFrame.Private.ICopyOnModifySupport.Clone() {
            return ((Siemens.Automation.ObjectFrame.Private.ICopyOnModifySupport<InterfaceCounter>)(this)).Clone();
        }
        
        /// <summary>
        /// For internal use only, should never be called manually.
        /// </summary>
        InterfaceCounter Siemens.Automation.ObjectFrame.Private.ICopyOnModifySupport<InterfaceCounter>.Clone() {
            return this;
        }
        
        /// <summary>
        /// For internal use only. This method is not to be used from any external code.
        /// </summary>
        void Siemens.Automation.ObjectFrame.Private.ICopyOnModifySupport.RemoveFromMemory() {
        }
        
        public int CompareTo(object obj) {
            int comparisonResult = 0;
            if ((obj == null)) {
                comparisonResult = 1;
            }
            else {
                InterfaceCounter value = ((InterfaceCounter)(obj));
                comparisonResult = this.CompareTo(value);
            }
            return comparisonResult;
        }
        
        public int CompareTo(InterfaceCounter o) {
            int comparisonResult = 0;
            if ((comparisonResult == 0)) {
                comparisonResult = System.Collections.Comparer.Default.Compare(this.m_AtMemberCount, o.m_AtMemberCount);
            }
            if ((comparisonResult == 0)) {
                comparisonResult = System.Collections.Comparer.Default.Compare(this.m_HighestAssignedInternalId, o.m_HighestAssignedInternalId);
            }
            if ((comparisonResult == 0)) {
                comparisonResult = System.Collections.Comparer.Default.Compare(this.m_HighestAssignedLocalId, o.m_HighestAssignedLocalId);
            }
            if ((comparisonResult == 0)) {
                comparisonResult = System.Collections.Comparer.Default.Compare(this.m_MemberCount, o.m_MemberCount);
            }
            if ((comparisonResult == 0)) {
                comparisonResult = System.Collections.Comparer.Default.Compare(this.m_UserHiddenCount, o.m_UserHiddenCount);
            }
            return comparisonResult;
        }
        
        int Siemens.Automation.ObjectFrame.Private.IManagedMemoryInfo.GetEstimatedSize() {
            return ((int)(16));
        }
        
        public override bool Equals(object obj) {
            if (((obj == null) 
                        || (obj.GetType() != this.GetType()))) {
                return false;
            }
            return this.Equals(((InterfaceCounter)(obj)));
        }

        public bool Equals(InterfaceCounter obj) {
            bool eqCalcResult;
            eqCalcResult= GeneratedCodeHelper.EquateStructureMembers(true, this.m_AtMemberCount, obj.m_AtMemberCount);
            eqCalcResult= GeneratedCodeHelper.EquateStructureMembers(eqCalcResult, this.m_HighestAssignedInternalId, obj.m_HighestAssignedInternalId);
            eqCalcResult= GeneratedCodeHelper.EquateStructureMembers(eqCalcResult, this.m_HighestAssignedLocalId, obj.m_HighestAssignedLocalId);
            eqCalcResult= GeneratedCodeHelper.EquateStructureMembers(eqCalcResult, this.m_MemberCount, obj.m_MemberCount);
            eqCalcResult= GeneratedCodeHelper.EquateStructureMembers(eqCalcResult, this.m_UserHiddenCount, obj.m_UserHiddenCount);
            return eqCalcResult;
        }

        public override int GetHashCode() {
            const int globalBaseHashCode = 0;
            return (globalBaseHashCode + (this.m_AtMemberCount.GetHashCode() + (this.m_HighestAssignedInternalId.GetHashCode() + (this.m_HighestAssignedLocalId.GetHashCode() + (this.m_MemberCount.GetHashCode() + this.m_UserHiddenCount.GetHashCode())))));
        }

        
        /// <summary>
        /// This member specifies the number of members declared with AT.
        /// </summary>
        [CLSCompliant(false)]
        public ushort AtMemberCount {
            get {
                return this.m_AtMemberCount;
            }
            set {
                this.m_AtMemberCount = value;
            }
        }
        
        /// <summary>
        /// This member specifies the largest already utilized internal ID in this type. This number is needed to avoid conflicts when creating new members.
        /// </summary>
        [CLSCompliant(false)]
        public uint HighestAssignedInternalId {
            get {
                return this.m_HighestAssignedInternalId;
            }
            set {
                this.m_HighestAssignedInternalId = value;
            }
        }
        
        /// <summary>
        /// This member specifies the largest already utilized local ID in this type. This number is needed to avoid doppelgangers when creating new members.
        /// </summary>
        [CLSCompliant(false)]
        public uint HighestAssignedLocalId {
            get {
                return this.m_HighestAssignedLocalId;
            }
            set {
                this.m_HighestAssignedLocalId = value;
            }
        }
        
        /// <summary>
        /// This member specifies the number of interface members in this EXO type.
        /// </summary>
        [CLSCompliant(false)]
        public uint MemberCount {
            get {
                return this.m_MemberCount;
            }
            set {
                this.m_MemberCount = value;
            }
        }
        
        /// <summary>
        /// This member specifies the number of user hidden interface members in this EXO type.
        /// </summary>
        [CLSCompliant(false)]
        public ushort UserHiddenCount {
            get {
                return this.m_UserHiddenCount;
            }
            set {
                this.m_UserHiddenCount = value;
            }
        }
    }
}
namespace Siemens.Welrator.Lang.Model.Structures {
    [Serializable]
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [CLSCompliant(false)]
    public struct OffsetInfo : Siemens.Automation.ObjectFrame.Data.IStructureData, Siemens.Automation.ObjectFrame.Private.IDynamicTypeInfo, Siemens.Automation.ObjectFrame.Private.ICopyOnModifySupport, Siemens.Automation.ObjectFrame.Private.ICopyOnModifySupport<OffsetInfo>, ISerializable, System.IComparable, Siemens.Automation.ObjectFrame.Private.IManagedMemoryInfo, IEquatable<OffsetInfo>, IComparable<OffsetInfo> {
        private uint m_Flags;
        
        private uint m_OffsetCRC;
        
        private uint m_OptimizedSize;
        
        private ushort m_SlotPointerCount;
        
        private uint m_StandardSize;
        
        private ushort m_StructDepth;
        
        public OffsetInfo(
            uint paramFlags,
            uint paramOffsetCRC,
            uint paramOptimizedSize,
            ushort paramSlotPointerCount,
            uint paramStandardSize,
            ushort paramStructDepth) {
            this.m_Flags = paramFlags;
            this.m_OffsetCRC = paramOffsetCRC;
            this.m_OptimizedSize = paramOptimizedSize;
            this.m_SlotPointerCount = paramSlotPointerCount;
            this.m_StandardSize = paramStandardSize;
            this.m_StructDepth = paramStructDepth;
        }
        
        /// <summary>
        /// Constructor needed for serialization.
        /// </summary>
        public OffsetInfo(SerializationInfo info, StreamingContext context) {
            if ((info == null)) {
                throw new System.ArgumentNullException("info");
            }
            this.m_Flags = ((uint)(info.GetValue("0", typeof(uint))));
            this.m_OffsetCRC = ((uint)(info.GetValue("1", typeof(uint))));
            this.m_OptimizedSize = ((uint)(info.GetValue("2", typeof(uint))));
            this.m_SlotPointerCount = ((ushort)(info.GetValue("3", typeof(ushort))));
            this.m_StandardSize = ((uint)(info.GetValue("4", typeof(uint))));
            this.m_StructDepth = ((ushort)(info.GetValue("5", typeof(ushort))));
        }
        
        int Siemens.Automation.ObjectFrame.Data.IStructureData.ElementCount {
            get {
                return 6;
            }
        }
        
        void Siemens.Automation.ObjectFrame.Data.IStructureData.GetData(object[] data) {
            if ((data == null)) {
                throw new System.ArgumentNullException("data");
            }
            data[0] = this.m_Flags;
            data[1] = this.m_OffsetCRC;
            data[2] = this.m_OptimizedSize;
            data[3] = this.m_SlotPointerCount;
            data[4] = this.m_StandardSize;
            data[5] = this.m_StructDepth;
        }
        
        void Siemens.Automation.ObjectFrame.Data.IStructureData.SetData(object[] data) {
            if ((data == null)) {
                throw new System.ArgumentNullException("data");
            }
            if ((data[0] != null)) {
                this.m_Flags = ((uint)(data[0]));
            }
            if ((data[1] != null)) {
                this.m_OffsetCRC = ((uint)(data[1]));
            }
            if ((data[2] != null)) {
                this.m_OptimizedSize = ((uint)(data[2]));
            }
            if ((data[3] != null)) {
                this.m_SlotPointerCount = ((ushort)(data[3]));
            }
            if ((data[4] != null)) {
                this.m_StandardSize = ((uint)(data[4]));
            }
            if ((data[5] != null)) {
                this.m_StructDepth = ((ushort)(data[5]));
            }
        }
        
        /// <summary>
        /// This method is needed to support serializing this structure. It should never be called manually.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) {
            if ((info == null)) {
                throw new System.ArgumentNullException("info");
            }
            info.AddValue("0", this.m_Flags);
            info.AddValue("1", this.m_OffsetCRC);
            info.AddValue("2", this.m_OptimizedSize);
            info.AddValue("3", this.m_SlotPointerCount);
            info.AddValue("4", this.m_StandardSize);
            info.AddValue("5", this.m_StructDepth);
        }

        Siemens.Automation.ObjectFrame.Meta.IDataTypeInfo Siemens.Automation.ObjectFrame.Private.IDynamicTypeInfo.GetDataType(Siemens.Automation.ObjectFrame.Meta.IMetaInfo meta) {
            if ((meta == null)) {
                throw new System.ArgumentNullException("meta");
            }
            return (meta as Siemens.Automation.ObjectFrame.Private.IMetaInfoSupport).GetCustomDataType(GeneratedCodeHelper.CreateCustomDataTypeId(2254338));
        }

        object Siemens.Automation.ObjectFrame.Private.ICopyOnModifySupport.Clone() {
            return ((Siemens.Automation.ObjectFrame.Private.ICopyOnModifySupport<OffsetInfo>)(this)).Clone();
        }
        
        /// <summary>
        /// For internal use only, should never be called manually.
        /// </summary>
        OffsetInfo Siemens.Automation.ObjectFrame.Private.ICopyOnModifySupport<OffsetInfo>.Clone() {
            return this;
        }
        
        /// <summary>
        /// For internal use only. This method is not to be used from any external code.
        /// </summary>
        void Siemens.Automation.ObjectFrame.Private.ICopyOnModifySupport.RemoveFromMemory() {
        }
        
        public int CompareTo(object obj) {
            int comparisonResult = 0;
            if ((obj == null)) {
                comparisonResult = 1;
            }
            else {
                OffsetInfo value = ((OffsetInfo)(obj));
                comparisonResult = this.CompareTo(value);
            }
            return comparisonResult;
        }
        
        public int CompareTo(OffsetInfo o) {
            int comparisonResult = 0;
            if ((comparisonResult == 0)) {
                comparisonResult = System.Collections.Comparer.Default.Compare(this.m_Flags, o.m_Flags);
            }
            if ((comparisonResult == 0)) {
                comparisonResult = System.Collections.Comparer.Default.Compare(this.m_OffsetCRC, o.m_OffsetCRC);
            }
            if ((comparisonResult == 0)) {
                comparisonResult = System.Collections.Comparer.Default.Compare(this.m_OptimizedSize, o.m_OptimizedSize);
            }
            if ((comparisonResult == 0)) {
                comparisonResult = System.Collections.Comparer.Default.Compare(this.m_SlotPointerCount, o.m_SlotPointerCount);
            }
            if ((comparisonResult == 0)) {
                comparisonResult = System.Collections.Comparer.Default.Compare(this.m_StandardSize, o.m_StandardSize);
            }
            if ((comparisonResult == 0)) {
                comparisonResult = System.Collections.Comparer.Default.Compare(this.m_StructDepth, o.m_StructDepth);
            }
            return comparisonResult;
        }

        int Siemens.Automation.ObjectFrame.Private.IManagedMemoryInfo.GetEstimatedSize() {
            return ((int)(20));
        }
        
        public override bool Equals(object obj) {
            if (((obj == null) 
                        || (obj.GetType() != this.GetType()))) {
                return false;
            }
            return this.Equals(((OffsetInfo)(obj)));
        }
        
        public bool Equals(OffsetInfo obj) {
            bool eqCalcResult;
            eqCalcResult= GeneratedCodeHelper.EquateStructureMembers(true, this.m_Flags, obj.m_Flags);
            eqCalcResult= GeneratedCodeHelper.EquateStructureMembers(eqCalcResult, this.m_OffsetCRC, obj.m_OffsetCRC);
            eqCalcResult= GeneratedCodeHelper.EquateStructureMembers(eqCalcResult, this.m_OptimizedSize, obj.m_OptimizedSize);
            eqCalcResult= GeneratedCodeHelper.EquateStructureMembers(eqCalcResult, this.m_SlotPointerCount, obj.m_SlotPointerCount);
            eqCalcResult= GeneratedCodeHelper.EquateStructureMembers(eqCalcResult, this.m_StandardSize, obj.m_StandardSize);
            eqCalcResult= GeneratedCodeHelper.EquateStructureMembers(eqCalcResult, this.m_StructDepth, obj.m_StructDepth);
            return eqCalcResult;
        }
        
        public override int GetHashCode() {
            const int globalBaseHashCode = 0;
            return (globalBaseHashCode + (this.m_Flags.GetHashCode() + (this.m_OffsetCRC.GetHashCode() + (this.m_OptimizedSize.GetHashCode() + (this.m_SlotPointerCount.GetHashCode() + (this.m_StandardSize.GetHashCode() + this.m_StructDepth.GetHashCode()))))));
        }
        
        /// <summary>
        /// Internal bit (flags) information. The uppermost 5 bits are defining the offset handling (aggregation).
        /// The next 4 bits are internal declaration parts which are only applicable at compile time.
        /// The lowest 23 bits are external declaration parts which will become part of the volatile ExoToken (type specification).
        /// </summary>
        [CLSCompliant(false)]
        public uint Flags {
            get {
                return this.m_Flags;
            }
            set {
                this.m_Flags = value;
            }
        }
        
        /// <summary>
        /// CRC of the layouting the type (offset, size) i.e. in structure and optimized state
        /// </summary>
        [CLSCompliant(false)]
        public uint OffsetCRC {
            get {
                return this.m_OffsetCRC;
            }
            set {
                this.m_OffsetCRC = value;
            }
        }
        
        /// <summary>
        /// Size of the type in optimized state.
        /// The value is zero for non automatically struct aggregating types like STRING.
        /// For a FB the complete memory size (in bytes) e.g. including its system FBs is returned.
        /// </summary>
        [CLSCompliant(false)]
        public uint OptimizedSize {
            get {
                return this.m_OptimizedSize;
            }
            set {
                this.m_OptimizedSize = value;
            }
        }
        
        /// <summary>
        /// The count of indirect addressing slot information in the structure.
        /// The value is zero for non automatically struct aggregating types like STRING.
        /// </summary>
        [CLSCompliant(false)]
        public ushort SlotPointerCount {
            get {
                return this.m_SlotPointerCount;
            }
            set {
                this.m_SlotPointerCount = value;
            }
        }
        
        /// <summary>
        /// Size of the type in structure state.
        /// The value is zero for non automatically struct aggregating types like STRING.
        /// </summary>
        [CLSCompliant(false)]
        public uint StandardSize {
            get {
                return this.m_StandardSize;
            }
            set {
                this.m_StandardSize = value;
            }
        }
        
        /// <summary>
        /// Structure depth. The value is zero for non automatically struct aggregating types like STRING.
        /// </summary>
        [CLSCompliant(false)]
        public ushort StructDepth {
            get {
                return this.m_StructDepth;
            }
            set {
                this.m_StructDepth = value;
            }
        }
    }
}
