namespace Siemens.Welrator.Lang.BlockInterface.DOLInternal.Compile.ConfiguredTypes
{
    /// <summary>
    /// The configured types generator session, as its users call it: the generator of a compile, until the session is
    /// closed.
    /// </summary>
    public interface IConfiguredTypesGeneratorSession
    {
        Siemens.Welrator.PlcLanguages.Make.IConfiguredTypesGenerator ConfiguredTypesGenerator { get; }

        void Close();
    }
}
