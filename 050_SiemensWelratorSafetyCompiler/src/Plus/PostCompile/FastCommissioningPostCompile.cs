using System;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Plus.CompileFilter;
using Siemens.Welrator.Safety.Compiler.Plus.Datas;
using Siemens.Welrator.Safety.Compiler.Plus.Factory;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.Plus.PostCompile
{
    /// <summary>
    /// Post-compile step for the quick-commissioning path. It always reports that quick
    /// commissioning is available, then computes block CRCs for used blocks only. Locking and tree
    /// cleanup run exactly once, from whichever of the compile or dispose gets there first.
    /// </summary>
    internal class FastCommissioningPostCompile : DisposableCompileBase
    {
        private readonly FCompileFilterBase m_CompileFilterBase;

        private readonly IFailsafeSignatureService m_FailsafeSignatureService;

        private readonly IFailsafeKnowHowProtection m_FailsafeKnowHowProtection;

        private bool m_PostCompileFinalized;

        /// <inheritdoc/>
        public FastCommissioningPostCompile(IFCompileData fCompileData, IPlusCompileBlFactory plusCompilerBlFactory,
            IFailsafeSignatureService failsafeSignatureService, IFailsafeKnowHowProtection failsafeKnowHowProtection)
            : base(fCompileData, plusCompilerBlFactory)
        {
            m_FailsafeSignatureService = failsafeSignatureService ?? throw new ArgumentNullException(nameof(failsafeSignatureService));
            m_FailsafeKnowHowProtection = failsafeKnowHowProtection ?? throw new ArgumentNullException(nameof(failsafeKnowHowProtection));
            // No compile filter exists for this step, so the filter type is fixed to No and
            // FCompileFilter always throws.
            m_CompileFilterBase = null;
            FCompileFilterType = CompileFilterType.No;
        }

        /// <inheritdoc/>
        protected override CompileReturnValue DispCompileInternal()
        {
            // Starts as Cancel so that an exception from the warning or the CRC step leaves no
            // Success value behind. The finish tasks still run in the finally block.
            CompileReturnValue compileResult = CompileReturnValue.Cancel;

            try
            {
                CreateFastCommissioningWarning();
                CalculateBlockCRCs();

                compileResult = CompileReturnValue.Success;
            }
            finally
            {
                // This runs even when the CRC step throws, so generated coded blocks are locked
                // and the transient trees are freed on every exit path.
                DoFinishTasks();
            }

            return compileResult;
        }

        /// <inheritdoc/>
        protected override bool CheckOverallCompileResult => false;

        /// <inheritdoc/>
        public override FCompileFilterBase FCompileFilter
        {
            get
            {
                if (FCompileFilterType == CompileFilterType.No)
                {
                    throw new NotSupportedException("NoCompile does not have a compile filter.");
                }

                return m_CompileFilterBase;
            }
        }

        /// <inheritdoc />
        public override CompileFilterType FCompileFilterType { get; }

        /// <inheritdoc/>
        protected override void OnDispose()
        {
            // This covers a compile that was aborted before DispCompileInternal reached its
            // finally. If the compile already finished, the flag turns this into a no-op.
            DoFinishTasks();
        }

        /// <summary>
        /// Do the finish tasks at end of compile or in the case of an abort at the dispose method of the base class.
        /// </summary>
        private void DoFinishTasks()
        {
            // The guard makes the finish tasks idempotent, so calling them from both the compile
            // and dispose never locks twice or disposes the trees twice.
            if (!m_PostCompileFinalized)
            {
                ProtectBlocks();
                CleanupTransientCompilerTrees();

                // The flag is set only after both tasks succeed. If locking throws, a later
                // dispose retries both tasks.
                m_PostCompileFinalized = true;
            }
        }

        /// <summary>
        /// Create the warning that fast commissioning can be used per default.
        /// </summary>
        private void CreateFastCommissioningWarning()
        {
            IFeedbackEntry[] feedbackEntry = new IFeedbackEntry[]
            {
                FeedbackEntryFactory.CreateFeedbackEntry(FeedbackEntryFactory.CreateCpuSection(FeedbackType.CompileFailsafeProgram, FCompileData.Cpu),
                    MessageClass.Information, FeedbackMessage.FastCommissioningIsAvailable,
                    FCompileData.Cpu)
            };

            CompileFeedback.Send(feedbackEntry);
        }

        /// <summary>
        /// Calculate CRCs for all blocks
        /// </summary>
        private void CalculateBlockCRCs()
        {
            foreach (IFBlock fBlock in FCompileData.FProgram.UsedFBlocks)
            {
                m_FailsafeSignatureService.CalculateBlockSignature(fBlock);
            }
        }

        /// <summary>
        /// Protect the blocks which needs to be protected.
        /// </summary>
        private void ProtectBlocks()
        {
            foreach (IFBlock fBlock in FCompileData.FProgram.GetAllFBlocks().Where(BlockWhichNeedsKnowHowProtection))
            {
                ProtectBlock(fBlock);
            }
        }

        /// <summary>
        /// A block is which needs to be protected if it is a coded block (the compiler generates an fblock which is user
        /// writable). The former generation compiler provides all other black boxes protected without an extra request.
        /// </summary>
        /// <param name="fBlock">The f block candidate.</param>
        /// <returns>True if the candidate is a block which needs to be protected otherwise false.</returns>
        private bool BlockWhichNeedsKnowHowProtection(IFBlock fBlock)
        {
            // Only blocks generated as coded and not already under user know-how protection are
            // locked here. Blocks without an extension are skipped before FBlockExtension is read.
            return fBlock.HasBlockExtension
                   && fBlock.FBlockExtension.Origin == BlockOrigin.Coded
                   && !fBlock.FBlockExtension.IsPlainCodeBlockUserKnowHowProtected;
        }

        /// <summary>
        /// Lock known-how-protection for the failsafe block.
        /// I.e. set IsBlockInterfaceReadOnly and IsBlockLogicReadOnly block properties to true.
        /// </summary>
        private void ProtectBlock(IFBlock block)
        {
            m_FailsafeKnowHowProtection.LockBlock(block);
        }

        /// <summary>
        /// Cleanup the compiler trees which are created in the case of a fast commissioning compile.
        /// </summary>
        private void CleanupTransientCompilerTrees()
        {
            FCompileData.PlainTrees.Dispose();
        }
    }
}
