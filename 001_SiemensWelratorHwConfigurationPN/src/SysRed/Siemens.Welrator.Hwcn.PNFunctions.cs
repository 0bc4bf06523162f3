/*
 * Works out the redundancy handling for PN IO device interfaces: a device's redundancy level,
 * whether a watchdog factor is valid, when an AR UUID must be renewed, and the timing values for a
 * redundant setup. SysRedAARUIDService's link and attribute callbacks find the affected device
 * interfaces and check the head module's redundant-partner links. They ask RedundancyLevelHelper
 * for each level and call SdbUtility only when that level shares a bit with the callback's mask.
 * SysRedTableValues classifies devices by rack in its constructor, and its two properties then
 * derive rounded hold and takeover times from microsecond values.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Welrator.HwConfiguration.Basics.Basics;
  using Siemens.Welrator.HwConfiguration.Basics.Meta;
  using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
  using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
  using Siemens.Welrator.HwConfiguration.Model;
  using Automation.DomainModel;
  using Basics.Utilities;
  using Common;
  using RedundancyLevelDetection;

  internal static class RedundancyLevelHelper
  {
    public static RedundancyLevel GetRedundancyLevel(this ICoreObject ioDeviceInterfaceSubmodule, IHwcnBasicsFacade facade)
    {
      // A null submodule or facade gives default(RedundancyLevel), which is 0, so the mask test in
      // GenerateNewPnArUuid never matches it. Otherwise the detector works on a role built around
      // the submodule and a new NavigationHelper.
      if (ioDeviceInterfaceSubmodule == null || facade == null)
        return default(RedundancyLevel);

      return new RedundancyLevelDetector(
        new RedundancyLevelDetectionRole(ioDeviceInterfaceSubmodule, new NavigationHelper())).Detect();
    }
  }

  /// <summary>
  /// Settable pair of integers with the same names as the computed properties of SysRedTableValues;
  /// it holds no logic.
  /// </summary>
  internal class SRInfoDataValues
  {
    public int RedundancyDataHoldTime {
      get;
      set;
    }

    public int MaxTakeOverTime {
      get;
      set;
    }
  }

  /// <summary>
  /// This case is active iff
  /// * device is configured for S1-, S2-, H1- or H-systems AND
  /// * ( S1/S2: device configured at sub network AND
  ///     (device configured at controller with MRP role AND controller configured with MRP master) OR device configured at supervisor
  ///   or H1/H: not S1 or S2
  /// 
  /// * attention!!! for high availability: watchdog factor of 1 will be task to 200ms!
  /// </summary>
  internal class WatchdogFactorConsistencyServiceRedundantClassicCase : IWatchdogFactorConsistencyService
  {
    /// <summary>
    /// The checks run from the broadest exemption to the actual limit, so only a redundant device
    /// on an MRP ring with a master is held to the 200 limit.
    /// </summary>
    public bool IsWatchdogFactorValid(IWatchdogFactorConsistencyRole dto)
    {
      if (dto == null)
        return false;

      // Without redundancy any watchdog factor is accepted.
      if (dto.RedundancyLevel == RedundancyLevel.None || (int) dto.RedundancyLevel == 0)
        return true;

      // A controller without an MRP role, or a ring without an MRP master, also accepts any
      // factor.
      if (dto.ControllerMrpRole == AttributeValues.PnMrpRole.None || !dto.HasMrpMasterInRing)
        return true;

      // With a zero update time no factor can reach the limit, so the required minimum factor is
      // reported as infinity and the check fails.
      if (dto.UpdateTime == 0)
      {
        dto.MinimumWatchdogFactor = double.PositiveInfinity;
        return false;
      }

      // Example: update time 32 with factor 6 gives 192 and fails, while factor 7 gives 224 and
      // passes.
      return dto.WatchdogFactor*dto.UpdateTime >= 200f;
    }
  }

  public class SysRedAARUIDService : ConfigServiceBase<SysRedAARUIDService>
  {
    /// <summary>
    /// GetIoSystem compares this with the runtime type's full name to recognise node data objects.
    /// </summary>
    private readonly string c_NodeDataFullName = @"PE.Siemens.Welrator.HwConfiguration.Model.NodeDataImplementation";
    private IHwcnBasicsFacade m_Facade;

    public override void PostAttach()
    {
      // The as cast leaves m_Facade null if the loaded object isn't an IHwcnBasicsFacade.
      // GetRedundancyLevel then returns the default level, so no UUID is renewed until this has
      // run successfully.
      m_Facade = WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade") as IHwcnBasicsFacade;
    }

    /// <summary>
    /// Called at link creation for object writing.
    /// </summary>
    /// <param name="objectId">The origin object id.</param>
    /// <param name="ioDevice">The origin object of the operation.</param>
    /// <param name="tag">String identifying the operation, see AttributeChanged, etc</param>
    /// <param name="changedLinks"></param>
    public override void OnLinkCreatedForWrite(ObjectId objectId, ICoreObject ioDevice, string tag, IChangedLinks changedLinks)
    {
      if (ioDevice == null || changedLinks == null)
        return;

      // The handler works from a child of an interface submodule and reaches the device interface
      // through its Parent link, so an interface submodule passed in directly is ignored.
      if (DeviceItemType.IsInterfaceSubmodule(ioDevice))
        return;

      ICoreObject interfaceSubmodule = ioDevice.GetLinkedObject(BaseDeviceItemData.Parent, GetLinkedObjectsFlags.IgnoreChildren);
      if (interfaceSubmodule == null)
        return;

      // Only the target of the first changed link is used to find the controller interface that
      // serves this device interface.
      ICoreObject interfaceSubmoduleController = NavigationUtilities.GetControllerInterfaceOfDeviceInterface(interfaceSubmodule, changedLinks[0].TargetObject);
      if (interfaceSubmoduleController == null)
        return;

      // Nothing happens unless the controller's head module has a RedundantPartner or a
      // LeadingRedundantPartner link.
      if (!IsCentralSysRedSupported(interfaceSubmoduleController))
        return;

      RedundancyLevel redundancyLevel = RedundancyLevelHelper.GetRedundancyLevel(interfaceSubmodule, m_Facade);

      // On link creation only a leading CPU renews the UUID, and only when the level shares a bit
      // with mask 92.
      if (IsleadingCPU(interfaceSubmoduleController))
        GenerateNewPnArUuid(interfaceSubmodule, redundancyLevel, 92);
    }

    /// <summary>
    /// Called at link deletion for object writing.
    /// </summary>
    /// <param name="objectId">The origin object id.</param>
    /// <param name="ioDevice">The origin object of the operation.</param>
    /// <param name="tag">String identifying the operation, see AttributeChanged, etc</param>
    /// <param name="changedLinks"></param>
    public override void OnLinkDeletedForWrite(ObjectId objectId, ICoreObject ioDevice, string tag, IChangedLinks changedLinks)
    {
      if (ioDevice == null)
        return;

      if (DeviceItemType.IsInterfaceSubmodule(ioDevice))
        return;

      ICoreObject interfaceSubmodule = ioDevice.GetLinkedObject(BaseDeviceItemData.Parent, GetLinkedObjectsFlags.IgnoreChildren);
      if (interfaceSubmodule == null)
        return;

      // Unlike creation, deletion checks no controller role, and the UUID is renewed whenever the
      // level shares a bit with mask 88.
      RedundancyLevel redundancyLevel = RedundancyLevelHelper.GetRedundancyLevel(interfaceSubmodule, m_Facade);

      GenerateNewPnArUuid(interfaceSubmodule, redundancyLevel, 88);
    }

    public override void OnAttributeChangedForWrite(ObjectId objectId, ICoreObject coreObject, string tag, IChangedAttributes changedAttributes)
    {
      if (coreObject == null)
        return;

      if (!IsCentralSysRedSupported(coreObject))
        return;

      // coreObject is treated as a controller-side object. Each device interface of its IO system
      // is checked with mask 92 on a leading CPU and with mask 64 otherwise, which here means the
      // secondary CPU because the check above passed.
      foreach (ICoreObject deviceInterface in GetDeviceInterfacesOfRedundantCPU(coreObject))
      {
        RedundancyLevel redundancyLevel = RedundancyLevelHelper.GetRedundancyLevel(deviceInterface, m_Facade);

        if (IsleadingCPU(coreObject))
          GenerateNewPnArUuid(deviceInterface, redundancyLevel, 92);
        else
          GenerateNewPnArUuid(deviceInterface, redundancyLevel, 64);
      }
    }

    private void GenerateNewPnArUuid(ICoreObject deviceInterface, RedundancyLevel redundancyLevel, byte flags)
    {
      // The enum value cast to byte is ANDed with the mask, and any common bit renews the UUID. A
      // level of 0 never matches.
      if (((byte)redundancyLevel & flags) > 0)
        SdbUtility.GenerateNewPnArUuid(deviceInterface);
    }
    private bool IsCentralSysRedSupported(ICoreObject childElementOfCPU)
    {
      // True when the head module reached through the Target link has either redundant-partner
      // link.
      return IsleadingCPU(childElementOfCPU) || IsSecondaryCPU(childElementOfCPU);
    }

    /// <summary>
    /// Collects the Parent of each head module linked to the IO system. The list is empty when the
    /// object or its IO system is null. A head module without a parent adds null, which
    /// GetRedundancyLevel maps to the default level.
    /// </summary>
    private List<ICoreObject> GetDeviceInterfacesOfRedundantCPU(ICoreObject childElementOfCPU)
    {
      List<ICoreObject> deviceInterfaces = new List<ICoreObject>();

      if (childElementOfCPU == null)
        return deviceInterfaces;

      ICoreObject ioSystem = GetIoSystem(childElementOfCPU);
      if (ioSystem == null)
        return deviceInterfaces;

      // The using block disposes the linked-object collection once the parents are read.
      using (var headModules = ioSystem.GetLinkedObjects(MastersystemData.HeadModules, GetLinkedObjectsFlags.IgnoreChildren))
        foreach (ICoreObject headModule in headModules)
          deviceInterfaces.Add(headModule.GetLinkedObject(BaseDeviceItemData.Parent, GetLinkedObjectsFlags.IgnoreChildren));

      return deviceInterfaces;
    }

    private ICoreObject GetIoSystem(ICoreObject childElementOfCPU)
    {
      string typeName = childElementOfCPU.GetType().FullName;

      INodeData nodeData = null;
      if (typeName == c_NodeDataFullName)
        nodeData = childElementOfCPU.TryGetAttributeSet(typeof(INodeData)) as INodeData;

      // the notification service is called by processing deleting links that contain interface submodules, that are on the device name list
      if (nodeData != null && nodeData.NodeType == 3)
        return NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(childElementOfCPU.GetLinkedObject(CoreObject.Parent, GetLinkedObjectsFlags.IgnoreChildren));
      else
        return NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(childElementOfCPU);
    }

    /// <summary>
    /// A missing head module counts as not leading. Otherwise the CPU is leading when its head
    /// module links to a RedundantPartner.
    /// </summary>
    private bool IsleadingCPU(ICoreObject childElementOfCPU)
    {
      ICoreObject headModule = childElementOfCPU.GetLinkedObject(CoreObject.Target, GetLinkedObjectsFlags.IgnoreChildren);
      if (headModule == null)
        return false;
      else
        return headModule.GetLinkedObject(DeviceItemBaseData.RedundantPartner, GetLinkedObjectsFlags.IgnoreChildren) != null;
    }

    /// <summary>
    /// Mirror of IsleadingCPU that uses the LeadingRedundantPartner link instead, so the secondary
    /// side is the one that points back to its leader.
    /// </summary>
    private bool IsSecondaryCPU(ICoreObject childElementOfCPU)
    {
      ICoreObject headModule = childElementOfCPU.GetLinkedObject(CoreObject.Target, GetLinkedObjectsFlags.IgnoreChildren);
      if (headModule == null)
        return false;
      else
        return headModule.GetLinkedObject(DeviceItemBaseData.LeadingRedundantPartner, GetLinkedObjectsFlags.IgnoreChildren) != null;
    }
  }

  /// <summary>
  /// Adds no members, so it behaves exactly like SysRedAARUIDService.
  /// </summary>
  public class SysRedAARUIDServiceIPAddress : SysRedAARUIDService
  {
  }

  internal class SysRedTableValues
  {
    /// <summary>
    /// Watchdog factor of the device that produced m_MaxWatchDogTime. GetRDHT divides by it to
    /// recover that device's update time.
    /// </summary>
    private uint m_WatchDogFactorDevice;
    private uint m_MaxWatchDogTime;
    private uint m_MaxUpdateTime;
    
    private uint m_DeviceReactionTime;
    private uint m_ErrorLearningTime;
    private readonly uint m_ControllerReactionTime;

    /// <summary>
    /// The two hold-time candidates from GetRDHT, and the larger one wins.
    /// </summary>
    private uint m_RdhtStrang;
    private uint m_RdhtEinzel;

    private const uint s_SingleCPUDelay = 2000;
    private const uint s_TimeOfCPUSync = 500;
    private const uint s_PrimaryChannelSwitchTimeOnCPU = 500;
    private const uint s_TimeOfProcessAlarmNotifications = 500;

    private  uint m_DeviceDelayTime;
    private  uint m_CpuResponseDelay;
    private readonly uint m_TimeOfCPULoss;
    /// <summary>
    /// These stay 0 unless the H-sync type code is one of the two that the constructor handles.
    /// </summary>
    private readonly uint m_OB70ProcessTime;
    private readonly uint m_OB86ProcessTime;
    private const uint s_TimeOfCPUStrangUmschaltung = 4000;
    private const uint s_DevicePrimaryChannelDelayTime = 10000; 
    
    private const uint TREAC_DEFAULT = 100000; //us
    private const uint TCPU_LOSS_DEFAULT = 35000; //us
    private const uint TOB70_NEAR_DEFAULT = 1600; //us
    private const uint TOB70_FAR_DEFAULT = 5000; //us
    private const uint TOB86_NEAR_DEFAULT = 1600; //us
    private const uint TOB86_FAR_DEFAULT = 5000; //us

    private IConfigBase m_InterfaceSubmoduleDevice;
    private IConfigBase m_InterfaceSubmoduleController;
    private IConfigBase m_IoDevice;

    /// <summary>
    /// Keyed by IO system, the parent of a device, with the device count as value. The common
    /// dictionary holds IO systems reached from both racks, and the other two hold those seen from
    /// only one rack.
    /// </summary>
    private Dictionary<IConfigObject, int> m_CommonDevicesOfControllers;
    private Dictionary<IConfigObject, int> m_DevicesOfFirstController;
    private Dictionary<IConfigObject, int> m_DevicesOfSecondController;

    private IList<ICoreObject> m_Racks;
    private IConfigObject headModule;


    public int RedundancyDataHoldTime
    {
      get
      {
        // Example: GetRDHT returns 158300. Adding 10000 gives 168300, divided by 10000 gives
        // 16.83, the ceiling is 17, and the result is 170.
        if (!IsPnIoCirSupported())
          return GetRDHTOfNotCiRCapableDevice();
        // unit is 100ms, so round up again
        return (int)(Math.Ceiling((GetRDHT() + s_DevicePrimaryChannelDelayTime)/ Math.Pow(10, 4))*10);
      }
    }

    public int MaxTakeOverTime
    {
      get
      {
        // unit is 100ms, so round up again
        return (int) Math.Ceiling((GetMaxTakeOverTime() + TREAC_DEFAULT)/Math.Pow(10.0, 5.0));
      }
    }

    public SysRedTableValues(IConfigBase interfaceSubmoduleDevice, IConfigBase interfaceSubmoduleController, IConfigBase ioDevice)
    {
      m_InterfaceSubmoduleDevice = interfaceSubmoduleDevice;
      m_InterfaceSubmoduleController = interfaceSubmoduleController;
      m_CommonDevicesOfControllers = new Dictionary<IConfigObject, int>();
      m_DevicesOfFirstController = new Dictionary<IConfigObject, int>();
      m_DevicesOfSecondController = new Dictionary<IConfigObject, int>();
      m_IoDevice = ioDevice;

      //Get OB processing-times
      // For S-7 300/00, ET-200M and ET-200S:"Far"(1ms<=delay<=4ms; depends on quantity frame) else "Near"
      m_Racks = new List<ICoreObject>(NavigationUtilities.GetRacksOfStation(((IConfigObject) m_InterfaceSubmoduleController).ConfigObject.CoreObject).ToArray());
      // headModule is the container of the controller interface submodule, and both the type code
      // and the processing times are read from it.
      headModule = NavigationUtilities.GetContainer((IConfigObject) m_InterfaceSubmoduleController);

      IConfigObjectCollection modules = NavigationUtilities.GetElements(headModule);
      int s7TypeCode = 0;
      if (null != modules)
      {
        // When several modules are HSync, the last one sets the code, and it is -1 if that module
        // lacks the attribute.
        foreach (IConfigObject module in modules)
        {
          if (Subtype.Get(module).HSync == false)
            continue;
          // head module is h sync module
          s7TypeCode = module.AttributeAccess.GetAnyAttribute<int>("S7TypeCode", new AttributeAccessCode(), -1);
        }
      }

      AttributeAccessCode attributeAccessCode = new AttributeAccessCode();

      // Any other code, including 0 when no HSync module exists, leaves the OB70 and OB86 times at
      // 0.
      if (s7TypeCode == 10133) //H-sync module 5x8xx 300/00 h
      {
        m_OB70ProcessTime = headModule.AttributeAccess.GetAnyAttribute<uint>("TOB70_NEAR", attributeAccessCode, TOB70_NEAR_DEFAULT);
        m_OB86ProcessTime = headModule.AttributeAccess.GetAnyAttribute<uint>("TOB86_NEAR", attributeAccessCode.GetNew(), TOB86_NEAR_DEFAULT);
      }
      else if (s7TypeCode == 10149)
      {
        m_OB70ProcessTime = headModule.AttributeAccess.GetAnyAttribute<uint>("TOB70_FAR", attributeAccessCode.GetNew(), TOB70_FAR_DEFAULT);
        m_OB86ProcessTime = headModule.AttributeAccess.GetAnyAttribute<uint>("TOB86_FAR", attributeAccessCode.GetNew(), TOB86_FAR_DEFAULT);
      }

      m_ControllerReactionTime = headModule.AttributeAccess.GetAnyAttribute<uint>("TREAC", attributeAccessCode.GetNew(), TREAC_DEFAULT);
      m_TimeOfCPULoss = headModule.AttributeAccess.GetAnyAttribute<uint>("TCPU_LOSS", attributeAccessCode.GetNew(), TCPU_LOSS_DEFAULT);

      // calculation starts with search for the worst case watchdog-time in the network
      m_MaxWatchDogTime = GetMaxUpdateTimeOfDevices();
    }

    /// <summary>
    /// Calculates the red. data hold time.
    /// </summary>
    /// <returns></returns>
    private int GetRDHT()
    {
      // this calculates the worst case parameters needed in the network
      //the controller_with_R5_interface is out of the count

      m_MaxUpdateTime = m_MaxWatchDogTime/m_WatchDogFactorDevice;
      // Example: a max watchdog time of 12000 with factor 3 gives an update time of 4000. The
      // reaction time is then 4000*6=24000, which is above the 10000 floor, and the error learning
      // time is 24000+100000+4000=128000.
      m_DeviceReactionTime = GetReactionTimeOfDevice();

      m_ErrorLearningTime = m_DeviceReactionTime + m_ControllerReactionTime + m_MaxUpdateTime;

      // take the bigger one between the network with the <wdf-1> cases. (for failed network)
      uint networkOfFirstController = 0;
      uint networkOfSecondController = 0;
      // Only the first module of each rack is examined. When a rack has several interface
      // submodules, the last one sets that rack's network value.
      foreach (ICoreObject rack in m_Racks)
      {
        IConfigObjectCollection modules = NavigationUtilities.GetModulesOfRack(rack.GetConfigObject(), AttributeValues.DeviceItemTypes.Module);

        if (modules.Count > 0)
          foreach (IConfigObject interfaceSubmodule in NavigationUtilities.GetInterfaceSubmodules((IConfigObject) modules[0]))
          {
            if (AttributeUtilities.GetPositionNumber(rack) == 0)
              networkOfFirstController = GetNumberOfS1Devices(interfaceSubmodule)*(s_TimeOfCPUSync + m_OB86ProcessTime + s_TimeOfProcessAlarmNotifications);
            else
              networkOfSecondController = GetNumberOfS1Devices(interfaceSubmodule)*(s_TimeOfCPUSync + m_OB86ProcessTime + s_TimeOfProcessAlarmNotifications);
          }
      }

      // Example: one common device with OB70 at 1600 gives 1*(1000+1600+500)=3100. Two first-rack
      // devices with OB86 at 1600 give 5200, so endRdht is 8300.
      uint cpuDependingCase = GetNumberOfAllDevices()*(1000 + m_OB70ProcessTime + s_PrimaryChannelSwitchTimeOnCPU);
      uint endRdht = Math.Max(networkOfFirstController, networkOfSecondController) + cpuDependingCase;

      //Calculation of RDHTs
      m_RdhtStrang = m_TimeOfCPULoss + s_TimeOfCPUStrangUmschaltung + m_MaxWatchDogTime + s_DevicePrimaryChannelDelayTime;      
      m_RdhtEinzel = m_ErrorLearningTime + endRdht + m_MaxWatchDogTime + s_DevicePrimaryChannelDelayTime;

      // Continuing the example, the single-device case is 128000+8300+12000+10000=158300 and the
      // string case is 35000+4000+12000+10000=61000, so 158300 is returned.
      return (int)Math.Max(m_RdhtEinzel, m_RdhtStrang);
    }

    private int GetRDHTOfNotCiRCapableDevice()
    {
      // The factor is scaled by 0.03125, so a factor of 32 gives 1 and selects 7168.
      float ioiSendClock = ((IConfigObject) m_InterfaceSubmoduleController).AttributeAccess.GetAnyAttribute<long>("PnIoSendClockFactor", new AttributeAccessCode(), 0)*0.03125f;

      if (ioiSendClock >= 4)
        return 22528;

      if (ioiSendClock >= 2f)
        return 12288;

      if (ioiSendClock >= 1f)
        return 7168;

      if (ioiSendClock >= 0.5)
        return 4608;

      if (ioiSendClock >= 0.25)
        return 3328;

      // Factors below 8 scale to under 0.25 and match no step.
      return -1;
    }

    private int GetNumberOfDevicesFromDeviceInterfaceList(IDictionary<IConfigObject, int> list)
    {
      int numberOfSlaves = 0;
      foreach (KeyValuePair<IConfigObject, int> element in list)
      {
        // Each value is a device count from NumberOfDevices, so the total counts station numbers
        // rather than dictionary entries.
        numberOfSlaves = numberOfSlaves + element.Value;
      }

      return numberOfSlaves;
    }

    /// <summary>
    /// Gets the number of all devices.
    /// </summary>
    /// <returns></returns>
    private uint GetNumberOfAllDevices()
    {
      return (uint)GetNumberOfDevicesFromDeviceInterfaceList(m_CommonDevicesOfControllers);
    }

    /// <summary>
    /// Gets the number of S1 devices as per the rack number.
    /// </summary>
    /// <param name="interfaceSubmodule"> </param>
    /// <returns></returns>

    private uint GetNumberOfS1Devices(IConfigObject interfaceSubmodule)
    {
      // The rack is judged by the rack number of the submodule's container: 0 picks the first
      // controller's devices, and any other number picks the second's.
      if (AttributeUtilities.GetRackNr(NavigationUtilities.GetContainer(interfaceSubmodule).CoreObject) == 0)
        return (uint)GetNumberOfDevicesFromDeviceInterfaceList(m_DevicesOfFirstController);

      return (uint)GetNumberOfDevicesFromDeviceInterfaceList(m_DevicesOfSecondController);
    }

    /// <summary>
    /// Gets the max update time of all devices.
    /// </summary>
    /// <returns></returns>
    private uint GetMaxUpdateTimeOfDevices()
    {
      // The factor is reset here because CalculateWatchDogMax only overwrites it when a larger
      // product appears.
      m_WatchDogFactorDevice = 0;
      uint watchDogMax = 0;

      // Visits every controller interface serving the device interface, so the devices of all
      // related IO systems feed both the classification and the maximum.
      foreach (IConfigObject interfaceSubmodule in NavigationUtilities.GetControllerInterfacesOfDeviceInterface((IConfigObject) this.m_InterfaceSubmoduleDevice))
      {
        IConfigObject ioSystem = NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(interfaceSubmodule);
        if (ioSystem == null)
          continue;

        IConfigObjectCollection headModules = ioSystem.LinkAccess.GetLinkedObjects((int) MastersystemData.HeadModules);

        // the number of rak, on which this Module was found
        int rackNumber = AttributeUtilities.GetRackNr(NavigationUtilities.GetContainer((IConfigObject) interfaceSubmodule.ConfigObject).CoreObject);
        foreach (IConfigObject memberIoDevice in headModules)
        {
          ClassifyDevice(rackNumber, memberIoDevice);
          watchDogMax = CalculateWatchDogMax(watchDogMax, memberIoDevice);
        }
      }

      return watchDogMax;
    }

    /// <summary>
    /// Gets the m_DeviceReactionTime of the device.
    /// </summary>
    /// <returns></returns>
    private uint GetReactionTimeOfDevice()
    {
      // The update time is scaled by the factor plus 3 and never drops below the 10000 primary
      // channel delay.
      uint reactionTime = m_MaxUpdateTime*(m_WatchDogFactorDevice + 3);
      if (reactionTime > s_DevicePrimaryChannelDelayTime)
        return reactionTime;
      else
        return s_DevicePrimaryChannelDelayTime;
    }

    /// <summary>
    /// Number of Devices, if Device name is set into Projekt.
    /// </summary>
    /// <param name="ioDevice"></param>
    /// <returns></returns>
    private int NumberOfDevices(IConfigObject ioDevice)
    {
      // A device with a PnStationNumbers array counts as its number of entries, and otherwise as
      // 1.
      IArrayAccess<int> pnStationNumbers = ioDevice.AttributeAccess.GetArrayAttribute<int>("PnStationNumbers", new AttributeAccessCode(), null);
      if (null != pnStationNumbers)
        return pnStationNumbers.CountEntries();
      else
        return 1;
    }
    
    private void ClassifyDevice(int rackNumber, IConfigObject ioDevice)
    {
      int numberOfSlaves = NumberOfDevices(ioDevice);
      IConfigObject mastersystem = (IConfigObject) ioDevice.LinkAccess.ParentObject;

      // Example: an IO system first seen from rack 0 goes into the first dictionary. Seen again
      // from rack 1, it is removed from there and added to the common dictionary with the count
      // from that call. A key already in either dictionary is always added to common once.
      if (rackNumber == 0)
      {
        // new networkOfFirstController
        if (!m_DevicesOfSecondController.ContainsKey(mastersystem) && !m_DevicesOfFirstController.ContainsKey(mastersystem))
          m_DevicesOfFirstController.Add(mastersystem, numberOfSlaves);
        // the devices have i o with the devices on the other rack
        else
        {
          m_DevicesOfSecondController.Remove(mastersystem);
          if (!m_CommonDevicesOfControllers.ContainsKey(mastersystem))
            m_CommonDevicesOfControllers.Add(mastersystem, numberOfSlaves);
        }
      }
      // second rack
      else
      {
        // there is no network with this controller
        if (!m_DevicesOfFirstController.ContainsKey(mastersystem) && !m_DevicesOfSecondController.ContainsKey(mastersystem))
          m_DevicesOfSecondController.Add(mastersystem, numberOfSlaves);
        else
        {
          m_DevicesOfFirstController.Remove(mastersystem);
          if (!m_CommonDevicesOfControllers.ContainsKey(mastersystem))
            m_CommonDevicesOfControllers.Add(mastersystem, numberOfSlaves);
        }
      }
    }

    /// <summary>
    /// Calculates the watch dog max of all devices.(for possible maxima)
    /// according to the formula max(WDZ) = dw * wdf = iosd * wdf * rf * 2;
    /// </summary>
    /// <returns></returns>
    private uint CalculateWatchDogMax(uint watchDogMax, IConfigObject memberIoDevice)
    {
      uint maxWatchdogModeTime = 0;
      foreach (IPnFrameData pnFrameData in NavigationUtilities.GetPnFrameDataListOfIODevice(memberIoDevice, false, null))
      {
        // be careful because of uint resolution!
        maxWatchdogModeTime = (uint)(Convert.ToSingle(pnFrameData.SendClockFactor*0.03125f*pnFrameData.DeviceLocalReductionRatio)*1000);

        uint wachdogFactor;
        if (pnFrameData.HasUsingData)
          wachdogFactor = (uint) memberIoDevice.AttributeAccess.GetAnyAttribute<long>("PnIoWatchdogFactor", new AttributeAccessCode(), 0);
        else
        {
          // uint.MaxValue is a sentinel meaning the IE/PB link factor is absent, so
          // PnIoWatchdogFactor is used instead.
          wachdogFactor = (uint) memberIoDevice.AttributeAccess.GetAnyAttribute<long>("PnWatchdogFactorIePbLink", new AttributeAccessCode(), uint.MaxValue);
          if (wachdogFactor == uint.MaxValue)
            wachdogFactor = (uint) memberIoDevice.AttributeAccess.GetAnyAttribute<long>("PnIoWatchdogFactor", new AttributeAccessCode(), 0);
        }

        // Only a product larger than the current maximum updates both the maximum and
        // m_WatchDogFactorDevice, so a tie keeps the earlier device.
        if (maxWatchdogModeTime*wachdogFactor > watchDogMax)
        {
          watchDogMax = maxWatchdogModeTime*wachdogFactor;
          m_WatchDogFactorDevice = wachdogFactor;
        }
      }

      return watchDogMax;
    }

    /// <summary>
    /// Gets the max time need for transfer from instarter to backup connection.
    /// </summary>
    /// <returns></returns>
    private int GetMaxTakeOverTime()
    {
      // Device delay of the devie when transfers from its Input to its second Interface!
      uint updateTime = 0;
      List<IPnFrameData> pnFrameDataList = NavigationUtilities.GetPnFrameDataListOfIODevice((IConfigObject) m_IoDevice, false, null);
      // Without frame data the update time stays 0, so the device-dependent delay is 0 as well.
      if (null != pnFrameDataList && pnFrameDataList.Count > 0) // only the first one is considered
        updateTime = (uint)(Convert.ToSingle(pnFrameDataList[0].SendClockFactor*0.03125f*pnFrameDataList[0].DeviceLocalReductionRatio)*1000);

      // Device delay assuming maximum WD!
      uint wdOfControllerInterface = (uint) ((IConfigObject) m_IoDevice).AttributeAccess.GetAnyAttribute<long>("PnIoWatchdogFactor", new AttributeAccessCode(), 0);
      uint deviceDependingDelay = updateTime*wdOfControllerInterface;
      m_DeviceDelayTime = (uint) ((IConfigObject) m_InterfaceSubmoduleDevice).AttributeAccess.GetAnyAttribute<long>("PnIoMaxSwitchOverTime", new AttributeAccessCode(), 30)*1000; // parameter unit: ms, calculation unit: us
      m_CpuResponseDelay = GetNumberOfAllDevices()*s_SingleCPUDelay;

      // normal case + delayed case
      return (int) (deviceDependingDelay + m_DeviceDelayTime + deviceDependingDelay + m_CpuResponseDelay);
    }

    /// <summary>
    /// Ask for cir support, for RDHT/Tno calculations of S2.
    /// </summary>
    /// <returns></returns>
    private bool IsPnIoCirSupported()
    {
      // Despite the variable name, this is the Container link of the device interface submodule.
      // When that link is missing, CiR counts as unsupported.
      IConfigBase controller = ((IConfigObject) m_InterfaceSubmoduleDevice).LinkAccess.GetLinkedObject((int) BaseDeviceItemData.Container);
      if (controller == null)
        return false;

      return ((IConfigObject) controller).AttributeAccess.GetAnyAttribute<bool>("PnIoCIR_Supported", new AttributeAccessCode(), false);
    }

    /// <summary>
    /// Drops references to the submodules, the device and the classification dictionaries, while
    /// m_Racks and headModule are left as they are.
    /// </summary>
    public void Dispose()
    {
      m_InterfaceSubmoduleDevice = null;
      m_InterfaceSubmoduleController = null;
      m_CommonDevicesOfControllers = null;
      m_DevicesOfFirstController = null;
      m_DevicesOfSecondController = null;
      m_IoDevice = null;
    }
  }
}
