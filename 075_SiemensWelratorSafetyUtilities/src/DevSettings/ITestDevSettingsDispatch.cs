/*
 * Contract that combines the failsafe development-setting interfaces with enable, disable and
 * switch operations for a single DevelopmentSettings value.
 */
namespace Siemens.Welrator.Safety.Utilities.DevSettings
{
    using Siemens.Welrator.Safety.Interface;

    public interface ITestDevSettingsDispatch : IFailsafeDevSettingDispatch, IFailsafeDevSetting, INonPersistedDevSettings
    {
        void EnableDevelopmentSetting(DevelopmentSettings developmentSettings);

        void DisableDevelopmentSetting(DevelopmentSettings developmentSettings);

        void SwitchDevelopmentSetting(DevelopmentSettings developmentSettings);
    }
}
