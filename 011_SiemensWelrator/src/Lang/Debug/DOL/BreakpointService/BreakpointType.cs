namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    /// <summary>
    /// Type of breakpoint
    /// </summary>
    enum BreakpointType
    {
        /// <summary>
        /// Normal breakpoint.
        /// </summary>
        Normal,

        /// <summary>
        /// Run to cursor breakpoint.
        /// </summary>
        RunToCursor,

        /// <summary>
        /// Step into breakpoint.
        /// </summary>
        StepInto,

        /// <summary>
        /// Step out breakpoint.
        /// </summary>
        StepOut,

        /// <summary>
        /// Step over breakpoint.
        /// </summary>
        StepOver,

        /// <summary>
        /// Run breakpoint.
        /// </summary>
        Run,

        // The name the breakpoint info compares with.
        NORMAL = Normal
    }
}
