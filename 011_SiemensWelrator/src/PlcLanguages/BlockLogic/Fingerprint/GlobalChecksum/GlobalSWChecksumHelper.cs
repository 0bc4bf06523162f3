using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.Build.DOLExternal.Extensions;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.GlobalChecksum
{
    /// <summary>
    /// This class provides helper method for handling GlobalSWChecksum component of program info.
    /// </summary>
    public static class GlobalSWChecksumHelper
    {
        /// <summary>
        /// Updates the global sw checksum fingerprint.
        /// </summary>
        /// <param name="makeMode">The make mode.</param>
        /// <exception cref="System.ArgumentNullException">makeMode</exception>
        public static void UpdateGlobalSWChecksum(IMakeMode makeMode)
        {
            if (makeMode == null)
                throw new ArgumentNullException("makeMode");

            // The checksum is refreshed only for builds targeting external memory; other scopes
            // leave it untouched.
            if (makeMode.Scope == MakeScope.ExternalMemory)
            {
                var programInfoData = makeMode.PLC.ProgramInfo;
                // A rebuild always recomputes; otherwise recomputation happens only when the
                // stored checksum is missing, disabled or invalid.
                if (makeMode.Rebuild || !IsFingerprintValid(programInfoData))
                    UpdateFingerprint(programInfoData);
            }
        }

        /// <summary>
        /// Determines whether [is fingerprint valid] [the specified program information data].
        /// </summary>
        /// <param name="programInfoData">The program information data.</param>
        /// <returns></returns>
        private static bool IsFingerprintValid(ICoreObject programInfoData)
        {
            // A missing fingerprint container counts as an invalid fingerprint, which triggers an
            // update attempt.
            var fingerprintContainer = programInfoData.GetService<IFingerprintContainer>();
            var global = fingerprintContainer?.TryGetFingerprint(s_GlobalSWChecksumId);
            return global != null && global.IsEnabled && global.IsValid;
        }

        /// <summary>
        /// Updates the fingerprint.
        /// </summary>
        /// <param name="programInfoData">The program information data.</param>
        private static void UpdateFingerprint(ICoreObject programInfoData)
        {
            var fingerprintUpdateContainer = programInfoData.GetService<IUpdateFingerprints>();
            // Without an update service nothing is refreshed and no error is raised.
            if (fingerprintUpdateContainer != null)
                fingerprintUpdateContainer.Update(s_GlobalSWChecksumId);
        }

        public static readonly FingerprintId s_GlobalSWChecksumId = new FingerprintId("GlobalSWChecksum");
    }
}
