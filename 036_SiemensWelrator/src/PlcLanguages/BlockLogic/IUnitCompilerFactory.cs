namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Creates unit compiler.
    /// </summary>
    public interface IUnitCompilerFactory
    {
        /// <summary>
        /// Creates a unit compiler specialiced to the given compileUnit.
        /// </summary>
        /// <param name="compileUnit">The compile unit.</param>
        IUnitCompiler CreateUnitCompiler(ICompileUnit compileUnit);
    }
}
