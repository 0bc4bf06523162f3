namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// The valid compiler states. 
    /// </summary>
    public enum FailsafeCompileState
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Compiler is suspended
        /// </summary>
        NoCompile,

        /// <summary>
        /// Full recompilation
        /// </summary>
        FullCompile,

        /// <summary>
        /// Compile only blocks - see documentation of "Compile only blocks"
        /// </summary>
        BlockCompile,

        /// <summary>
        /// Full recompilation, delta compilation may be triggered on normal and customized proxies
        /// </summary>
        DeltaCompile,

        /// <summary>
        /// Ignore modother clocks modified in OPT file, proceed with full recompilation of normal proxy and driver blocks, no F_SendDO_ or F_ReadDI are created
        /// </summary>
        DriverDeltaCompile,

        /// <summary>
        /// Take decision later
        /// </summary>
        DecideLater,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Block = 7,
        Clean = 8,
        Delta = 9,
        DeltaForDriver = 10,
        Dirty = 11,
        Finished = 12,
        Full = 13,
        FullWithoutFeedback = 14,
        Module = 15,
        NeedsRecompile = 16,
        NoErrors = 17,
        None = 18,
        SignatureChanged = 19,
        SoftwareAndInterfaceChanged = 20,
        SoftwareChanged = 21,
    }
}
