namespace Siemens.Welrator.Lang.Build.DOLInternal.MakeEntityProvider
{
    /// <summary>
    /// The make entity dependency collection, as its users build and read it: the dependencies of one make entity,
    /// in the order they were found.
    /// </summary>
    public class MakeEntityDependencyCollection : System.Collections.ObjectModel.Collection<Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Type.MakeEntityDependency>
    {
    }
}
