/*
 * Converts a data block core object into a DataBlockData tree of DataBlockTagData members.
 * GetDataBlock unwraps the object into a UnifiedStructureRoot, reads its name, addressing support,
 * scope and block type, and converts each top-level member with CreateTagData. CreateTagData
 * filters members by address validity and copies naming, HMI flags, data type, identifiers, CRC
 * and address details. It then recurses into children, passing includeChildren down unchanged,
 * while IsStructOrArrayOfStruct forces struct members to be expanded regardless of the flag.
 */
using System;
using System.Linq;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.Hmi.Utah.BT.Database.Interface;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;

namespace Siemens.Welrator.Lang.IecplPlugin
{
    public class DataBlockWrapper
    {
        /// <summary>
        /// If the wrapped item is not a UnifiedStructureRoot, an empty DataBlockData with no name
        /// or children is returned. Scope is set only for a root that has a target, and BlockType
        /// and the array-DB flag are set only when the block interface item is an
        /// IMemberStructureDataView.
        /// </summary>
        public static ICoreData GetDataBlock(ICoreObject coreObject, bool includeChildren)
        {
            var dbData = new DataBlockData();

            var structureItem = new StructureItemWrapper(coreObject).StructureItem;
            if (structureItem is UnifiedStructureRoot structureItemRoot)
            {
                dbData.Name = structureItemRoot.Name;
                dbData.SupportsGenericAddressing = structureItemRoot.SupportsGenericAddressing;

                // Determine scope.
                if (structureItemRoot.HasTarget())
                {
                    dbData.Scope = structureItemRoot.Scope;
                }

                var isArrayDb = false;
                var memberStructDataView = structureItemRoot.BlockInterfaceItem as IMemberStructureDataView;
                if (memberStructDataView != null)
                {
                    dbData.BlockType = memberStructDataView.GetBlockType();
                    isArrayDb = memberStructDataView.BlockContextInfo.IsArrayDB;
                }

                foreach (var childItem in structureItemRoot.Children)
                {
                    var tagData = CreateTagData(childItem, includeChildren);
                    if (tagData != null)
                    {
                        // In an array DB the member named THIS is renamed to the block name.
                        // Replace swaps every occurrence, so with block name Motors each THIS in
                        // FullName and FullNameQuoted becomes Motors.
                        if (isArrayDb && tagData.Name == "THIS")
                        {
                            tagData.Name = dbData.Name;
                            tagData.FullName = tagData.FullName.Replace("THIS", dbData.Name);
                            tagData.FullNameQuoted = tagData.FullNameQuoted.Replace("THIS", dbData.Name);
                        }
                        dbData.Children.Add(tagData);
                    }
                }
            }

            return dbData;
        }

