/*
 * Gives online access to the blocks of a classic S7 CPU through an SPS7 connection, on top of
 * OamConnectionBase. The block-listing methods go through GetAllBlocks. It reads the CPU's block
 * directory once, keeps the filtered collection in m_OamBlockCollection, and refreshes it only
 * when the directory reports it out of date. Base-class helpers then wrap the blocks as
 * IFOnlineBlock objects. The system information and engine DBs are first looked up by type and
 * number via the offline CPU's blocks, before falling back to a scan of all failsafe DBs.
 * Card-reader and ES online-tree operations throw instead of working.
 */
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Exceptions.OAM;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam.OnlineOperands;
using Siemens.Welrator.Safety.Tia.OnlineService.Factories;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam
{
    using Oam = Siemens.Automation.OnlineAccess.OnlineInterface;

    internal class OamConnection : OamConnectionBase
    {
        #region Constructors

        public OamConnection(Oam.IConnection connection, Func<IProgrammableDevice> onlineCpu, Func<IUnspecificCpu> offlineCpu, IProxysFactory proxysFactory, OnlineOperands.IOnlineOperandFactory blockAccessHelper, IBlockFactory blockFactory, Func<ICoreObject, IFailsafeReleaseManagementService> releaseManagementService, Func<ICoreObject, IConnectionService> connectionService, IOnlineServiceBlFactory onlineServiceBlFactory) 
            : base(connection, onlineCpu, offlineCpu, proxysFactory, blockFactory, releaseManagementService, connectionService, blockAccessHelper)
        {
            // Both CPU delegates may be called here: the legitimation service is built for the
            // offline CPU, and onlineCpu() is invoked only when offlineCpu() returns null.
            LegitimationService = onlineServiceBlFactory.CreateLegitimationService(offlineCpu() ?? onlineCpu());
        }


        #endregion Constructors

        #region Properties

        /// <summary>
        /// Null when Connection is not an SPS7 connection; the null-conditional chains below then
        /// treat the block directory as missing.
        /// </summary>
        private Oam.ISPS7Connection S7Connection => Connection as Oam.ISPS7Connection;

        private ILegitimationService LegitimationService { get; }

        protected override string PlcFamilyString => "classic";

        #endregion Properties

        #region IOnlineAccess

        public override void OpenConnection()
        {
            // Nothing happens when already connected or without a target, so repeated calls do not
            // reconnect.
            if (IsConnected || Target == null)
                return;

            var connectionService = GetConnectionService(Target);

            // Connection is replaced by whatever TryConnectToOnline returns for the "SPS7" literal
            // and default mode.
            if (connectionService != null)
                Connection = connectionService.TryConnectToOnline(Target, "SPS7", OnlineConnectionModes.Default, null);
        }

        public override bool IsBlockOnPlc(BlockClass blockType, int blockNumber)
        {
            // Comparing with true turns a missing connection or directory (null) into false
            // instead of throwing.
            return S7Connection?.Blocks?.IsPresent(OnlineUtilities.ConvertToOamBlockType(blockType), blockNumber, Oam.OamBlockLocation.OnDevice) == true;
        }

        public override IEnumerable<IFOnlineBlock> GetBlocksFromCardReader => throw GetNotSupportedException();

        #endregion IOnlineAccess

        #region IAccess

        public override bool IsValid() => S7Connection?.Blocks != null;

        public override IEnumerable<IFOnlineBlock> GetBlocks(AttributesFilter attributesFilter, bool enableCpuCreatedBlockSearch)
        {
            // The flag only reaches the up-to-date check on later calls; the first snapshot
            // ignores it.
            var collection = GetAllBlocks(enableCpuCreatedBlockSearch);

            return GetIFOnlineBlockEnumeration(m_RelevantOamBlockTypes, collection, attributesFilter);
        }

        public override IEnumerable<IFOnlineBlock> GetBlocks(BlockClass blockType, AttributesFilter attributesFilter)
        {
            // Always false here, so per-type queries never ask for the CPU-created block search.
            var collection = GetAllBlocks(false);
            var blockTypes = new List<Oam.OamBlockType> { OnlineUtilities.ConvertToOamBlockType(blockType) };

            return GetIFOnlineBlockEnumeration(blockTypes, collection, attributesFilter);
        }

        /// <summary>
        /// Returns the blocks of the given type whose number matches the given block number.
        /// </summary>
        public override IEnumerable<IFOnlineBlock> GetBlock(BlockClass blockType, int blockNumber, AttributesFilter attributesFilter)
        {
            // The result is an empty sequence when no block of that type has the number.
            return GetBlocks(blockType, attributesFilter).Where(block => block.Number == blockNumber);
        }

        public override void CloseConnection()
        {
            // Only closes when connected; Connection itself is not cleared here.
            if (IsConnected)
                GetConnectionService(Target)?.CloseConnection(Connection);
        }

        public override T GetFOnlineBlock<T, TU>(string blockHeaderName)
        {
            if (blockHeaderName == null)
                throw new ArgumentNullException(nameof(blockHeaderName));

            // Without a connection every name falls through to default(T).
            if (Connection != null)
            {
                bool isSystemInfo = blockHeaderName.Equals("F_GLOB");
                bool isEngineDb = blockHeaderName.Equals("F_FENGDB");
                bool isCtrl1 = blockHeaderName.Equals("FCT1");

                // The fast path reads only the one block whose type and number come from the
                // offline CPU; only when it fails is the whole failsafe DB list read below.
                if (TryGetFastAccessToBlock<T>(isSystemInfo, isEngineDb, out var block))
                    return block;

                var blocks = GetBlocks(BlockClass.DB, AttributesFilter.IncludedCoreProgramBlocks | AttributesFilter.FailsafeOnly);

                // Casting through object lets the generic T receive the block; it throws
                // InvalidCastException if T is incompatible, and gives null for a reference T when
                // no such DB exists.
                if (isSystemInfo)
                    return (T)(object)blocks.OfType<IFOnlineGlobDb>().FirstOrDefault();

                if (isEngineDb)
                    return (T)(object)blocks.OfType<IFOnlineEngineDb>().FirstOrDefault();

                // This name is rejected; FindAllCtrl1Idbs returns such blocks as a list.
                if (isCtrl1)
                    throw new NotSupportedException("Use method <List<IFOnlineCtrl1Idb> FindAllCtrl1Idbs(AttributesFilter attributesFilter)> instead.");
            }

            // Reached for a null connection or an unmatched name; in the second case GetBlocks has
            // still read the block directory.
            return default(T);
        }

        public override IFOnlineBlock GetOnlineSdb99()
        {
            return GetBlocks(BlockClass.SDB, AttributesFilter.IncludedCoreProgramBlocks).FirstOrDefault(sdbBlock => sdbBlock.Number == 99);
        }

        public override List<IFOnlineCtrl1Idb> FindAllCtrl1Idbs(AttributesFilter attributesFilter)
        {
            var fOnlineCtrl1Idbs = new List<IFOnlineCtrl1Idb>();
            // Reads DBs with the caller's filter and keeps only those wrapped as control-1
            // instance DBs.
            var onlineBlocks = GetBlocks(BlockClass.DB, attributesFilter);

            fOnlineCtrl1Idbs.AddRange(onlineBlocks.OfType<IFOnlineCtrl1Idb>());
            return fOnlineCtrl1Idbs;
        }

        public override void UpdateCardReaderData() => throw GetNotSupportedException();

        public override void InitializeCardReader(ICoreObject onlineControllerTarget) => throw GetNotSupportedException();

        public override IFOnlineBlock GetBlockFromEsOnlineTree(uint rid) 
            => throw new InvalidOperationException("This method doesn't exist in context of classic CPUs.");

        public override IFOnlineObject GetObjectFromEsOnlineTree(uint rid)
            => throw new InvalidOperationException("This method doesn't exist in context of classic CPUs.");

        public override IFOnlineUdt GetUdtFromEsOnlineTree(uint rid)
            => throw new InvalidOperationException("This method doesn't exist in context of classic CPUs.");

        public override uint GetFccConfig() => 0;
        #endregion IAccess

        public override bool ForceCheckFailsafeAccessLegitimation()
        {
            // Dropping the current legitimation first means the following write-level Legitimate
            // call starts from a delegitimated connection.
            LegitimationService.Delegitimate(Connection);
            return LegitimationService.Legitimate(Connection, NeededProtectionLevel.Write, true);
        }

        protected override Oam.IOamBlockDirectory GetSpecificBlockDirectory(ICoreObject onlineDevice)
        {
            return S7Connection?.Blocks;
        }

        protected override IFOnlineAccessProxy GetBlockAccessProxy(Oam.IOamBlock oamBlock)
        {
            // Unlike S7Connection, this hard cast throws InvalidCastException when Connection is
            // not an SPS7 connection.
            return ProxysFactory.CreateFOnlineBlockAccessClassic(oamBlock, (Oam.ISPS7Connection)Connection, null, OnlineOperandFactory, OnlineDevice);
        }

        private bool TryGetFastAccessToBlock<T>(bool isSystemInfo, bool isEngineDb, out T block)
        {
            block = default(T);

            // Fast access needs the online device to expose its offline CPU through
            // IUnspecificOnlineCpu.
            var unspecifiedOnlineCpu = OnlineDevice as IUnspecificOnlineCpu;

            if ((!isSystemInfo && !isEngineDb) || unspecifiedOnlineCpu == null)
                return false;

            var unspecifiedCpu = unspecifiedOnlineCpu.Cpu;

            // Skipped when the offline CPU's failsafe functionality is inactive; the caller then
            // scans the online DBs.
            if (unspecifiedCpu == null || !unspecifiedCpu.CpuInformation.IsFailsafeFunctionalityActive) 
                return false;


            foreach (var fBlock in unspecifiedCpu.GetAllBlocks().OfType<IFBlock>())
            {
                // The offline block name only supplies type and number; the online block at that
                // address must still be wrapped as the requested kind, otherwise the search
                // continues.
                if ((isSystemInfo && fBlock.Name.Equals("F_GLOBDB") || (isEngineDb && fBlock.Name.Equals("F_FENGDB"))))
                {
                    var onlineBlock = GetSystemOrEngineDb(fBlock.BlockType, fBlock.BlockNumber);
                    if ((isSystemInfo && onlineBlock is IFOnlineGlobDb) || (isEngineDb && onlineBlock is IFOnlineEngineDb))
                    {
                        block = (T)(object)onlineBlock;
                        return true;
                    }
                }
            }

            return false;
        }

        private IFOnlineBlock GetSystemOrEngineDb(BlockClass blockType, int blockNumber)
        {
            var collection = GetAllBlocks(false);
            var oamBlockType = OnlineUtilities.ConvertToOamBlockType(blockType);

            return GetIFOnlineBlock(oamBlockType, blockNumber, collection);
        }

        private IFOnlineBlock GetIFOnlineBlock(Oam.OamBlockType blockType, int blockNumber, Oam.IOamBlockCollection collection)
        {
            if (collection != null)
            {
                foreach (Oam.IOamBlock block in collection)
                {
                    // The first block matching both type and number wins.
                    if (block.Type == blockType && block.Number == blockNumber)
                    {
                        var blockAccessProxy = ProxysFactory.CreateFOnlineBlockAccessClassic(block, (Oam.ISPS7Connection)Connection, null, OnlineOperandFactory, OnlineDevice);

                        // Base-class checks choose the wrapper: system info DB first, then engine
                        // DB, else a plain online block.
                        if (IsFSystemInfoDb(blockAccessProxy))
                            return new Blocks.FOnlineGlobDb(blockAccessProxy);

                        if (IsFEngineDb(blockAccessProxy))
                            return new Blocks.FOnlineEngineDb(blockAccessProxy);

                        return new Blocks.FOnlineBlock(blockAccessProxy);
                    }
                }
            }

            // Null when the collection is null or holds no such block.
            return null;
        }

        private Oam.IOamBlockCollection GetAllBlocks(bool enableCpuCreatedBlockSearch)
        {
            // Fails before touching the cache when there is no SPS7 block directory.
            if (S7Connection?.Blocks == null)
                throw new S7OamConnectionException(20766);

            int result = 0;

            // On the first call, a snapshot is taken and filtered into the cache; if the snapshot
            // fails, the cache stays null and the next call tries again.
            if (m_OamBlockCollection == null)
            {
                result = S7Connection.Blocks.SmartReadSnapshot();

                if (result == 0)
                    m_OamBlockCollection = S7Connection.Blocks.Filter(GetBlockFilterCollection(GetSpecificBlockDirectory(null)), Oam.OamFilterFlags.Standard);
            }
            else if (!S7Connection.Blocks.IsUpToDate(m_OamBlockCollection, enableCpuCreatedBlockSearch))
            {
                // A stale cache is cleared and refilled through Update, which receives the field
                // by ref and may replace it.
                m_OamBlockCollection.Clear();
                result = S7Connection.Blocks.Update(ref m_OamBlockCollection, GetBlockFilterCollection(GetSpecificBlockDirectory(null)), Oam.OamFilterFlags.Standard);
            }


            // A non-zero status from the snapshot or the update becomes an
            // S7OamConnectionException carrying that status.
            if (result != 0)
                throw new S7OamConnectionException(result);

            return m_OamBlockCollection;
        }

        #region Fields
        /// <summary>
        /// Block collection shared by all block queries on this connection, built lazily and
        /// refreshed by GetAllBlocks.
        /// </summary>
        private Oam.IOamBlockCollection m_OamBlockCollection;
        #endregion Fields
    }
}
