namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow
{
    /// <summary>
    /// IdentManagerOptions
    /// </summary>
    [System.Flags]
    public enum IdentManagerOptions
    {
        /// <summary>
        /// No options - this one needs to be there.
        /// </summary>
        None = 0,
        /// <summary>
        /// This will find also TempReference type operands!
        /// </summary>
        FindTRefTypeOperands = 1,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        GlobalCompile = 2,
    }
}
