/*
 * A plain record of one PLC tag for the HMI: names, address, identifiers, access flags and data
 * type, filled through setters and holding no logic. DataType and Address are created with each
 * instance and are read-only, so they are never null and are filled in place.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Hmi.Utah.BT.Database.Interface
{
    /// <summary>A PLC tag as the HMI reads it: names, address, identifiers and data type.</summary>
    public class TagData
    {
        public string Name { get; set; }

        public string DisplayName { get; set; }

        public string FullName { get; set; }

        public string FullNameQuoted { get; set; }

        public string GenericAddressString { get; set; }

        public string TagDataType { get; set; }

        public bool IsUdt { get; set; }

        public bool IsUserDefinedType { get; set; }

        public bool IsArray { get; set; }

        public int ArrayDimension { get; set; }

        public bool IsHmiVisible { get; set; }

        public bool IsHmiAccessible { get; set; }

        public bool IsHmiWritable { get; set; }

        public uint RuntimeIdentifier { get; set; }

        /// <summary>
        /// Unlike DataType and Address, this list and Lid stay null until a caller sets them.
        /// </summary>
        public List<uint> LocalIdentifierPath { get; set; }

        public uint LocalIdentifierCrc { get; set; }

        public uint[] Lid { get; set; }

        public DataTypeData DataType { get; } = new DataTypeData();

        /// <summary>The parts of the tag's address by category.</summary>
        public Dictionary<string, object> Address { get; } = new Dictionary<string, object>();

        public string AddressMode { get; set; }

        public string AddressStrategy { get; set; }

        public bool SupportsAddressingByOffset { get; set; }

        /// <summary>
        /// This is a plain settable count, not derived from any collection, since TagData holds no
        /// children of its own.
        /// </summary>
        public int ChildrenCount { get; set; }

        public string Scope { get; set; }

        public string Target { get; set; }
    }
}
