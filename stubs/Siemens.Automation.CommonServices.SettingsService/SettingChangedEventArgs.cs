// Stands in for the host framework's Siemens.Automation.CommonServices.SettingsService event data SettingChangedEventArgs, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.SettingsService
{
    public class SettingChangedEventArgs : System.EventArgs
    {
        /// <summary>The state of the setting after the change.</summary>
        public SettingState NewState { get; set; }

        /// <summary>The setting that changed.</summary>
        public ISettingInfo SettingInfo { get; set; }
    }
}
