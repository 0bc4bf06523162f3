// Stands in for the host framework's Siemens.Automation.CommonServices.SettingsService exception SettingsServiceException, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.SettingsService
{
    public class SettingsServiceException : System.Exception
    {
    }
}
