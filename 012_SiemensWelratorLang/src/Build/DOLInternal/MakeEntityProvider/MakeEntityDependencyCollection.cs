namespace Siemens.Welrator.Lang.Build.DOLInternal.MakeEntityProvider
{
    /// <summary>
    /// The make entity dependency collection, as its users build and read it.
    /// </summary>
    public class MakeEntityDependencyCollection
    {
    }
}
