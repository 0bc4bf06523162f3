namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Runtime
{
    /// <summary>
    /// The runtime artifact separators of the PLC languages (named by RuntimeFingerprintDataSource).
    /// </summary>
    public class RuntimeArtifactSeparators
    {
    }
}
