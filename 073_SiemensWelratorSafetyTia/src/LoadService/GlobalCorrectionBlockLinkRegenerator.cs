/*
 * Gives each offline runtime group its global correction function, using the online runtime groups
 * to tell which block belongs to which group. Offline groups are indexed by the RID of their
 * Control1 instance. The target block is resolved through the block dictionary keyed by RID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class GlobalCorrectionBlockLinkRegenerator : IDataRegenerator
    {
        private readonly IFProgram m_FProgram;
        private readonly IDictionary<uint, IFBlock> m_BlockRidDictionary;
        private readonly IEnumerable<IFailsafeRuntimeGroup> m_OnlineRuntimegroups;

        public GlobalCorrectionBlockLinkRegenerator(
            IOnlineRegenerationData onlineRegenerationData)
        {
            this.m_FProgram = onlineRegenerationData.FCpu.FailsafeProgram;
            this.m_BlockRidDictionary = onlineRegenerationData.BlockRidDictionary;
            this.m_OnlineRuntimegroups = onlineRegenerationData.OnlineRuntimegroups;
        }

        #region IDataRegenerator implementation

        public bool Regenerate()
        {
            // ToDictionary throws ArgumentException if two offline runtime groups share a Control1
            // instance RID.
            IDictionary<uint, IFRuntimegroup> runtimegroupDictionaryByControl1Rid =
                this.m_FProgram.Runtimegroups.ToDictionary(
                    t => t.ControlBlocks.Control1Instance.Rid, t => t);
            foreach (IFailsafeRuntimeGroup onlineRuntimegroup in this.m_OnlineRuntimegroups)
            {
                IFailsafeRtgData onlineRuntimeGroupData = onlineRuntimegroup.RuntimegroupData;

                // The RID read from the online frame table under GlobalCorrectionBlock selects the
                // offline group. The dictionary indexer throws KeyNotFoundException when no
                // offline group has that Control1 RID.
                uint frameGlobalCorrectionBlockRid =
                    onlineRuntimeGroupData.RuntimeGroupFrameDbGuids[
                        FailsafeBlockType.GlobalCorrectionBlock];
                IFRuntimegroup offlineRuntimegroup =
                    runtimegroupDictionaryByControl1Rid[frameGlobalCorrectionBlockRid];
                // A RID missing from the block dictionary stops the whole run with
                // InvalidOperationException; groups handled before it keep their new link.
                if (!this.m_BlockRidDictionary.TryGetValue(
                        onlineRuntimeGroupData.RidOfAssociatedGlobalCorrectionBlock,
                        out IFBlock targetGlobalCorrectionBlock))
                {
                    throw new InvalidOperationException(
                        $"No GlobalCorrectionBlock found for RID: {onlineRuntimeGroupData.RidOfAssociatedGlobalCorrectionBlock} to link to {onlineRuntimegroup.Name}");
                }

                offlineRuntimegroup.FrameLogicBlocks.GlobalCorrectionBlock =
                    (IFFunction) targetGlobalCorrectionBlock;
            }

            return true;
        }

        #endregion
    }
}
