namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal
{
    /// <summary>
    /// The fingerprint info, as its users call it.
    /// </summary>
    public interface IFingerprintInfo
    {
    }
}
