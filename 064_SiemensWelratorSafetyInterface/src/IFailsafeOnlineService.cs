/*
 * Declares the online-side service for one failsafe PLC, exposing its connection, offline
 * controller target and IFailsafeConnection, and offering block lookup, signatures, program info,
 * failsafe control and runtime-group transfer. Many members share names with IFailsafeConnection
 * members but add a cache flag, a CPU argument or a runtime-group count. Many reads take a
 * useCacheIfPossible flag that defaults to true, so a call that omits it passes true. Three events
 * report connection state, online data changes and the coming disposal that invalidates the
 * connections.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Util;

namespace Siemens.Welrator.Safety.Interface
{
   public interface IFailsafeOnlineService : IDisposable
   {
      /// <summary>
      /// Raised with OnlineStateEventArgs when the connection state changes.
      /// </summary>
      event EventHandler<OnlineStateEventArgs> ConnectionStateChanged;

      // Is raised when this object is about to be disposed (by the Dispose method) or Dispose has been called by an external call.
      // The connections become invalid in eigher case
      event EventHandler<EventArgs> FailsafeOnlineServiceCanBeDisposed;

      /// <summary>
      /// Raised with OnlineDataChangedStatusEventArgs when failsafe online data changes.
      /// </summary>
      event EventHandler<OnlineDataChangedStatusEventArgs> FailsafeOnlineDataChanged;

      bool IsAssociatedPlcOnline { get; }

      IConnection Connection { get; }
      ICoreObject OfflineControllerTarget { get; }
      IFailsafeConnection FailsafeConnection { get; } 
      /// <summary>
      /// Unlike the IFailsafeConnection method of the same name, this one takes a cache flag,
      /// defaulting to true.
      /// </summary>
      uint GetOverallSignature(bool useCacheIfPossible = true);
      bool IsBlockOnPlc(BlockClass blockType, int blockNumber);
      bool HasTemporaryConnection();
      bool RequestSafetyPlcAuthorization();
      /// <summary>
      /// CPU-created block search defaults to off and cache use to on;
      /// IFailsafeConnection.GetBlocks takes the filter and search flag but no cache flag.
      /// </summary>
      IEnumerable<IFOnlineBlock> GetCompleteDirectoryInformation(AttributesFilter attributesFilter, bool enableCpuCreatedBlockSearch = false, bool useCacheIfPossible = true);
      IEnumerable<IFOnlineBlock> GetBlocksFromEsOnlineTree();
      uint GetFccConfig(bool useCacheIfPossible = true);
      /// <summary>
      /// Takes no cache flag, unlike GetFccConfig above.
      /// </summary>
      uint GetFccConfigWithException();
      bool IsCpuInRun();
      /// <summary>
      /// Overloads test either an F object or a controller target.
      /// </summary>
      bool IsOnlineObject(IFObject block);
      bool IsOnlineObject(ICoreObject controllerTarget);
      IFOnlineBlock GetOnlineBlock(BlockClass type, int number, AttributesFilter attributesFilter);
      /// <summary>
      /// Searches a list the caller already holds, so one result of GetCompleteDirectoryInformation
      /// can serve several lookups.
      /// </summary>
      IFOnlineBlock GetOnlineBlockFromList(BlockClass type, int number, AttributesFilter attributesFilter, IEnumerable<IFOnlineBlock> allFOnlineBlocks);
      IFOnlineBlock GetOnlineBlock(uint rid, OnlineSource source, AttributesFilter attributesFilter);
      IFOnlineBlock GetOnlineBlockFromEsOnlineTree(uint rid);
      IFOnlineObject GetOnlineObjectFromEsOnlineTree(uint rid);
      IFOnlineUdt GetOnlineUdtFromEsOnlineTree(uint rid);
      IFOnlineBlock GetOnlineSdb99();
      /// <summary>
      /// The global DB, password data and engine DB getters each take the same cache flag,
      /// defaulting to true.
      /// </summary>
      IFOnlineGlobDb GetFOnlineGlobDb(bool useCacheIfPossible = true);
      IOnlinePasswordData GetOnlinePasswordData(bool useCacheIfPossible = true);
      IFOnlineEngineDb GetFOnlineFEngDb(bool useCacheIfPossible = true);
      bool TryGetFailsafeProgramInfo(out IFailsafeProgramInfo fProgramInfo, bool useCacheIfPossible = true);
      List<IFOnlineCtrl1Idb> FindAllCtrl1Idbs(AttributesFilter attributesFilter);
      IFOnlineCtrl1Idb GetFOnlineCtrl1Idb(int blockNumber, AttributesFilter attributesFilter);
      IFOnlinePasswordUtilities GetOnlineFPasswordUtilities();
      /// <summary>
      /// Takes the online program block folder; the UDT variant below takes the online user data
      /// type folder.
      /// </summary>
      IEnumerable<ICoreObject> CreateAndGetTransientBlocks(ICoreObject onlineProgramBlock);
      IEnumerable<ICoreObject> CreateAndGetTransientUdts(ICoreObject onlineUserDataTypeFolder);
      /// <summary>
      /// Overloads take an online core object or an unspecific online CPU.
      /// </summary>
      bool IsActiveFPlc(ICoreObject onlineTarget);
      bool HasActiveSupportedFPlc(bool useCacheIfPossible = true);
      bool IsActiveFPlc(IUnspecificOnlineCpu onlineCpu);

      /// <summary>
      /// Creates the current snapshot of the failsafe control and uploads it to the plc
      /// </summary>
      void CreateFailsafeControl();

      /// <summary>
      /// Creates the current snapshot of the failsafe control and uploads it to the plc
      /// </summary>
      void DownloadFailsafeControlToDevice(IFCpu fCpu);

      /// <summary>
      /// Takes a runtime group by rid; the GetBlockRid overloads below return uint rids.
      /// </summary>
      void DownloadFailsafeRuntimeGroupToDevice(uint rtgRid);

      void DeleteFailsafeControlFromOnlineTree();

      void DeleteFailsafeRuntimeGroupsFromOnlineTree();

      void DeleteFailsafeRuntimeGroupsFromOnlineDevice();

      void DeleteFailsafeControlFromOnlineDevice();

      bool ExistsFailsafeControlOnOnlineDevice();

      bool ExistsFailsafeControlInOnlineTree();

      /// <summary>
      /// Sets the safety es version for the current session, does not require an transaction
      /// </summary>
      void SetSafetyEsVersionRemote(IFCpu fCpu);

      System.Version GetSafetyEsVersionRemote();

      void ResetSafetyEsVersionRemote();

      IFailsafeControl GetFailsafeControl();

      bool TryUploadFailsafeControlFromPlcToOnlineTree(out IFailsafeControl failsafeControl, AttributesFilter attributesFilter);

      /// <summary>
      /// Unlike the IFailsafeConnection variant, this one also takes the count of offline runtime
      /// groups.
      /// </summary>
      bool TryUploadFailsafeRuntimegroupsFromPlcToOnlineTree(int offlineRuntimegroupsCount, out IList<IFailsafeRuntimeGroup> runtimeGroups, AttributesFilter attributesFilter);

      /// <summary>
      /// Pairs with HasTemporaryConnection above.
      /// </summary>
      void CloseTemporaryConnections();

      /// <summary>
      /// Takes no block numbers or filter, unlike FindAllSafetyModeBlocksIdbs on
      /// IFailsafeConnection.
      /// </summary>
      IEnumerable<ISafetyModeSupportBlock> FindAllSafetyModeBlockIdbs();

      bool TryGetSafetyModeBlockInfos(out IList<ISafetyModeBlockInfo> safetyModeBlockInfos);

      void UpdateCardReaderData();

      uint GetBlockRid(ICoreObject objectToLoad);

      /// <summary>
      /// Try get block rids. Failsafe blocks in the feature library return false (until TIA13)
      /// </summary>
      bool TryGetBlockRid(ICoreObject objectToLoad, out uint rid);
      /// <summary>
      /// Overload for a typed offline block; the overload above takes a core object.
      /// </summary>
      uint GetBlockRid(IOfflineBlockBase block);

      void CreateFailsafeRuntimeGroup(IEnumerable<IFRuntimegroup> runtimegroups);

      IEnumerable<IFailsafeRuntimeGroup> GetFailsafeRuntimeGroups();

      ICoreObject GetOnlineProgramFolder(ICoreObject controllerTarget);

      bool TryGetWebServerUsers(out IList<Tuple<string, byte[]>> webServerUsers);

      /// <summary>
      /// Takes an Action callback as its only argument.
      /// </summary>
      void BeginGetDataAsync(Action pnvUpdateFunc);

      IEnumerable<string> GetSerialNumbers();

      bool TryGetFBaseId(out long fBaseId);

      bool IsPlusConnection();
   }
}
