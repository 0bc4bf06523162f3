// Stands in for the host framework's Siemens.Automation.Openness.ObjectModel interface ITypes: marks an attribute that names the .NET types its value takes.
namespace Siemens.Automation.Openness.ObjectModel
{
    public interface ITypes
    {
    }
}
