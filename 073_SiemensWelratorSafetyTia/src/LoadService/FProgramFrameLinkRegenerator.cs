/*
 * Restores the links from the CPU's failsafe-info core object to the frame blocks of a failsafe
 * program after upload. Each F-block with a block extension is offered to a fixed set of eight
 * tasks, one per frame block name. The task whose name matches either adds a relation link or sets
 * an expando link from the failsafe-info core to that block's encapsulated core object. Blocks
 * without an extension, or whose name matches no task, are left untouched.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class FProgramFrameLinkRegenerator : IDataRegenerator
    {
        private readonly IEnumerable<IFBlock> m_AllFBlocks;
        private readonly IFCpu m_FCpu;

        internal FProgramFrameLinkRegenerator(IOnlineRegenerationData onlineRegenerationData)
        {
            this.m_AllFBlocks = onlineRegenerationData.AllFBlocks;
            this.m_FCpu = onlineRegenerationData.FCpu;
        }

        #region IDataRegenerator implementation

        public bool Regenerate()
        {
            this.RelinkFrameBlocks();

            return true;
        }

        #endregion

        #region Private methods

        private void RelinkFrameBlocks()
        {
            // The failsafe-info core is fetched only on first use, so it is never read if no block
            // matches a task; false selects the non-thread-safe Lazy mode.
            Lazy<ICoreObject> lazyFailsafeInfoCore = new Lazy<ICoreObject>(
                () => this.m_FCpu.CpuModel.FailsafeInfoCore, false);

            // actions is a deferred iterator, so each enumeration inside the loop re-runs
            // CreateRelinkFrameBlocksToFailsafeInfoTasks and builds new delegates.
            IEnumerable<
                Action<Lazy<ICoreObject>, BlockName, Lazy<IFBlock>>> actions =
                this.CreateRelinkFrameBlocksToFailsafeInfoTasks();

            foreach (IFBlock fBlock in this.m_AllFBlocks)
            {
                if (fBlock.HasBlockExtension)
                {
                    BlockName blockName = fBlock.FBlockExtension.BlockName;
                    // The lambda captures the foreach variable, which C# scopes to each iteration,
                    // so each wrapper yields its own block.
                    Lazy<IFBlock> lazyTargetCoreObject = new Lazy<IFBlock>(() => fBlock, false);
                    actions.ForEach(
                        t => t(lazyFailsafeInfoCore, blockName, lazyTargetCoreObject));
                }
            }
        }

        /// <summary>
        /// Six names map to relation ids, and two, FCtrlSm and FCtrlBase_Id, map to expando link
        /// ids; a block name with no entry here is never linked.
        /// </summary>
        private IEnumerable<Action<Lazy<ICoreObject>, BlockName, Lazy<IFBlock>>>
            CreateRelinkFrameBlocksToFailsafeInfoTasks()
        {
            yield return this.CreateRelinkFrameBlockToFailsafeInfoCoreFor(
                BlockName.FControl1, FailsafeInfo.FailsafeInfoToControl1CodeBlock);
            yield return this.CreateRelinkFrameBlockToFailsafeInfoCoreFor(
                BlockName.FControl2, FailsafeInfo.FailsafeInfoToControl2CodeBlock);
            yield return this.CreateRelinkFrameBlockToFailsafeInfoCoreFor(
                BlockName.FControlD, FailsafeInfo.FailsafeInfoToControlDCodeBlock);
            yield return this.CreateRelinkFrameBlockToFailsafeInfoCoreFor(
                BlockName.FSystem, FailsafeInfo.FailsafeInfoToSystemInfoDataBlock);
            yield return this.CreateRelinkFrameBlockToFailsafeInfoCoreFor(
                BlockName.FProgram, FailsafeInfo.FailsafeInfoToFEtLISchemaCodeBlock);
            yield return this.CreateRelinkFrameBlockToFailsafeInfoCoreFor(
                BlockName.FCtrl, FailsafeInfo.FailsafeInfoToFCtrlRuntimeCodeBlock);
            yield return this.CreateExpandoFrameBlockToFailsafeInfoCoreFor(
                BlockName.FCtrlSm, "ExpandoLinkFProgramToFCtrlSmBlock");
            yield return this.CreateExpandoFrameBlockToFailsafeInfoCoreFor(
                BlockName.FCtrlBase_Id, "ExpandoLinkFProgramToFCtrlBaseIdBlock");
        }

        private Action<Lazy<ICoreObject>, BlockName, Lazy<IFBlock>>
            CreateRelinkFrameBlockToFailsafeInfoCoreFor(BlockName blockName,
                                                        RelationId relationId)
        {
            // Example: a block named FControl2 meets the FControl2 task and gets a link under
            // FailsafeInfoToControl2CodeBlock. Every other task skips it and does not force either
            // Lazy value.
            return (failsafeInfoCore, targetBlockName, fBlock) =>
                   {
                       if (targetBlockName == blockName)
                       {
                           failsafeInfoCore.Value.AddLink(relationId,
                               fBlock.Value.ExtractEncapsulatedCoreObject());
                       }
                   };
        }

        private Action<Lazy<ICoreObject>, BlockName, Lazy<IFBlock>>
            CreateExpandoFrameBlockToFailsafeInfoCoreFor(BlockName blockName,
                                                         string expandoLinkId)
        {
            // Uses the same name check as the relation variant, but stores the block under the
            // given expando link id on the failsafe-info expando instead of adding a relation.
            return (failsafeInfoCore, targetBlockName, fBlock) =>
                   {
                       if (targetBlockName == blockName)
                       {
                           CoreObjectExtensions.SetExpandoLink<
                               IFailsafeInfoExpando>(failsafeInfoCore.Value,
                               expandoLinkId,
                               fBlock.Value.ExtractEncapsulatedCoreObject());
                       }
                   };
        }

        #endregion
    }
}
