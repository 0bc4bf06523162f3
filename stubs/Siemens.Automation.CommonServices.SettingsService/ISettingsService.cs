// Stands in for the host framework's Siemens.Automation.CommonServices.SettingsService interface ISettingsService, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.SettingsService
{
    public interface ISettingsService
    {
    }
}
