// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class PlainStructure, as the PLC languages name
// it: the type information of a structure (a structured member, a data type, an element of an array of structures),
// built member by member. The soft data type of a member is the caller's enum of the device's type codes.
using System;

namespace Siemens.Automation.OMSPlus.Managed
{
    public class PlainStructure : TypeInfo
    {
        public Error AddMember(Member member) => AddTypeInfoMember(member);

        /// <summary>A member of a plain structure: its name, id, type, HMI flags and offsets.</summary>
        public class Member
        {
            public Member(string name, uint lid, Enum sdt, bool hmiAccessible, bool hmiVisible, bool hmiReadonly, bool hmiCached, OffsetInfo offset)
            {
                Name = name;
                Lid = lid;
                Sdt = sdt;
                HmiAccessible = hmiAccessible;
                HmiVisible = hmiVisible;
                HmiReadonly = hmiReadonly;
                HmiCached = hmiCached;
                Offset = offset;
            }

            public string Name { get; }
            public uint Lid { get; }
            public Enum Sdt { get; }
            public bool HmiAccessible { get; }
            public bool HmiVisible { get; }
            public bool HmiReadonly { get; }
            public bool HmiCached { get; }
            public OffsetInfo Offset { get; }

            /// <summary>Where the member stands, in bytes and (for a BOOL) bits, in the classic and the non-optimized layout.</summary>
            public struct OffsetInfo
            {
                public OffsetInfo(uint offsetClassic, uint offsetNena, PLMEvtalinbility evtalinbility)
                    : this()
                {
                    OffsetClassic = offsetClassic;
                    OffsetNena = offsetNena;
                    Evtalinbility = evtalinbility;
                }

                public PLMEvtalinbility Evtalinbility { get; set; }
                public uint OffsetClassic { get; set; }
                public uint OffsetNena { get; set; }
                public byte BitOffsetClassic { get; set; }
                public byte BitOffsetNena { get; set; }
            }
        }

        public class Scalar : Member
        {
            public Scalar(string name, uint lid, Enum sdt, bool hmiAccessible, bool hmiVisible, bool hmiReadonly, bool hmiCached, OffsetInfo offset)
                : base(name, lid, sdt, hmiAccessible, hmiVisible, hmiReadonly, hmiCached, offset)
            {
            }
        }

        public class String : Member
        {
            public String(string name, uint lid, Enum sdt, bool hmiAccessible, bool hmiVisible, bool hmiReadonly, bool hmiCached, OffsetInfo offset,
                uint stringLength)
                : base(name, lid, sdt, hmiAccessible, hmiVisible, hmiReadonly, hmiCached, offset)
            {
                StringLength = stringLength;
            }

            public uint StringLength { get; }
        }

        public class StructureRef : Member
        {
            public StructureRef(string name, uint lid, Enum sdt, bool hmiAccessible, bool hmiVisible, bool hmiReadonly, bool hmiCached, OffsetInfo offset,
                uint structRid)
                : base(name, lid, sdt, hmiAccessible, hmiVisible, hmiReadonly, hmiCached, offset)
            {
                RidOfNestedTypeInfo = structRid;
            }

            public uint RidOfNestedTypeInfo { get; }
        }

        public class ArrayOfScalar : Member
        {
            public ArrayOfScalar(string name, uint lid, Enum sdt, bool hmiAccessible, bool hmiVisible, bool hmiReadonly, bool hmiCached, OffsetInfo offset,
                ArrayDimension[] dimensions)
                : base(name, lid, sdt, hmiAccessible, hmiVisible, hmiReadonly, hmiCached, offset)
            {
                Dimensions = dimensions;
            }

            public ArrayDimension[] Dimensions { get; }
        }

        public class ArrayOfString : ArrayOfScalar
        {
            public ArrayOfString(string name, uint lid, Enum sdt, bool hmiAccessible, bool hmiVisible, bool hmiReadonly, bool hmiCached, OffsetInfo offset,
                ArrayDimension[] dimensions, SimplePadding padding, uint stringLength)
                : base(name, lid, sdt, hmiAccessible, hmiVisible, hmiReadonly, hmiCached, offset, dimensions)
            {
                Padding = padding;
                StringLength = stringLength;
            }

            public SimplePadding Padding { get; }
            public uint StringLength { get; }
        }

        public class ArrayOfStructure : ArrayOfScalar
        {
            public ArrayOfStructure(string name, uint lid, Enum sdt, bool hmiAccessible, bool hmiVisible, bool hmiReadonly, bool hmiCached, OffsetInfo offset,
                ArrayDimension[] dimensions, SimplePadding padding, uint structRid)
                : base(name, lid, sdt, hmiAccessible, hmiVisible, hmiReadonly, hmiCached, offset, dimensions)
            {
                Padding = padding;
                RidOfNestedTypeInfo = structRid;
            }

            public SimplePadding Padding { get; }
            public uint RidOfNestedTypeInfo { get; }
        }
    }
}
