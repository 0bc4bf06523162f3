// Stand-in for the host framework: Siemens.Automation.CommonServices.SettingsService enum SettingType, the type of a
// setting's value.
namespace Siemens.Automation.CommonServices.SettingsService
{
    public enum SettingType
    {
        String,
    }
}
