// Stands in for the host framework's Siemens.Automation.Openness.ObjectModel interface IAttributeServiceProvider, as the PLC languages name it.
namespace Siemens.Automation.Openness.ObjectModel
{
    public interface IAttributeServiceProvider
    {
        T GetService<T>() where T : class, IAttributeService;
    }
}
