namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Runtime
{
    /// <summary>
    /// The runtime artifact separators of the PLC languages (named by RuntimeFingerprintDataSource): the markers put
    /// around each part of a runtime fingerprint's data, so parts of different kinds never run into each other. Each
    /// marker is its own four bytes, as the data source's end markers are.
    /// </summary>
    public class RuntimeArtifactSeparators
    {
        public static readonly byte[] s_MC7DataStart = new byte[] { 77, 67, 55, 83 };
        public static readonly byte[] s_MC7DataEnd = new byte[] { 77, 67, 55, 69 };
        public static readonly byte[] s_UsedLibraryVersionsDataStart = new byte[] { 76, 73, 66, 83 };
        public static readonly byte[] s_UsedLibraryVersionsDataEnd = new byte[] { 76, 73, 66, 69 };
        public static readonly byte[] s_AlarmDataStart = new byte[] { 65, 76, 77, 83 };
        public static readonly byte[] s_AlarmDataEnd = new byte[] { 65, 76, 77, 69 };
    }
}
