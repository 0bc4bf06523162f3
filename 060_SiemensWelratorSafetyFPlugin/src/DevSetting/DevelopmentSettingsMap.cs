using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.FPlugin.DevSetting
{
    /// <summary>
    /// A map which holds all currently enabled development settings. The settings are split in two parts. The first one
    /// holds all persisted settings which are stored in the XML files. The second one holds development settings which are
    /// enabled for the current session. These settings are disabled on exit or when disabled explicitly.
    /// This Map can be used to query if a setting is enabled or not independent where the setting comes from (persisted/non-persisted).
    /// </summary>
    internal class DevelopmentSettingsMap
    {
        public HashSet<DevelopmentSettings> PersistedEnabledSettings { get; } = new HashSet<DevelopmentSettings>();

        public HashSet<DevelopmentSettings> AllEnabledSettings { get; private set; } = new HashSet<DevelopmentSettings>();

        private readonly Dictionary<DevelopmentSettings, bool> m_NonPersistedDevelopmentSettingsMap =
            new Dictionary<DevelopmentSettings, bool>();

        public void SwitchPersistedDevelopmentSetting(DevelopmentSettings setting)
        {
            if (PersistedEnabledSettings.Contains(setting))
            {
                PersistedEnabledSettings.Remove(setting);
            }
            else
            {
                PersistedEnabledSettings.Add(setting);   
            }
            CollectAllEnabledSettings();
        }

        public void ClearPersistedDevelopmentSettings()
        {
            PersistedEnabledSettings.Clear();
            CollectAllEnabledSettings();
        }

        public IDisposable CreateNonPersistedSetting(DevelopmentSettings setting, bool enable)
        {
            m_NonPersistedDevelopmentSettingsMap[setting] = enable;
            CollectAllEnabledSettings();
            return new DisposableDevelpmentSetting(this, setting);
        }

        public void RemoveNonPersistedSetting(DevelopmentSettings setting)
        {
            m_NonPersistedDevelopmentSettingsMap.Remove(setting);
            CollectAllEnabledSettings();
        }

        public bool IsNonPersistedSettingActive(DevelopmentSettings developmentSetting)
        {
            bool enabled;
            m_NonPersistedDevelopmentSettingsMap.TryGetValue(developmentSetting, out enabled);
            return enabled;
        }

        private void CollectAllEnabledSettings()
        {
            AllEnabledSettings = PersistedEnabledSettings.Where(t => !IsDisabledNonPersistedDevelopmentSetting(t))
                .Concat(EnabledNonPersistedDevelopmentSettings).Distinct().ToHashSet();
        }

        private IEnumerable<DevelopmentSettings> EnabledNonPersistedDevelopmentSettings
        {
            get { return m_NonPersistedDevelopmentSettingsMap.Where(t => t.Value).Select(t => t.Key); }
        }

        private bool IsDisabledNonPersistedDevelopmentSetting(DevelopmentSettings setting)
        {
            return m_NonPersistedDevelopmentSettingsMap.ContainsKey(setting) && !m_NonPersistedDevelopmentSettingsMap[setting];
        }
    }
}
