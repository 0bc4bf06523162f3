namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// This interface gets information about debug suppliers from the
    /// product debugdescription. Mustdefault is: don't debug for LAD/FBD.
    /// </summary>
    public interface IDebugDescriptionService
    {
        /// <summary>
        /// Gets the name of the debug supplier for the specified codeblock.
        /// </summary>
        /// <param name="codeBlock">The codeblock.</param>
        /// <returns>The name of the debug supplier.</returns>
        string GetDebugBlockSupplier(ICodeBlock codeBlock);

        /// <summary>
        /// Gets the name of the debug supplier for the specified unit.
        /// </summary>
        /// <param name="compileUnit">The codeblock's unit.</param>
        /// <returns>The name of the debug supplier.</returns>
        string GetDebugUnitSupplier(ICompileUnit compileUnit);
    }
}
