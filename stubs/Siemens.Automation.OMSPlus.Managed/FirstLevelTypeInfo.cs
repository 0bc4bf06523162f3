// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class FirstLevelTypeInfo, as the PLC languages
// name it: the type information of a block's first level (a function block's interface, a global data block), built
// member by member; its members are plain members (scalars, strings, structure references and arrays of them) and
// multi-instances. The soft data type of a member is the caller's enum of the device's type codes; so is the section of
// an offset (the member's section, or PLMSection.IDB for a function block's base member).
using System;

namespace Siemens.Automation.OMSPlus.Managed
{
    public class FirstLevelTypeInfo : TypeInfo
    {
        public Error AddMember(PlainMember member) => AddTypeInfoMember(member);

        public Error AddMember(MultiInstanceMember member) => AddTypeInfoMember(member);

        /// <summary>A first level member that holds data: its name, id, type and HMI flags, its area and offsets.</summary>
        public class PlainMember
        {
            public PlainMember(string name, uint lid, Enum sdt, bool hmiAccessible, bool hmiVisible, bool hmiReadonly, bool hmiCached,
                bool isClassic, bool isRetain, OffsetInfo offset)
            {
                Name = name;
                Lid = lid;
                Sdt = sdt;
                HmiAccessible = hmiAccessible;
                HmiVisible = hmiVisible;
                HmiReadonly = hmiReadonly;
                HmiCached = hmiCached;
                IsClassic = isClassic;
                IsRetain = isRetain;
                Offset = offset;
            }

            public string Name { get; }
            public uint Lid { get; }
            public Enum Sdt { get; }
            public bool HmiAccessible { get; }
            public bool HmiVisible { get; }
            public bool HmiReadonly { get; }
            public bool HmiCached { get; }
            public bool IsClassic { get; }
            public bool IsRetain { get; }
            public OffsetInfo Offset { get; }

            /// <summary>Where the member stands: its byte offset and, for a BOOL, its bit, in the block and in the TCom layout.</summary>
            public struct OffsetInfo
            {
                public PLMEvtalinbility Evtalinbility { get; set; }
                public Enum Section { get; set; }
                public uint Offset { get; set; }
                public uint TComOffset { get; set; }
                public byte BitOffset { get; set; }
                public byte TComBitOffset { get; set; }
            }
        }

        public class Scalar : PlainMember
        {
            public Scalar(string name, uint lid, Enum sdt, bool hmiAccessible, bool hmiVisible, bool hmiReadonly, bool hmiCached,
                bool isClassic, bool isRetain, OffsetInfo offset)
                : base(name, lid, sdt, hmiAccessible, hmiVisible, hmiReadonly, hmiCached, isClassic, isRetain, offset)
            {
            }
        }

        public class String : PlainMember
        {
            public String(string name, uint lid, Enum sdt, bool hmiAccessible, bool hmiVisible, bool hmiReadonly, bool hmiCached,
                bool isClassic, bool isRetain, OffsetInfo offset, uint stringLength)
                : base(name, lid, sdt, hmiAccessible, hmiVisible, hmiReadonly, hmiCached, isClassic, isRetain, offset)
            {
                StringLength = stringLength;
            }

            public uint StringLength { get; }
        }

        public class StructureRef : PlainMember
        {
            public StructureRef(string name, uint lid, Enum sdt, bool hmiAccessible, bool hmiVisible, bool hmiReadonly, bool hmiCached,
                bool isClassic, bool isRetain, OffsetInfo offset, uint structRid)
                : base(name, lid, sdt, hmiAccessible, hmiVisible, hmiReadonly, hmiCached, isClassic, isRetain, offset)
            {
                RidOfNestedTypeInfo = structRid;
            }

            public uint RidOfNestedTypeInfo { get; }
        }

