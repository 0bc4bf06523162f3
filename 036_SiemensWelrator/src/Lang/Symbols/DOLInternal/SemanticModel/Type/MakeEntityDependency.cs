namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Type
{
    /// <summary>
    /// The make entity dependency, as its users build and read it: the entity the make entity depends on.
    /// </summary>
    public class MakeEntityDependency
    {
        public Siemens.Welrator.Lang.Build.DOLInternal.MakeEntityProvider.MakeEntityId DependentEntity { get; set; }
    }
}
