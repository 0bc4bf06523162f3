namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using System.Diagnostics.Contracts;

    /// <summary>Library version check result.</summary> 
    public static class LVSDefines
    {
        /// <summary>Library version check result.</summary>
        public enum VersionCheckResult : int
        {
            /// <summary>Library version matching.</summary>
            MATCH,
            /// <summary>Library version mismatching itself.</summary>
            MISMATCH_ITSELF,
            /// <summary>Library version mismatching the dependance.</summary>
            MISMATCH_DEPENDANCE,
            /// <summary>Library version mismatching the compatible version.</summary>
            MISMATCH_COMPATIBLE,
            // Members the callers name that this copy lacked.
            CheckInFromOriginatorLibrary = 4,
            DifferentVersion = 5,
            Equal = 6,
            NotFound = 7,
            Ok = 8,
            SameTypeOldVersion = 9,
            VersionFitting = 10,
            // The names the library service's own version check gives the same results.
            Success = Ok,
            UnknownVersionGuid = MISMATCH_ITSELF,
            IncompatibleVersion = MISMATCH_DEPENDANCE,
            Compatible = MISMATCH_COMPATIBLE,
        }
    }
}
