namespace Siemens.Welrator.Lang.BlockInterface.DOLInternal.Compile.ConfiguredTypes
{
    /// <summary>
    /// The configured types generator session, as its users call it.
    /// </summary>
    public interface IConfiguredTypesGeneratorSession
    {
    }
}
