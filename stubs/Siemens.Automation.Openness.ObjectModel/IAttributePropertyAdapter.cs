// Stands in for the host framework's Siemens.Automation.Openness.ObjectModel interface IAttributePropertyAdapter, as the PLC languages name it.
namespace Siemens.Automation.Openness.ObjectModel
{
    public interface IAttributePropertyAdapter
    {
        string PropertyAdapterName { get; }
    }
}
