/*
 * Load description built from the plus download description in the load data rather than from an
 * instruction list. It fills definitions from load items that have an OnlineRid id, an action
 * other than keep, delete or no action, an offline item, and a block the object factory accepts.
 * Each remaining action maps to Load or Overwrite. Add and change calls have no effect, and add
 * calls return DoNothing. There is no source event to subscribe to or unregister from.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Tia.LoadService.Factories;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class FPlusLoadDescription : FLoadDescription
    {
        private IFLoadData FLoadData { get; }
        private IList<DownloadBlockDefinition> DownloadBlockDefinitionsFromIECPL { get; }

        internal FPlusLoadDescription(IFLoadData fLoadData, ILoadServiceBLFactory downloadFactory,
                                       IFailsafeObjectFactory fObjectFactory) : base(downloadFactory, fObjectFactory)
        {
            DownloadBlockDefinitionsFromIECPL = new List<DownloadBlockDefinition>();

            FLoadData = fLoadData;
            FillDownloadBlockDefinitions();
        }

        public sealed override IPlusDownloadDescription PlusDownloadDescription
        {
            // The direct cast throws if the info has another type. A null value passes through,
            // and FillDownloadBlockDefinitions treats that as nothing to fill.
            get { return (IPlusDownloadDescription)FLoadData.LoadData.BusinessLogicLoadInfo; }
        }

        protected override void UnregisterFromDownloadDescriptionModified()
        {
        }

        public override IEnumerable<DownloadBlockDefinition> DownloadBlockDefinitions
        {
            get
            {
                // Unlike the classic description, this list is filled at most once. Once it is
                // non-empty, later reads return the same list. If a fill yields no definitions,
                // each later read tries again.
                FillDownloadBlockDefinitions();
                return DownloadBlockDefinitionsFromIECPL;
            }
        }

        public override LoadMessageUpdater.FireLoadInstructionChanged FireS7DownloadDescriptionModifiedEvent
        {
            // No fire delegate exists for this kind of description, so callers receive null.
            get { return null; }
        }

        /// <summary>
        /// Because of this, CategoryBase records DoNothing for every online block handled through
        /// this description.
        /// </summary>
        public override S7DownloadInstructionLoadBehaviorType AddDeleteInstruction(BlockClass blockType, int blockNumber)
        {
            return S7DownloadInstructionLoadBehaviorType.DoNothing;
        }

        public override S7DownloadInstructionLoadBehaviorType AddLoadInstruction(ICoreObject offlineBlock, S7DownloadInstructionLoadBehaviorType loadBehaviorType, bool linkIn)
        {
            return S7DownloadInstructionLoadBehaviorType.DoNothing;
        }

        public override void ChangeLoadInstruction(DownloadBlockDefinition dbd, ILoadServiceData loadService)
        {
        }

        private void FillDownloadBlockDefinitions()
        {
            if (null == PlusDownloadDescription || 0 < DownloadBlockDefinitionsFromIECPL.Count)
            {
                return;
            }

            // Reached only while the list is already empty, so this clear removes nothing.
            DownloadBlockDefinitionsFromIECPL.Clear();

            foreach (IPlusDownloadItem downloadItem in PlusDownloadDescription.LoadItems)
            {
                OnlineRid rid = downloadItem.Id as OnlineRid;

                if (null == rid)
                {
                    continue;
                }

                if (downloadItem.Action == PlusDownloadAction.KeepBlock ||
                    downloadItem.Action == PlusDownloadAction.DeleteBlock ||
                    downloadItem.Action == PlusDownloadAction.NoAction)
                {
                    continue;
                }

                ICoreObject offlineBlock = PlusDownloadDescription.GetOfflineItem(rid);

                if (null == offlineBlock)
                {
                    continue;
                }

                IFBlock fBlockLogic;
                // Blocks the factory rejects are skipped. The block type and number come from the
                // created block logic, not from the load item.
                if (m_FObjectFactory.TryCreate(offlineBlock, out fBlockLogic))
                {
                    DownloadBlockDefinition dbd = m_DownloadFactory.CreateDownloadBlockDefinition(fBlockLogic.BlockType, fBlockLogic.BlockNumber);
                    // Uses OnlineRid's conversion to uint.
                    dbd.Rid = (uint)rid;
                    dbd.PlusLoadAction = downloadItem.Action;
                    dbd.LoadBehavior = GetS7LoadBehavior(downloadItem.Action);
                    dbd.OfflineBlock = offlineBlock;

                    DownloadBlockDefinitionsFromIECPL.Add(dbd);
                }
            }
        }

        /// <summary>
        /// CreateBlockWithStandardHandling maps to Load, and either overwrite action maps to
        /// Overwrite. Keep, delete and no action are filtered out before this call, so only other
        /// actions reach the throw, which ends the whole fill with an exception.
        /// </summary>
        private S7DownloadInstructionLoadBehaviorType GetS7LoadBehavior(PlusDownloadAction plusDownloadAction)
        {
            if (plusDownloadAction == PlusDownloadAction.CreateBlockWithStandardHandling)
            {
                return S7DownloadInstructionLoadBehaviorType.Load;
            }
            else if (plusDownloadAction == PlusDownloadAction.OverwriteBlockForInstanceUpdater ||
                     plusDownloadAction == PlusDownloadAction.OverwriteBlockDuringCorrectionLoad)
            {
                return S7DownloadInstructionLoadBehaviorType.Overwrite;
            }

            throw new System.ComponentModel.InvalidEnumArgumentException("Invalid argument of enum PlusDownloadAction: " + plusDownloadAction);
        }
    }
}
