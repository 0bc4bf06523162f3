namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded
{
    /// <summary>
    /// Represents the state of the tracer in a given basic block.
    /// </summary>
    internal interface ITracerState
    {
        /// <summary>
        /// The virtual id of the tracer in this block.
        /// The virtual id is used to separate different execution paths.
        /// </summary>
        long VirtualTracerId { get; set; }

        /// <summary>
        /// The tracer id used at the end of the block.
        /// </summary>
        long TracerId { get; set; }
    }
}
