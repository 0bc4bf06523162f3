// Stands in for the host framework's tag service: the data type of a PLC tag (its IBLDataType, and the structure
// provider's data type of the tag's structure item), here an elementary type known by its name only (its length is not kept: 0).
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;

namespace Siemens.Automation.DomainServices
{
    public sealed class BLDataType : IBLDataType, IDataType, ICtsDataType
    {
        public BLDataType(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public int BitLength => 0;

        public Siemens.Automation.ObjectFrame.ICoreObject CoreObject => null;

        public bool IsSystemDefined => true;

        public string DisplayName => Name;

        public int Length => 0;

        public string DefaultValue => null;

        public long Id => 0;

        public string GetVendorDataValue(string key) => null;

        IBLDataType IBLDataType.DataType => null;

        public IStringDataType String => null;

        public bool IsArray => false;

        public bool IsElementary => true;

        public bool IsString => false;

        public bool IsStruct => false;

        public bool HasCtsDataType => true;

        public IArrayDataType Array => null;

        public IStructDataType Struct => null;

        public ICtsDataType CtsDataType => this;

        public string Scope => null;

        public string Target => null;
    }
}
