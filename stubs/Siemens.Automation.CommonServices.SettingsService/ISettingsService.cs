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

        /// <summary>Gives the setting its default value back.</summary>
        void ResetSettings(string settingPath);

        /// <summary>The settings below the node.</summary>
        System.Collections.Generic.ICollection<ISettingInfo> GetAvailableSettings(string nodePath);

        /// <summary>The value the setting has before one is set.</summary>
        T GetDefaultValue<T>(string settingPath);

        /// <summary>Whether a template of the name describes settings.</summary>
        bool TemplateExists(string templateName);

        /// <summary>The template of the name.</summary>
        ISettingTemplateInfo GetTemplateInfo(string templateName);

        /// <summary>Removes the setting of the path, or the node of the path with all below it.</summary>
        void DeleteSettings(string path);

        /// <summary>The node of the path with the nodes below it.</summary>
        ISettingNode GetAvailableSettingNodes(string nodePath);
    }
}
