// Stands in for the host framework's Siemens.Automation.CommonServices.ICultureManager.
namespace Siemens.Automation.CommonServices
{
    public interface ICultureManager
    {
        System.Globalization.CultureInfo EditingCulture { get; }
    }
}
