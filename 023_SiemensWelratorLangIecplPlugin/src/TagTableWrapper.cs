/*
 * Converts a tag table core object and its linked tag objects into TagTableData and TagData
 * records. GetTagTable reads the table name, walks the objects linked under the table's children
 * relation and hands each one to GetTag. GetTag wraps the object in a StructureItemWrapper and
 * keeps it only if it is an IBLTag with a valid type-safe address and a data type. For a kept tag
 * it copies naming, HMI flags, identifiers, address categories and data type details into a new
 * TagData. Objects that GetTag rejects are left out of the table rather than added as empty
 * entries.
 */
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.Hmi.Utah.BT.Database.Interface;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame.Extensions;
using TagTableData = Siemens.Welrator.Hmi.Utah.BT.Database.Interface.TagTableData;
using TagData = Siemens.Welrator.Hmi.Utah.BT.Database.Interface.TagData;

namespace Siemens.Welrator.Lang.IecplPlugin
{
    public class TagTableWrapper
    {
        /// <summary>
        /// The result always carries the table name but holds only the tags GetTag accepted, so a
        /// table whose linked objects are all rejected comes back with no children.
        /// </summary>
        public static ICoreData GetTagTable(ICoreObject coreObject)
        {
            var tableData = new TagTableData();

            tableData.Name = coreObject.GetName();
            foreach (ICoreObject coreObjectChild in coreObject.GetLinkedObjects(Siemens.Automation.DomainModel.TagTableData.Children))
            {
                var tag = GetTag(coreObjectChild);
                if (tag != null)
                {
                    tableData.Children.Add(tag);
                }
            }

            return tableData;
        }

        /// <summary>
        /// Returns null for an object that is not an IBLTag, whose absolute address is not a valid
        /// type-safe address, or whose tag has no data type. The null data type check also guards
        /// the DataType property reads further down.
        /// </summary>
        public static TagData GetTag(ICoreObject coreObject)
        {
            TagData tagData = null;

            var structureItemWrapper = new StructureItemWrapper(coreObject);
            if (structureItemWrapper.StructureItem is IBLTag bLTag)
            {
                if (!structureItemWrapper.StructureItem.AbsoluteAddress.IsValidTypeSafeAddress || bLTag.DataType == null)
                {
                    return null;
                }

                tagData = new TagData();

                tagData.GenericAddressString = structureItemWrapper.GetGenericAddressString();
                tagData.IsUdt = structureItemWrapper.IsUdt();
                tagData.IsUserDefinedType = structureItemWrapper.IsUserDefinedType();
                tagData.FullName = structureItemWrapper.FullName;
                tagData.IsArray = structureItemWrapper.IsArray;
                // A tag without array bounds gets dimension 0, and otherwise gets the number of
                // bound entries; for example, two bounds give 2.
                tagData.ArrayDimension = structureItemWrapper.ArrayBounds?.Count ?? 0;
                tagData.FullNameQuoted = structureItemWrapper.FullNameQuoted;
                tagData.TagDataType = structureItemWrapper.TagDataType;
                tagData.IsHmiVisible = structureItemWrapper.IsHmiVisible();
                tagData.IsHmiAccessible = structureItemWrapper.IsHmiAccessible();
                tagData.IsHmiWritable = structureItemWrapper.IsHmiWritable();

                tagData.Name = bLTag.Name.ToString();
                tagData.DisplayName = bLTag.DisplayName.ToString();
                tagData.RuntimeIdentifier = bLTag.RuntimeIdentifier;
                tagData.LocalIdentifierPath = bLTag.LocalIdentifierPath.ToList();
                // Lid is set only when the wrapper can produce a LID path; otherwise this method
                // does not assign it.
                if (structureItemWrapper.GetLidPath(out var lidPath))
                {
                    tagData.Lid = lidPath;
                }
                tagData.DataType.Rid = structureItemWrapper.GetTypeRid();

                if (structureItemWrapper.CategoryAndValues != null)
                {
                    // The copy goes through the indexer, so an address category already present in
                    // tagData.Address is overwritten instead of causing an error.
                    foreach (var addr in structureItemWrapper.CategoryAndValues)
                    {
                        tagData.Address[addr.Key] = addr.Value;
                    }
                }

                tagData.LocalIdentifierCrc = bLTag.LocalIdentifierCrc;
                tagData.DataType.Name = bLTag.DataType.Name;
                tagData.DataType.DisplayName = bLTag.DataType.DisplayName;
                tagData.DataType.Length = bLTag.DataType.Length;
                tagData.DataType.IsSystemDefined = bLTag.DataType.IsSystemDefined;
                tagData.DataType.DefaultValue = bLTag.DataType.DefaultValue;
                tagData.DataType.Id = bLTag.DataType.Id;
                tagData.AddressMode = bLTag.AddressMode.ToString();
                tagData.AddressStrategy = bLTag.AddressStrategy;
                tagData.SupportsAddressingByOffset = bLTag.SupportsAddressingByOffset;
                tagData.ChildrenCount = structureItemWrapper.StructureItem.Children.Count;
                tagData.Scope = bLTag.Scope;
                tagData.Target = bLTag.Target;
            }

            return tagData;
        }
    }
}
