/*
 * Routes each instruction block to one of two propagation protectors. Protect wraps the block's
 * Block in its coded-protection extension, GetProtector walks an ordered selector list, and the
 * first matching selector's protector then protects the original instruction block. Blocks whose
 * extension reports IsFob or IsCover go to the only-call protector; every other block goes to the
 * coded-block protector.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Propagation
{
    /// <summary>
    /// Protects blocks by delegating to the propagation protector selected for the block kind.
    /// </summary>
    internal class PropagationProtector : ITreeProtector
    {
        /// <summary>
        /// Produces the coded-protection extension that the selector predicates inspect; the
        /// instruction block itself never reaches a predicate.
        /// </summary>
        private readonly ISupplementCachingFailsafeObjectFactory m_FailsafeObjectFactory;

        private readonly List<PropagationProtectorSelection> m_PropagationSelectors;

        public PropagationProtector(ITreeProtector codedBlockPropagationProtector, ITreeProtector onylCallPropagationProtector, ISupplementCachingFailsafeObjectFactory failsafeObjectFactory)
        {
            m_FailsafeObjectFactory = failsafeObjectFactory;
            // The order matters: the fob/cover rule must come before the catch-all, which accepts
            // every block and so also ensures First in GetProtector always finds a match.
            m_PropagationSelectors = new List<PropagationProtectorSelection>()
                                   {
                                       new PropagationProtectorSelection(block => block.IsFob || block.IsCover, onylCallPropagationProtector),
                                       new PropagationProtectorSelection(block => true, codedBlockPropagationProtector)
                                   };
        }

        #region ITreeProtector

        public void Protect(IInstructionBlock instructionBlock)
        {
            var bSignatureBlock = m_FailsafeObjectFactory.Create<ICodedProtectionBlockExtension>(instructionBlock.Block);

            var protector = GetProtector(bSignatureBlock);
            protector.Protect(instructionBlock);
        }

        public TreeFilterMode FilterMode
        {
            // Callers are told this protector is meant only for blocks that need generation; the
            // class itself never checks that flag.
            get { return TreeFilterMode.OnlyGenerationNeededBlocks; }
        }

        #endregion

        #region privates
        private ITreeProtector GetProtector(ICodedProtectionBlockExtension block)
        {
            return m_PropagationSelectors.First(t => t.Handles(block)).Protector;
        }
        #endregion

        private class PropagationProtectorSelection
        {
            public PropagationProtectorSelection(Func<ICodedProtectionBlockExtension, bool> selector, ITreeProtector protector)
            {
                Handles = selector;
                Protector = protector;
            }

            public Func<ICodedProtectionBlockExtension, bool> Handles { get; }
            public ITreeProtector Protector { get; }
        }
    }
}
