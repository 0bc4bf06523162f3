// Stands in for the host framework's elementary data types (those of the elementary data type service): a type known by its
// name, its length in bits, and whether a global tag (an input, output or memory address) can be of it.
namespace Siemens.Automation.DomainServices
{
    public sealed class ElementaryDataType : IBLBuildInDataType
    {
        public ElementaryDataType(string name, int length, bool globallyAddressable)
        {
            Name = name;
            Length = length;
            DataTypeKind = globallyAddressable ? DataTypeKindEnumT.WELRATOR_STATIC : 0;
        }

        public string Name { get; }

        /// <summary>The length in bits.</summary>
        public int Length { get; }

        public DataTypeKindEnumT DataTypeKind { get; }

        public Siemens.Automation.ObjectFrame.ICoreObject CoreObject => null;

        public bool IsSystemDefined => true;

        public string DisplayName => Name;

        public string DefaultValue => null;

        public long Id => 0;

        public string GetVendorDataValue(string key) => null;

        public IBLDataType DataType => this;
    }
}
