using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    /// <summary>
    /// Provides functionality related to call.
    /// </summary>
    internal interface ICallBlockSupply
    {
        /// <summary>
        /// Gets the call information.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <returns>The call info from coded tree.</returns>
        ICallable GetCallInfo(Block block);

        /// <summary>
        /// Creates the call instruction if needed.
        /// </summary>
        /// <param name="wiringState">State of the wiring.</param>
        void CreateCallInstructionIfNeeded(WiringStateElementContainer wiringState);

        /// <summary>
        /// Gets a value indicating whether the calls are placed before the main safety.
        /// </summary>
        /// <value>
        /// <c>true</c> if the calls are placed before the main safety; otherwise, <c>false</c>.
        /// </value>
        bool IsBeforeMainSafety { get; }

        /// <summary>
        /// Inserts the call.
        /// </summary>
        /// <param name="wiringState">State of the wiring.</param>
        void InsertCall(WiringStateElementContainer wiringState);
    }
}
