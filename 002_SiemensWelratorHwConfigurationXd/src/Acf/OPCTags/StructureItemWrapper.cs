using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OPCTags
{
    /// <summary>
    /// A structure item (a tag, a data block or one of its members) as the OPC tag export walks it.
    /// </summary>
    public class StructureItemWrapper
    {
        // Ids of the PLC data types as the OPC server's symbol files and its list of supported types give them.
        private const int c_DataTypeIdArray = 0x10;
        private const int c_DataTypeIdStruct = 17;
        private static readonly Dictionary<string, int> s_DataTypeIds = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            { "BOOL", 1 }, { "BYTE", 2 }, { "CHAR", 3 }, { "WORD", 4 }, { "INT", 5 }, { "DWORD", 6 }, { "DINT", 7 },
            { "REAL", 8 }, { "DATE", 9 }, { "TIME_OF_DAY", 10 }, { "TOD", 10 }, { "TIME", 11 }, { "S5TIME", 12 },
            { "DATE_AND_TIME", 14 }, { "DT", 14 }, { "STRING", 19 }, { "WSTRING", 62 }
        };

        // The operand types of a data block's address (bit, byte, word, double word).
        private const int c_OperandTypeDbx = 5;
        private const int c_OperandTypeDbb = 6;
        private const int c_OperandTypeDbw = 7;
        private const int c_OperandTypeDbd = 8;

        // The operand range of a data block's address.
        private const int c_OperandRangeDataBlock = 6;

        private readonly ICoreObject m_RootCoreObject;

        internal StructureItemWrapper(IStructureItem structureItem)
            : this(structureItem, null)
        {
        }

        /// <summary>The structure item of the tag or data block.</summary>
        internal StructureItemWrapper(ICoreObject rootCoreObject)
            : this(rootCoreObject?.GetService<IStructureItem>(), rootCoreObject)
        {
        }

        private StructureItemWrapper(IStructureItem structureItem, ICoreObject rootCoreObject)
        {
            StructureItem = structureItem;
            m_RootCoreObject = rootCoreObject;
        }

        internal IStructureItem StructureItem { get; }

        /// <summary>The structure item the tag offers, or null.</summary>
        public static IStructureItem GetStructureItemFromIBLTag(IBLTag tag)
        {
            return tag?.GetService<IStructureItem>();
        }

        /// <summary>The object of the tag or data block the item belongs to.</summary>
        public ICoreObject RootCoreObject => m_RootCoreObject ?? StructureItem.Root?.GetService(typeof(ICoreObject)) as ICoreObject;

        public string Name => StructureItem.Name;

        /// <summary>The names from the root down to the item, quoted where needed ("DB1".a.b).</summary>
        public string FullName => StructureItem.GetQuotedNamePath();

        public IDataType DataType => StructureItem.DataType;

        /// <summary>The name of the item's data type.</summary>
        public string TagDataType => DataType?.CtsDataType?.Name ?? DataType?.Struct?.Name ?? string.Empty;

        public StructureItemWrapper Parent => StructureItem.Parent == null ? null : new StructureItemWrapper(StructureItem.Parent, m_RootCoreObject);

        public IReadOnlyList<StructureItemWrapper> Children => StructureItem.Children.Select(child => new StructureItemWrapper(child, m_RootCoreObject)).ToList();

        public IMLString Comment => StructureItem.Comment;

        public IAccessiblity Access => StructureItem.Access;

        public IAbsoluteAddress AbsoluteAddress => StructureItem.AbsoluteAddress;

        public IBrowsable Browsable => StructureItem.GetService(typeof(IBrowsable)) as IBrowsable;

        public bool IsRoot => StructureItem.Parent == null;

        public bool IsStruct => DataType?.IsStruct == true;

        public bool IsArray => DataType?.IsArray == true;

        public IReadOnlyList<ArrayRankBound> ArrayBounds => DataType?.Array?.Bounds ?? new List<ArrayRankBound>();

        /// <summary>Whether the item belongs to a tag of the inputs, outputs, markers, timers or counters (not to a data block).</summary>
        public bool IsEamtzTag
        {
            get
            {
                IReadOnlyDictionary<string, object> root = new StructureItemWrapper(StructureItem.Root ?? StructureItem, m_RootCoreObject).GetAddressDescriptor();
                return root != null && root.TryGetValue("OperandRange", out object range) && Convert.ToInt32(range, CultureInfo.InvariantCulture) != c_OperandRangeDataBlock;
            }
        }

        /// <summary>The byte of the item in its data block (its generic address); 0 without one.</summary>
        public uint AddressOffset
        {
            get
            {
                IReadOnlyDictionary<string, object> descriptor = GetAddressDescriptor();
                return descriptor != null && descriptor.TryGetValue("Address", out object address) && Convert.ToInt32(address, CultureInfo.InvariantCulture) > 0
                    ? Convert.ToUInt32(address, CultureInfo.InvariantCulture)
                    : 0u;
            }
        }

        /// <summary>The parts of the item's generic address by category; null where it has none.</summary>
        public IReadOnlyDictionary<string, object> GetAddressDescriptor()
        {
            IAbsoluteAddress address = AbsoluteAddress;
            return address != null && address.IsValidGenericAddress ? address.GenericAddress.CategoriesAndValues : null;
        }

        /// <summary>The generic address as text (%DB1.DBX0.0, %DB1.DBW2 ...); empty where the item has none.</summary>
        public string GetGenericAddressString()
        {
            IReadOnlyDictionary<string, object> descriptor = GetAddressDescriptor();
            if (descriptor == null || !descriptor.TryGetValue("Address", out object address) || Convert.ToInt32(address, CultureInfo.InvariantCulture) < 0)
            {
                return string.Empty;
            }
            var text = new StringBuilder("%DB").Append(GetBlockNumber().ToString(CultureInfo.InvariantCulture)).Append('.');
            int operandType = descriptor.TryGetValue("OperandType", out object type) ? Convert.ToInt32(type, CultureInfo.InvariantCulture) : c_OperandTypeDbx;
            switch (operandType)
            {
                case c_OperandTypeDbb:
                    return text.Append("DBB").Append(address).ToString();
                case c_OperandTypeDbw:
                    return text.Append("DBW").Append(address).ToString();
                case c_OperandTypeDbd:
                    return text.Append("DBD").Append(address).ToString();
                default:
                    object bit = descriptor.TryGetValue("BitAddress", out object bitAddress) ? bitAddress : 0;
                    return text.Append("DBX").Append(address).Append('.').Append(Math.Max(Convert.ToInt32(bit, CultureInfo.InvariantCulture), 0)).ToString();
            }
        }

        /// <summary>The number of the data block the item lies in; 0 where its address names none.</summary>
        public int GetBlockNumber()
        {
            IReadOnlyDictionary<string, object> descriptor = GetAddressDescriptor();
            return descriptor != null && descriptor.TryGetValue("DBNumber", out object number) ? Convert.ToInt32(number, CultureInfo.InvariantCulture) : 0;
        }

        /// <summary>Whether the item's structure is optimized: it has no generic (classic) addresses.</summary>
        public bool IsOptimized()
        {
            return StructureItem.Root?.DescendantsAddressState?.SupportsGenericAddressing == false;
        }

        /// <summary>The runtime id of the item's type (its type-safe address); 0 without one.</summary>
        public uint GetObjectRid()
        {
            IAbsoluteAddress address = AbsoluteAddress;
            return address != null && address.SupportsTypeSafeAddressing && address.IsValidTypeSafeAddress ? address.TypeSafeAddress.Rid : 0u;
        }

        public bool IsUserDefinedType()
        {
            return DataType is IUserDefinedDataType userDefined && userDefined.IsUserDefinedType;
        }

        /// <summary>Whether the item can be read through the OPC server (it is visible to the peripheral access).</summary>
        public bool IsOpcAccessible()
        {
            return Access != null && Access[Consumer.PeripheralAccess].HasFlag(Accessiblity.Visibility);
        }

        /// <summary>Whether the item can be reached from an HMI device.</summary>
        public bool IsHmiAccessible()
        {
            return Access != null && Access[Consumer.HMIDevice].HasFlag(Accessiblity.HmiAccessible);
        }

        /// <summary>The id of the item's data type (<see cref="GetOperandType(IDataType)"/>).</summary>
        public int GetOperandType()
        {
            return GetOperandType(null);
        }

        /// <summary>
        /// The id of the data type (the item's own where <paramref name="dataType"/> is null): 0x10 for an array, 17
        /// for a structure, else the id of the elementary type; 0 for a type without one.
        /// </summary>
        public int GetOperandType(IDataType dataType)
        {
            IDataType type = dataType ?? DataType;
            if (type == null)
            {
                return 0;
            }
            if (type.IsArray)
            {
                return c_DataTypeIdArray;
            }
            if (type.IsStruct)
            {
                return c_DataTypeIdStruct;
            }
            return type.CtsDataType != null && s_DataTypeIds.TryGetValue(type.CtsDataType.Name ?? string.Empty, out int id) ? id : 0;
        }

        /// <summary>
        /// The id of the item within the tag or data block: the names of the members from the root down to it (UTF-8,
        /// separated by '.'); the root itself has the id of one zero byte.
        /// </summary>
        public byte[] GetRelativeCommonObjectIdStrong(ICoreObject rootCoreObject)
        {
            var names = new List<string>();
            for (IStructureItem item = StructureItem; item != null && item.Parent != null; item = item.Parent)
            {
                names.Insert(0, item.Name);
            }
            return names.Count == 0 ? new byte[1] : Encoding.UTF8.GetBytes(string.Join(".", names));
        }

        /// <summary>The id of a member relative to the tag or data block; ids are kept relative, so it is the id itself.</summary>
        public byte[] ResolveRelativeCommonObjectIdStrong(byte[] commonObjectId, ICoreObject rootCoreObject)
        {
            return commonObjectId;
        }

        /// <summary>The member of the item with the id (<see cref="GetRelativeCommonObjectIdStrong"/>); null where none has it.</summary>
        public StructureItemWrapper FindMemberByCommonObjectId(byte[] commonObjectId, ICoreObject rootCoreObject)
        {
            if (commonObjectId == null)
            {
                return null;
            }
            if (GeneralUtilities.CoidCompare(commonObjectId, new byte[1]))
            {
                return this;
            }
            IStructureItem current = StructureItem;
            foreach (string name in Encoding.UTF8.GetString(commonObjectId).Split('.'))
            {
                current = current?.Children.FirstOrDefault(child => string.Equals(child.Name, name, StringComparison.Ordinal));
            }
            return current == null ? null : new StructureItemWrapper(current, rootCoreObject ?? m_RootCoreObject);
        }
    }
}
