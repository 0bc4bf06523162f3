namespace Siemens.Welrator.PlcLanguages.BlockLogic.Notifications
{
    /// <summary>
    /// Represents a change of a CompileUnit.
    /// </summary>
    public interface ICompileUnitChange
    {
        /// <summary>
        /// Gets the type of change on the CompileUnit.
        /// </summary>
        CompileUnitChangeTypes CompileUnitChangeTypes { get; }

        /// <summary>
        /// Gets the changed CompileUnit.
        /// </summary>
        ICompileUnit ChangedCompileUnit { get; }
    }
}
