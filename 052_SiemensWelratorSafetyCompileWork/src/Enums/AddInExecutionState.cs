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
        Cancelled

    }
}
