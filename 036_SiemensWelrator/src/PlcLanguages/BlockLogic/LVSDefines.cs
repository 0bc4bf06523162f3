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
            // Members the PLC languages name that this copy lacked (values follow the last one).
            Ok = 4,
        }
    }
}
