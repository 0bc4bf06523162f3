namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
    using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
    using Siemens.Welrator.Safety.Interface.CompileInterface;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;

    /// <summary>
    /// Provide the call chains of a <see cref="ICallable"/> from a <see cref="DataMemberContext.FB"/> entry.
    /// </summary>
    internal class CallChains : ICallChains
    {
        private readonly ICodedTree m_CodedTree;
        private readonly IIdentifierMappingFactory m_IdentifierMappingFactory;

        /// <summary>
        /// Caches call chains per callable and start block, so each chain is searched once.
        /// </summary>
        private readonly Dictionary<Tuple<ICallable, IInstructionBlock>, List<ICallable>> m_CallChains = new Dictionary<Tuple<ICallable, IInstructionBlock>, List<ICallable>>();
        /// <summary>
        /// Caches each block's calls in reverse order, so repeated searches do not rebuild the
        /// list.
        /// </summary>
        private readonly Dictionary<IInstructionBlock, List<ICodedCall>> m_ReversedCallsDictionary = new Dictionary<IInstructionBlock, List<ICodedCall>>();

        public CallChains(ICodedTree codedTree, IIdentifierMappingFactory failsafeBSignatureService)
        {
            if (codedTree == null)
            {
                throw new ArgumentNullException(nameof(codedTree));
            }

            m_CodedTree = codedTree;
            m_IdentifierMappingFactory = failsafeBSignatureService;
        }
        
        /// <summary>
        /// Gets the call chain BSigs for a datablock.
        /// </summary>
        /// <param name="dataBlock">The instance data block.</param>
        /// <returns>The call chain BSigs.</returns>
        public IEnumerable<IBSignature> GetLastCallChainBSigsFor(IFInstanceDataBlock dataBlock)
        {
            var callable = m_CodedTree.GetCallableFor(dataBlock);

            // An uncalled callable has no last call, so no chain can be built for it.
            if (!callable.IsCalled)
            {
                throw new InvalidOperationException("Cannot get a last call for an uncalled callable");
            }

            // The search starts at the block returned by GetFob for the data block.
            return GetBSignatures(GetCalledInstances(callable, m_CodedTree.GetFob(dataBlock)));
        }

        /// <summary>
        /// Gets the b signature for chained multi-instance member function block.
        /// </summary>
        /// <param name="dataMember">The data member.</param>
        /// <returns>The BSig of the data member.</returns>
        public IBSignature GetBSigForChainedMultiInstanceMemberFB(ICompileInterfaceMember dataMember)
        {
            // Only members of FB context have a block evtalinble to map; any other context throws.
            if (!dataMember.AreYouA(DataMemberContext.FB))
            {
                throw new ArgumentOutOfRangeException(nameof(dataMember));
            }

            var evtalinble = m_CodedTree.GetOrCreateEvtalinble<IBlockEvtalinble>(dataMember);

            // Maps the member's code block and callable to a signature with the final argument 0.
            return m_IdentifierMappingFactory.CreateBSignatureMapping(evtalinble.CodeBlock.Block, evtalinble.Callable, 0).GetOrCreateBSignature();
        }

        /// <summary>
        /// Gets the called instances.
        /// </summary>
        /// <param name="callable">The callable.</param>
        /// <param name="startBlock">the start of the call chain</param>
        /// <returns>The called instances.</returns>
        private IEnumerable<ICallable> GetCalledInstances(ICallable callable, IInstructionBlock startBlock)
        {
            List<ICallable> callChain;
            var key = new Tuple<ICallable, IInstructionBlock>(callable, startBlock);
            if (!m_CallChains.TryGetValue(key, out callChain))
            {
                callChain = BuildCallChain(callable, startBlock);
                m_CallChains.Add(key, callChain);
            }
            // Callers get a read-only view, so the cached list cannot be changed through them.
            return callChain.AsReadOnly();
        }

        private List<ICallable> BuildCallChain(ICallable callable, IInstructionBlock startBlock)
        {
            var callChain = new List<ICallable>();
            
            // On success the list holds the intermediate callables from the innermost call
            // outward, added as the recursion unwinds.
            if(!FindLastCallChainTo(startBlock, callChain, callable))
            {
                throw new InvalidOperationException("No last call found!");
            }
            
            // The target callable goes last. For a chain start > A > B > target the list is [A, B,
            // target].
            callChain.Add(callable);

            return callChain;
        }

        private IEnumerable<ICodedCall> GetReversedCalls(IInstructionBlock callsSource)
        {
            List<ICodedCall> reversedCalls;
            if (!m_ReversedCallsDictionary.TryGetValue(callsSource, out reversedCalls))
            {
                // Calls without a callable are dropped, so the search never dereferences a missing
                // callable.
                reversedCalls = new List<ICodedCall>(callsSource.Calls.Where(x => x.HasCallable));
                reversedCalls.Reverse();
                m_ReversedCallsDictionary.Add(callsSource, reversedCalls);
            }
            return reversedCalls.AsReadOnly();
        }

        /// <summary>
        /// Liefert Aufrufsequenz von dem IInstructionBlock zu der Datainstanz
        /// </summary>
        /// <param name="callsSource">The basic block.</param>
        /// <param name="callChain">The call chain.</param>
        /// <param name="instanceName">The instance name.</param>
        /// <returns>Limited set of called instances.</returns>
        private bool FindLastCallChainTo(IInstructionBlock callsSource, List<ICallable> callChain, ICallable instanceName)
        {
            // search in reversed call order: last call is still last call when found.
            foreach(var item in GetReversedCalls(callsSource))
            {
                // A direct call from this block ends the search; nothing is added for it.
                if (item.Callable.Equals(instanceName))
                {
                    return true;
                }

                // Recurses into the callee's block. Without tracking of visited blocks, a
                // recursive call structure would not terminate.
                if (FindLastCallChainTo(item.Callee, callChain, instanceName))
                {
                    callChain.Add(item.Callable);
                    return true;
                }
            }

            return false;
        }

        private IEnumerable<IBSignature> GetBSignatures(IEnumerable<ICallable> callChain)
        {
            var result = new List<IBSignature>();

            foreach (var callable in callChain)
            {
                // Each signature is keyed on the block that holds the callable's last call, not on
                // the start block.
                result.Add(m_IdentifierMappingFactory.CreateBSignatureMapping(GetParentInstructionBlock(callable.GetLastCall()).Block, callable, 0).GetOrCreateBSignature());
            }

            return result;
        }

        private IInstructionBlock GetParentInstructionBlock(ICodedCall codedCall)
        {
            var result = codedCall.Caller;
            if (result == null)
            {
                throw new FCodedProtectionException("parent of generic instruction for call is not an InstructionBlock");
            }

            return result;
        }
    }
}
