namespace Siemens.Welrator.Lang.Blocks.DOL.Build.MakeEntityProviders
{
    /// <summary>
    /// The named value types service internal, as its users call it: what a named value types cookie registers,
    /// looked up by the fully qualified name of a type.
    /// </summary>
    public interface INamedValueTypesServiceInternal : Siemens.Welrator.Lang.Library.SystemLibrary.DOL.NamedValueTypes.INamedValueTypesLookup
    {
    }
}
