/*
 * Gathers the online state needed to regenerate a failsafe program from the CPU. The service, CPU
 * and program info are fixed at construction, and every other value is fetched on first access and
 * cached in a field through a null-coalescing assignment. The online block tree and the offline
 * block snapshot are each read once through shared helpers and reused by several properties, so
 * later accesses see the data as it was at first read. A cached value that comes back null is
 * fetched again on the next access.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Tia.OnlineService.Factories;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class OnlineRegenerationData : IOnlineRegenerationData
    {
        
        private System.Collections.Generic.IEnumerable<IFailsafeRuntimeGroup> m_OnlineRuntimegroups;
        private IPassword m_Password;
        private IFailsafeObjectFactory m_FailsafeObjectFactory;
        private IBlockFactory m_BlockFactory;

        private IEnumerable<IFOnlineBlock> m_AllFOnlineBlocks;
        private IEnumerable<IOfflineBlockBase> m_AllBlocksSnapshot;
        private IOnlineFioStatusBlockRegenerationData m_OnlineFioStatusBlockRegenerationData;
        private System.Collections.Generic.IEnumerable<Siemens.Welrator.Safety.Interface.FOM.IFBlock> m_AllFBlocks;
        private System.Collections.Generic.IEnumerable<IFOnlineBlock> m_AllFOnlineLibraryBlocks;
        private System.Collections.Generic.IEnumerable<IOnlineRegenerationBlockData> m_OnlineRegenerationBlockData;
        private System.Collections.Generic.IDictionary<uint, IFBlock> m_BlockRidDictionary;

        public IFCpu FCpu
        {
            get;
        }

        public IFailsafeOnlineService FailsafeOnlineService
        {
            get;
        }

        public IFailsafeProgramInfo OnlineFProgramInfo
        {
            get;
        }

        public IOnlineFioStatusBlockRegenerationData OnlineFioStatusBlockRegenerationData
        {
            // Built on first access from the cached online blocks and offline snapshot; the same
            // instance is returned afterwards.
            get { return m_OnlineFioStatusBlockRegenerationData ?? (m_OnlineFioStatusBlockRegenerationData = new OnlineFioStatusBlockRegenerationData(GetAllFOnlineBlocks(FailsafeOnlineService), GetAllBlocksSnapshot(FCpu), m_BlockFactory, m_FailsafeObjectFactory)); }
        }

        public IEnumerable<IFailsafeRuntimeGroup> OnlineRuntimegroups
        {
            get { return m_OnlineRuntimegroups ?? (m_OnlineRuntimegroups = FailsafeOnlineService.GetFailsafeRuntimeGroups()); }
        }

        public IEnumerable<IFBlock> AllFBlocks
        {
            // Caches a deferred projection over the eagerly built regeneration list, so each
            // enumeration re-selects FBlock but fetches no online data again.
            get { return m_AllFBlocks ?? (m_AllFBlocks = OnlineRegenerationBlockData.Select(t => t.FBlock)); }
        }

        public IEnumerable<IFOnlineBlock> AllFOnlineLibraryBlocks
        {
            // FilterOnlineBlocks copies the matches into an array, so the library-block filter
            // runs only once.
            get { return m_AllFOnlineLibraryBlocks ?? (m_AllFOnlineLibraryBlocks = FilterOnlineBlocks(GetAllFOnlineBlocks(FailsafeOnlineService), IsUsedLibBlock)); }
        }

        public IEnumerable<IOnlineRegenerationBlockData> OnlineRegenerationBlockData
        {
            get { return m_OnlineRegenerationBlockData ?? (m_OnlineRegenerationBlockData = CollectOnlineRegenerationBlockDatas(GetAllBlocksSnapshot(FCpu), GetAllFOnlineBlocks(FailsafeOnlineService))); }
        }

        public IDictionary<uint, IFBlock> BlockRidDictionary
        {
            // Keyed by each FBlock's own Rid; ToDictionary throws if two regeneration entries
            // share one.
            get { return m_BlockRidDictionary ?? (m_BlockRidDictionary = OnlineRegenerationBlockData.ToDictionary(t => t.FBlock.Rid, t => t.FBlock)); }
        }

        public IPassword Password
        {
            get { return m_Password ?? (m_Password = FailsafeOnlineService.GetOnlineFPasswordUtilities().GetFProgramPasswordFromDevice(false)); }
        }

        public OnlineRegenerationData(IFailsafeOnlineService failsafeOnlineService, IFCpu fCpu, IFailsafeProgramInfo onlineFProgramInfo, IBlockFactory blockFactory, IFailsafeObjectFactory failsafeObjectFactory)
        {
            m_BlockFactory = blockFactory;
            FailsafeOnlineService = failsafeOnlineService;
            OnlineFProgramInfo = onlineFProgramInfo;
            FCpu = fCpu;
            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        protected virtual IEnumerable<IOfflineBlockBase> GetAllBlocksSnapshot(IFCpu fCpu)
        {
            // Requires fCpu to implement IProvideFBlocksSnapshot, otherwise the cast throws
            // InvalidCastException. The snapshot is cached in the field, so later calls ignore
            // their argument.
            return (m_AllBlocksSnapshot ?? (m_AllBlocksSnapshot = ((IProvideFBlocksSnapshot) fCpu).AllBlocksSnapshot));
        }

        private IEnumerable<IFOnlineBlock> GetAllFOnlineBlocks(IFailsafeOnlineService failsafeOnlineService)
        {
            return (m_AllFOnlineBlocks ?? (m_AllFOnlineBlocks = failsafeOnlineService.GetBlocksFromEsOnlineTree()));
        }

        private IEnumerable<IFOnlineBlock> FilterOnlineBlocks(IEnumerable<IFOnlineBlock> onlineBlocks, System.Func<IFOnlineBlock, bool> filterFunc)
        {
            return onlineBlocks.Where(filterFunc).ToArray();
        }

        private bool IsUsedLibBlock(IFOnlineBlock fOnlineBlock)
        {
            return fOnlineBlock.UsedInFProgram && IsLibBlock(fOnlineBlock.FBlockIdentity);
        }

        private bool IsLibBlock(FBlockIdentity fBlockIdentity)
        {
            // Example: Origin Lib with Group TestLibBlock qualifies even when Role is not Library,
            // while any Origin other than Lib fails regardless of Role and Group.
            return fBlockIdentity.Origin == BlockOrigin.Lib &&
                (fBlockIdentity.Role == BlockMainRole.Library || fBlockIdentity.Group == BlockGroup.TestLibBlock);
        }

        private System.Collections.Generic.IEnumerable<IOnlineRegenerationBlockData> CollectOnlineRegenerationBlockDatas(System.Collections.Generic.IEnumerable<IOfflineBlockBase> allBlocks, System.Collections.Generic.IEnumerable<IFOnlineBlock> allFOnlineBlocks)
        {
            // Only snapshot entries that are IFBlock take part. The online blocks are indexed by
            // Rid, and ToDictionary throws on a duplicate online Rid.
            return CollectOnlineRegenerationBlockData(allBlocks.OfType<IFBlock>(), allFOnlineBlocks.ToDictionary(t => t.Rid, t => t));
        }

        private System.Collections.Generic.IEnumerable<IOnlineRegenerationBlockData> CollectOnlineRegenerationBlockData(System.Collections.Generic.IEnumerable<IFBlock> allFBlocks, System.Collections.Generic.IDictionary<uint, IFOnlineBlock> fOnlineBlocks)
        {
            System.Collections.Generic.IList<IOnlineRegenerationBlockData> result = new System.Collections.Generic.List<IOnlineRegenerationBlockData>();
            foreach (IFBlock fBlock in allFBlocks)
            {
                // The offline block's RID is resolved by the online service, not read from
                // fBlock.Rid. The indexer throws KeyNotFoundException when no online block carries
                // that RID, so every F-block in the snapshot must exist online.
                IFOnlineBlock onlineBlock = fOnlineBlocks[FailsafeOnlineService.GetBlockRid(fBlock)];
                // Each entry pairs the offline block with flags and the interface signature copied
                // from its online counterpart; the list is built eagerly in snapshot order.
                result.Add(new OnlineRegenerationBlockData(onlineBlock.UsedInFProgram,
                    onlineBlock.RelevantForCertification,
                    fBlock,
                    onlineBlock.InterfaceSignature, onlineBlock.IsInTestLibraryType));
            }
            return result;
        }
    }
}
