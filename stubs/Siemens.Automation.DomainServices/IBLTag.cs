// Stands in for the host framework's Siemens.Automation.DomainServices interface IBLTag, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public interface IBLTag
    {
        string Name { get; }
        string Value { get; }
        Siemens.Automation.ObjectFrame.ICoreObject TagTable { get; }
        string DataTypeName { get; }
        IBLDataType DataType { get; }
        IAddressDescriptor LogicalAddressDescriptor { get; }
    }
}
