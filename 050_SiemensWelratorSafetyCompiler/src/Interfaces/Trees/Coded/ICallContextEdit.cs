using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded
{
    /// <summary>
    /// Pretty much an <see cref="IEnumerable{ICallable}"/>.
    /// The context is used to store billboard procedures and/or instruction blocks that need to be called inside the code.
    /// </summary>
    internal interface ICallContextEdit : ICallContext
    {
        /// <summary>
        /// Adds an instruction block or a number of instruction blocks as a call.
        /// </summary>
        /// <param name="instructionBlocks">The instruction blocks to add.</param>
        void AddCall(params IInstructionBlock[] instructionBlocks);

        /// <summary>
        /// Adds an instruction block or a number of instruction blocks as a deep call.
        /// </summary>
        /// <param name="instructionBlocks">The instruction blocks to add.</param>
        void AddCallDeep(params IInstructionBlock[] instructionBlocks);

        /// <summary>
        /// Add a callable element to call.
        /// </summary>
        /// <param name="callables">The callable element.</param>
        void AddCallReference(params ICallable[] callables);

        /// <summary>
        /// Add a block evtalinble to call.
        /// </summary>
        /// <param name="blockEvtalinbles">The block evtalinble.</param>
        void AddCallReferenceDeep(params IBlockEvtalinble[] blockEvtalinbles);
    }
}
