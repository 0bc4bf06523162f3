namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent
{
    /// <summary>
    /// The fingerprint fragment, as its users call it.
    /// </summary>
    public interface IFingerprintFragment
    {
    }
}
