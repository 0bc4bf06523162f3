using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.Utilities {
    /// <summary>
    /// Implementation of <see cref="IFailsafeDevSetting"/> in currently running FTIA.
    /// This class will route calls directly to the corresponding Fplugin running in FTIA.
    /// </summary>
    class DevSettingDispatch : AbstractDlc, IFailsafeDevSettingDispatch, IFailsafeDevSetting, INonPersistedDevSettings {
        /// <summary>
        /// Passes development setting queries to the optional plug-in. When the plug-in is missing,
        /// every setting reads as inactive.
        /// </summary>
        private const string DevSettingPlugin = "Siemens.Welrator.Safety.FPlugin.DevSetting.FailsafeDevSetting";

        private DevSettingDispatch() {

        }
        protected override void OnPostAttach() {
            // The plug-in may be absent, so Plugin can stay null and every member checks for it
            // first.
            Register<IFailsafeDevSetting>(DevSettingPlugin).AllowServiceNotPresent();

            Plugin = Resolve<IFailsafeDevSetting>();
        }

        /// <summary>
        /// Reference to the <see cref="IFailsafeDevSetting"/> Fplugin running in FTIA.
        /// </summary>
        private IFailsafeDevSetting Plugin { get; set; }

        #region Implementation of IFailsafeDevSetting

        /// <summary>
        /// Returns true if the actual FTIA has the Fplugin for setting development settings installed.
        /// Returns false otherwise.
        /// </summary>
        public bool IsFPlugInInstalled {
            get {
                return (Plugin != null);
            }
        }

        /// <summary>
        ///  Determines if the non-persisted setting is a active or not by calling the corresponding method in the Fplugin
        ///  running in the currently active FTIA.
        /// </summary> 
        public bool IsNonPersistedSettingActive(DevelopmentSettings developmentSetting) {
            if (!IsFPlugInInstalled)
                return false;

            // Assumes the plug-in also implements INonPersistedDevSettings; otherwise the cast
            // throws.
            return ((INonPersistedDevSettings)Plugin).IsNonPersistedSettingActive(developmentSetting);
        }

        /// <summary>
        ///  Determines if the setting is a active or not by calling the corresponding method in the Fplugin
        ///  running in the currently active FTIA.
        /// </summary> 
        public bool IsDeveloperSettingActive(DevelopmentSettings developmentSetting) {
            if (!IsFPlugInInstalled)
                return false;

            return Plugin.IsDeveloperSettingActive(developmentSetting);
        }
        #endregion

    }
}
