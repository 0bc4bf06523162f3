namespace Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport
{
    /// <summary>
    /// ICompileUnitData is an interface that provides information about a compile unit.
    /// </summary>
    public interface ICompileUnitData
    {
        /// <summary>
        /// Gets the name of the compile unit.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the programming language of the compile unit.
        /// </summary>
        int ProgrammingLanguage { get; }
    }
}
