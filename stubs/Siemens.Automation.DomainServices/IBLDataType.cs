// Stands in for the host framework's Siemens.Automation.DomainServices interface IBLDataType, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public interface IBLDataType
    {
        string Name { get; }
        bool IsSystemDefined { get; }
        string DisplayName { get; }
        int Length { get; }
        string DefaultValue { get; }
        long Id { get; }
        string GetVendorDataValue(string key);
        /// <summary>The data type this one stands for (itself where it is no alias).</summary>
        IBLDataType DataType { get; }
    }
}
