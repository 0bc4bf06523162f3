namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal
{
    /// <summary>
    /// The fingerprint info, as its users build and read it.
    /// </summary>
    public class FingerprintInfo : IFingerprintInfo
    {
    }
}
