// Stand-in for the host framework: Siemens.Automation.CommonServices.SettingsService interface ISettingTemplateInfo, what
// the settings service tells of a template of settings: the default value it gives them.
namespace Siemens.Automation.CommonServices.SettingsService
{
    public interface ISettingTemplateInfo
    {
        T GetDefaultValue<T>();
    }
}
