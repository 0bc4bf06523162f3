namespace Siemens.Welrator.Safety.Utilities.Common
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Scoped switch for program settings; each setter returns the same switch, so calls can be
    /// chained and undone together on dispose.
    /// </summary>
    public interface IProgramSettingsSwitch : IDisposable
    {
        IProgramSettingsSwitch CreateDefaultFProgram(bool enable);

        IProgramSettingsSwitch CreateSafetyInUnitEnvironment(bool enable);

        /// <summary>
        /// Tests should read the setting through the interface so that it can be replaced by a test
        /// double.
        /// </summary>
        [SuppressMessage("Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "This shortcut should not be used in order to support unit tests!")]
        bool IsSettingCreateDefaultFProgramActive
        {
            get;
        }

        /// <summary>
        /// Allows to change setting not defined here for a special purpose or test case.
        /// </summary>
        /// <param name="settings">Setting to change e.g. "MyBooleanSetting", true or "PDevGroupName", "TestGroup"</param>
        /// <returns>This <see cref="IProgramSettingsSwitch"/> object to allow call concatination</returns>\
        /// <remarks>Same as <see cref="FactorySFSetting.FLogicResource"/> but with tha capability to dynamically chang to the new setting.</remarks>
        IProgramSettingsSwitch ChangeSettings(params (string key, object data)[] settings);
    }
}
