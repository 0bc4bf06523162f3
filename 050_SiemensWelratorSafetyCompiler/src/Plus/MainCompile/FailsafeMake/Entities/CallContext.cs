using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    /// <summary>
    /// Collects the calls of one block in four sets: direct and transitive instruction blocks,
    /// direct callables and transitive block evtalinbles. Each set is filled only through its own
    /// Add method; none feeds another.
    /// </summary>
    internal class CallContext : ICallContext, ICallContextEdit
    {
        /// <summary>
        /// HashSet keeps each called block once, so adding the same block twice (or from both call
        /// paths) leaves one entry. Enumeration order is not insertion order.
        /// </summary>
        private readonly HashSet<IInstructionBlock> m_CalledInstructionBlocks = new HashSet<IInstructionBlock>();
        /// <summary>
        /// Kept apart from the direct set: adding a deep call never adds it to
        /// CalledInstructionBlocks.
        /// </summary>
        private readonly HashSet<IInstructionBlock> m_CalledInstructionBlocksDeep = new HashSet<IInstructionBlock>();
        private readonly HashSet<ICallable> m_CallReferences = new HashSet<ICallable>();
        private readonly HashSet<IBlockEvtalinble> m_CallReferencesDeep = new HashSet<IBlockEvtalinble>();

        #region Interface

        ///<inheritdoc />
        public IEnumerable<IInstructionBlock> CalledInstructionBlocks => m_CalledInstructionBlocks;

        ///<inheritdoc />
        public IEnumerable<IInstructionBlock> CalledInstructionBlocksDeep => m_CalledInstructionBlocksDeep;

        ///<inheritdoc />
        public IEnumerable<ICallable> CallReferences => m_CallReferences;

        ///<inheritdoc />
        public IEnumerable<IBlockEvtalinble> CallReferencesDeep => m_CallReferencesDeep;

        ///<inheritdoc />
        public void AddCall(params IInstructionBlock[] instructionBlocks)
        {
            // An empty params call adds nothing; a null array would throw here.
            foreach (var i in instructionBlocks)
            {
                m_CalledInstructionBlocks.Add(i);
            }
        }

        ///<inheritdoc />
        public void AddCallDeep(params IInstructionBlock[] instructionBlocks)
        {
            foreach (var i in instructionBlocks)
            {
                m_CalledInstructionBlocksDeep.Add(i);
            }
        }

        ///<inheritdoc />
        public void AddCallReference(params ICallable[] callables)
        {
            foreach (var i in callables)
            {
                m_CallReferences.Add(i);
            }
        }

        ///<inheritdoc />
        public void AddCallReferenceDeep(params IBlockEvtalinble[] blockEvtalinbles)
        {
            // Deep references hold IBlockEvtalinble rather than ICallable, so the two reference
            // sets can differ in element type.
            foreach (var i in blockEvtalinbles)
            {
                m_CallReferencesDeep.Add(i);
            }
        }

        #endregion
    }
}
