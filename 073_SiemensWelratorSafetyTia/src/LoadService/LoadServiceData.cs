/*
 * Holds the state of one fail-safe load and answers queries about it. The constructor stores its
 * collaborators, asks the factory for a load description, snapshots the fail-safe blocks in the
 * load data as the user's selection, and reads the fail-safe connection identifier. Online block
 * data is fetched through a fail-safe connection obtained from m_FOnlineDlc and cached in two
 * ways: the full list behind AllFOnlineBlocks and a dictionary by rid that GetBlocksByRid fills.
 * ResetCachedData empties both caches so later queries fetch again.
 */
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.HwConfiguration.Basics.SystemData;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Tia.LoadService.Factories;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Tia.OnlineService.Connections;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class LoadServiceData : ILoadServiceData
    {
        /// <summary>
        /// Tells fail-safe blocks apart from other objects in the load data, both for the
        /// user-selection snapshot and for ObjectsToLoadForConsistency.
        /// </summary>
        private readonly IFailsafeBasicBlockLogic m_BlockHandler;
        private readonly IFOnlineDlc m_FOnlineDlc;
        private IDownloadType m_DownloadType;
        /// <summary>
        /// Null until AllFOnlineBlocks first fetches it, and set back to null by ResetCachedData.
        /// </summary>
        private IEnumerable<IFOnlineBlock> m_AllOnlineBlocks;
        /// <summary>
        /// Created on the first GetBlocksByRid call and only grows, one entry per rid fetched,
        /// until ResetCachedData clears it.
        /// </summary>
        private IDictionary<uint, IFOnlineBlock> m_FOnlineBlocksByRid;
        private readonly IHwcnInfo m_HwcnInfo;
        private readonly ISWTargetResolver m_SwTargetResolver;

        public LoadServiceData(ICommand command, IMessagePathFactory messagePathFactory, ILoadMessageHeadline loadMessageHeadline,
            ILoadConnectionDecorator loadConnection, IFLoadData loadData,
            ILoadServiceBLFactory downloadServiceBlFactory,
            IFailsafeBasicBlockLogic fBasicBlockLogic,
            IFOnlineDlc fOnlineDlc,
            ILoadServiceOfflineTargetData loadServiceOfflineTargetData,
            IHwcnInfo hwcnInfo, ISWTargetResolver swTargetResolver)
        {
            m_HwcnInfo = hwcnInfo;
            m_SwTargetResolver = swTargetResolver;
            m_DownloadServiceBlFactory = downloadServiceBlFactory;
            m_BlockHandler = fBasicBlockLogic;
            m_FOnlineDlc = fOnlineDlc;
            LoadCommand = command;
            MessagePathFactory = messagePathFactory;
            LoadMessageHeadline = loadMessageHeadline;
            LoadConnection = loadConnection;
            FLoadData = loadData;
            // Uses the factory field assigned a few lines earlier, so that assignment must come
            // first.
            FailsafeLoadDescription = m_DownloadServiceBlFactory.CreateFailsafeLoadDescription(loadData, loadConnection);
            // Must follow the assignments of FLoadData and m_BlockHandler, because the snapshot
            // reads both.
            BackupListOfUserSelectedObjectsToLoad();
            // Reading ConnectionIdentifier tries to obtain a fail-safe connection, so
            // m_FOnlineDlc, LoadConnection and m_SwTargetResolver must already be set; with no
            // connection the id is an empty string.
            FLoadConnectionId = ConnectionIdentifier;
            LoadServiceOfflineTargetData = loadServiceOfflineTargetData;
        }

        public string FLoadConnectionId { get; }
        public ICommand LoadCommand { get; }
        public IMessagePathFactory MessagePathFactory { get; }
        public ILoadServiceOfflineTargetData LoadServiceOfflineTargetData { get; }

        public ILoadMessageHeadline LoadMessageHeadline { get; }
        public ILoadConnectionDecorator LoadConnection { get; }
        public IFLoadData FLoadData { get; }

        /// <summary>
        /// Created by the factory on first access and reused afterwards.
        /// </summary>
        public IDownloadType DownloadType => m_DownloadType ??
                                             (m_DownloadType = m_DownloadServiceBlFactory.CreateDownloadType(LoadCommand, LoadConnection));


        /// <summary>
        /// Builds a new list on every access from the current ObjectsToLoad, which can differ from
        /// the constructor-time user snapshot if the load data changed since.
        /// </summary>
        public IList<ICoreObject> ObjectsToLoadForConsistency
        {
            get
            {
                var coreObjects = new List<ICoreObject>();
                foreach (var coreObject in FLoadData.ObjectsToLoad)
                {
                    if (m_BlockHandler.IsFBlock(coreObject))
                    {
                        coreObjects.Add(coreObject);
                    }
                }
                return coreObjects;
            }
        }

        public IFLoadDescription FailsafeLoadDescription { get; }

        public bool TryGetFailsafeConnection(out IFailsafeConnection fConnection)
        {
            // Wraps the underlying platform connection in a fresh decorator on every call and
            // returns whatever m_FOnlineDlc reports.
            return m_FOnlineDlc.TryGetOrCreateLoadConnection(new LoadConnectionDecorator(LoadConnection.DomainServiceLoadConnection, m_SwTargetResolver), out fConnection);
        }

        /// <summary>
        /// Snapshot of the fail-safe objects present in the load data when this instance was built;
        /// later changes to the load data do not reach it.
        /// </summary>
        IList<ICoreObject> UserSelectedObjectsToLoad { get; set; }

        private readonly ILoadServiceBLFactory m_DownloadServiceBlFactory;

        /// <summary>
        /// Provides access to the online blocks which are available.
        /// </summary>
        public IEnumerable<IFOnlineBlock> AllFOnlineBlocks
        {
            get
            {
                if (m_AllOnlineBlocks == null)
                {
                    // A null field means nothing has been fetched yet or ResetCachedData ran, so
                    // the fetch is retried on each access until it yields a list.
                    InitAllBlocksWithDefaultFilterAndWithCpuCreatedBlocks();
                }
                if (m_AllOnlineBlocks == null)
                    throw new System.InvalidOperationException("AllFOnlineBlocks are still null");
                return m_AllOnlineBlocks;
            }
        }

        /// <summary>
        /// Serves cached rids and fetches only the misses in one connection call, adding them to
        /// the cache. Example: with rids 1 and 2 cached, a request for 2 and 5 takes 2 from the
        /// cache, fetches 5, and returns both. The rids must be distinct, since a repeated cached
        /// rid makes Dictionary.Add throw ArgumentException; rids the connection does not return
        /// are absent from the result.
        /// </summary>
        public IDictionary<uint, IFOnlineBlock> GetBlocksByRid(IEnumerable<uint> rids)
        {
            if (m_FOnlineBlocksByRid == null)
            {
                m_FOnlineBlocksByRid = new Dictionary<uint, IFOnlineBlock>();
            }

            IDictionary<uint, IFOnlineBlock> foundFOnlineBlocks = new Dictionary<uint, IFOnlineBlock>();
            ICollection<uint> ridsOfCacheMisses = new List<uint>();

            foreach (uint rid in rids)
            {
                if (m_FOnlineBlocksByRid.TryGetValue(rid, out var fOnlineBlock))
                {
                    foundFOnlineBlocks.Add(rid, fOnlineBlock);
                }
                else
                {
                    ridsOfCacheMisses.Add(rid);
                }
            }
            if (ridsOfCacheMisses.Count > 0)
            {
                // A connection is needed only when something is missing from the cache, so a
                // request served entirely from the cache never throws here.
                if (!TryGetFailsafeConnection(out var fConnection))
                {
                    throw new Interface.Exceptions.FOnlineConnectionException("Could not get a Connection");
                }

                foreach (var newFoundBlock in fConnection.GetBlocksByRidForDownload(ridsOfCacheMisses))
                {
                    foundFOnlineBlocks.Add(newFoundBlock.Key, newFoundBlock.Value);

                    m_FOnlineBlocksByRid.Add(newFoundBlock.Key, newFoundBlock.Value);
                }

            }
            return foundFOnlineBlocks;
        }

        private string ConnectionIdentifier
        {
            get
            {
                if (TryGetFailsafeConnection(out var fConnection))
                {
                    return fConnection.FConnectionIdentifier;
                }
                // Reached when no fail-safe connection is obtained; the constructor then stores
                // this empty string as FLoadConnectionId.
                return string.Empty;
            }
        }

        /// <summary>
        /// Get the SDB99 object which is in the load data
        /// </summary>
        /// <returns>The Sdb99 object (can be null)</returns>
        public ISystemDataBlock GetSdb99ToLoad()
        {
            // Returns the first object in the load data for which the hardware info yields an
            // SDB99 block, or null when none does.
            foreach (var maybeAnySdb99 in FLoadData.ObjectsToLoad)
            {
                var maybeSdb99 = m_HwcnInfo.GetSDB99Block(maybeAnySdb99);
                if (maybeSdb99 != null) return maybeSdb99;
            }
            return null;
        }

        /// <summary>
        /// Determines if the user wants to load the passed objectToLoad.
        /// </summary>
        /// <returns>true, if the user wants to load the object, else false.</returns>
        public bool HasUserSelected(ICoreObject objectToLoad)
        {
            // Checks against the constructor-time snapshot, so objects added to the load data
            // later, and objects that are not fail-safe blocks, always give false.
            return UserSelectedObjectsToLoad.Contains(objectToLoad);
        }

        /// <summary>
        /// This copy of list is used because the FLoadData.ObjectsToLoad
        /// can get changed to contain automatically added/removed objects
        /// which can cause the compile, verify and load services to process
        /// these automatic objects too.
        /// </summary>
        private void BackupListOfUserSelectedObjectsToLoad()
        {
            UserSelectedObjectsToLoad = new List<ICoreObject>();
            foreach (var objectToLoad in FLoadData.ObjectsToLoad)
            {
                if (m_BlockHandler.IsFBlock(objectToLoad))
                {
                    UserSelectedObjectsToLoad.Add(objectToLoad);
                }
            }
        }

        private void InitAllBlocksWithDefaultFilterAndWithCpuCreatedBlocks()
        {
            // With no connection the field is left unchanged, which AllFOnlineBlocks then reports
            // as an InvalidOperationException.
            if (TryGetFailsafeConnection(out var connection))
            {
                m_AllOnlineBlocks = connection.GetAllBlocksWithDefaultFilterAndWithCpuCreatedBlocksDuringLoad();
            }
        }

        /// <summary>
        /// Clears cached objects in the load data after failures/aborts.
        /// </summary>
        public void ResetCachedData()
        {
            // The rid cache and the AllFOnlineBlocks result are both cleared.
            m_FOnlineBlocksByRid?.Clear();
            // Setting the list to null makes the next AllFOnlineBlocks access fetch it again.
            m_AllOnlineBlocks = null;
            // A disconnect happens only when a connection is obtained and it is a card reader
            // connection; other connections are left as they are.
            if (TryGetFailsafeConnection(out var fConnection))
                (fConnection as ICardReaderConnection)?.Disconnect();
        }
    }
}
