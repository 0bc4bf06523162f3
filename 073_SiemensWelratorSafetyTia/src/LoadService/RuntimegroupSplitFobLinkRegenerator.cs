/*
 * Restores, for each online runtime group, the FOB-split blocks associated with it onto the
 * matching offline runtime group. Groups are paired by the offline safety main caller block name
 * and the online FobName. Each associated split RID is resolved through the block RID dictionary.
 * A missing offline group or an unresolved RID throws InvalidOperationException; otherwise
 * Regenerate returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class RuntimegroupSplitFobLinkRegenerator : IDataRegenerator
    {
        private readonly IFProgram m_FailsafeProgram;
        private readonly IDictionary<uint, IFBlock> m_BlockRidDictionary;
        private readonly IEnumerable<IFailsafeRuntimeGroup> m_RuntimeGroups;

        public RuntimegroupSplitFobLinkRegenerator(IOnlineRegenerationData onlineRegenerationData)
        {
            m_FailsafeProgram = onlineRegenerationData.FCpu.FailsafeProgram;
            m_BlockRidDictionary = onlineRegenerationData.BlockRidDictionary;
            m_RuntimeGroups = onlineRegenerationData.OnlineRuntimegroups;
        }
        public bool Regenerate()
        {
            // ToDictionary throws if two offline groups share a main caller block name.
            var offlineRuntimegroupsByMainName =
                m_FailsafeProgram.Runtimegroups.ToDictionary(t => t.MainBlocks.SafetyMainCaller.BlockName, k => k);
            foreach (var onlineRuntimegroup in m_RuntimeGroups)
            {
                var onlineRuntimegroupData = onlineRuntimegroup.RuntimegroupData;

                if (!offlineRuntimegroupsByMainName.TryGetValue(onlineRuntimegroupData.FobName, out var offlineRuntimegroup))
                {
                    throw new InvalidOperationException("Could not get a corresponding offline rtg for the online rtg " + onlineRuntimegroup.Name);
                }

                // The split list is fully resolved before it is stored, so an unresolved RID
                // throws before StoreAssociatedFobSplits is called for that group, while groups
                // handled earlier keep their stored splits.
                offlineRuntimegroup.StoreAssociatedFobSplits(GetAssociatedFobSplits(onlineRuntimegroupData));
            }
            return true;

        }

        /// <summary>
        /// Keeps the online RID order; an empty RID list yields an empty list, and that list is
        /// still stored on the group.
        /// </summary>
        private IEnumerable<IFBlock> GetAssociatedFobSplits(IFailsafeRtgData onlineRuntimegroupData)
        {
            IList<IFBlock> associatedFobSplitBlocks = new List<IFBlock>();
            foreach (uint associatedFobSplitBlockRid in onlineRuntimegroupData.AssociatedSplitFobGuids)
            {
                if (!m_BlockRidDictionary.TryGetValue(associatedFobSplitBlockRid, out var fobSplitBlock))
                {
                    throw new InvalidOperationException(string.Format("No associated FOB-Split found for RID: {0} to link to RTG with the fob-name {1}", associatedFobSplitBlockRid, onlineRuntimegroupData.FobName));
                }
                associatedFobSplitBlocks.Add(fobSplitBlock);
            }
            return associatedFobSplitBlocks;
        }
    }
}
