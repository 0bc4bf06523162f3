using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded
{
    /// <summary>
    /// Provides an overview of all calls made in a basic block.
    /// </summary>
    internal interface IBasicBlockCallState
    {
        /// <summary>
        /// A read-only list of all calls made in this block.
        /// </summary>
        IEnumerable<IGenericInstruction> Calls { get; }

        /// <summary>
        /// Adds a call to the list of calls.
        /// </summary>
        /// <param name="call">The call to add.</param>
        void AddCall(IGenericInstruction call);
    }
}
