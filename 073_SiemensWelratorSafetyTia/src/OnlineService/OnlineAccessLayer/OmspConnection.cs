// The program's connection access to a controller of the plus family over its OMS+ connection (OmspConnectionBase):
// the F-control, runtime groups, ES version and blocks of the session's online tree, over the framework's OMS+ objects,
// whose stand-ins reach no controller (the stand-in controller answers the S7 protocol alone, so no OMS+ connection is
// opened here and the members report not connected). What the controller itself holds and the tree does not name (the
// resource ids of its modules whose serial numbers are read, the attribute of its F-base id) stands in: with a session
// those reads throw InvalidOperationException that says so.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Exceptions.OMS;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Tia.OnlineService.Blocks;
using Siemens.Welrator.Safety.Tia.OnlineService.Factories;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms;
using Error = Siemens.Automation.OMSPlus.Managed.Error;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer
{
    /// <summary>
    /// Connection to a plus controller through the OMS+ session of its connection. The connection is opened and closed
    /// through the OMS+ connection handler of the target; without one every read reports nothing online.
    /// </summary>
    internal class OmspConnection : OmspConnectionBase
    {
        /// <summary>The folder of the failsafe program below the device's root (as GetBlocksFrom reads it).</summary>
        private const uint FailsafePlcFolderId = 3;
        /// <summary>OMS+ code of an object that is not there: passed over as "none".</summary>
        private const int ObjectNotFound = -12;

        private readonly IOnlineServiceBlFactory m_OnlineServiceBlFactory;
        private readonly IOnlineConverterFactory m_OnlineConverterFactory;
        private readonly ISynchronizeInvoke m_Synchronizer;
        private readonly IPasswordManager m_PasswordManager;
        private readonly Func<ICoreObject, IOmspConnectionHandler> m_OmspConnectionHandler;
        private IOmsLegitimationService m_LegitimationService;
        private OmspBackgroundDataCollector m_DataCollector;

        protected override string PlcFamilyString => "plus";

        public OmspConnection(IConnection connection,
                              Func<IProgrammableDevice> onlineDevice,
                              Func<IUnspecificCpu> offlineCpu,
                              IProxysFactory proxysFactory,
                              IBlockFactory blockFactory,
                              Func<ICoreObject, IConnectionService> connectionService,
                              IOnlineServiceBlFactory onlineServiceBlFactory,
                              Func<ICoreObject, IFailsafeReleaseManagementService> releaseManagementService,
                              IOnlineConverterFactory onlineConverterFactory,
                              ISynchronizeInvoke synchronizer,
                              IPasswordManager passwordManager,
                              Func<ICoreObject, IOmspConnectionHandler> omspConnectionHandler)
            : base(connection, onlineDevice, offlineCpu, proxysFactory, blockFactory, releaseManagementService, connectionService,
                   onlineServiceBlFactory.CreateOmsOnlineSource())
        {
            m_OnlineServiceBlFactory = onlineServiceBlFactory;
            m_OnlineConverterFactory = onlineConverterFactory;
            m_Synchronizer = synchronizer;
            m_PasswordManager = passwordManager;
            m_OmspConnectionHandler = omspConnectionHandler;
        }

        /// <summary>The session of the OMS+ connection; null while none is open.</summary>
        protected override ClientSession ClientSession => (Connection as IOMSConnection)?.ClientSession;

        /// <summary>The legitimation of the online device, made on first use.</summary>
        private IOmsLegitimationService LegitimationService =>
            m_LegitimationService ?? (m_LegitimationService = m_OnlineServiceBlFactory.CreateOmsLegitimationService(OnlineDevice));

        #region Connection

        /// <summary>
        /// Opens the OMS+ connection to the target through its connection handler; does nothing while connected or
        /// without a target.
        /// </summary>
        public override void OpenConnection()
        {
            if (IsConnected || Target == null)
            {
                return;
            }

            Connection = m_OmspConnectionHandler(Target).OpenConnection(Target);
        }

        public override void CloseConnection()
        {
            if (Connection != null && Target != null)
            {
                m_OmspConnectionHandler(Target).CloseConnection(Connection);
            }
        }

        public override bool IsValid()
        {
            return ClientSession != null && ClientSession.ObjectState != ObjectStateType.kZombie;
        }

        /// <summary>
        /// Forces a new check of the write legitimation of the connection.
        /// </summary>
        public override bool ForceCheckFailsafeAccessLegitimation()
        {
            return LegitimationService.ForceCheckLegitimationForSpecificLevel(Connection as IOMSConnection, ServiceLegitimationLevel.MemoryWriteAccess);
        }

        /// <summary>
        /// Collects the F-program info, overall signature and version in the background, over the open connection or
        /// one the connection service opens for it; the result reaches the callback.
        /// </summary>
        public override void BeginOpenConnectionAndGetData(Action<IAsyncDataDto> updateCallBack)
        {
            m_DataCollector?.Dispose();
            m_DataCollector = new OmspBackgroundDataCollector(Target, GetConnectionService(Target), m_PasswordManager, m_OnlineConverterFactory, m_Synchronizer);
            m_DataCollector.BeginOpenConnectionAndGetData(updateCallBack,
                (level, connection) => LegitimationService.ForceCheckLegitimationForSpecificLevel(connection, level),
                Connection);
        }

        protected override void FreeAdditionalRessources()
        {
            m_DataCollector?.Dispose();
            m_DataCollector = null;
            m_LegitimationService?.FreeAdditionalRessources();
        }

        protected override void HandleOmsResult(Error omsResult, Action omsDispose)
        {
            if (omsResult.Failed)
            {
                omsDispose();
                throw new FOnlineOmsAccessException(omsResult.CodeNumber, omsResult.CompleteCode);
            }
        }

        public override IEnumerable<string> GetSerialNumbers()
        {
            if (ClientSession == null)
            {
                return Enumerable.Empty<string>();
            }

            throw new InvalidOperationException("The resource ids of the controller's modules are the controller's own; the controller is not here.");
        }

        public override bool TryGetFBaseId(out long fBaseId)
        {
            fBaseId = 0;
            if (ClientSession == null)
            {
                return false;
            }

            throw new InvalidOperationException("The F-base id is an attribute of the controller's own; the controller is not here.");
        }

        #endregion

        #region Blocks

        public override bool IsBlockOnPlc(BlockClass blockType, int blockNumber)
        {
            return GetBlock(blockType, blockNumber, AttributesFilter.MetaOnly).Any();
        }

        public override IEnumerable<IFOnlineBlock> GetBlocksFromCardReader => throw GetNotSupportedException();

        public override void UpdateCardReaderData() => throw GetNotSupportedException();

        public override void InitializeCardReader(ICoreObject onlineControllerTarget) => throw GetNotSupportedException();

        /// <summary>
        /// Reads the failsafe program folder of the device into the session's tree and gives its F-blocks; none
        /// without a session.
        /// </summary>
        public override IEnumerable<IFOnlineBlock> GetBlocks(AttributesFilter attributesFilter, bool enableCpuCreatedBlockSearch)
        {
            if (ClientSession == null)
            {
                return new List<IFOnlineBlock>();
            }

            Automation.OMSPlus.Managed.Object[] found = null;
            OmsOnlineSource.OnlineExplore(ClientSession, new Rid(FailsafePlcFolderId), null, true, null, attributesFilter, ref found);
            return GetBlocksFrom(ClientSession.ProxyObjectRoot);
        }

        public override IEnumerable<IFOnlineBlock> GetBlocks(BlockClass blockType, AttributesFilter attributesFilter)
        {
            return GetBlocks(attributesFilter, false).Where(block => block.BlockType == blockType).ToList();
        }

        public override IEnumerable<IFOnlineBlock> GetBlock(BlockClass blockType, int blockNumber, AttributesFilter attributesFilter)
        {
            return GetBlocks(blockType, attributesFilter).Where(block => block.Number == blockNumber).ToList();
        }

        /// <summary>
        /// The block of the id, from the device or the session's tree; null where there is none.
        /// </summary>
        public override IFOnlineBlock GetBlock(uint rid, OnlineSource source, AttributesFilter attributesFilter)
        {
            var omsObject = GetOmsObject(rid, source, attributesFilter);
            return omsObject == null ? null : BlockFactory.CreateFOnlineBlock(ProxysFactory.CreateFOnlineBlockAccessPlus(Connection, omsObject, OnlineDevice));
        }

        public override IEnumerable<IFOnlineBlock> GetBlocksFromEsOnlineTree()
        {
            return ClientSession == null ? new List<IFOnlineBlock>() : GetBlocksFrom(ClientSession.ProxyObjectRoot);
        }

        public override IFOnlineBlock GetBlockFromEsOnlineTree(uint rid)
        {
            return GetBlock(rid, OnlineSource.EsTree, AttributesFilter.AllAttributes);
        }

        public override IFOnlineObject GetObjectFromEsOnlineTree(uint rid)
        {
            var omsObject = GetOmsObject(rid, OnlineSource.EsTree, AttributesFilter.AllAttributes);
            return omsObject == null ? null : BlockFactory.CreateFOnlineObject(ProxysFactory.CreateFOnlineBlockAccessPlus(Connection, omsObject, OnlineDevice));
        }

        public override IFOnlineUdt GetUdtFromEsOnlineTree(uint rid)
        {
            var omsObject = GetOmsObject(rid, OnlineSource.EsTree, AttributesFilter.AllAttributes);
            return omsObject == null ? null : BlockFactory.CreateFOnlineUdt(ProxysFactory.CreateFOnlineBlockAccessPlus(Connection, omsObject, OnlineDevice));
        }

        /// <summary>The system and engine DBs by header name are the classic family's (as the SD card gives none).</summary>
        public override T GetFOnlineBlock<T, TU>(string blockHeaderName)
        {
            return default(T);
        }

        /// <summary>The plus family has no SDB, no control IDBs and no safety mode IDBs of the classic family.</summary>
        public override IFOnlineBlock GetOnlineSdb99()
        {
            return null;
        }

        public override List<IFOnlineCtrl1Idb> FindAllCtrl1Idbs(AttributesFilter attributesFilter)
        {
            return new List<IFOnlineCtrl1Idb>();
        }

        public override IEnumerable<ISafetyModeSupportBlock> FindAllSafetyModeBlockIdbs(IList<int> blockNumbers, AttributesFilter attributesFilter)
        {
            return Enumerable.Empty<ISafetyModeSupportBlock>();
        }

        #endregion

        #region F-control and runtime groups

        public override void CreateFailsafeControl()
        {
            CreateSafetyObject(7842u, FailsafeControl.ObjectRid, "FailsafeControl");
        }

        /// <summary>
        /// The n-th runtime group gets the n-th object id, as on the SD card.
        /// </summary>
        public override void CreateFailsafeRuntimeGroup(IEnumerable<IFRuntimegroup> runtimegroups)
        {
            var groups = runtimegroups.ToList();
            for (int iRtg = 0; iRtg < groups.Count; iRtg++)
            {
                CreateSafetyObject(8157u, FailsafeRuntimeGroup.ObjectRids.ElementAt(iRtg), groups[iRtg].RuntimegroupName);
            }
        }

        public override IEnumerable<IFailsafeRuntimeGroup> GetFailsafeRuntimeGroups()
        {
            if (ClientSession == null)
            {
                return null;
            }

            return FailsafeRuntimeGroup.ObjectRids.Select(rid => GetTreeObject(rid)).Where(omsObject => omsObject != null)
                .Select(omsObject => BlockFactory.CreateFailsafeRuntimeGroup(ProxysFactory.CreateFOnlineBlockAccessPlus(Connection, omsObject, OnlineDevice)))
                .ToList();
        }

        public override IFailsafeControl GetFailsafeControl()
        {
            var omsObject = ClientSession == null ? null : GetTreeObject(FailsafeControl.ObjectRid);
            return omsObject == null ? null : BlockFactory.CreateFailsafeControl(ProxysFactory.CreateFOnlineBlockAccessPlus(Connection, omsObject, OnlineDevice));
        }

        /// <summary>Loads the runtime group of the session's tree into the device.</summary>
        public override void DownloadFailsafeRuntimegroupToDevice(uint rtgRid)
        {
            DownloadToDevice(rtgRid);
        }

        public override void DownloadFailsafeControlToDevice()
        {
            DownloadToDevice(FailsafeControl.ObjectRid);
        }

        public override void DeleteFailsafeControlFromOnlineTree()
        {
            DeleteFromTree(FailsafeControl.ObjectRid);
        }

        public override void DeleteFailsafeRuntimeGroupsFromOnlineTree()
        {
            foreach (uint rid in FailsafeRuntimeGroup.ObjectRids)
            {
                DeleteFromTree(rid);
            }
        }

        public override void DeleteFailsafeControlFromOnlineDevice()
        {
            DeleteFromDevice(FailsafeControl.ObjectRid);
        }

        public override void DeleteFailsafeRuntimeGroupsFromOnlineDevice()
        {
            foreach (uint rid in FailsafeRuntimeGroup.ObjectRids)
            {
                DeleteFromDevice(rid);
            }
        }

        public override bool ExistsFailsafeControlOnOnlineDevice()
        {
            return ClientSession != null && GetOmsObject(FailsafeControl.ObjectRid, OnlineSource.Device, AttributesFilter.MetaOnly) != null;
        }

        public override bool ExistsFailsafeControlInOnlineTree()
        {
            return ClientSession != null && GetTreeObject(FailsafeControl.ObjectRid) != null;
        }

        /// <summary>
        /// Reads the F-control from the device into the session's tree; false when the device gives none or the read
        /// fails.
        /// </summary>
        public override bool TryUploadFailsafeControlFromPlcToOnlineTree(out IFailsafeControl failsafeControl, AttributesFilter attributesFilter)
        {
            failsafeControl = null;
            try
            {
                if (ClientSession == null || GetOmsObject(FailsafeControl.ObjectRid, OnlineSource.Device, attributesFilter) == null)
                {
                    return false;
                }
                failsafeControl = GetFailsafeControl();
            }
            catch (FOnlineOmsAccessException)
            {
                return false;
            }

            return failsafeControl != null;
        }

        public override bool TryUploadFailsafeRuntimegroupsFromPlcToOnlineTree(out IList<IFailsafeRuntimeGroup> runtimeGroups, AttributesFilter attributesFilter)
        {
            runtimeGroups = null;
            try
            {
                if (ClientSession == null)
                {
                    return false;
                }
                foreach (uint rid in FailsafeRuntimeGroup.ObjectRids)
                {
                    GetOmsObject(rid, OnlineSource.Device, attributesFilter);
                }
                runtimeGroups = GetFailsafeRuntimeGroups()?.ToList();
            }
            catch (FOnlineOmsAccessException)
            {
                return false;
            }

            return runtimeGroups != null && runtimeGroups.Count > 0;
        }

        public override uint GetFccConfig()
        {
            return TryGetFailsafeControl(out IFailsafeControl failsafeControl) ? failsafeControl.FCCconfig : 0;
        }

        public override uint GetOverallSignature()
        {
            return TryGetFailsafeControl(out IFailsafeControl failsafeControl) ? failsafeControl.OverallSignature : 0;
        }

        public override bool TryGetFailsafeProgramInfo(out IFailsafeProgramInfo fProgramInfo)
        {
            fProgramInfo = TryGetFailsafeControl(out IFailsafeControl failsafeControl) ? failsafeControl.FailsafeProgramInfo : null;
            return fProgramInfo != null;
        }

        public override bool TryGetWebServerUsers(out IList<Tuple<string, byte[]>> webServerUsers)
        {
            webServerUsers = new List<Tuple<string, byte[]>>();
            if (ClientSession == null)
            {
                return false;
            }
            try
            {
                webServerUsers = GetWebServerUsers(GetWebServerObject(ClientSession, OnlineSource.Device));
            }
            catch (FOnlineOmsAccessException)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region ES version

        public override void SetSafetyEsOnlineVersion(IFCpu fCpu)
        {
            Version esVersion = GetFailsafeReleaseManagementService(fCpu).GetSafetyProgramVersion(fCpu);
            ProxysFactory.CreateEsVersionAccess().SetEsVersionRemote(ClientSession, esVersion);
        }

        public override Version GetSafetyEsOnlineVersion()
        {
            return ProxysFactory.CreateEsVersionAccess().GetEsVersionRemote(ClientSession);
        }

        public override void ResetSafetyEsOnlineVersion()
        {
            ProxysFactory.CreateEsVersionAccess().SetEsVersionRemote(ClientSession, new Version(0, 0, 0, 0));
        }

        #endregion

        #region private methods

        /// <summary>The object of the id in the session's tree; null where it is not there.</summary>
        private Automation.OMSPlus.Managed.Object GetTreeObject(uint rid)
        {
            Automation.OMSPlus.Managed.Object omsObject = null;
            Error omsResult = ClientSession.ProxyObjectRoot.GetObjectFromID(rid, ref omsObject);
            if (omsResult.Failed && (int)omsResult.Code == ObjectNotFound)
            {
                return null;
            }
            HandleOmsResult(omsResult);
            return omsObject;
        }

        /// <summary>The object of the id read from the source; null without a session or where the source gives none.</summary>
        private Automation.OMSPlus.Managed.Object GetOmsObject(uint rid, OnlineSource source, AttributesFilter attributesFilter)
        {
            if (ClientSession == null)
            {
                return null;
            }
            if (source == OnlineSource.EsTree)
            {
                return GetTreeObject(rid);
            }

            Automation.OMSPlus.Managed.Object omsObject = null;
            OmsOnlineSource.Explore(ClientSession, rid, false, source, attributesFilter, ref omsObject);
            return omsObject;
        }

        private void DownloadToDevice(uint rid)
        {
            var omsObject = ClientSession == null ? null : GetTreeObject(rid);
            if (omsObject == null)
            {
                return;
            }

            int requestId = 0;
            Automation.OMSPlus.Managed.Object response = null;
            HandleOmsResult(ClientSession.DownloadObject(omsObject, true, 0, true, omsObject.Parent?.RID ?? new Rid(), PlacementHint.DontCare,
                new Rid(), null, ref requestId, ref response));
        }

        private void DeleteFromTree(uint rid)
        {
            var omsObject = ClientSession == null ? null : GetTreeObject(rid);
            if (omsObject?.Parent != null)
            {
                HandleOmsResult(omsObject.Parent.DeleteChildObject(omsObject), omsObject.Dispose);
            }
        }

        private void DeleteFromDevice(uint rid)
        {
            if (ClientSession == null)
            {
                return;
            }

            int requestData = 0;
            Error omsResult = ClientSession.DeleteObjectRemote(new Rid(rid), 0, ref requestData);
            if (omsResult.Failed && (int)omsResult.Code != ObjectNotFound)
            {
                HandleOmsResult(omsResult);
            }
        }

        private bool TryGetFailsafeControl(out IFailsafeControl failsafeControl)
        {
            failsafeControl = null;
            try
            {
                failsafeControl = GetFailsafeControl();
            }
            catch (FOnlineOmsAccessException)
            {
                return false;
            }

            return failsafeControl != null;
        }

        #endregion
    }
}
