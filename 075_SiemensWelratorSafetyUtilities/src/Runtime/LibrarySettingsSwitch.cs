namespace Siemens.Welrator.Safety.Utilities.Runtime {
    using System;

    using global::Siemens.Automation.CommonServices.SettingsService;
    using global::Siemens.Welrator.PlcLanguages.PLInternal;

    public static class LibrarySettingsSwitch {

        public const string TreeOptimizerOverflowNotFolded      = @"Welrator/Lang/IecplPlugin/TreeOptimizerOverflowNotFolded.enabled";
        public const string EnableBrivobexCrcInstructionsForFailsafe = @"Welrator/Lang/IecplPlugin/BrivobexCrcInstructionsForFailsafe.enabled";

        /// <summary>
        /// With true, block interface context validation is turned off, BRIVOBEX CRC instructions are
        /// enabled and overflow-not-folded is disabled. False writes the opposite values rather
        /// than restoring earlier ones. Settings that are not registered are left untouched.
        /// </summary>
        public static void SwitchLibrarySettingsTo(bool enable, ISettingsService settingsService) {
            if (settingsService == null) {
                throw new ArgumentNullException(nameof(settingsService));
            }
            GlobalContext.DisableBlockInterfaceContextValidation = enable;
            //this change was required to ensure that the code generation of the fail-safe library 
            //is not interfered by new features added to the compiler
            if (settingsService.SettingExists(EnableBrivobexCrcInstructionsForFailsafe)) {
                settingsService.SetValue(EnableBrivobexCrcInstructionsForFailsafe, enable);
            }
            if (settingsService.SettingExists(TreeOptimizerOverflowNotFolded)) {
                settingsService.SetValue(TreeOptimizerOverflowNotFolded, !enable);
            }
        }
    }
}
