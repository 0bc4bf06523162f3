using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.SystemData
{
    /// <summary>
    /// Reads the settings (of the settings service of an object's working context) the system data code looks at,
    /// e.g. "Basics/SystemData/DumpResponseExtension".
    /// </summary>
    public static class SettingsServiceUtilities
    {
        private const string c_SettingsServiceId = "Siemens.Automation.CommonServices.SettingsService";

        /// <summary>Reads the setting into <paramref name="value"/>; false (the value left as it is) where it is not there.</summary>
        public static bool TryGetSettingValue<T>(ICoreObject coreObject, string settingPath, ref T value)
        {
            var settingsService = coreObject?.Context?.WorkingContext?.DlcManager.Load(c_SettingsServiceId) as ISettingsService;
            if (settingsService == null || !settingsService.SettingExists(settingPath))
            {
                return false;
            }
            value = settingsService.GetValue<T>(settingPath);
            return true;
        }

        /// <summary>
        /// Whether the setting equals <paramref name="comparisonValue"/>; a setting that is not there (or a context without
        /// settings service) counts as <paramref name="defaultValue"/>.
        /// </summary>
        public static bool CheckSettingValueForEquality<T>(ICoreObject coreObject, string settingPath, T defaultValue, T comparisonValue)
        {
            var settingsService = coreObject?.Context?.WorkingContext?.DlcManager.Load(c_SettingsServiceId) as ISettingsService;
            T value = settingsService != null && settingsService.SettingExists(settingPath) ? settingsService.GetValue<T>(settingPath) : defaultValue;
            return Equals(value, comparisonValue);
        }
    }
}
