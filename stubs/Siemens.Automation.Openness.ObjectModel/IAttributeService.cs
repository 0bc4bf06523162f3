// Stands in for the host framework's Siemens.Automation.Openness.ObjectModel interface IAttributeService: marks an attribute that is served by the attribute services.
namespace Siemens.Automation.Openness.ObjectModel
{
    public interface IAttributeService
    {
    }
}
