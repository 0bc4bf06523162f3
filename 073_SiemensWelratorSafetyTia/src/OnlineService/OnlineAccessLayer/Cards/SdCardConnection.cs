/*
 * Reads and edits the safety objects on an SD memory card in a card reader through an OMS client
 * session, as a connection of the plus PLC family. GetCardReaderSession opens the session on
 * demand, as a normal or a snapshot session, and three properties record the session, that it is
 * open and its kind. CloseConnection closes it the matching way and resets them. Blocks, the
 * failsafe control, runtime groups, the ES version and web server users are all reached through
 * the session's proxy object root, where a -12 result from GetObjectFromID is not treated as an
 * error. Device downloads and device deletes do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Model.ProxesFactory;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.OnlineService.Blocks;
using Siemens.Welrator.Safety.Tia.OnlineService.Factories;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms;
using Siemens.Welrator.Safety.Interface.Exceptions.OMS;
using Error = Siemens.Automation.OMSPlus.Managed.Error;
using Siemens.Welrator.SystemDiagnosis.Basics.OMS;
using Siemens.Welrator.Safety.Interface.Exceptions;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Cards
{
    internal class SdCardConnection : OmspConnectionBase
    {
        private ICardReaderService CardReaderService { get; }
        /// <summary>
        /// The open card session, shared by every read and delete below. It is null until
        /// GetCardReaderSession gets one and null again after CloseConnection.
        /// </summary>
        private ClientSession SdCardSession { get; set; }
        /// <summary>
        /// Set only when the service returned a session. Together with the null check, it keeps
        /// GetCardReaderSession from opening a second one.
        /// </summary>
        private bool HasOpenedSdCardSession { get; set; }
        /// <summary>
        /// Records whether the open session is a snapshot. CloseConnection uses it to pick the
        /// matching close call, and UpdateCardReaderData uses it to decide whether to reread the
        /// store.
        /// </summary>
        private bool HasSnapShotSession { get; set; }

        protected override string PlcFamilyString => "plus";

        public SdCardConnection(IConnection connection,
                                Func<IProgrammableDevice> onlineDevice,
                                Func<IUnspecificCpu> offlineCpu,
                                ICardReaderService cardReaderService,
                                IProxysFactory proxysFactory,
                                IBlockFactory blockFactory,
                                Func<ICoreObject, IConnectionService> connectionService,
                                Func<ICoreObject, IFailsafeReleaseManagementService> releaseMgtService,
                                IOmsOnlineSource omsOnlineSource) : 
            base(connection, onlineDevice, offlineCpu, proxysFactory, blockFactory, 
                 releaseMgtService, connectionService, omsOnlineSource)
        {
            CardReaderService = cardReaderService;
        }

        public override bool IsBlockOnPlc(BlockClass blockType, int blockNumber)
        {
            throw GetNotSupportedException();
        }

        public override IEnumerable<IFOnlineBlock> GetBlocksFromCardReader
        {
            get
            {
                // Both the filter and the search flag are ignored by GetBlocks here. ToList forces
                // the whole read to happen now.
                return GetBlocks(AttributesFilter.InterfaceAttributesOrIgnore, enableCpuCreatedBlockSearch: false).ToList();
            }
        }

        public override IEnumerable<string> GetSerialNumbers()
        {
            return Enumerable.Empty<string>();
        }

        public override void OpenConnection()
        {
        }

        public override bool TryGetFBaseId(out long fBaseId)
        {
            // No F-base id can be read from a card, so the result is 0 with false.
            fBaseId = 0;
            return false;
        }

        public override void CloseConnection()
        {
            // Only a session this connection opened is closed. A snapshot session goes to
            // CloseSessionSnapshot and any other session to CloseSession.
            if (SdCardSession != null && HasOpenedSdCardSession)
            {
                if (HasSnapShotSession)
                {
                    CardReaderService.CloseSessionSnapshot(SdCardSession);
                }
                else
                {
                    CardReaderService.CloseSession(SdCardSession);
                }

                // All three are reset so that the next GetCardReaderSession asks the service for a
                // new session.
                SdCardSession = null;
                HasOpenedSdCardSession = false;
                HasSnapShotSession = false;
            }
        }

        public override bool IsValid()
        {
            return false;
        }

        public override IEnumerable<IFOnlineBlock> GetBlocks(AttributesFilter attributesFilter, bool enableCpuCreatedBlockSearch)
        {
            // Both arguments are ignored: the whole block tree of the session is read, or an empty
            // list is returned when there is no session.
            return ReadOnlineBlocks();
        }

        public override IEnumerable<IFOnlineBlock> GetBlocks(BlockClass blockType, AttributesFilter attributesFilter)
        {
            return null;
        }

        public override IEnumerable<IFOnlineBlock> GetBlocksFromEsOnlineTree()
        {
            return ReadOnlineBlocks();
        }

        /// <summary>
        /// The card's blocks are its ES online tree (as GetBlocksFromEsOnlineTree reads them); a block is found by
        /// its RID, null where the card holds none of it. The card holds no objects or UDTs besides its blocks.
        /// </summary>
        public override IFOnlineBlock GetBlockFromEsOnlineTree(uint rid)
        {
            // The full tree is read again on every call, and RIDs are compared one block at a
            // time.
            return ReadOnlineBlocks().FirstOrDefault(block => block.Rid == rid);
        }

        public override IFOnlineObject GetObjectFromEsOnlineTree(uint rid)
        {
            throw GetNotSupportedException();
        }

        public override IFOnlineUdt GetUdtFromEsOnlineTree(uint rid)
        {
            throw GetNotSupportedException();
        }

        public override IEnumerable<IFOnlineBlock> GetBlock(BlockClass blockType, int blockNumber, AttributesFilter attributesFilter)
        {
            return null;
        }

        public override IFOnlineBlock GetBlock(uint rid, OnlineSource source, AttributesFilter attributesFilter)
        {
            throw GetNotSupportedException();
        }

        public override TFOnlineBlock GetFOnlineBlock<TFOnlineBlock, TBlockHandle>(string blockHeaderName)
        {
            return default(TFOnlineBlock);
        }

        public override IFOnlineBlock GetOnlineSdb99()
        {
            return null;
        }

        public override List<IFOnlineCtrl1Idb> FindAllCtrl1Idbs(AttributesFilter attributesFilter)
        {
            return null;
        }

        public override IEnumerable<ISafetyModeSupportBlock> FindAllSafetyModeBlockIdbs(IList<int> blockNumbers, AttributesFilter attributesFilter)
        {
            return null;
        }

        public override void UpdateCardReaderData()
        {
            // Closing first clears the state, so the call below must open a new snapshot session
            // instead of returning the old one.
            CloseConnection();
            ClientSession session = GetCardReaderSession(true);
            if (session == null)
            {
                throw new FOnlineOmsException("Received no snapshot session from PE CardReaderService.");
            }

            // update only uses the HasOpenedSdSession, so if opened with an openSession we do not need to refresh after getting
            // an updated session from the PE
            if (HasSnapShotSession)
            {
                // ReadStore is given the drive letter of the slot that belongs to the online
                // device.
                ICardReaderSlotInfo info = CardReaderService.GetSlotInfo(OnlineDevice.ExtractEncapsulatedCoreObject());
                session.ProxyObjectRoot.ReadStore(info.DriveLetter);
            }
        }

        public override void InitializeCardReader(ICoreObject onlineControllerTarget)
        {
            // Opens a normal, non-snapshot session if none is open. The target argument is not
            // used; the online device is taken instead.
            GetCardReaderSession(false);
        }

        /// <summary>
        /// Any base-class use of the client session opens a normal session on first access.
        /// </summary>
        protected override ClientSession ClientSession => GetCardReaderSession(false);

        private ClientSession GetCardReaderSession(bool getSnapshotSession)
        {
            // A session is opened only when none is held. If one is already open, its kind stays
            // the same, so a snapshot request returns a normal session that is already open.
            if (SdCardSession == null && !HasOpenedSdCardSession)
            {
                try
                {
                    SdCardSession = getSnapshotSession ?
                            CardReaderService.GetSessionSnapshot(OnlineDevice.ExtractEncapsulatedCoreObject()) :
                            CardReaderService.GetSession(OnlineDevice.ExtractEncapsulatedCoreObject());
                }
                catch (ArgumentException)
                {
                    // An ArgumentException from the service becomes FOnlineConnectionException.
                    // The state stays unset, so a later call can try again.
                    throw new FOnlineConnectionException("Received no snapshot session from PE CardReaderService.");
                }

                // A null session leaves both flags false, so the next call asks the service again.
                if (SdCardSession != null)
                {
                    HasSnapShotSession = getSnapshotSession;
                    HasOpenedSdCardSession = true;
                }
            }

            return SdCardSession;
        }

        public override void CreateFailsafeControl()
        {
            // Creates the failsafe control object under its fixed RID with the name
            // FailsafeControl.
            CreateSafetyObject(7842u, FailsafeControl.ObjectRid, "FailsafeControl");
        }

        public override void CreateFailsafeRuntimeGroup(IEnumerable<IFRuntimegroup> runtimegroups)
        {
            // The i-th runtime group is created under the i-th RID of
            // FailsafeRuntimeGroup.ObjectRids. With more groups than RIDs, ElementAt throws
            // ArgumentOutOfRangeException.
            for (int iRtg = 0; iRtg < runtimegroups.Count(); iRtg++)
            {
                CreateSafetyObject(8157u, FailsafeRuntimeGroup.ObjectRids.ElementAt(iRtg), runtimegroups.ElementAt(iRtg).RuntimegroupName);
            }
        }

        public override IEnumerable<IFailsafeRuntimeGroup> GetFailsafeRuntimeGroups()
        {
            // Without a session the result is null, not an empty list.
            if (SdCardSession == null)
            {
                return null;
            }

            // Each fixed RID is looked up, and the ones that resolve to a group are kept in RID
            // order. An OMS error other than -12 propagates as FOnlineOmsAccessException.
            return FailsafeRuntimeGroup.ObjectRids.Where(objectId => GetFailesafeRuntimeGroup(objectId) != null)
                .Select(objectId => GetFailesafeRuntimeGroup(objectId)).ToList();
        }

        private IFailsafeRuntimeGroup GetFailesafeRuntimeGroup(uint objectId)
        {
            // The OMS object starts empty and is filled by GetObjectFromID. It is disposed on each
            // path that does not pass it to a proxy.
            Automation.OMSPlus.Managed.Object omsObject = new Automation.OMSPlus.Managed.Object();
            Error omsResult = SdCardSession.ProxyObjectRoot.GetObjectFromID(objectId, ref omsObject);

            // Any failure other than -12 throws with the OMS code, while -12 gives null below.
            if (!omsResult.Succeeded && (int)omsResult.Code != -12)
            {
                omsObject.Dispose();
                throw new FOnlineOmsAccessException(omsResult.CodeNumber, omsResult.CompleteCode);
            }

            if ((int)omsResult.Code == -12)
            {
                omsObject.Dispose();
                return null;
            }

            // On success the object is not disposed here. It is passed to a plus access proxy,
            // which the block factory wraps into a runtime group.
            IFOnlineAccessProxy proxy = ProxysFactory.CreateFOnlineBlockAccessPlus(Connection, omsObject, OnlineDevice);
            return BlockFactory.CreateFailsafeRuntimeGroup(proxy);
        }

        public override void DownloadFailsafeRuntimegroupToDevice(uint rtgRid)
        {
        }

        public override void DownloadFailsafeControlToDevice()
        {
        }

        public override void DeleteFailsafeControlFromOnlineTree()
        {
            // Without a session there is nothing to delete.
            if (SdCardSession == null)
            {
                return;
            }

            Automation.OMSPlus.Managed.Object omsRTG = new Automation.OMSPlus.Managed.Object();
            try
            {
                Error omsResult = SdCardSession.ProxyObjectRoot.GetObjectFromID(FailsafeControl.ObjectRid, ref omsRTG);
                // A -12 result passes CheckResult, so a missing control does not throw.
                CheckResult(omsResult);

                if (omsRTG.Parent != null) // OMS returns an error anyhow if above object could not be found in PLC
                {
                    omsResult = omsRTG.Parent.DeleteChildObject(omsRTG);
                }
                // Checked again so that a failed delete throws. When no delete ran, this repeats
                // the lookup check.
                CheckResult(omsResult);

            }
            finally
            {
                // The OMS object is disposed whether the lookup, the delete or a check throws.
                omsRTG.Dispose();
            }
        }

        public override void DeleteFailsafeRuntimeGroupsFromOnlineTree()
        {
            if (SdCardSession == null)
            {
                return;
            }

            // Every fixed runtime group RID is tried. A RID with no object passes CheckResult
            // without throwing.
            foreach (uint objectRid in FailsafeRuntimeGroup.ObjectRids)
            {
                DeleteRtgFromOnlineTree(objectRid);
            }
        }

        /// <summary>
        /// Uses the same lookup, delete and dispose sequence as
        /// DeleteFailsafeControlFromOnlineTree, for a single runtime group RID.
        /// </summary>
        private void DeleteRtgFromOnlineTree(uint rid)
        {
            Automation.OMSPlus.Managed.Object omsRTG = new Automation.OMSPlus.Managed.Object();
            try
            {
                Error omsResult = SdCardSession.ProxyObjectRoot.GetObjectFromID(rid, ref omsRTG);
                CheckResult(omsResult);

                if (omsRTG.Parent != null) // OMS returns an error anyhow if above object could not be found in PLC
                {
                    omsResult = omsRTG.Parent.DeleteChildObject(omsRTG);
                }
                CheckResult(omsResult);
            }
            finally
            {
                omsRTG.Dispose();
            }
        }

        public override void DeleteFailsafeControlFromOnlineDevice()
        {
        }

        public override void DeleteFailsafeRuntimeGroupsFromOnlineDevice()
        {
        }

        public override bool ExistsFailsafeControlOnOnlineDevice()
        {
            return false;
        }

        public override bool ExistsFailsafeControlInOnlineTree()
        {
            if (SdCardSession == null)
            {
                return false;
            }

            Automation.OMSPlus.Managed.Object omsObject = new Automation.OMSPlus.Managed.Object();
            try
            {
                Error omsResult = SdCardSession.ProxyObjectRoot.GetObjectFromID(FailsafeControl.ObjectRid, ref omsObject);
                // Success means the control exists and a -12 failure means it does not; any other
                // result throws with the OMS code.
                if (omsResult.Succeeded)
                {
                    return true;
                }
                else if (omsResult.Failed && (int)omsResult.Code == -12)
                {
                    return false;
                }
                throw new FOnlineOmsAccessException(omsResult.CodeNumber, omsResult.CompleteCode);
            }
            finally
            {
                // Only existence is needed, so the object is disposed on every path.
                omsObject.Dispose();
            }
        }

        public override void SetSafetyEsOnlineVersion(IFCpu fCpu)
        {
            // The version written is the CPU's safety program version, taken from its release
            // management service.
            Version esVersion = GetFailsafeReleaseManagementService(fCpu).GetSafetyProgramVersion(fCpu);
            ProxysFactory.CreateEsVersionAccess().SetEsVersionFromId(SdCardSession, esVersion);
        }

        public override Version GetSafetyEsOnlineVersion()
        {
            return ProxysFactory.CreateEsVersionAccess().GetEsVersionFromObjectId(SdCardSession);
        }

        public override void ResetSafetyEsOnlineVersion()
        {
            // An all-zero version is written as the reset value.
            Version esVersion = new Version(0, 0, 0, 0);
            ProxysFactory.CreateEsVersionAccess().SetEsVersionFromId(SdCardSession, esVersion);
        }

        public override IFailsafeControl GetFailsafeControl()
        {
            if (SdCardSession == null)
            {
                return null;
            }

            Automation.OMSPlus.Managed.Object omsObject = new Automation.OMSPlus.Managed.Object();
            Error omsResult = SdCardSession.ProxyObjectRoot.GetObjectFromID(FailsafeControl.ObjectRid, ref omsObject);
            // Same handling as GetFailesafeRuntimeGroup: -12 gives null and any other failure
            // throws.
            if (!omsResult.Succeeded && (int)omsResult.Code != -12)
            {
                omsObject.Dispose();
                throw new FOnlineOmsAccessException(omsResult.CodeNumber, omsResult.CompleteCode);
            }

            if ((int)omsResult.Code == -12)
            {
                omsObject.Dispose();
                return null;
            }

            IFOnlineAccessProxy proxy = ProxysFactory.CreateFOnlineBlockAccessPlus(Connection, omsObject, OnlineDevice);
            return BlockFactory.CreateFailsafeControl(proxy);
        }

        public override bool TryUploadFailsafeControlFromPlcToOnlineTree(out IFailsafeControl failsafeControl, AttributesFilter attributesFilter)
        {
            // Nothing is copied to an online tree here; the control is only read. OMS access
            // errors and a missing control both give false.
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

        public override bool TryUploadFailsafeRuntimegroupsFromPlcToOnlineTree(out IList<IFailsafeRuntimeGroup> runtimeGroups, AttributesFilter attributesFilter)
        {
            runtimeGroups = null;
            try
            {
                // A null result when there is no session and an empty list both give false;
                // success needs at least one group.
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
            // Falls back to 0 when the control is missing or could not be read.
            return TryGetFailsafeControl(out IFailsafeControl failsafeControl) ? failsafeControl.FCCconfig : 0;
        }

        public override uint GetOverallSignature()
        {
            return TryGetFailsafeControl(out IFailsafeControl failsafeControl) ? failsafeControl.OverallSignature : 0;
        }

        public override bool TryGetFailsafeProgramInfo(out IFailsafeProgramInfo fProgramInfo)
        {
            fProgramInfo = null;
            if (TryGetFailsafeControl(out IFailsafeControl failsafeControl))
            {
                // True only when a control was read and it carries program info.
                fProgramInfo = failsafeControl.FailsafeProgramInfo;
                return fProgramInfo != null;
            }

            return false;
        }

        public override bool TryGetWebServerUsers(out IList<Tuple<string, byte[]>> webServerUsers)
        {
            // On an access error the out value stays this empty list and the result is false. On
            // success it is replaced by the users read from the web server object with source
            // Device.
            webServerUsers = new List<Tuple<string, byte[]>>();
            try
            {
                webServerUsers = GetWebServerUsers(GetWebServerObject(SdCardSession, OnlineSource.Device));
            }
            catch (FOnlineOmsAccessException)
            {
                return false;
            }

            return true;
        }

        private void CheckResult(Error omsResult)
        {
            // Used by the delete paths: success and -12 pass quietly, and every other failure
            // throws.
            if (omsResult.Failed && (int)omsResult.Code != -12)
            {
                throw new FOnlineOmsAccessException(omsResult.CodeNumber, omsResult.CompleteCode);
            }
        }

        private IEnumerable<IFOnlineBlock> ReadOnlineBlocks()
        {
            if (SdCardSession != null)
            {
                // Blocks come from the session's object root. With no session the result is an
                // empty list, not null.
                return GetBlocksFrom(SdCardSession.ProxyObjectRoot);
            }

            return new List<IFOnlineBlock>();
        }

        protected override void HandleOmsResult(Error omsResult, Action omsDispose)
        {
            // On failure the OMS object is disposed and the card session is closed before
            // throwing, so a later call opens a new session.
            if (omsResult.Failed)
            {
                omsDispose();
                CloseConnection();
                throw new FOnlineOmsAccessException(omsResult.CodeNumber, omsResult.CompleteCode);
            }
        }

        private bool TryGetFailsafeControl(out IFailsafeControl failsafeControl)
        {
            // Used by GetFccConfig, GetOverallSignature and TryGetFailsafeProgramInfo. Access
            // errors and a missing control both give false.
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
    }
}
