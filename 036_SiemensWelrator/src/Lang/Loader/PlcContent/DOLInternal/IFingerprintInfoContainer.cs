namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal
{
    /// <summary>
    /// The fingerprint info container, as its users call it.
    /// </summary>
    public interface IFingerprintInfoContainer
    {
    }
}
