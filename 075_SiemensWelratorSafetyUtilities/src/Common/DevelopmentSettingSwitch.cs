/*
 * Switches development settings on or off for as long as the switch lives. For every setting named
 * in an EnableSettings or DisableSettings call, the plugin creates a non-persisted setting, and
 * each returned handle is kept in one list. Dispose disposes the handles in the order they were
 * added, which ends the changes. Both calls return the switch itself, so they can be chained and
 * wrapped in a using block.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Utilities.Common
{
    public sealed class DevelopmentSettingSwitch : IDevelopmentSettingSwitch, IDisposable
    {
        private readonly IFPluginInternal m_FPluginInternal;
        private readonly List<IDisposable> m_NonPersistedDevelopmentSettings = new List<IDisposable>();

        public DevelopmentSettingSwitch(IFPluginInternal pluginInternal)
        {
            if (pluginInternal == null)
            {
                throw new ArgumentNullException("pluginInternal");
            }

            m_FPluginInternal = pluginInternal;
        }

        public void Dispose()
        {
            m_NonPersistedDevelopmentSettings.ForEach(t => t.Dispose());
            GC.SuppressFinalize(this);
        }

        public IDevelopmentSettingSwitch EnableSettings(params DevelopmentSettings[] enabledSettings)
        {
            ChangeDevelopmentSettings(enabledSettings, true);
            return this;
        }

        public IDevelopmentSettingSwitch DisableSettings(params DevelopmentSettings[] disabledSettings)
        {
            ChangeDevelopmentSettings(disabledSettings, false);
            return this;
        }

        /// <summary>
        /// An empty array creates nothing, and naming a setting twice yields two handles.
        /// </summary>
        private void ChangeDevelopmentSettings(IEnumerable<DevelopmentSettings> settings, bool enable)
        {
            settings.ForEach(new Action<DevelopmentSettings>[] {
                t =>
                    {
                        m_NonPersistedDevelopmentSettings.Add(m_FPluginInternal.CreateNonPersistedDevelopmentSetting(t, enable));
                    }
            });
        }
    }
}
