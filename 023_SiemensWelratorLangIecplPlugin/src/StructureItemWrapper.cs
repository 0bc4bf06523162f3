using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;
using Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider;

namespace Siemens.Welrator.Lang.IecplPlugin
{
    /// <summary>
    /// A structure item (a tag, a data block or one of its members) as the IEC plug-in hands it to the HMI: its
    /// names, data type, addresses, identifiers and HMI access.
    /// </summary>
    public class StructureItemWrapper
    {
        private readonly ICoreObject m_RootCoreObject;

        /// <summary>The structure item the object (a tag or a data block) offers.</summary>
        public StructureItemWrapper(ICoreObject coreObject)
            : this(coreObject?.GetService<IStructureItem>(), coreObject)
        {
        }

        public StructureItemWrapper(IStructureItem structureItem)
            : this(structureItem, null)
        {
        }

        private StructureItemWrapper(IStructureItem structureItem, ICoreObject rootCoreObject)
        {
            StructureItem = structureItem;
            m_RootCoreObject = rootCoreObject;
        }

        public IStructureItem StructureItem { get; }

        /// <summary>The root of the item's structure (the tag or data block itself).</summary>
        public StructureItemWrapper Root => new StructureItemWrapper((IStructureItem)StructureItem.Root ?? StructureItem, m_RootCoreObject);

        public IDataType DataType => StructureItem.DataType;

        /// <summary>The names from the root down to the item, separated by '.'.</summary>
        public string FullName
        {
            get
            {
                var names = new List<string>();
                for (IStructureItem item = StructureItem; item != null; item = item.Parent)
                {
                    names.Insert(0, item.Name);
                }
                return string.Join(".", names);
            }
        }

        /// <summary>The names from the root down to the item, quoted where needed ("DB1".a.b).</summary>
        public string FullNameQuoted => StructureItem.GetQuotedNamePath();

        /// <summary>The name of the item's data type.</summary>
        public string TagDataType => DataType?.CtsDataType?.Name ?? DataType?.Struct?.Name ?? string.Empty;

        public bool IsArray => DataType?.IsArray == true;

        public IReadOnlyList<ArrayRankBound> ArrayBounds => DataType?.Array?.Bounds;

        /// <summary>The parts of the item's generic address by category; null where it has none.</summary>
        public IReadOnlyDictionary<string, object> CategoryAndValues
        {
            get
            {
                IAbsoluteAddress address = StructureItem.AbsoluteAddress;
                return address != null && address.IsValidGenericAddress ? address.GenericAddress?.CategoriesAndValues : null;
            }
        }

        /// <summary>The byte of the item in its data block (its generic address); 0 without one.</summary>
        public uint AddressOffset
        {
            get
            {
                IReadOnlyDictionary<string, object> categories = CategoryAndValues;
                return categories != null && categories.TryGetValue("Address", out object address) && Convert.ToInt32(address, CultureInfo.InvariantCulture) > 0
                    ? Convert.ToUInt32(address, CultureInfo.InvariantCulture)
                    : 0u;
            }
        }

        /// <summary>
        /// The generic address as text: %DB1.DBX0.0, %DB1.DBW2 ... for an item of a data block, the tag's logical
        /// address (%I0.0 ...) for a tag; empty where the item has none.
        /// </summary>
        public string GetGenericAddressString()
        {
            IReadOnlyDictionary<string, object> categories = CategoryAndValues;
            if (categories != null && categories.TryGetValue("DBNumber", out object number)
                && categories.TryGetValue("Address", out object address) && Convert.ToInt32(address, CultureInfo.InvariantCulture) >= 0)
            {
                var text = new StringBuilder("%DB").Append(Convert.ToInt32(number, CultureInfo.InvariantCulture)).Append('.');
                string width = categories.TryGetValue("OperandType", out object type) ? Convert.ToString(type, CultureInfo.InvariantCulture) : null;
                switch (width)
                {
                    case "DBB":
                    case "DBW":
                    case "DBD":
                        return text.Append(width).Append(address).ToString();
                    default:
                        object bit = categories.TryGetValue("BitAddress", out object bitAddress) ? bitAddress : 0;
                        return text.Append("DBX").Append(address).Append('.').Append(Math.Max(Convert.ToInt32(bit, CultureInfo.InvariantCulture), 0)).ToString();
                }
            }
            IBLTag tag = m_RootCoreObject?.GetService<IBLTag>();
            return StructureItem.Parent == null && tag?.LogicalAddress != null ? tag.LogicalAddress : string.Empty;
        }

        /// <summary>Whether the item's type is a PLC data type (a structure with a type of its own).</summary>
        public bool IsUdt()
        {
            return DataType?.IsStruct == true && DataType.HasCtsDataType;
        }

        public bool IsUserDefinedType()
        {
            return DataType is IUserDefinedDataType userDefined && userDefined.IsUserDefinedType;
        }

        public bool IsHmiVisible()
        {
            return HasHmiFlag(Accessiblity.HmiVisible);
        }

        public bool IsHmiAccessible()
        {
            return HasHmiFlag(Accessiblity.HmiAccessible);
        }

        /// <summary>Whether an HMI device can write the item: it can reach it, and the item is not read-only for it.</summary>
        public bool IsHmiWritable()
        {
            return IsHmiAccessible() && !HasHmiFlag(Accessiblity.HmiReadOnly);
        }

        /// <summary>The local identifiers from the root down to the item (its type-safe address); false where it has none.</summary>
        public bool GetLidPath(out uint[] lidPath)
        {
            IAbsoluteAddress address = StructureItem.AbsoluteAddress;
            IReadOnlyList<uint> path = address != null && address.IsValidTypeSafeAddress ? address.TypeSafeAddress?.LidPath : null;
            lidPath = path?.ToArray();
            return lidPath != null && lidPath.Length > 0;
        }

        /// <summary>The runtime id of the item's PLC data type (the type-safe address of the type's structure); 0 for other types.</summary>
        public uint GetTypeRid()
        {
            if (DataType is IUserDefinedDataType userDefined && userDefined.IsUserDefinedType)
            {
                return userDefined.UserDefinedType.AbsoluteAddress.TypeSafeAddress.Rid;
            }
            return 0u;
        }

        /// <summary>
        /// For a data block, the kind of block its interface comes from (an instance data block: FB or SFB); for a
        /// member, FB where it is a multi-instance; else NONE.
        /// </summary>
        public FBType GetFBType()
        {
            if (StructureItem is UnifiedStructureItemBase unifiedItem)
            {
                if (unifiedItem.BlockInterfaceItem is IMemberStructureDataView view)
                {
                    return Enum.TryParse(view.GetBlockType(), true, out FBType blockType) ? blockType : FBType.NONE;
                }
                if (unifiedItem.BlockInterfaceItem?.TypeData?.IsMultiInstance == true)
                {
                    return FBType.FB;
                }
            }
            return FBType.NONE;
        }

        private bool HasHmiFlag(Accessiblity flag)
        {
            return StructureItem.Access != null && StructureItem.Access[Consumer.HMIDevice].HasFlag(flag);
        }
    }
}
