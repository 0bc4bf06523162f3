/*
 * Changes the safety system version for plus CPUs in the same two steps as ClassicSettingsHandler.
 * The string is written to FProgramSettings.SafetySystemVersion, and then the failsafe library
 * service switches the safety system library to it. The two handlers' code is identical, so the
 * split matters only if one of them changes.
 */
namespace Siemens.Welrator.Safety.Core.CommandTarget.Settings
{
    using System;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
    using Siemens.Welrator.Safety.Interface.FOM;

    internal class PlusSettingsHandler : ISafetyVersionHandler
    {
        private IFailsafeLibraryService FailsafeLibraryService { get; }

        public PlusSettingsHandler(IFailsafeLibraryService failsafeLibraryService)
        {
            if (failsafeLibraryService == null)
            {
                throw new ArgumentNullException("failsafeLibraryService");
            }

            FailsafeLibraryService = failsafeLibraryService;
        }

        public void SetSafetyVersion(IFCpu fCpu, string versionString)
        {
            fCpu.FProgramSettings.SafetySystemVersion = versionString;
            ProcessVersionSwitch(fCpu, versionString);
        }

        private void ProcessVersionSwitch(IFCpu fCpu, string versionString)
        {
            FailsafeLibraryService.CommonServices.SwitchSafetySystemLibraryVersionTo(fCpu, versionString);
        }
    }
}