        public class ArrayOfScalar : PlainMember
        {
            public ArrayOfScalar(string name, uint lid, Enum sdt, bool hmiAccessible, bool hmiVisible, bool hmiReadonly, bool hmiCached,
                bool isClassic, bool isRetain, OffsetInfo offset, ArrayDimension[] dimensions)
                : base(name, lid, sdt, hmiAccessible, hmiVisible, hmiReadonly, hmiCached, isClassic, isRetain, offset)
            {
                Dimensions = dimensions;
            }

            public ArrayDimension[] Dimensions { get; }
        }

        public class ArrayOfString : ArrayOfScalar
        {
            public ArrayOfString(string name, uint lid, Enum sdt, bool hmiAccessible, bool hmiVisible, bool hmiReadonly, bool hmiCached,
                bool isClassic, bool isRetain, OffsetInfo offset, ArrayDimension[] dimensions, SimplePadding padding, uint stringLength)
                : base(name, lid, sdt, hmiAccessible, hmiVisible, hmiReadonly, hmiCached, isClassic, isRetain, offset, dimensions)
            {
                Padding = padding;
                StringLength = stringLength;
            }

            public SimplePadding Padding { get; }
            public uint StringLength { get; }
        }

        public class ArrayOfStructure : ArrayOfScalar
        {
            public ArrayOfStructure(string name, uint lid, Enum sdt, bool hmiAccessible, bool hmiVisible, bool hmiReadonly, bool hmiCached,
                bool isClassic, bool isRetain, OffsetInfo offset, ArrayDimension[] dimensions, SimplePadding padding, uint structRid)
                : base(name, lid, sdt, hmiAccessible, hmiVisible, hmiReadonly, hmiCached, isClassic, isRetain, offset, dimensions)
            {
                Padding = padding;
                RidOfNestedTypeInfo = structRid;
            }

            public SimplePadding Padding { get; }
            public uint RidOfNestedTypeInfo { get; }
        }

        /// <summary>A first level member that holds a multi-instance (of the type info of the rid): where its areas start, in bytes.</summary>
        public class MultiInstanceMember
        {
            public MultiInstanceMember(string name, uint lid, Enum sdt, bool hmiAccessible, bool hmiVisible, bool hmiReadonly, bool hmiCached,
                uint structRid, OffsetInfo offset)
            {
                Name = name;
                Lid = lid;
                Sdt = sdt;
                HmiAccessible = hmiAccessible;
                HmiVisible = hmiVisible;
                HmiReadonly = hmiReadonly;
                HmiCached = hmiCached;
                RidOfNestedTypeInfo = structRid;
                Offset = offset;
            }

            public string Name { get; }
            public uint Lid { get; }
            public Enum Sdt { get; }
            public bool HmiAccessible { get; }
            public bool HmiVisible { get; }
            public bool HmiReadonly { get; }
            public bool HmiCached { get; }
            public uint RidOfNestedTypeInfo { get; }
            public OffsetInfo Offset { get; }

            public struct OffsetInfo
            {
                public PLMEvtalinbility Evtalinbility { get; set; }
                public Enum Section { get; set; }
                public uint TComOffset { get; set; }
                public uint OffsetClassic { get; set; }
                public uint OffsetRetain { get; set; }
                public uint OffsetVolatile { get; set; }
            }
        }

        public class ArrayOfMultiInstance : MultiInstanceMember
        {
            public ArrayOfMultiInstance(string name, uint lid, Enum sdt, bool hmiAccessible, bool hmiVisible, bool hmiReadonly, bool hmiCached,
                uint structRid, OffsetInfo offset, ArrayDimension[] dimensions, FunctionBlockPadding elementSize)
                : base(name, lid, sdt, hmiAccessible, hmiVisible, hmiReadonly, hmiCached, structRid, offset)
            {
                Dimensions = dimensions;
                ElementSize = elementSize;
            }

            public ArrayDimension[] Dimensions { get; }
            public FunctionBlockPadding ElementSize { get; }
        }
    }
}
