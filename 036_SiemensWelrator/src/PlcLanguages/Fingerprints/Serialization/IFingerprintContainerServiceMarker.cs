namespace Siemens.Welrator.PlcLanguages.Fingerprints.Serialization
{
    /// <summary>
    /// The fingerprint container service marker of the PLC languages (implemented by PlcContentFingerprintUpdater, VelvoTroContentFingerprintUpdater).
    /// </summary>
    public interface IFingerprintContainerServiceMarker
    {
    }
}
