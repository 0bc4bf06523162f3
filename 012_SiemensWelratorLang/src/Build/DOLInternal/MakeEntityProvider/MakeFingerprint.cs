namespace Siemens.Welrator.Lang.Build.DOLInternal.MakeEntityProvider
{
    /// <summary>
    /// The make fingerprint, as its users build and read it.
    /// </summary>
    public class MakeFingerprint
    {
    }
}