        /// <summary>
        /// Returns null if the item is not a UnifiedStructureItem, if its block interface item is
        /// not a MemberStructureDataUsingIMember, or if its address fails the checks below.
        /// </summary>
        private static DataBlockTagData CreateTagData(IStructureItem structureItem, bool includeChildren)
        {
            DataBlockTagData tagData = null;

            var structureItemWrapper = new StructureItemWrapper(structureItem);
            if (structureItemWrapper.StructureItem is UnifiedStructureItem structureItemBase)
            {
                if (structureItemBase.BlockInterfaceItem is MemberStructureDataUsingIMember memberStructureData)
                {
                    // InOut members of a root whose FB type is not NONE bypass both address
                    // validity checks below, so they are converted even without a valid address.
                    bool isTargetedPinOrParameter = structureItemWrapper.Root.GetFBType() != FBType.NONE && memberStructureData.Section == "InOut";

                    // Each check applies only to the addressing kind the item supports: type-safe
                    // support requires a valid type-safe address, and generic support requires a
                    // valid generic address.
                    if (structureItemBase.SupportsTypeSafeAddressing && !structureItem.AbsoluteAddress.IsValidTypeSafeAddress && !isTargetedPinOrParameter)
                        return null;

                    if (structureItemBase.SupportsGenericAddressing && !structureItem.AbsoluteAddress.IsValidGenericAddress && !isTargetedPinOrParameter)
                        return null;

                    tagData = new DataBlockTagData();
                    tagData.Name = structureItemBase.Name;
                    tagData.Section = memberStructureData.Section;
                    tagData.GenericAddressString = structureItemWrapper.GetGenericAddressString();
                    tagData.IsUdt = structureItemWrapper.IsUdt();
                    tagData.IsUserDefinedType = structureItemWrapper.IsUserDefinedType();
                    tagData.IsFB = IsFunctionBlockFamily(structureItemWrapper);

                    // FullName, Scope and Target are filled only for items that have a target,
                    // while FullNameQuoted below is set in every case.
                    if (structureItemBase.HasTarget())
                    {
                        tagData.FullName = structureItemWrapper.FullName;
                        tagData.Scope = structureItemBase.Scope;
                        tagData.Target = structureItemBase.Target;
                    }

                    tagData.IsArray = structureItemWrapper.IsArray;
                    tagData.ArrayDimension = structureItemBase.ArrayBounds?.Count ?? 0;
                    tagData.FullNameQuoted = structureItemWrapper.FullNameQuoted;
                    tagData.TagDataType = structureItemWrapper.TagDataType;

                    // For OPC UA struct types the real name comes from the data type; for any
                    // other type it repeats TagDataType.
                    if (structureItemWrapper.DataType is IOpcUaStructDataType dataTypeOpcUa)
                        tagData.TagDataTypeRealName = dataTypeOpcUa.RealName;
                    else
                        tagData.TagDataTypeRealName = tagData.TagDataType;

                    tagData.AddressOffset = structureItemWrapper.AddressOffset;

                    tagData.IsHmiVisible = structureItemWrapper.IsHmiVisible();
                    tagData.IsHmiAccessible = structureItemWrapper.IsHmiAccessible();
                    tagData.IsHmiWritable = structureItemWrapper.IsHmiWritable();

                    // Data type information
                    tagData.DataType.IsElementary = structureItemBase.DataType.IsElementary;
                    tagData.DataType.IsString = structureItemBase.DataType.IsString;
                    tagData.DataType.IsArray = structureItemBase.DataType.IsArray;
                    tagData.DataType.IsStruct = structureItemBase.DataType.IsStruct;
                    tagData.DataType.BitLength = structureItemBase.DataType.BitLength;
                    tagData.DataType.HasCtsDataType = structureItemBase.DataType.HasCtsDataType;
                    tagData.DataType.CtsDataType.Name = structureItemBase.DataType.CtsDataType.Name;

                    // The CTS type's Scope and Target are copied only when the type reports a CTS
                    // data type, while its Name is read unconditionally above.
                    if (structureItemBase.DataType.HasCtsDataType)
                    {
                        tagData.DataType.CtsDataType.Scope = structureItemBase.DataType.CtsDataType.Scope;
                        tagData.DataType.CtsDataType.Target = structureItemBase.DataType.CtsDataType.Target;
                    }

                    if (structureItemBase.DataType.IsStruct)
                    {
                        tagData.IsDerivedFromLibraryType = structureItemBase.DataType.Struct.IsDerivedFromLibraryType;
                        tagData.IsDerivedFromCtsDataType = structureItemBase.DataType.Struct.IsDerivedFromCtsDataType;
                    }

                    tagData.Rid = structureItemBase.Rid;
                    tagData.LidPath = structureItemBase.LidPath.ToList();

                    tagData.SupportsGenericAddressing = structureItemBase.SupportsGenericAddressing;
                    tagData.SupportsTypeSafeAddressing = structureItemBase.SupportsTypeSafeAddressing;
                    tagData.IsValidGenericAddress = ((IAbsoluteAddress)structureItemBase).IsValidGenericAddress;
                    tagData.IsValidTypeSafeAddress = ((IAbsoluteAddress)structureItemBase).IsValidTypeSafeAddress;

                    // Lid comes from the LID path only when the type-safe address is valid and the
                    // path is available. In every other case a new one-element array is assigned,
                    // so this step never leaves Lid unset.
                    if (structureItem.AbsoluteAddress.IsValidTypeSafeAddress && structureItemWrapper.GetLidPath(out var lidPath))
                       tagData.Lid = lidPath;
                    else
                       tagData.Lid = new uint[1];

                    try
                    {
                        // The null-conditional chain yields null when any link is missing, and
                        // casting null leaves controllerTarget null, which makes the condition
                        // below false.
                        var controllerTarget = (IControllerTarget)structureItemBase.BlockInterfaceItem?.UnifiedMemberView?.TargetRoot?.GetAttributeSet(typeof(IControllerTarget));
                        // CRC is forced to 0 for members that are not HMI accessible when the
                        // controller uses local identifier CRC version 1. Otherwise the item's own
                        // CRC is used, and a CantComputeCrcException also gives 0.
                        if (!structureItemWrapper.IsHmiAccessible() && controllerTarget != null && controllerTarget.LocalIdentifierCrcVersion == 1)
                        {
                            tagData.CRC = 0;
                        }
                        else
                        {
                            tagData.CRC = structureItemBase.CRC;
                        }
                    }
                    catch (CantComputeCrcException)
                    {
                        tagData.CRC = 0;
                    }
                    catch (Exception)
                    {
                        throw;
                    }

                    try
                    {
                        // A NullReferenceException while resolving the type RID is swallowed, so
                        // this step leaves DataType.Rid unassigned and conversion of the member
                        // continues.
                        tagData.DataType.Rid = structureItemWrapper.GetTypeRid();
                    }
                    catch (NullReferenceException)
                    {
                    }

                    // Address information when generic addressing is supported
                    if (structureItemBase.SupportsGenericAddressing)
                    {
                        // Address categories are copied only under generic addressing, and the
                        // indexer overwrites any duplicate key.
                        foreach (var addr in structureItemWrapper.CategoryAndValues)
                        {
                            tagData.Address[addr.Key] = addr.Value;
                        }
                    }

                    tagData.LocalId = memberStructureData.LocalId;

                    // Process children
                    tagData.ChildrenCount = structureItemBase.Children.Count;
                    // With includeChildren true, every member is expanded; with it false, only
                    // struct and array-of-struct members are. For example, an Array of Struct is
                    // expanded either way and an Array of Int only with the flag, and
                    // ChildrenCount is set in both cases.
                    if (includeChildren || IsStructOrArrayOfStruct(tagData, structureItemWrapper))
                    {
                        foreach (var child in structureItemBase.Children)
                        {
                            var childTag = CreateTagData(child, includeChildren);
                            tagData.Children.Add(childTag);
                        }
                    }
                }
            }

            return tagData;
        }

