using System;
using System.IO;
using Siemens.Automation.DomainServices;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockInterface.Compile;
using Siemens.Welrator.Lang.BlockInterface.Compile.OMSp;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The OMS+ structures of controller tags: a tag's data type and address as the tag service keeps them (the
    /// address categories with the codes <see cref="OmsPlusStaticUtilities.TagAddrToIECPLAddr"/> reads), and the time
    /// stamp of an area's type info.
    /// </summary>
    public static class OmspStructUtilities
    {
        // The time stamp attribute of a configured type (the one the download compares).
        private const uint TypeInfoTimestampAid = 529;

        /// <summary>
        /// The tag data type of the type class in the address scope, named as the ident manager names it (TOD as
        /// "LTime_Of_Day"); null where the scope has none of the name.
        /// </summary>
        public static IBLDataType IECPLDataType2BLTagDataType(IDataTypeService dataTypeService, TypeClass type, string addressScope)
        {
            string blTagType = type == TypeClass.TYPE_TOD ? "LTime_Of_Day" : EnumConverter.ToString(type);
            return dataTypeService.FindDataType(addressScope, string.Empty, blTagType);
        }

        /// <summary>
        /// The type class of a tag data type, read back from its name as <see cref="IECPLDataType2BLTagDataType"/> gives
        /// it; undefined for no data type or a name of no type class.
        /// </summary>
        public static TypeClass GetDataType(IBLDataType dataType)
        {
            if (dataType == null)
            {
                return TypeClass.UNDEFINED;
            }
            if (dataType.Name == "LTime_Of_Day")
            {
                return TypeClass.TYPE_TOD;
            }
            TypeClass type;
            return EnumConverter.TryParse(dataType.Name, out type) ? type : TypeClass.UNDEFINED;
        }

        /// <summary>
        /// Writes the range, width and address to the tag address descriptor given and returns it; a range or width
        /// without a code is written as 0 (read back as not set).
        /// </summary>
        public static IAddressDescriptor IECPLAddrToTagAddr(IAddressDescriptor addr, OperandRange range, OperandWidth width, int byteAddress, int bitAddress)
        {
            int rangeType;
            switch (range)
            {
                case OperandRange.Input: rangeType = 1; break;
                case OperandRange.Output: rangeType = 2; break;
                case OperandRange.Marker:
                case OperandRange.Memory: rangeType = 3; break;
                case OperandRange.Timer: rangeType = 4; break;
                case OperandRange.Counter: rangeType = 5; break;
                case OperandRange.PeripheryByte: rangeType = 7; break;
                case OperandRange.PeripheryWord: rangeType = 8; break;
                default: rangeType = 0; break;
            }

            int operandType;
            switch (width)
            {
                case OperandWidth.Bit: operandType = 1; break;
                case OperandWidth.Byte: operandType = 2; break;
                case OperandWidth.Word: operandType = 3; break;
                case OperandWidth.Dword: operandType = 4; break;
                default: operandType = 0; break;
            }

            addr.SetValueByCategory("OperandRange", rangeType);
            addr.SetValueByCategory("OperandType", operandType);
            addr.SetValueByCategory("Address", byteAddress);
            addr.SetValueByCategory("BitAddress", bitAddress);
            return addr;
        }

        /// <summary>The range, width and address of a tag address descriptor.</summary>
        public static void TagAddrToIECPLAddr(IAddressDescriptor addr, out int bitAddress, out int byteAddress, out OperandRange range, out OperandWidth width)
        {
            OmsPlusStaticUtilities.TagAddrToIECPLAddr(addr, out bitAddress, out byteAddress, out range, out width);
        }

        /// <summary>
        /// Adds the controller tag to the area's type info as a first level scalar: its name, local id, the device's type
        /// code of its data type (mapped as the block interface maps its members' types) and HMI flags, retain where the
        /// tag is retained, at the byte of its address (and the bit, for a bit address) in the area. False where the type
        /// info takes no members, the tag has no address or no elementary data type, or the type info refuses the member.
        /// </summary>
        public static bool AddTypeInfoMemberForControllerTags(Siemens.Automation.OMSPlus.Managed.TypeInfo typeInfo, IBLTag tag)
        {
            var firstLevelTypeInfo = typeInfo as FirstLevelTypeInfo;
            if (firstLevelTypeInfo == null || tag == null || tag.LogicalAddressDescriptor == null || tag.IsStructured)
            {
                return false;
            }

            TypeClass type = GetDataType(tag.DataType);
            if (type == TypeClass.UNDEFINED)
            {
                return false;
            }

            TagAddrToIECPLAddr(tag.LogicalAddressDescriptor, out int bitAddress, out int byteAddress, out OperandRange range, out OperandWidth width);
            var offset = new FirstLevelTypeInfo.PlainMember.OffsetInfo
            {
                Evtalinbility = PLMEvtalinbility.PLM_READABLE_AND_WRITEABLE,
                Offset = (uint)byteAddress,
                TComOffset = (uint)byteAddress
            };
            if (width == OperandWidth.Bit)
            {
                offset.BitOffset = (byte)bitAddress;
                offset.TComBitOffset = (byte)bitAddress;
            }

            var member = new FirstLevelTypeInfo.Scalar(tag.Name, tag.LocalIdentifier, GetSoftDataType(type), tag.HmiStructureTypeRelevant,
                tag.HmiVisible, tag.HmiReadOnly, false, !tag.IsRetained, tag.IsRetained, offset);
            return firstLevelTypeInfo.AddMember(member).Succeeded;
        }

        /// <summary>The device's type code of a type class, as the block interface's type info members give theirs.</summary>
        private static SoftDataType GetSoftDataType(TypeClass type)
        {
            switch (type)
            {
                case TypeClass.UDATE:
                case TypeClass.UTIME_OF_DAY:
                case TypeClass.USTIME_OF_DAY:
                case TypeClass.STIME_OF_DAY:
                    return SoftDataType.UINT;
            }
            if (TypeClass.WSTRING <= type && type <= TypeClass.WCHAR)
            {
                return SoftDataType.UINT;
            }
            return (SoftDataType)type;
        }

        /// <summary>
        /// The type info written in the device's storage format of the OMS version given, as the block interface writes
        /// its configured types.
        /// </summary>
        public static byte[] GetByteArrayFromTypeInfo(Siemens.Automation.OMSPlus.Managed.TypeInfo typeInfo, OMSVersion omsVersion)
        {
            using (var stream = new MemoryStream())
            {
                Error error = typeInfo.SaveToStream(stream, StorageFormat.OMS, StorageWriteFlags.NONE, omsVersion);
                if (error.Failed)
                {
                    throw new OMSPException("Failed to create binaries.");
                }
                return stream.ToArray();
            }
        }

        /// <summary>Writes the time stamp (as file time) to the type info's time stamp attribute.</summary>
        public static Siemens.Automation.OMSPlus.Managed.Error SetTimestampAttribute(Siemens.Automation.OMSPlus.Managed.Object typeInfo, DateTime timestamp)
        {
            using (var value = new Siemens.Automation.OMSPlus.Managed.Value())
            {
                value.SetValue((ulong)timestamp.ToFileTimeUtc());
                return typeInfo.SetVariable(new Siemens.Automation.OMSPlus.Managed.Aid(TypeInfoTimestampAid), value);
            }
        }
    }
}
