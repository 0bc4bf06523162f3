namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler
{
    /// <summary>
    /// Returns the UID to be used to refer to this instance in e.g. CompileUnitCodeMapping.
    /// </summary>
    public interface IAgeProvider
    {
        /// <summary>
        /// Compiler assigned program element UID, not session dependent
        /// </summary>
        int Mc7PlusUid { get; }
    }
}
