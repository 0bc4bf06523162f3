namespace Siemens.Welrator.HwConfiguration.PNFunctions.IEASiLink
{
   using System;
   using System.Collections.Generic;
   using System.Linq;
   using Siemens.Automation.DomainModel;
   using Siemens.Automation.ObjectFrame;
   using Siemens.Welrator.HwConfiguration.Basics.Acf;

   using Siemens.Welrator.HwConfiguration.Basics.Basics;
   using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
   using Siemens.Welrator.HwConfiguration.Basics.Meta;
   using Siemens.Welrator.HwConfiguration.Basics.Utilities;
   using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
   using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
   using Siemens.Welrator.HwConfiguration.Model;
   using Siemens.Welrator.HwConfiguration.Model.Helper;
   using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
   using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice;
   using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice;
   using Siemens.Welrator.HwConfiguration.PNFunctions.PNFrameData;
   using Siemens.Welrator.HwConfiguration.PNFunctions.SLCClient.PnFrameGeneration;

   /// <summary>
   /// <para>Adapter class for the instantiation of the meta type 'AcfPnIODeviceIeASiLink'</para>
   /// <para>Note: inherits directly from <see cref="AcfPnIODeviceBase"/> because this class will be</para>
   /// <para>inherit from something else in HwcnBasics than on DBS</para>
   /// </summary>
   [AcfAttribute(nameof(AcfPnIODeviceIeASiLink), 10, 5, 0, 0)]
   // NOTE, AdditionalContentLoadOrder should both match to the acf settings on the meta model level
   public class AcfPnIODeviceIeASiLink : AcfPnIODeviceBase
   {

      /// <summary>
      /// default IOCS length
      /// </summary>
      private const int m_DefaultIOCSLength = 1;

      /// <summary>
      /// default IOPS legth
      /// </summary>
      private const int m_DefaultIOPSLength = 1;

      /// <summary>
      /// <para>Constructor</para>
      /// <para>Initializes an instance of the <see cref="AcfPnIODeviceIeASiLink"/> class</para>
      /// </summary>
      /// <param name="acfInfo">ACF info object</param>
      public AcfPnIODeviceIeASiLink(IAcfInfo acfInfo)
          : base(acfInfo)
      {
      }

      /// <inheritDoc/>
      protected override void GenericMethodRefreshSLCInputData(IMethodData methodData)
      {
          if(methodData == null)
          {
              throw new ArgumentNullException(nameof(methodData));
          }

          IConfigBase ioDevice = methodData.ConfigObject;
          IConfigObject controllerInterfaceSubmodule = null;

          // The hash of the device's core id is both the frame CoreId and a dictionary key.
          // ModifyFrames finds existing frames only through this value, so both places must derive
          // it the same way.
          int coreId = ioDevice.CoreObject.Id.GetHashCode();
          int controllerCoreId;

          IConfigBase controller = methodData.Arguments["IOController"] as IConfigBase;
          // Without a controller, frames are filed under the device's own id.
          // controllerInterfaceSubmodule then stays null and is passed on that way to the update
          // time and shared device helpers.
          if(controller != null)
          {
              controllerCoreId = controller.CoreObject.Id.GetHashCode();
              controllerInterfaceSubmodule = controller.LinkAccess.ParentObject;
          }
          else
          {
              // Device not below an IO Controller -> Name and Id Bypass checks are not possible
              controllerCoreId = coreId;
          }

          // A missing or wrongly typed list ends the refresh before any frame is built.
          var pnFrameDataList = methodData.Arguments["PnFrameDataList"] as Dictionary<int, List<IPnFrameData>>;
          if(pnFrameDataList == null)
          {
              return;
          }

          object guiltyParts = methodData.Arguments["GuiltyParts"];
          // If ModifyFrames returns true, the existing frames were patched in place and the
          // refresh ends here. If it returns false, it has already removed this device's old
          // frames, so the rebuild below does not add duplicates.
          if(guiltyParts is not null)
          {
              // The "as" cast gives null for any type other than List<GuiltyPart>.
              var guiltyPartsOfDevice = guiltyParts as List<GuiltyPart>;

              // Change specific attribute of already created and initiated frames if necessary to avoid
              // the complete recalculation of all frames in the device tree. At the moment this is relevant
              // only for IEASiLink
              if(ModifyFrames(coreId, controllerCoreId, ioDevice, controllerInterfaceSubmodule, guiltyPartsOfDevice, pnFrameDataList)) { return; }
          }

          IConfigBase interfaceSubmodule = ioDevice.LinkAccess.ParentObject;
          if(interfaceSubmodule == null)
          {
              return;
          }

          AttributeValues.PnSlcFrameType frameType = AttributeValues.PnSlcFrameType.Cyclic;

          using ICoreObjectCollection subsystems = interfaceSubmodule.CoreObject.GetLinkedObjects(Siemens.Welrator.HwConfiguration.Model.DeviceItemData.VirtualSlave);

          bool ctrlSharedDeviceAssignmentSupp = false;
          if(methodData.Arguments["CtrlSharedDeviceAssignmentSupp"] != null
            && (bool)methodData.Arguments["CtrlSharedDeviceAssignmentSupp"])
          {
              // If there are device items which are assigned to other AR than the IO controller's AR,
              // the IO controller performs the IoXS locally, since it doesn't exchange IO data with these ARs.
              ICoreObject headDevice = PnNavigationUtility.GetHeadDeviceOfInterface(interfaceSubmodule.CoreObject);
              if(headDevice is { })
              {
                  CoreAttributeAccess.GetAttribute(headDevice, "PnIoSharedDeviceSupported", "Siemens.Simatic.HwConfiguration.Model.IPersistentExpandoData", out ctrlSharedDeviceAssignmentSupp, false, true);
              }
          }

          AttributeAccessCode accessCode = new AttributeAccessCode();
          ParamObjectRefreshSlcInput paramObjectRefreshSlcInput = ParamObjectRefreshSlcInput.CreateParamObjectRefreshSlcInput(true, interfaceSubmodule.HwcnBasicsFacade);

          // A device with virtual slaves does not add the interface submodule's own lengths here.
          // In that case the lengths stay as created by the parameter object.
          if(subsystems.Count == 0)
          {
              // Device has no slaves and therefore it is neccessary to add the frame length of the controller itself.
              // Otherwise the frame length of controller its self is counted in the AcfPnIoControllerIeASiLink.
              GetFrameLengthsOfInterfaceSubmodule(interfaceSubmodule, paramObjectRefreshSlcInput);
          }

          Dictionary<string, ParamObjectRefreshSlcInput> frameLengthColl;
          // When the FrameLengthOfModule is saved here it is used for setting the LOW_BITRATEs
          guiltyParts = methodData.Arguments["FrameLengthColl"];
          // The collection is shared through the method arguments. The first call creates it and
          // stores it, and later calls add their entries to the same dictionary, keyed by the
          // device core id as text.
          if(guiltyParts != null)
          {
              frameLengthColl = guiltyParts as Dictionary<string, ParamObjectRefreshSlcInput>;
          }
          else
          {
              frameLengthColl = new Dictionary<string, ParamObjectRefreshSlcInput>();
              methodData.Arguments["FrameLengthColl"] = frameLengthColl;
          }

          // Wenn ein ASi-IODevice (neben dem IEASiLink-Submodul auch ASi-Module) in mehreren unterschiedlichen IO-Controllern angeschlossen ist,
          // so wird in der RefreshSlcInputData-Function noch der entsprechende Frame der IO-Ctrl überschrieben.
          // Daher vorsichtshalber die coreId in den Key der Dictionary aufnehmen.
          frameLengthColl[methodData.ConfigObject.CoreObject.Id.ToString()] = paramObjectRefreshSlcInput;

          // The stored long is narrowed to int before the enum cast. A missing attribute gives
          // frame class 0.
          AttributeValues.PnIoFrameClass frameClass = (AttributeValues.PnIoFrameClass)(int)ioDevice.AttributeAccess.GetAnyAttribute<long>("PnIoFrameClass", accessCode, 0L);
          accessCode.Reset();

          byte syncRole = (byte)PnAttributeUtility.GetAdjustedSyncRole(ioDevice);

          // The ratio stays 1 unless the update time mode read in GetUpdateTimeAttributes is 1 or
          // 2.
          long reductionRatio = 1;
          GetUpdateTimeAttributes(ioDevice, controllerInterfaceSubmodule, frameClass, ref reductionRatio, out byte updateTimeMode, out long sendClockFactor);

          accessCode.Reset();
          long watchdogFactor = ioDevice.AttributeAccess.GetAnyAttribute<long>("PnIoWatchdogFactor", accessCode, 0L);
          int stationNr = AttributeUtilities.GetFirstPnStationNumber(ioDevice);

          accessCode.Reset();
          // If the attribute cannot be read, the minimum frame interval factor defaults to 32.
          long minFrameIntervall = interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnIoMinFrameIntFactor", accessCode, 32);

          ICoreObject controllerDevice = NavigationUtilities.GetDevice(controller != null ? controller.CoreObject : null);

          uint nbOfARs = SharedDeviceUtility.GetNumberOfARs(controllerInterfaceSubmodule, interfaceSubmodule);
       
          var nonAssigned = SharedDeviceUtility.HasNotAssignedSubmodule(PnNavigationUtility.GetHeadDeviceOfInterface(interfaceSubmodule.CoreObject), controllerDevice);

          List<long> suppRRList = PnAttributeUtility.GetSuppRRPowList(interfaceSubmodule, frameClass);
          List<long> suppRRList1 = PnAttributeUtility.GetSuppRRNonPowList(interfaceSubmodule, frameClass);

          accessCode.Reset();
          int frameMultiplier = interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnFrameMultiplier", accessCode, 1);
          int proxyNumber = 0;

          accessCode.Reset();
          // Only proxy interfaces carry a proxy number, which is the first station number. All
          // others use 0.
          if(interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIsProxy", accessCode, false))
          {
              proxyNumber = stationNr;
          }
          accessCode.Reset();

          List<long> suppSendClockFactorList = new List<long>();

          AttributeValues.PnIoOperatingMode ioOperatingMode = (AttributeValues.PnIoOperatingMode)(int)interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnIoOperatingMode", accessCode, 0u);
          // The branches are checked in order. A device that supports several send clock factors
          // takes the full list. Iso mode takes the interface's transient factor, with 32 as the
          // default. All other cases take the single device factor. ModifyFrames only swaps the
          // factor when the list holds exactly one entry.
          if(IDeviceUtility.CanDeviceSupportMultipleSCF(interfaceSubmodule))
          {
              // see related code in AcfPnIODeviceBase

              suppSendClockFactorList = PnAttributeUtility.GetSupportedSendClockFactorList(interfaceSubmodule, frameClass);
          }
          else if((ioOperatingMode & AttributeValues.PnIoOperatingMode.IsoMode) == AttributeValues.PnIoOperatingMode.IsoMode)
          {
              suppSendClockFactorList.Add(AttributeUtilities.GetTransientPnSendClockFactor(interfaceSubmodule, 32L));
          }
          else
          {
              suppSendClockFactorList.Add(sendClockFactor);
          }

          accessCode.Reset();
          int posNr = interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PositionNumber", accessCode, 0);

          accessCode.Reset();
          int pnSubslotNumber = interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnSubslotNumber", accessCode, 0);

          int minAutomaticUnsyncUpdateTime = Utility.GetDefaultRRForUnsyncFrames(controllerInterfaceSubmodule);

          // The input and output frames differ only in DataLength and FrameDirection. Any field
          // added to one must be added to the other, or ModifyFrames will update them unevenly.
          PnFrameData inputFrame = new PnFrameData(coreId)
          {
              DataLength = paramObjectRefreshSlcInput.InputGrossFrameLength,
              FrameDirection = 0, //see PnIoFrameDirection enum, but PnProfileSLCExtension is unknown at design-time
              FrameClass = (int)frameClass,
              FrameType = (int)frameType,
              WatchdogFactor = watchdogFactor,
              DataHoldFactor = watchdogFactor,
              StationNumber = stationNr,
              MinFrameIntervall = minFrameIntervall,
              NumberOfARs = nbOfARs,
              HasNotAssignedSubmodule = nonAssigned,
              SuppRRPow = suppRRList,
              SuppRRNonPow = suppRRList1,
              HasUsingData = paramObjectRefreshSlcInput.HasUsingData,
              FrameMultiplier = frameMultiplier,
              ProxyNumber = proxyNumber,
              DeviceLocalReductionRatio = reductionRatio,
              IoSyncRole = syncRole,
              UpdateTimeMode = updateTimeMode,
              SendClockFactor = sendClockFactor,
              SuppSendClockFactors = suppSendClockFactorList,
              SlotNumber = posNr,
              SubSlotNumber = pnSubslotNumber,
              MinAutomaticUnsyncUpdateTime = minAutomaticUnsyncUpdateTime
          };
          PnFrameData outputFrame = new PnFrameData(coreId)
          {
              DataLength = paramObjectRefreshSlcInput.OutputGrossFrameLength,
              FrameDirection = 1, //see PnIoFrameDirection enum, but PnProfileSLCExtension is unknown at design-time
              FrameClass = (int)frameClass,
              FrameType = (int)frameType,
              WatchdogFactor = watchdogFactor,
              DataHoldFactor = watchdogFactor,
              StationNumber = stationNr,
              MinFrameIntervall = minFrameIntervall,
              NumberOfARs = nbOfARs,
              HasNotAssignedSubmodule = nonAssigned,
              SuppRRPow = suppRRList,
              SuppRRNonPow = suppRRList1,
              HasUsingData = paramObjectRefreshSlcInput.HasUsingData,
              FrameMultiplier = frameMultiplier,
              ProxyNumber = proxyNumber,
              DeviceLocalReductionRatio = reductionRatio,
              IoSyncRole = syncRole,
              UpdateTimeMode = updateTimeMode,
              SendClockFactor = sendClockFactor,
              SuppSendClockFactors = suppSendClockFactorList,
              SlotNumber = posNr,
              SubSlotNumber = pnSubslotNumber,
              MinAutomaticUnsyncUpdateTime = minAutomaticUnsyncUpdateTime,
          };

          PnFrameData syncFrameData = SyncFrame.GenerateSyncFrame(methodData.ConfigObject);

          // The controller's list is created the first time it is needed.
          if(!pnFrameDataList.ContainsKey(controllerCoreId))
          {
              pnFrameDataList.Add(controllerCoreId, new List<IPnFrameData>());
          }
          // add frames to the frame data list of the IO controller
          pnFrameDataList[controllerCoreId].Add(inputFrame);
          // The order is input first, then output, then the optional sync frame. ModifyFrames
          // relies on this, treating index 0 as input and index 1 as output.
          pnFrameDataList[controllerCoreId].Add(outputFrame);

          // A null sync frame is skipped, so a device may contribute two frames or three.
          if(syncFrameData != null)
          {
              pnFrameDataList[controllerCoreId].Add(syncFrameData);
          }

      }

      /// <summary>
      /// Read the length of the interface submodule
      /// </summary>
      /// <param name="deviceInterfaceSubmodule">The IeASiLink interface submodule</param>
      /// <param name="paramObjectRefreshSlcInput">The parameter object which will contain the computed length</param>
      private void GetFrameLengthsOfInterfaceSubmodule(IConfigBase deviceInterfaceSubmodule, ParamObjectRefreshSlcInput paramObjectRefreshSlcInput)
      {
          // DiscardIOXS is set before the lengths are summed, so the summation below can take it
          // into account.
          paramObjectRefreshSlcInput.DiscardIOXS = !Utility.GetIOXSRequired(deviceInterfaceSubmodule);

          List<ICoreObject> aSiModulesFromInterfaceSubmodule = GetASiModulesFromInterfaceSubmodule(deviceInterfaceSubmodule.ConfigObject);
          // calculate sum of input and output frame lengths
          foreach(ICoreObject deviceItem in aSiModulesFromInterfaceSubmodule)
          {
              if(deviceItem != null)
              {
                  // Each module's type attribute gives its IOCS and IOPS lengths, with 1 byte as
                  // the fallback. These values are passed down as defaults for the module's
                  // children.
                  int ioCSLength = AttributeUtilities.GetTypeAttribute<int>(deviceInterfaceSubmodule.HwcnBasicsFacade.HwcnMetaService, deviceItem, "PnIOCSLength", m_DefaultIOCSLength);
                  int ioPSLength = AttributeUtilities.GetTypeAttribute<int>(deviceInterfaceSubmodule.HwcnBasicsFacade.HwcnMetaService, deviceItem, "PnIOPSLength", m_DefaultIOPSLength);
                  GetAddressLengthOfDeviceItem(deviceItem, paramObjectRefreshSlcInput, ioCSLength, ioPSLength);
              }
          }
      }

      /// <summary>
      /// Reads relevant update time attributes.
      /// </summary>
      /// <param name="ioDevice">Configuration object of the I/O device.</param>
      /// <param name="controllerInterfaceSubmodule">Configuration object of the I/O controller</param>
      /// <param name="frameClass">The PnIoFrameClass</param>
      /// <param name="localReductionRatio">Local reduction ratio (RR<sub>local-dev</sub>)</param>
      /// <param name="updateTimeMode">Update time calculation mode</param>
      /// <param name="devicesendClockFactor">Relevant send clock factor ("SendClock (device)") -> only for I devices</param>
      private void GetUpdateTimeAttributes(IConfigBase ioDevice, IConfigBase controllerInterfaceSubmodule, AttributeValues.PnIoFrameClass frameClass,
                                              ref long localReductionRatio, out byte updateTimeMode, out long devicesendClockFactor)
      {
          AttributeAccessCode accessCode = new AttributeAccessCode();

          // read pnSendClockFactor (controller) and set this FactorSendClock value if command parameter isn't set

          long SendClockFactor = AttributeUtilities.GetTransientPnSendClockFactor(controllerInterfaceSubmodule, 32L);
          // The device send clock factor starts as the controller's transient factor, with 32 as
          // the default. Only manual update time can change it below.
          devicesendClockFactor = SendClockFactor;

          byte UpdateTimeMode = ioDevice.AttributeAccess.GetAnyAttribute<byte>("PnUpdateTimeMode", accessCode.GetNew(), (byte)0);

          // for ExclusiveAreaLock the UpdateTimeMode is fixed
          updateTimeMode = frameClass == AttributeValues.PnIoFrameClass.AcyclicFrame ? (byte)2 : UpdateTimeMode;

          // This check uses the raw mode as read, not the value adjusted for acyclic frames. So an
          // acyclic frame still reports mode 2 while the ratio follows the stored mode.
          if(UpdateTimeMode == 2 || UpdateTimeMode == 1) // manual update time or automatic update time selected
          {
              localReductionRatio = ioDevice.AttributeAccess.GetAnyAttribute<long>("PnIoDeviceLocalReductionRatio", accessCode.GetNew(), 1L);
          }

          if(UpdateTimeMode == 1) // manual update time: used updateTime should be maintained independent of SendClock (device) read or not.
          {
              AttributeAccessCode newAccessCode = new AttributeAccessCode();
              long usedUpdateTime = ioDevice.AttributeAccess.GetAnyAttribute<long>("PnIoUserAdjustedUpdTime", newAccessCode, 32L);
              // If no user update time is stored, it is rebuilt as ratio times controller factor.
              // For example, a ratio of 4 and a factor of 32 give 128.
              if(!newAccessCode.IsOkay)//If it is not set then take Multiplications of sendclockFactor and deviceLocalReducationRatio.
              {
                  usedUpdateTime = ioDevice.AttributeAccess.GetAnyAttribute<long>("PnIoDeviceLocalReductionRatio", accessCode.GetNew(), 1L) * SendClockFactor;
              }
              // This is integer division: 128 / 4 gives a device factor of 32. The guard avoids
              // division by zero. If the update time is not larger than the ratio, the controller
              // factor is kept.
              if(usedUpdateTime > localReductionRatio && localReductionRatio > 0)
              {
                  devicesendClockFactor = usedUpdateTime / localReductionRatio;
              }
          }
      }

      /// <summary>
      /// Changes the existing PNFrames(Input/Output) according to the guiltyParts
      /// </summary>
      /// <param name="coreId">The Id of the device</param>
      /// <param name="controllerCoreId">The Id of the controller</param>
      /// <param name="ioDevice">Configuration object of the I/O device.</param>
      /// <param name="controllerInterfaceSubmodule">Configuration object of the I/O controller</param>
      /// <param name="guiltyPartsOfDevice">The guilty parts of the device</param>
      /// <param name="pnFrameDataList">The PN frame data list of the device</param>
      /// <returns><c>true</c> if the desired modification is done; <c>false</c> otherwise</returns>
      private bool ModifyFrames(int coreId, int controllerCoreId, IConfigBase ioDevice, IConfigBase controllerInterfaceSubmodule,
                                      List<GuiltyPart> guiltyPartsOfDevice, IDictionary<int, List<IPnFrameData>> pnFrameDataList)
      {
          // A false result means nothing was patched. In that case any frames found for this
          // device are removed, so the caller rebuilds them.
          bool result = false;
          List<IPnFrameData> pnFrameData;
          bool isFrameOfInterfaceSubmodule = false;
          // get the frames of the device if exist
          if(!pnFrameDataList.TryGetValue(coreId, out pnFrameData))
          {
              // check the frames of interface submodule if frames of device not found
              List<IPnFrameData> pnFrameDataOfInterfaceSubmodule;
              // When the device has no list of its own, its frames are looked for in the
              // controller's list by CoreId. isFrameOfInterfaceSubmodule remembers which list to
              // clean up later.
              if(pnFrameDataList.TryGetValue(controllerCoreId, out pnFrameDataOfInterfaceSubmodule))
              {
                  IEnumerable<IPnFrameData> frameCollection = pnFrameDataOfInterfaceSubmodule.Cast<IPnFrameData>().Where(frame => frame.CoreId == coreId);
                  if(frameCollection.Count() > 0)
                  {
                      // The copied list keeps the same frame objects. That lets the later Remove
                      // calls find them by reference in the original list.
                      pnFrameData = frameCollection.ToList();
                      isFrameOfInterfaceSubmodule = true;
                  }
                  else
                  {
                      return false;
                  }
              }
              else
              {
                  return false;
              }
          }

          foreach(GuiltyPart guiltyPart in guiltyPartsOfDevice)
          {
              switch(guiltyPart)
              {
                  // Only the input and output frames at index 0 and 1 are changed; a sync frame at
                  // index 2 keeps its values. The frames are edited in place, so the controller's
                  // list sees the change.
                  case GuiltyPart.WatchdogFactor:

                      // reget the watchdog factor from the device configuration object.
                      long watchdogFactor = ioDevice.AttributeAccess.GetAnyAttribute<long>("PnIoWatchdogFactor",
                                                                                            new AttributeAccessCode(), 0L);

                      // update only the watch dog factor frames, because the min frame intervall will be in another case
                      pnFrameData[0].WatchdogFactor = watchdogFactor;
                      pnFrameData[0].DataHoldFactor = watchdogFactor;

                      pnFrameData[1].WatchdogFactor = watchdogFactor;
                      pnFrameData[1].DataHoldFactor = watchdogFactor;
                      result = true;
                      break;

                  // updateTimeMode and sendClockfactors may have to be changed 2 times
                  case GuiltyPart.DeviceSendClockFactor:
                  case GuiltyPart.DeviceUpdateTime:

                      long newSendClockFactor;
                      byte newUpdateTimeMode;

                      long newLocalReductionRatio = 1;

                      GetUpdateTimeAttributes(ioDevice, controllerInterfaceSubmodule, (AttributeValues.PnIoFrameClass)(int)pnFrameData[0].FrameClass,
                                                                   ref newLocalReductionRatio, out newUpdateTimeMode, out newSendClockFactor);

                      // The factor is swapped only when exactly one factor is supported. A
                      // multi-factor list is left alone, but the update time mode is still
                      // updated.
                      if(pnFrameData[0].SuppSendClockFactors.Count == 1
                         && newSendClockFactor != pnFrameData[0].SendClockFactor)
                      {
                          pnFrameData[0].SuppSendClockFactors.Remove(pnFrameData[0].SendClockFactor);
                          pnFrameData[1].SuppSendClockFactors.Remove(pnFrameData[1].SendClockFactor);
                          pnFrameData[0].SuppSendClockFactors.Add(newSendClockFactor);
                          if(!ReferenceEquals(pnFrameData[1].SuppSendClockFactors, pnFrameData[0].SuppSendClockFactors))
                          {
                              pnFrameData[1].SuppSendClockFactors.Add(newSendClockFactor);
                          }
                          pnFrameData[0].SendClockFactor = newSendClockFactor;
                          pnFrameData[1].SendClockFactor = newSendClockFactor;
                      }

                      pnFrameData[0].UpdateTimeMode = newUpdateTimeMode;
                      pnFrameData[1].UpdateTimeMode = newUpdateTimeMode;

                      result = true;
                      break;
                  // The result is overwritten for each guilty part, so the last part decides. For
                  // example, WatchdogFactor followed by AreaMapping gives false, and the frames
                  // are rebuilt from scratch.
                  case GuiltyPart.AreaMapping:
                      result = false;
                      break;
              }
          }

          // Removed frames are dropped together with any edits made to them above, and the caller
          // then builds new ones.
          if(!result)
          {
              List<IPnFrameData> objectFramesInList = pnFrameDataList[isFrameOfInterfaceSubmodule ? controllerCoreId : coreId];
              foreach(IPnFrameData frame in pnFrameData.ToList())
              {
                  objectFramesInList.Remove(frame);
              }
          }
          return result;
      }

      /// <summary>
      /// Gets the ASiModules from interface submodule.
      /// </summary>
      /// <param name="interfaceSubmodule">The interface submodule.</param>
      /// <returns>The list of modules</returns>
      public List<ICoreObject> GetASiModulesFromInterfaceSubmodule(IConfigObject interfaceSubmodule)
      {
          if(interfaceSubmodule == null)
          {
              throw new ArgumentNullException(nameof(interfaceSubmodule));
          }

          IConfigObject masterModule = NavigationUtilities.GetHeadmodule(interfaceSubmodule);

          // The bridge module is looked up at rack 0, slot 100 of the master's device.
          IConfigObject bridgeModule = NavigationUtilities.GetModuleByRackSlot(NavigationUtilities.GetDevice(masterModule), 0, 100);

          _ = ASiUtility.GetConnectedSlaves(masterModule, interfaceSubmodule.ConfigObject, 0);
          List<ICoreObject> moduleList = new List<ICoreObject>();
          if(masterModule is { })
          {
              // Each module is added before its slaves. Both slave lookups go through
              // masterModule, with selector 1 after the master and selector 2 after the bridge.
              moduleList.Add(masterModule.ConfigObject.CoreObject);

              //Get all connected slaves
              foreach(ICoreObject module in ASiUtility.GetConnectedSlaves(masterModule, interfaceSubmodule.ConfigObject, 1))
              {
                  moduleList.Add(module);
              }
          }
          if(bridgeModule is { })
          {
              moduleList.Add(bridgeModule.ConfigObject.CoreObject);

              //Get all connected slaves
              foreach(ICoreObject module in ASiUtility.GetConnectedSlaves(masterModule, interfaceSubmodule.ConfigObject, 2))
              {
                  moduleList.Add(module);
              }
          }

          return moduleList;
      }

      /// <summary>
      /// Gets the address length of device item.
      /// </summary>
      /// <param name="deviceItem">The device item.</param>
      /// <param name="paramObjectRefreshSlcInput">The param object refresh SLC input.</param>
      /// <param name="ioCSLength">Length of the io cs.</param>
      /// <param name="ioPSLength">Length of the io ps.</param>
      /// <param name="nIOCRSubmoduleList">The n io cr submodule list.</param>
      /// <param name="assignedSubmodules">The assigned submodules.</param>
      internal static void GetAddressLengthOfDeviceItem(ICoreObject deviceItem,
                                                    ParamObjectRefreshSlcInput paramObjectRefreshSlcInput,
                                                    int ioCSLength,
                                                    int ioPSLength,
                                                    ICollection<ICoreObject> nIOCRSubmoduleList = null,
                                                    ICollection<ICoreObject> assignedSubmodules = null)
      {
          if(deviceItem == null)
          {
              throw new ArgumentNullException(nameof(deviceItem));
          }
          bool isIoXsCountingNeeded = true;
          // With shared device support, an item whose SharedIoAssignment is not zero does not
          // count its own IOxS. Its children are still walked.
          if(paramObjectRefreshSlcInput.SharedDeviceSupported)
          {
              // if in the device the shared device function i2-device is at least active the intern io-XS is not counted
              CoreAttributeAccess.GetAttributeFast<uint>(deviceItem, "SharedIoAssignment", typeof(IPersistentExpandoData), out uint sharedIoAssignment, 0, true);
              isIoXsCountingNeeded = sharedIoAssignment == 0;
          }

          // The collection stops at front doors and is disposed once the walk ends.
          using(ICoreObjectCollection deviceItems = deviceItem.GetLinkedObjects(Siemens.Automation.DomainModel.DeviceItemData.Elements, GetLinkedObjectsFlags.StopAtFrontdoor))
          {
              if(isIoXsCountingNeeded)
              {
                  // The item's type attributes override the inherited lengths, and these values
                  // are then passed to its children.
                  ioCSLength = AttributeUtilities.GetTypeAttribute<int>(paramObjectRefreshSlcInput.HwcnBasicsFacade.HwcnMetaService, deviceItem, "PnIOCSLength", ioCSLength);
                  ioPSLength = AttributeUtilities.GetTypeAttribute<int>(paramObjectRefreshSlcInput.HwcnBasicsFacade.HwcnMetaService, deviceItem, "PnIOPSLength", ioPSLength);
                  Utility.AddFrameLengths(deviceItem, paramObjectRefreshSlcInput, ioCSLength, ioPSLength);
              }

              foreach(ICoreObject devItem in deviceItems)
              {
                  // Deduplication happens only when both collections are given. An item already
                  // assigned or already seen is skipped together with its whole subtree. Any other
                  // item is recorded before it is walked.
                  if(nIOCRSubmoduleList != null && assignedSubmodules != null)
                  {
                      if(assignedSubmodules.Contains(devItem) || nIOCRSubmoduleList.Contains(devItem))
                      {
                          continue;
                      }
                      nIOCRSubmoduleList.Add(devItem);
                  }

                  bool isAsiMasterDigitalAddressHandler = false;

                  // A digital ASi slave that acts as the master's address handler is not walked,
                  // so nothing below it is counted.
                  if(Subtype.Get(devItem).SystemASiSlaveDigital)
                  {
                      isAsiMasterDigitalAddressHandler = devItem.GetConfigObject().AttributeAccess.GetAnyAttribute<bool>("IsAsiMasterDigitalAddressHandler", new AttributeAccessCode(), false);
                  }
                  if(!isAsiMasterDigitalAddressHandler)
                  {
                      GetAddressLengthOfDeviceItem(devItem, paramObjectRefreshSlcInput, ioCSLength, ioPSLength);
                  }
              }
          }
      }

      /// <summary>
      /// TypeDef class for FrameLength
      /// </summary>
      internal class FrameLength
      {
         /// <summary>
         /// Gets or sets the length of the input gross frame.
         /// </summary>
         /// <value>The length of the input gross frame.</value>
         public long InputGrossFrameLength { get; set; }
         /// <summary>
         /// Gets or sets the length of the output gross frame.
         /// </summary>
         /// <value>The length of the output gross frame.</value>
         public long OutputGrossFrameLength { get; set; }
         /// <summary>
         /// Gets or sets the length of the input net frame.
         /// </summary>
         /// <value>The length of the input net frame.</value>
         public long InputNetFrameLength { get; set; }
         /// <summary>
         /// Gets or sets the length of the output net frame.
         /// </summary>
         /// <value>The length of the output net frame.</value>
         public long OutputNetFrameLength { get; set; }
         /// <summary>
         /// Gets or sets the size PIP input.
         /// </summary>
         /// <value>The size PIP input.</value>
         public Dictionary<int, long> sizePIPInput { get; set; }
         /// <summary>
         /// Gets or sets the size PIP output.
         /// </summary>
         /// <value>The size PIP output.</value>
         public Dictionary<int, long> sizePIPOutput { get; set; }
         /// <summary>
         /// Gets or sets the count PIP input.
         /// </summary>
         /// <value>The count PIP input.</value>
         public Dictionary<int, int> countPIPInput { get; set; }
         /// <summary>
         /// Gets or sets the count PIP output.
         /// </summary>
         /// <value>The count PIP output.</value>
         public Dictionary<int, int> countPIPOutput { get; set; }
      }
   } // class
} // namespace
