namespace Siemens.Welrator.Safety.CompileWorkflowAddIn.Services.Enums
{
    /// <summary>
    /// Enumeration for describing the execution state.
    /// </summary>
     public enum AddInExecutionState
    {
        /// <summary>
        /// The execution state not executed.
        /// </summary>
        NotExecuted,

        /// <summary>
        /// The execution state success.
        /// </summary>
        Success,

        /// <summary>
        /// The execution state failed.
        /// </summary>
        Failed,

        /// <summary>
        /// The execution state cancelled.
        /// </summary>
        Cancelled,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Compiled = 4,
        Undo = 5,
        Unknown = 6,
    }
}
