/*
 * Base for correction elements that work on the code between a jump macro and its label macro.
 * Subclasses supply the jump direction and the two macros. From these, the base derives the run of
 * basic blocks the jump spans, the call instructions in those blocks, and the distinct instances
 * they call. That instance list is widened by each instance's deep call references when
 * DeppHandlingIsEnabled is set. The factories are copied out of one factories object at
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    internal abstract class CorrectionElementBase<T> where T : CorrectionElementFactoriesBase
    {
        /// <summary>
        /// Only the factories object is null-checked; a null property on it is stored as is and
        /// fails only when a subclass uses that factory.
        /// </summary>
        protected CorrectionElementBase(T factories)
        {
            if (factories == null)
            {
                throw new ArgumentNullException("factories");
            }

            CodedProtectionValueFactory = factories.CodedProtectionValueFactory;
            InterfaceValueFactory = factories.InterfaceValueFactory;
            InstructionFactory = factories.InstructionFactory;
            FailsafeObjectFactory = factories.FailsafeObjectFactory;
            ValueCreatorFactory = factories.ValueCreatorFactory;
        }

        protected IValueCreatorFactory ValueCreatorFactory { get; }
        protected IInterfaceValueFactory InterfaceValueFactory { get; }
        protected IProtectionInstructionFactory InstructionFactory { get; }
        protected ISupplementCachingFailsafeObjectFactory FailsafeObjectFactory { get; }
        protected ICodedProtectionValueFactory CodedProtectionValueFactory { get; }
        protected bool DeppHandlingIsEnabled { get; private set; }

        protected abstract bool IsForwardJump { get; }

        protected abstract ITracerCheckMacroInstruction JumpMacro { get; }

        protected abstract ITracerCheckMacroInstruction LabelMacro { get; }

        /// <summary>
        /// For a forward jump in B1 with its label in B4, this yields B2 and B3. For a backward
        /// jump in B5 to a label in B2, it yields B2 through B5.
        /// </summary>
        protected IEnumerable<IBasicBlock> GetBasicBlocksBetweenJumpAndLabel()
        {
            IBasicBlock currentBasicBlock = GetFirstContainingBasicBlock();
            IBasicBlock endBasicBlock = GetLastContainingBasicBlock();
            // The HasFollower guard ends the walk at the end of the follower chain, so a missing
            // end block cannot loop forever.
            while ((currentBasicBlock.HasFollower) && (currentBasicBlock != endBasicBlock))
            {
                yield return currentBasicBlock;
                currentBasicBlock = currentBasicBlock.Follower;
            }

            // The end block is yielded after the loop, so when the first and last block coincide,
            // that single block is returned once.
            yield return endBasicBlock;
        }

        private IBasicBlock GetFirstContainingBasicBlock()
        {
            if (IsForwardJump)
            {
                return JumpMacro.GetBasicBlock<IBasicBlock>().Follower;
            }

            return LabelMacro.GetBasicBlock<IBasicBlock>();
        }

        private IBasicBlock GetLastContainingBasicBlock()
        {
            if (IsForwardJump)
            {
                return LabelMacro.GetBasicBlock<IBasicBlock>().Ancestor;
            }

            return JumpMacro.GetBasicBlock<IBasicBlock>();
        }

        protected IEnumerable<IGenericInstruction> GetCalls()
        {
            return GetBasicBlocksBetweenJumpAndLabel().SelectMany(x => x.CallState.Calls);
        }

        /// <summary>
        /// Several calls to the same instance collapse into one entry through Distinct.
        /// </summary>
        protected IEnumerable<IBlockEvtalinble> GetCalledInstances()
        {
            List<ICallable> directlyCalledInstances = GetCalls()
                .Select(y => y.CallParameter.Value.Callable)
                .Distinct()
                .ToList();

            // With the flag off, only the directly called instances are returned, without their
            // nested references.
            if (!DeppHandlingIsEnabled)
            {
                return directlyCalledInstances;
            }

            // Distinct runs again after unwrapping because two direct instances can share deep
            // references, or a deep reference can equal a direct instance.
            return UnwrapInstances(directlyCalledInstances).Distinct();
        }

        private IEnumerable<IBlockEvtalinble> UnwrapInstances(IEnumerable<ICallable> directlyCalledInstances)
        {
            foreach (ICallable directlyCalledInstance in directlyCalledInstances)
            {
                // Each direct instance comes before its own deep references, and enumeration is
                // lazy until Distinct consumes it.
                yield return directlyCalledInstance;

                foreach (IBlockEvtalinble unwrapedInstance in directlyCalledInstance.CallContext.CallReferencesDeep)
                {
                    yield return unwrapedInstance;
                }
            }
        }
    }
}
