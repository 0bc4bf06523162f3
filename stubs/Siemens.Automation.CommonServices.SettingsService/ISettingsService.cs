// Stands in for the host framework's Siemens.Automation.CommonServices.SettingsService interface ISettingsService, as the PLC languages name it:
// the settings by path ("Node/Name"), and who listens to a setting's changes.
using System;

namespace Siemens.Automation.CommonServices.SettingsService
{
    public interface ISettingsService
    {
        bool SettingExists(string settingPath);
        bool SettingNodeExists(string nodePath);
        /// <summary>Creates the setting of the path as the template of the name describes it (type, default value).</summary>
        void CreateSetting(string settingPath, string templateName);
        T GetValue<T>(string settingPath);
        void SetValue<T>(string settingPath, T value);
        void AddSettingChangedEventHandler(string settingPath, EventHandler<SettingChangedEventArgs> handler);
        void RemoveSettingChangedEventHandler(string settingPath, EventHandler<SettingChangedEventArgs> handler);
    }
}
