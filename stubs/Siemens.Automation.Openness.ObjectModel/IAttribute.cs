// Stands in for the host framework's Siemens.Automation.Openness.ObjectModel interface IAttribute, as the PLC languages name it.
namespace Siemens.Automation.Openness.ObjectModel
{
    public interface IAttribute
    {
        string Name { get; }
    }
}
