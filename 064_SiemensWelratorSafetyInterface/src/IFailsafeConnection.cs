using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.PersistentLogging;
using Siemens.Automation.OnlineAccess;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Identity;

namespace Siemens.Welrator.Safety.Interface
{
   /// <summary>
   /// An instance of this interface represents a connection to a failsafe PLC
   /// </summary>
   public interface IFailsafeConnection : IDisposable
   {
      /// <summary>
      /// Identifier that tells this F connection apart from others.
      /// </summary>
      string FConnectionIdentifier { get; }
      /// <summary>
      /// IsConnected reports the state of the connection, while IsAssociatedPlcOnline concerns the
      /// PLC linked to the offline target.
      /// </summary>
      bool IsConnected { get; }
      IConnection Connection { get; }
      ICoreObject OfflineControllerTarget { get; }
      ICoreObject OnlineControllerTarget { get; }

      /// <summary>
      /// Returns the online device to whom the connection was build on
      /// </summary>
      /// <returns>the online device to whom the connection was build on</returns>
      IProgrammableDevice OnlineDevice { get; }

      /// <summary>
      /// Returns the online device of the offline controller target
      /// </summary>
      /// <returns>the online device of the offline controller target</returns>
      IProgrammableDevice OnlineDeviceFromOfflineCpu { get; }
      /// <summary>
      /// True when the PLC of the offline target is online.
      /// </summary>
      bool IsAssociatedPlcOnline { get; }

      // Will be raised, when the PLC goes online or offline.
      event EventHandler<PropertyAdapterUpdateEventArgs> OperationModeChanged;

      // Gets raised, if the connection is about to be destroyed
      event EventHandler<EventArgs> FailsafeConnectionDisposing;

      /// <summary>
      /// Check IsValid before use; the connection can become invalid once
      /// FailsafeConnectionDisposing has been raised.
      /// </summary>
      bool IsValid();

      /// <summary>
      /// Shortcut for GetBlocks with the default filter and the search for CPU-created blocks
      /// turned on.
      /// </summary>
      IEnumerable<IFOnlineBlock> GetAllBlocksWithDefaultFilterAndWithCpuCreatedBlocksDuringLoad();

      /// <summary>
      /// Gets up to three different lists, one for DBs, one for FBs and one for FCs
      /// If everything succeeds, the numer of different lists = 3
      /// If all Ids are specified, the nr of lists = 1 always. Then we return a list of all blocks.
      /// WARNING: empty lists may still be returned!
      /// </summary>
      /// <returns>The IFOnlineBlocks of all lists</returns>
      IEnumerable<IFOnlineBlock> GetBlocks(AttributesFilter attributesFilter, bool enableCpuCreatedBlockSearch);

      /// <summary>
      /// Pass an already fetched block list to avoid reading the PLC directory again.
      /// </summary>
      IFOnlineBlock GetBlock(BlockClass blockType, int blockNumber, AttributesFilter attributesFilter, IEnumerable<IFOnlineBlock> allFOnlineBlocks);
      /// <summary>
      /// Looks the block up by rid in the given online source.
      /// </summary>
      IFOnlineBlock GetBlock(uint rid, OnlineSource source, AttributesFilter attributesFilter);
      bool IsBlockOnPlc(BlockClass blockType, int blockNumber);

      /// <summary>
      /// Gets all CONTROL1 system instance DBs.
      /// To this, we check all DBs in all FBs under their corresponding WBs in all FBs.
      /// It is assumed, that there are no CONTROL1 IDBs directly hanging in the list of DBs 
      /// (under the corresponding parent folder)
      /// </summary>
      List<IFOnlineCtrl1Idb> FindAllCtrl1Idbs(AttributesFilter attributesFilter);

      /// <summary>
      /// Finds the block by its header name; TU must have a parameterless constructor.
      /// </summary>
      T GetFOnlineBlock<T, TU>(string blockHeaderName) where T : IFOnlineBlock where TU : new();

      /// <summary>
      /// Returns the online SDB99 block.
      /// </summary>
      IFOnlineBlock GetOnlineSdb99();

      /// <summary>
      /// The EsOnlineTree methods read the tree held by the engineering system and do not query the
      /// PLC.
      /// </summary>
      IFOnlineBlock GetBlockFromEsOnlineTree(uint rid);

      IEnumerable<IFOnlineBlock> GetBlocksFromEsOnlineTree();

      IFOnlineObject GetObjectFromEsOnlineTree(uint rid);

