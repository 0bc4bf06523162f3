// Stand-in for the host framework: Siemens.Automation.CommonServices.SettingsService interface ISettingInfo, what the
// settings service tells of one setting under a node: its id (the path) and the type of its value.
namespace Siemens.Automation.CommonServices.SettingsService
{
    public interface ISettingInfo
    {
        string Id { get; }

        string Name { get; }

        SettingType Type { get; }
    }
}
