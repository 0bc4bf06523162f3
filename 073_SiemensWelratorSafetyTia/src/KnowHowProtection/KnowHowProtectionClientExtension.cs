/*
 * Runs know-how protection actions for fail-safe blocks, but only when the blocks belong to an
 * F-CPU whose type information has IsPlus set. Each public method builds a core user action and
 * passes it, together with the blocks, to a Do overload that decides whether to run it. When the
 * blocks are not fail-safe or the CPU is not a Plus type, nothing runs, and methods returning bool
 * report true. Lists of blocks must all belong to the same F-CPU, otherwise an
 * InvalidOperationException is thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Resource;
using Siemens.Welrator.Diagnostics;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.KnowHowProtection
{
    internal class KnowHowProtectionClientExtension : KnowHowProtectionClientExtensionBase, IKnowHowProtectionClientExtension
    {
        private KnowHowProtectionClientExtension()
        {
        }

        /// <summary>
        /// The blocks are converted twice: once for the CPU check and again inside the action when
        /// it runs.
        /// </summary>
        public bool PreExecution(IEnumerable<IBlock> blocks, IFeedbackContext feedbackContext, KnowHowProtectionInvokeType invokeType) => 
            Do(
                () => CoreUserActionService.CreateKnowHowProtectionPreExecutionAction(CreateBlocks<IFBlock>(blocks), feedbackContext, invokeType).Do(),
                CreateBlocks<IFBlock>(blocks)
        );

        public void PostExecution(IEnumerable<IBlock> blocks, KnowHowProtectionInvokeType invokeType) => 
            Do(
                () => CoreUserActionService.CreateKnowHowProtectionPostExecutionAction(CreateBlocks<IFBlock>(blocks), invokeType).Do(),
                CreateBlocks<IFBlock>(blocks)
        );

        /// <summary>
        /// The check uses the block as an IOfflineBlockBase; the action's
        /// CreateBlock&lt;IFBlock&gt; is evaluated only after Do has confirmed that the block is an
        /// IFBlock on a Plus CPU.
        /// </summary>
        public void Protect(SecureString password, IBlock block) => 
            Do(
                () => CoreUserActionService.CreateKnowHowProtectionProtectAction(password, CreateBlock<IFBlock>(block)).Do(), 
                CreateBlock<IOfflineBlockBase>(block)
        );

        public bool Unprotect(SecureString password, IBlock block) => 
            Do(
                () => CoreUserActionService.CreateKnowHowProtectionUnprotectAction(password, CreateBlock<IFBlock>(block)).Do(), 
                CreateBlock<IOfflineBlockBase>(block)
        );

        public void ChangePassword(SecureString oldPassword, SecureString newPassword, IBlock block) => 
            Do(
                () => CoreUserActionService.CreateKnowHowProtectionChangePasswordAction(oldPassword, newPassword, CreateBlock<IFBlock>(block)).Do(), 
                CreateBlock<IOfflineBlockBase>(block)
        );

        private void Do(Action action, IOfflineBlockBase block)
        {
            if (block is IFBlock fBlock && fBlock.FCpu.TypeInformation.IsPlus)
            {
                action();
            }
        }

        /// <summary>
        /// Short-circuits so that func runs only for an IFBlock on a Plus CPU; every other block
        /// gives true without running the action.
        /// </summary>
        private bool Do(Func<bool> func, IOfflineBlockBase block) => 
            !(block is IFBlock fBlock) || !fBlock.FCpu.TypeInformation.IsPlus || func();

        private void Do(Action action, IEnumerable<IFBlock> fBlocks)
        {
            AssertAllBlocksAreUnderSameCpu(fBlocks);
            // The first block decides for all, which is only sound because the previous line has
            // already ensured they share one CPU; an empty list runs nothing.
            if (fBlocks.Any() && fBlocks.First().FCpu.TypeInformation.IsPlus)
            {
                action();
            }
        }

        private bool Do(Func<bool> func, IEnumerable<IFBlock> fBlocks)
        {
            AssertAllBlocksAreUnderSameCpu(fBlocks);
            // An empty list or a non-Plus CPU gives true without running the action.
            return !fBlocks.Any() || !fBlocks.First().FCpu.TypeInformation.IsPlus || func();
        }

        private T CreateBlock<T>(IBlock block) where T : class, IFObject => FailsafeObjectFactory.Create<T>(block.CoreObject);

        /// <summary>
        /// Each block is first created as an IOfflineBlockBase, which throws if that fails, and is
        /// then filtered to T, so blocks that are not fail-safe are dropped rather than rejected.
        /// </summary>
        private ICollection<T> CreateBlocks<T>(IEnumerable<IBlock> blocks) where T : class, IOfflineBlockBase => blocks.Select(t => FailsafeObjectFactory.Create<IOfflineBlockBase>(t.CoreObject)).OfType<T>().ToList();

        private void AssertAllBlocksAreUnderSameCpu(IEnumerable<IFBlock> fBlocks)
        {
            IFCpu fCpu = null;
            foreach (IFBlock fBlock in fBlocks)
            {
                IFCpu fCpu2 = fBlock.FCpu;
                // Each block's CPU is compared with the previous one's through Equals; for example
                // CPUs A, A, B throw at the third block.
                if (fCpu != null && !fCpu.Equals(fCpu2))
                {
                    throw new InvalidOperationException("CPU missmatch");
                }
                fCpu = fCpu2;
            }
        }
    }
}
