/*
 * A plain data record describing a data type for the HMI: identifiers, names, sizes and kind
 * flags, with the type-system type held in a nested record.
 */
namespace Siemens.Welrator.Hmi.Utah.BT.Database.Interface
{
    /// <summary>The data type of a tag or data block member as the HMI reads it.</summary>
    public class DataTypeData
    {
        public uint Rid { get; set; }

        public long Id { get; set; }

        public string Name { get; set; }

        public string DisplayName { get; set; }

        public int Length { get; set; }

        public int BitLength { get; set; }

        public bool IsSystemDefined { get; set; }

        public string DefaultValue { get; set; }

        public bool IsElementary { get; set; }

        public bool IsString { get; set; }

        public bool IsArray { get; set; }

        public bool IsStruct { get; set; }

        public bool HasCtsDataType { get; set; }

        /// <summary>
        /// This is created with the instance and is read-only, so it is never null; callers fill
        /// its properties in place.
        /// </summary>
        public CtsDataTypeData CtsDataType { get; } = new CtsDataTypeData();
    }
}
