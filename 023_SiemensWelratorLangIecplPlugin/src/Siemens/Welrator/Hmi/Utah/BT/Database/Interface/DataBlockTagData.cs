using System.Collections.Generic;

namespace Siemens.Welrator.Hmi.Utah.BT.Database.Interface
{
    /// <summary>A member of a data block as the HMI reads it, with its own members.</summary>
    public class DataBlockTagData
    {
        public string Name { get; set; }

        public string Section { get; set; }

        public string FullName { get; set; }

        public string FullNameQuoted { get; set; }

        public string GenericAddressString { get; set; }

        public string TagDataType { get; set; }

        /// <summary>The name of the OPC UA structure type where the member has one, else <see cref="TagDataType"/>.</summary>
        public string TagDataTypeRealName { get; set; }

        public bool IsUdt { get; set; }

        public bool IsUserDefinedType { get; set; }

        public bool IsFB { get; set; }

        public bool IsArray { get; set; }

        public int ArrayDimension { get; set; }

        public bool IsDerivedFromLibraryType { get; set; }

        public bool IsDerivedFromCtsDataType { get; set; }

        public bool IsHmiVisible { get; set; }

        public bool IsHmiAccessible { get; set; }

        public bool IsHmiWritable { get; set; }

        public string Scope { get; set; }

        public string Target { get; set; }

        public uint AddressOffset { get; set; }

        public bool SupportsGenericAddressing { get; set; }

        public bool SupportsTypeSafeAddressing { get; set; }

        public bool IsValidGenericAddress { get; set; }

        public bool IsValidTypeSafeAddress { get; set; }

        public uint Rid { get; set; }

        public List<uint> LidPath { get; set; }

        public uint[] Lid { get; set; }

        public uint CRC { get; set; }

        public uint LocalId { get; set; }

        public DataTypeData DataType { get; } = new DataTypeData();

        /// <summary>The parts of the member's generic address by category.</summary>
        public Dictionary<string, object> Address { get; } = new Dictionary<string, object>();

        public int ChildrenCount { get; set; }

        public List<DataBlockTagData> Children { get; } = new List<DataBlockTagData>();
    }
}
