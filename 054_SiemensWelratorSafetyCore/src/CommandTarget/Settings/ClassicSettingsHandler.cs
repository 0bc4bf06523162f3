/*
 * Changes the safety system version of a CPU that is handled as classic. The new string is stored
 * in the CPU's F-program settings, and the failsafe library service is then asked to switch the
 * safety system library to that version.
 */
namespace Siemens.Welrator.Safety.Core.CommandTarget.Settings
{
    using System;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
    using Siemens.Welrator.Safety.Interface.FOM;

    internal class ClassicSettingsHandler : ISafetyVersionHandler
    {
        private IFailsafeLibraryService FailsafeLibraryService { get; }

        public ClassicSettingsHandler(IFailsafeLibraryService failsafeLibraryService)
        {
            if (failsafeLibraryService == null)
            {
                throw new ArgumentNullException("failsafeLibraryService");
            }

            FailsafeLibraryService = failsafeLibraryService;
        }

        private void ProcessVersionSwitch(IFCpu fCpu, string versionString)
        {
            FailsafeLibraryService.CommonServices.SwitchSafetySystemLibraryVersionTo(fCpu, versionString);
        }

        public void SetSafetyVersion(IFCpu fCpu, string versionString)
        {
            // The setting is stored first, so if the library switch throws, the setting keeps the
            // new value.
            fCpu.FProgramSettings.SafetySystemVersion = versionString;
            ProcessVersionSwitch(fCpu, versionString);
        }
    }
}
