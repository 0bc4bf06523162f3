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
        DecideLater
    }
}
