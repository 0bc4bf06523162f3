namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Values for STEP 7 release management, used for the creation of CompileUnit/IECPLObject Minimum Release Versions
    /// </summary>
    public enum ReleaseCount
    {
        /// <summary>
        /// TIA V14
        /// </summary>
        None = 0,
        /// <summary>
        /// PreRelease of TIA V15
        /// </summary>
        V21PreRelease = 50,
        /// <summary>
        /// TIA V15
        /// </summary>
        V21Release = 51,
        /// <summary>
        /// Current SPL-Version
        /// </summary>
        Current = V21PreRelease,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        V17 = 52,
        V18 = 53,
    }
}