      IFOnlineUdt GetUdtFromEsOnlineTree(uint rid);

      /// <summary>
      /// Order: create the control block in the online tree, then download it to the device.
      /// </summary>
      void CreateFailsafeControl();

      void DownloadFailsafeControlToDevice();

      /// <summary>
      /// The Delete methods clear either the online tree or the device; clearing one does not clear
      /// the other.
      /// </summary>
      void DeleteFailsafeControlFromOnlineTree();

      void DeleteFailsafeRuntimeGroupsFromOnlineTree();

      void DeleteFailsafeControlFromOnlineDevice();

      void DeleteFailsafeRuntimeGroupsFromOnlineDevice();

      /// <summary>
      /// Checks the device, whereas the next method checks the online tree only.
      /// </summary>
      bool ExistsFailsafeControlOnOnlineDevice();

      bool ExistsFailsafeControlInOnlineTree();

      /// <summary>
      /// Sets the safety es version for the current session, does not require an transaction
      /// </summary>
      void SetSafetyEsVersionRemote(IFCpu fCpu);

      /// <summary>
      /// Returns the version set by SetSafetyEsVersionRemote; Reset clears it for the session.
      /// </summary>
      System.Version GetSafetyEsVersionRemote();

      void ResetSafetyEsVersionRemote();

      IFailsafeControl GetFailsafeControl();

      /// <summary>
      /// Try methods return false on failure instead of throwing; the out value should not be used
      /// then.
      /// </summary>
      bool TryUploadFailsafeControlFromPlcToOnlineTree(out IFailsafeControl failsafeControl, AttributesFilter attributesFilter);
      bool TryUploadFailsafeRuntimegroupsFromPlcToOnlineTree(out IList<IFailsafeRuntimeGroup> runtimegrops, AttributesFilter attributesFilter);

      /// <summary>
      /// Values read from the online control block.
      /// </summary>
      uint GetFccConfig();
      uint GetOverallSignature();
      bool TryGetFailsafeProgramInfo(out IFailsafeProgramInfo fProgramInfo);

      // Searches all SafetyMode Block IDBs, that have no entry in CPU's module address mapping.
      // It's used for getting the ids of OBs meant to be used as safety mode interface blocks.
      IEnumerable<ISafetyModeSupportBlock> FindAllSafetyModeBlocksIdbs(IList<int> blockNumbers, AttributesFilter attributesFilter);

      /// <summary>
      /// Disconnect and Reconnect reuse this object rather than replacing it.
      /// </summary>
      void Disconnect();

      void Reconnect();

      /// <summary>
      /// Refreshes the card reader data from the PLC.
      /// </summary>
      void UpdateCardReaderData();

      /// <summary>
      /// Create the runtime groups first, then download each one by its rid.
      /// </summary>
      void CreateFailsafeRuntimeGroup(IEnumerable<IFRuntimegroup> runtimegroups);

      IEnumerable<IFailsafeRuntimeGroup> GetFailsafeRuntimeGroups();

      void DownloadFailsafeRuntimeGroupToDevice(uint rtgRid);

      /// <summary>
      /// Returns web server users as name and byte data pairs.
      /// </summary>
      bool TryGetWebServerUsers(out IList<Tuple<string, byte[]>> webServerUsers);

      /// <summary>
      /// Map from rid to online block, used for download; only the requested rids are included.
      /// </summary>
      IDictionary<uint, IFOnlineBlock> GetBlocksByRidForDownload(IEnumerable<uint> requiredRidsToUpdate);

      /// <summary>
      /// Returns false when no online controller target exists.
      /// </summary>
      bool TryGetOnlineControllerTarget(out ICoreObject onlineControllerTarget);

      /// <summary>
      /// Request authorization of configured PLC for communication with Safety programs received
      /// from the engineering system
      /// 
      /// Required mainly for IEP for now. Potentially other sources of "untrusted" safety programs need this, too.
      /// 
      /// Returns:
      /// true: authorization was granted for this session
      /// false: no safety program could be downloaded
      /// </summary>
      bool RequestSafetyPlcAuthorization();

      /// <summary>
      /// Serial numbers reported by the connected device.
      /// </summary>
      IEnumerable<string> GetSerialNumbers();

      /// <summary>
      /// it's used for the replacement cpu feature
      /// </summary>
      bool TryGetFBaseId(out long fBaseId);

      /// <summary>
      /// True for the "plus" kind of connection.
      /// </summary>
      bool IsPlusConnection();
   }
}
