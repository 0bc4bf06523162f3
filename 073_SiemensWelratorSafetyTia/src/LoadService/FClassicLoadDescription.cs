/*
 * Load description backed by an S7DownloadDescription taken from the load data. If the load data
 * holds none, a new one is created with OperatingModeStopNeeded set to false. Block definitions
 * are rebuilt from the description's instruction list, add calls are forwarded to the description
 * and return the resulting behavior, and ChangeLoadInstruction writes a definition's behavior back
 * onto the matching instruction. The description's modified event is relayed through the base
 * class's event until its last handler is removed.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Tia.LoadService.Factories;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Tia.OnlineService;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class FClassicLoadDescription : FLoadDescription
    {
        private S7DownloadDescription S7DownloadDescription { get; }
        private IList<DownloadBlockDefinition> DownloadBlockDefinitionsFromPE { get; }

        internal FClassicLoadDescription(IFLoadData fLoadData, ILoadServiceBLFactory downloadFactory, IFailsafeObjectFactory fObjectFactory)
            : base(downloadFactory, fObjectFactory)
        {
            DownloadBlockDefinitionsFromPE = new List<DownloadBlockDefinition>();

            // The `as` cast gives null when the info is missing or of another type, which triggers
            // the fallback below.
            S7DownloadDescription = fLoadData.LoadData.BusinessLogicLoadInfo as S7DownloadDescription;

            if (S7DownloadDescription == null)
            {
                S7DownloadDescription = new S7DownloadDescription
                                            {
                                                OperatingModeStopNeeded = false
                                            };
            }
            // Subscribed only here. It is removed only by
            // UnregisterFromDownloadDescriptionModified, which the base class calls when the last
            // DownloadDescriptionModified handler goes away.
            S7DownloadDescription.S7DownloadDescriptionModified += S7DownloadDescription_S7DownloadDescriptionModified;
            FillDownloadBlockDefinitions();
        }

        public sealed override IPlusDownloadDescription PlusDownloadDescription
        {
            // Callers must not read this property on this kind of description, because every read
            // throws.
            get { throw new NotSupportedException("There is no PlusDownloadDescription for classic PLCs."); }
        }

        public override IEnumerable<DownloadBlockDefinition> DownloadBlockDefinitions
        {
            get
            {
                // The list is cleared and refilled from the current instruction list on every
                // read, so it includes instructions added since the previous read.
                FillDownloadBlockDefinitions();
                return DownloadBlockDefinitionsFromPE;
            }
        }

        public override LoadMessageUpdater.FireLoadInstructionChanged FireS7DownloadDescriptionModifiedEvent
        {
            get { return S7DownloadDescription.FireS7DownloadDescriptionModifiedEvent; }
        }

        public override S7DownloadInstructionLoadBehaviorType AddDeleteInstruction(BlockClass blockType, int blockNumber)
        {
            return S7DownloadDescription.AddDeleteInstruction(OnlineUtilities.ConvertToOamBlockType(blockType),
                                                              blockNumber).LoadBehavior;
        }

        public override S7DownloadInstructionLoadBehaviorType AddLoadInstruction(ICoreObject offlineBlock, S7DownloadInstructionLoadBehaviorType loadBehaviorType, bool linkIn)
        {
            return S7DownloadDescription.AddLoadInstruction(offlineBlock, loadBehaviorType, linkIn).LoadBehavior;
        }

        /// <summary>
        /// Stops at the first matching instruction. An offline definition is matched by object Id,
        /// and an online definition by block number and converted block type. If no instruction
        /// matches, nothing changes.
        /// </summary>
        public override void ChangeLoadInstruction(DownloadBlockDefinition dbd, ILoadServiceData loadServiceData)
        {
            foreach (S7DownloadInstruction instruction in S7DownloadDescription.InstructionList)
            {
                // Instructions without an object to load cannot match this branch, which also
                // avoids reading Id from null.
                if (dbd.IsOfflineBlock && instruction.S7ObjectToLoad != null && (dbd.OfflineBlock.Id == instruction.S7ObjectToLoad.Id))
                {
                    // When Overwrite is downgraded to Load, the change is written to the
                    // definition as well as to the instruction.
                    if (loadServiceData.LoadConnection.CardReaderSlot != null &&
                        dbd.LoadBehavior == S7DownloadInstructionLoadBehaviorType.Overwrite)
                    {
                        dbd.LoadBehavior = S7DownloadInstructionLoadBehaviorType.Load;
                    }
                    instruction.LoadBehavior = dbd.LoadBehavior;
                    break;
                }

                if (dbd.IsOnlineBlock && dbd.OnlineBlockNumber == instruction.BlockNumber &&
                    dbd.OnlineBlockType == instruction.BlockType.ConvertToBlockType())
                {
                    instruction.LoadBehavior = dbd.LoadBehavior;
                    break;
                }
            }
        }

        protected override void UnregisterFromDownloadDescriptionModified()
        {
            S7DownloadDescription.S7DownloadDescriptionModified -= this.S7DownloadDescription_S7DownloadDescriptionModified;
        }

        private void FillDownloadBlockDefinitions()
        {
            DownloadBlockDefinitionsFromPE.Clear();

            foreach (S7DownloadInstruction instruction in S7DownloadDescription.InstructionList)
            {
                // Each instruction becomes a definition built from its type and number and then
                // given the instruction's object. When that object is non-null, the definition
                // counts as offline.
                DownloadBlockDefinition dbd = m_DownloadFactory.CreateDownloadBlockDefinition(instruction.BlockType.ConvertToBlockType(), instruction.BlockNumber);

                dbd.LoadBehavior = instruction.LoadBehavior;
                dbd.OfflineBlock = instruction.S7ObjectToLoad;

                DownloadBlockDefinitionsFromPE.Add(dbd);
            }
        }

        private void S7DownloadDescription_S7DownloadDescriptionModified(object sender, S7DownloadDescriptionModifiedEventArgs e)
        {
            // Forwards the source event through the base class, with this description as the
            // sender.
            OnDownloadDescriptionModified(e);
        }
    }
}
