using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded
{
    /// <summary>
    /// Interface for blocks or sections of instructions with states that depend on their inner workings.
    /// </summary>
    internal interface IBasicBlock : IBasicBlockBase
    {
        /// <summary>
        /// The ancestor of this block.
        /// </summary>
        IBasicBlock Ancestor { get; }

        /// <summary>
        /// The next basic block.
        /// </summary>
        IBasicBlock Follower { get; set; }

        /// <summary>
        /// The B-signature state at the beginning of the block.
        /// </summary>
        IBSignatureState AtBeginning { get; }

        /// <summary>
        /// The B-signature state at the end of the block.
        /// </summary>
        IBSignatureState AtEnd { get; }

        /// <summary>
        /// The unique identifier of the basic block.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// The state of the tracer used in this basic block.
        /// </summary>
        ITracerState TracerState { get; }

        /// <summary>
        /// The state of the propagation.
        /// </summary>
        IPropagationState PropagationState { get; }

        /// <summary>
        /// The state of user variables, e.g. which variables are only read in this basic block.
        /// </summary>
        IUserVariableState UserVariableState { get; }

        /// <summary>
        /// The state of the calls in this block.
        /// </summary>
        IBasicBlockCallState CallState { get; }
    }
}
