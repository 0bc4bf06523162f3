// Stands in for the host framework's Siemens.Automation.DomainServices interface IBLBuildInDataType, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public interface IBLBuildInDataType : IBLDataType
    {
        /// <summary>The kind flags of the built-in type.</summary>
        DataTypeKindEnumT DataTypeKind { get; }
    }
}
