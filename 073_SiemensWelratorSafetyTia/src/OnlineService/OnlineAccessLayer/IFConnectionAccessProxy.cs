/*
 * Access layer over one online connection to a controller: it opens, closes and validates the
 * connection and queries blocks by class, number, rid, ES online tree or card reader. It manages
 * the failsafe control and runtime groups, which are handled separately in the online tree and on
 * the device, and reads signatures, program info, web server users and the ES online version.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer
{
    internal interface IFConnectionAccessProxy
    {
        IConnection Connection { get; set; }

        bool IsConnected { get; }

        bool IsBlockOnPlc(BlockClass blockType, int blockNumber);

        void DisposeConnection();

        void OpenConnection();

        void CloseConnection();

        bool IsValid();

        IEnumerable<IFOnlineBlock> GetBlocks(AttributesFilter attributesFilter, bool enableCpuCreatedBlockSearch);

        IEnumerable<IFOnlineBlock> GetBlocks(BlockClass blockType, AttributesFilter attributesFilter);

        IEnumerable<IFOnlineBlock> GetBlocksFromEsOnlineTree();

        /// <summary>
        /// Returns a sequence for a block class and number, whereas the rid overload below returns
        /// one block and also takes an online source.
        /// </summary>
        IEnumerable<IFOnlineBlock> GetBlock(BlockClass blockType, int blockNumber, AttributesFilter attributesFilter);

        IFOnlineBlock GetBlock(uint rid, OnlineSource source, AttributesFilter attributesFilter);

        /// <summary>
        /// TU must have a public parameterless constructor; the block is looked up by its header
        /// name and returned as T.
        /// </summary>
        T GetFOnlineBlock<T, TU>(string blockHeaderName) where T : IFOnlineBlock where TU : new();

        IFOnlineBlock GetOnlineSdb99();

        List<IFOnlineCtrl1Idb> FindAllCtrl1Idbs(AttributesFilter attributesFilter);

        void InitializeCardReader(ICoreObject onlineControllerTarget);

        IEnumerable<IFOnlineBlock> GetBlocksFromCardReader { get; }

        /// <summary>
        /// Plain method: the interface does not derive from IDisposable, so a using statement
        /// cannot take a value of this type directly.
        /// </summary>
        void Dispose();

        IFOnlineBlock GetBlockFromEsOnlineTree(uint rid);

        IFOnlineObject GetObjectFromEsOnlineTree(uint rid);

        IFOnlineUdt GetUdtFromEsOnlineTree(uint rid);

        /// <summary>
        /// Creating in the online tree and downloading to the device are separate calls, as are the
        /// tree and device variants of the deletes below.
        /// </summary>
        void CreateFailsafeControl();

        void DownloadFailsafeControlToDevice();

        void DeleteFailsafeControlFromOnlineTree();

        void DeleteFailsafeRuntimeGroupsFromOnlineTree();

        void DeleteFailsafeControlFromOnlineDevice();

        void DeleteFailsafeRuntimeGroupsFromOnlineDevice();

        /// <summary>
        /// Check if safety control is inialized on the device.
        /// </summary>
        bool ExistsFailsafeControlOnOnlineDevice();

        /// <summary>
        /// Check if safety control is inialized in the online tree.
        /// </summary>
        bool ExistsFailsafeControlInOnlineTree();

        /// <summary>
        /// The version is set from an FOM CPU object and read back as a System.Version.
        /// </summary>
        void SetSafetyEsOnlineVersion(Interface.FOM.IFCpu fCpu);

        Version GetSafetyEsOnlineVersion();

        void ResetSafetyEsOnlineVersion();
        
        IFailsafeControl GetFailsafeControl();

        /// <summary>
        /// Both uploads report success through the return value and hand the uploaded objects out;
        /// check the result before using them.
        /// </summary>
        bool TryUploadFailsafeControlFromPlcToOnlineTree(out IFailsafeControl failsafeControl, AttributesFilter attributesFilter);

        bool TryUploadFailsafeRuntimegroupsFromPlcToOnlineTree(out IList<IFailsafeRuntimeGroup> runtimeGroups, AttributesFilter attributesFilter);

        uint GetFccConfig();

        uint GetOverallSignature();

        bool TryGetFailsafeProgramInfo(out IFailsafeProgramInfo fProgramInfo);

        IEnumerable<ISafetyModeSupportBlock> FindAllSafetyModeBlockIdbs(IList<int> blockNumbers, AttributesFilter attributesFilter);

        void UpdateCardReaderData();

        void CreateFailsafeRuntimeGroup(IEnumerable<Interface.FOM.IFRuntimegroup> runtimegroups);

        IEnumerable<IFailsafeRuntimeGroup> GetFailsafeRuntimeGroups();

        /// <summary>
        /// Downloads the failsafe runtimegroup from the tree to the plc.
        /// </summary>
        /// <param name="rtgRid">Rid of the failsafe runtimegroup.</param>
        void DownloadFailsafeRuntimegroupToDevice(uint rtgRid);

        /// <summary>
        /// On success yields a list of pairs, each holding a string and a byte array.
        /// </summary>
        bool TryGetWebServerUsers(out IList<Tuple<string, byte[]>> webServerUsers);

        /// <summary>
        /// Takes the same callback type as IGoOnlineConnection.BeginGetDataAsync, and the method
        /// below takes the broker type of SubscribeMultiEsChangesFor.
        /// </summary>
        void BeginOpenConnectionAndGetData(Action<IAsyncDataDto> updateCallBack);

        void TrySubscribeCallbackForOnlineMultiEsChanges(Tia.OnlineService.EventHandler.ICpuGranularCallbackbroker cpuGranularCallbackbroker);

        /// <summary>
        /// Checks the failsafe access legitimation.
        /// </summary>
        /// <returns><c>true</c>, if the access is legitimated, otherwise return <c>false</c></returns>
        bool ForceCheckFailsafeAccessLegitimation();
    }
}
