namespace Siemens.Welrator.PlcLanguages.Fingerprints
{
    /// <summary>
    /// The fingerprint data source version provider of the PLC languages (implemented by CommentFingerprintDataSource, FingerprintDataSourceProxy, InvalidContentFingerprintDataSource).
    /// </summary>
    public interface IFingerprintDataSourceVersionProvider
    {
    }
}
