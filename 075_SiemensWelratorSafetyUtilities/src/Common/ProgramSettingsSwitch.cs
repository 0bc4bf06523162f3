namespace Siemens.Welrator.Safety.Utilities.Common
{
    using System;
    using System.Collections.Generic;
    using Automation.Basics.Extensions;
    using Automation.CommonServices.SettingsService;

    /// <summary>
    /// Class <see cref="ProgramSettingsSwitch"/>.
    /// </summary>
    internal class ProgramSettingsSwitch : IProgramSettingsSwitch
    {
        /// <summary>
        /// The setting service.
        /// </summary>
        private readonly ISettingsService m_SettingsService;

        /// <summary>
        /// The changed settings with their original values.
        /// </summary>
        private readonly Dictionary<string, object> m_SettingsChanged = new Dictionary<string, object>();

        /// <summary>
        /// Initializes an instance of the <see cref="ProgramSettingsSwitch"/> class.
        /// </summary>
        /// <param name="settingsService">The settings service is necessary to overrule all settings.</param>
        public ProgramSettingsSwitch(ISettingsService settingsService)
        {
            if (settingsService == null)
            {
                throw new ArgumentNullException("settingsService");
            }

            m_SettingsService = settingsService;
        }

        /// <summary>
        /// Creates the default f program.
        /// </summary>
        /// <param name="enable">if set to <c>true</c> [enable].</param>
        /// <returns>Interface for method chaining.</returns>
        public IProgramSettingsSwitch CreateDefaultFProgram(bool enable)
        {
            ChangeSettings(("FailsafeSettings/General/DefaultFProgram", enable));

            return this;
        }

        /// <summary>
        /// Creates the safety in unit environment settings.
        /// </summary>
        /// <param name="enable">if set to <c>true</c> [enable].</param>
        /// <returns>Interface for method chaining.</returns>
        IProgramSettingsSwitch IProgramSettingsSwitch.CreateSafetyInUnitEnvironment(bool enable)
        {
            ChangeSettings(("FailsafeSettings/General/ManageSafetyInUnits", enable));

            return this;
        }

        /// <summary>
        /// Gets a value indicating whether [create default f program setting active].
        /// </summary>
        /// <value><c>true</c> if [create default f program setting active]; otherwise, <c>false</c>.</value>
        public bool IsSettingCreateDefaultFProgramActive
        {
            get
            {
                // Reads the current value, which may be one changed through this switch and not
                // yet restored.
                return m_SettingsService.GetValue<bool>("FailsafeSettings/General/DefaultFProgram");
            }
        }

        /// <summary>
        /// Changes the setting.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <returns>The switcher to make the calls chainable.</returns>
        public IProgramSettingsSwitch ChangeSettings(params (string key, object data)[] settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            foreach (var setting in settings)
            {
                // Only the value before the first change is saved. For example, if a key is set to
                // true and then false, Dispose still restores the original value.
                if (!m_SettingsChanged.ContainsKey(setting.key))
                {
                    // Save original value
                    m_SettingsChanged.Add(setting.key, m_SettingsService.GetValue<object>(setting.key));
                }

                m_SettingsService.SetValue(setting.key, setting.data);
            }

            return this;
        }

        /// <summary>
        /// Restores all changes made during program setting switch live time.
        /// </summary>
        public void Dispose()
        {
            // Restores every changed key to the value it had before this switch first changed it.
            m_SettingsChanged.ForEach(t => m_SettingsService.SetValue(t.Key, t.Value));
        }
    }
}
