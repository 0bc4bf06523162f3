// Stands in for the host framework's Siemens.Automation.Basics.IDlcResolver.
namespace Siemens.Automation.Basics
{
    public interface IDlcResolver
    {
        T Get<T>() where T : class;
        T Get<T>(string serviceId) where T : class;
    }
}
