namespace Siemens.Welrator.Lang.Build.DOLInternal.MakeEntityProvider
{
    /// <summary>
    /// The detail fingerprints collection, as its users build and read it.
    /// </summary>
    public class DetailFingerprintsCollection
    {
    }
}
