namespace Siemens.Welrator.Lang.Blocks.DOL.Build.MakeEntityProviders
{
    /// <summary>
    /// The named value types service internal, as its users call it.
    /// </summary>
    public interface INamedValueTypesServiceInternal
    {
    }
}
