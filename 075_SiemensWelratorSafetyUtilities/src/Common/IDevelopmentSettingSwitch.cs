namespace Siemens.Welrator.Safety.Utilities.Common
{
    using Siemens.Welrator.Safety.Interface;
    using System;

    /// <summary>
    /// Switch to activate/deactivate nonpersisted Settings.
    /// The settings are deactivated when disposing.
    /// </summary>
    public interface IDevelopmentSettingSwitch : IDisposable
    {
        /// <summary>
        /// Enables development settings for the duration of the active switcher.
        /// </summary>
        /// <param name="enabledSettings">Settings that are enabled.</param>
        /// <returns>The dispose fails old setting are switched beack on dispose.</returns>
        IDevelopmentSettingSwitch EnableSettings(params DevelopmentSettings[] enabledSettings);

        /// <summary>
        /// Disables development settings for the duration of the active switcher.
        /// </summary>
        /// <param name="disabledSettings">Settings that are disabled.</param>
        /// <returns>The dispose fails old setting are switched beack on dispose.</returns>
        IDevelopmentSettingSwitch DisableSettings(params DevelopmentSettings[] disabledSettings);
    }
}