        /// <summary>
        /// Checks TagDataType first, then for arrays looks through the unified data type provider
        /// to the CTS array element type. Any array whose provider or element type has another
        /// runtime type counts as not a struct.
        /// </summary>
        private static bool IsStructOrArrayOfStruct(DataBlockTagData tagData, StructureItemWrapper structureItemWrapper)
        {
            if (tagData.TagDataType.Equals("Struct"))
                return true;

            if (!tagData.DataType.IsArray)
                return false;

            if (structureItemWrapper.DataType is UnifiedDataTypeProvider unifiedDataType &&
                unifiedDataType.CtsDataType is IArrayDataType arrayDataType &&
                arrayDataType.Type is ICtsDataType ctsDataType)
            {
                return ctsDataType.Name.Equals("Struct");
            }

            return false;
        }

        /// <summary>
        /// Returns false for a null wrapper or data type. Otherwise it returns true when the item
        /// has an FB type other than NONE or its CTS type is named Multi_SFB.
        /// </summary>
        private static bool IsFunctionBlockFamily(StructureItemWrapper structureItemWrapper)
        {
            var dataType = structureItemWrapper?.DataType;
            if (dataType == null)
            {
                return false;
            }

            if (structureItemWrapper.GetFBType() != FBType.NONE || (dataType.HasCtsDataType && dataType.CtsDataType.Name == "Multi_SFB"))
            {
                return true;
            }

            return false;
        }
    }
}
