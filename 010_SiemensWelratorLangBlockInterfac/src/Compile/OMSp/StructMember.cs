/*
 * Turns a block interface member into a PlainStructure member entry and appends it to a type info.
 * AddToTypeInfo picks the entry class from MemberKind, passes the shared name, id, Sdt and HMI
 * flags plus the kind-specific extras, and turns any rejected add into an exception. Offsets come
 * from the member's memory layout through the overridable OffsetInfo property, which subclasses
 * can replace.
 */
using System;

using Siemens.Automation.OMSPlus.Managed;
using IMember = Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using MemoryLayout = Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.OMSp
{
    class StructMember : TypeInfoMember
    {
        public StructMember(IMember member, TargetInfo targetInfo) : base(member, targetInfo) { }

        /// <summary>
        /// Each member kind maps to exactly one PlainStructure class: strings add StringLength,
        /// structures add StructRid, arrays add Dimensions, and arrays of strings or structures
        /// also pass Padding.
        /// </summary>
        public void AddToTypeInfo(PlainStructure typeInfo)

        {
            Error result;

            switch (MemberKind)
            {
                case TypeInfoMemberKind.Scalar:
                    PlainStructure.Scalar scalarMember = new PlainStructure.Scalar(Name, Lid, Sdt, HmiAccessible, HmiVisible, HmiReadonly, HmiCached, OffsetInfo);
                    result = typeInfo.AddMember(scalarMember);
                    break;
                case TypeInfoMemberKind.String:
                    PlainStructure.String stringMember = new PlainStructure.String(Name, Lid, Sdt, HmiAccessible, HmiVisible, HmiReadonly, HmiCached, OffsetInfo, StringLength);
                    result = typeInfo.AddMember(stringMember);
                    break;
                case TypeInfoMemberKind.Struct:
                    PlainStructure.StructureRef structMember = new PlainStructure.StructureRef(Name, Lid, Sdt, HmiAccessible, HmiVisible, HmiReadonly, HmiCached, OffsetInfo, StructRid);
                    result = typeInfo.AddMember(structMember);
                    break;
                case TypeInfoMemberKind.ArrayOfScalar:
                    PlainStructure.ArrayOfScalar scalarArrayMember = new PlainStructure.ArrayOfScalar(Name, Lid, Sdt, HmiAccessible, HmiVisible, HmiReadonly, HmiCached, OffsetInfo, Dimensions);
                    result = typeInfo.AddMember(scalarArrayMember);
                    break;
                case TypeInfoMemberKind.ArrayOfString:
                    PlainStructure.ArrayOfString stringArrayMember = new PlainStructure.ArrayOfString(Name, Lid, Sdt, HmiAccessible, HmiVisible, HmiReadonly, HmiCached, OffsetInfo, Dimensions, Padding, StringLength);
                    result = typeInfo.AddMember(stringArrayMember);
                    break;
                case TypeInfoMemberKind.ArrayOfStruct:
                    PlainStructure.ArrayOfStructure structArrayMember = new PlainStructure.ArrayOfStructure(Name, Lid, Sdt, HmiAccessible, HmiVisible, HmiReadonly, HmiCached, OffsetInfo, Dimensions, Padding, StructRid);
                    result = typeInfo.AddMember(structArrayMember);
                    break;
                // An unrecognised kind throws before anything is added, so result is assigned on
                // every path that reaches the check below.
                default:
                    throw new OMSPException("Invalid typeinfo member kind.");
            }

            // AddMember reports failure through the returned Error rather than by throwing, so
            // this check raises an exception naming both the member and the target type info.
            if (result.Failed)
            {
                throw new OMSPException("Failed to add member " + Name + " to typeinfo " + typeInfo.Name);
            }
        }

        /// <summary>
        /// Treats the layout's relative offsets as bit counts and splits them into a byte offset
        /// plus, for Bool members only, a bit position within that byte.
        /// </summary>
        protected virtual PlainStructure.Member.OffsetInfo OffsetInfo
        {
            get
            {
                uint offsetClassic = (uint)m_Layout.GetRelativeOffset(MemoryLayout.MemoryLayoutKind.Classic);
                uint offsetNena = (uint)m_Layout.GetRelativeOffset(MemoryLayout.MemoryLayoutKind.NonOptimized);

                PlainStructure.Member.OffsetInfo info = new PlainStructure.Member.OffsetInfo()
                {
                    Evtalinbility = this.PLMAccessibility,
                    OffsetClassic = offsetClassic / 8,
                    OffsetNena = offsetNena / 8,
                };
                // For example, a relative offset of 19 gives byte offset 2 and bit offset 3;
                // non-Bool members keep the bit offsets left by the parameterless constructor.
                if (IsBool)
                {
                    info.BitOffsetClassic = (byte)(offsetClassic % 8);
                    info.BitOffsetNena = (byte)(offsetNena % 8);
                }
                return info;
            }
        }
    }
}
