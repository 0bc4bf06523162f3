namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Welrator.HwConfiguration.Basics.Acf;
  using Siemens.Welrator.HwConfiguration.Basics.Acf.BasicsPostCreateActionsImplementations;
  using Siemens.Welrator.HwConfiguration.Basics.Basics;
  using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
  using Siemens.Welrator.HwConfiguration.Basics.Meta;
  using Siemens.Welrator.HwConfiguration.Basics.Utilities;
  using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
  using Siemens.Welrator.HwConfiguration.Model;
  using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
  using EngineeringSystemStateConstants = Siemens.Welrator.HwConfiguration.Basics.Basics.EngineeringSystemStates;

  /// <summary>
  /// ACF for Switching the OperationMode of a PROFINET IIntf
  /// </summary>
  [Acf("AcfPnSwitchIFModeCpIDevice", 13, 0, 0, AcfActivators.None)]
  internal sealed class AcfPnSwitchIFModeCpIDevice : AcfPnSwitchIFModeCpu
  {
    #region fields

    /// <summary>
    /// Name of the Acf, which manage the devices interface clients
    /// </summary>
    private const string s_AcfPnModeDeviceIfCpName = "AcfPnModeDeviceIFCpIDevice";

    /// <summary>
    /// Name of the Acf, which manage the devices sdb
    /// </summary>
    private const string s_AcfPnDeviceSdbStrategyCpIDeviceName = "AcfPnDeviceSdbStrategyCpIDevice";

    /// <summary>
    /// Name of the Acf, which manage the interface sdb
    /// </summary>
    private const string s_AcfPnIDeviceSdbStrategyCpIDeviceName = "AcfPnIDeviceSdbStrategyCpIDevice";

    #endregion fields

    /// <summary>
    /// Name of the Acf, which manage the devices interface clients
    /// </summary>
    protected override string AcfPnModeDeviceIFCpuName => s_AcfPnModeDeviceIfCpName;

    /// <summary>
    /// Name of the Acf, which manage the devices sdb
    /// </summary>
    protected override string AcfPnDeviceSdbStrategyCpuName => s_AcfPnDeviceSdbStrategyCpIDeviceName;

    /// <summary>
    /// Name of the Acf, which manage the interface sdb
    /// </summary>
    protected override string AcfPnIDeviceSdbStrategyCPUName => s_AcfPnIDeviceSdbStrategyCpIDeviceName;

    #region initialization

    /// <summary>
    /// Initialize an instance of the AcfPnSwitchIFModeCpIDevice class
    /// </summary>
    /// <param name="acfInfo">Definition of the ACF itself</param>
    public AcfPnSwitchIFModeCpIDevice(IAcfInfo acfInfo)
      : base(acfInfo)
    {
    }

    #endregion initialization

    #region IAcf overrides

    /// <summary>
    /// Initialize the ACF
    /// </summary>
    /// <param name="mgr">Acf manager of the ACF</param>
    public override void InitAcf(IAcfManager mgr)
    {
      base.InitAcf(mgr);
      mgr.BaseActions.RegisterMethod("GetIOsysUsage", GenericMethodGetIoSysUsage);
      // Registration uses the same name, priority 5000 and delegate as the unregistration in
      // PrepareRemove. These must stay matched, or the handlers stay registered after removal.
      mgr.BaseActions.RegisterMulticastMethod("GetBackPackAttributes", 5000, this.MulticastMethod_GetBackPackAttributes);
      mgr.BaseActions.RegisterMulticastMethod("SetBackPackAttributes", 5000, this.MulticastMethod_SetBackPackAttributes);
    }

    /// <summary>
    /// Remove the ACF
    /// </summary>
    /// <param name="mgr">Acf manager of the ACF</param>
    public override void PrepareRemove(IAcfManager mgr)
    {
      // The base teardown runs first, which mirrors InitAcf, where the base registration runs
      // before this class's methods are registered.
      base.PrepareRemove(mgr);
      mgr.BaseActions.UnregisterMethod("GetIOsysUsage");
      mgr.BaseActions.UnregisterMulticastMethod("GetBackPackAttributes", 5000, this.MulticastMethod_GetBackPackAttributes);
      mgr.BaseActions.UnregisterMulticastMethod("SetBackPackAttributes", 5000, this.MulticastMethod_SetBackPackAttributes);
    }

    #endregion IAcf overrides

    #region virtual members

    /// <summary>
    /// Action on the interfacesubmodule due to the change of the umo. This method is overrided by profisafe.
    /// </summary>
    /// <param name="newOperatingMode">the new operation mode</param>
    /// <param name="oldOperatingMode">the old operation mode</param>
    /// <param name="supportedOperatingModes">a list of supported operation modes</param>
    /// <param name="interfaceSubmodule">the current interfaceSubmodule</param>
    /// <param name="createdDuringUndo">Wird der Interface-Submodul bei einem Undo erstellt?</param>
    protected override void ChangeOperatingMode(PnIoOperatingMode newOperatingMode, PnIoOperatingMode oldOperatingMode, List<PnIoOperatingMode> supportedOperatingModes, IConfigBase interfaceSubmodule, bool createdDuringUndo)
    {
      if (newOperatingMode == PnIoOperatingMode.IODevice)
      {
        // When the interface is recreated by an undo, the connector, the virtual devices and
        // PnUpdateTime are already restored, so this cleanup is skipped. The extension unloading
        // below still runs in every case.
        if (!createdDuringUndo)
        {
          // Einen evtuellen IO-System-Connector loeschen
          var ioSysConnector = NavigationUtilities.GetIODeviceIOSystemConnector(interfaceSubmodule);
          if (ioSysConnector != null)
          {
            // The disconnect call is only made when the connector still leads to an IO system. A
            // connector without one is only purged and deleted.
            var ioSysOfIOCtrl = Common.PnNavigationUtility.GetIOSystemOfIODevice(ioSysConnector);
            if (ioSysOfIOCtrl != null)
            {
              var methodData = interfaceSubmodule.HwcnBasicsFacade.CreateMethodData();
              methodData.Name = "DisconnectFromMastersystem";
              // Passing Check = false asks the connector to disconnect without its usual checks,
              // so the mode switch cannot be refused at this point.
              methodData.Arguments["Check"] = false;
              ioSysConnector.BaseActions.CallMethod(methodData);
            }

            // The connector is removed from the interface's connector collection before it is
            // deleted, so no collection keeps a reference to a deleted object.
            PnObjectUtilities.PurgeIoConnectorFromConnectorsCollection(interfaceSubmodule, ioSysConnector);
            PnObjectUtilities.DeleteObject(ioSysConnector);
          }

          // BUG 4882: IO-Sys im IO-Controller loeschen, falls es DiagAdr-Eintraege gibt, aber keinen IODevice mehr
          var engineeringState = interfaceSubmodule.HwcnBasicsFacade.EngineeringSystemState;
          // Skip the diagnostics cleanup while a mode switch in either direction or a copy undo is
          // in progress. In those states a missing IO system is expected and the diagnostic
          // entries must stay.
          if ((engineeringState & (EngineeringSystemStateConstants.UMOSwitchToIODevice | EngineeringSystemStateConstants.UMOSwitchToIOController | EngineeringSystemStateConstants.CopyUndo)) == 0)
          {
            var ioSys = NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(interfaceSubmodule.CoreObject);
            if (ioSys == null)
            {
              Utility.UnregisterIoSystemDiag(interfaceSubmodule);
            }
          }

          var methodData2 = interfaceSubmodule.HwcnBasicsFacade.CreateMethodData();
          methodData2.Name = "IDeviceCreateDeleteVirtualIDevices";
          methodData2.Arguments.Add("NewOperatingMode", newOperatingMode);
          interfaceSubmodule.BaseActions.CallMethod(methodData2);

          // An update time only applies to a controller interface, so it is dropped once the
          // interface works purely as a device.
          interfaceSubmodule.AttributeAccess.RemoveAttribute("PnUpdateTime");
        }

        // Client EXTension ACFs muessen nicht wie bei IOCtrl ausgeladen werden.
        this.UnLoadAcfsForIDevice(interfaceSubmodule);

        // Client-Extentions für IDevice müssen ausgeladen werden.
        this.UnLoadAcfClientExtensions(interfaceSubmodule);
      }
      else
      {
        // Only the switch to IODevice is handled here. Every other mode goes through the base
        // behaviour first, and Shared is then extended below.
        base.ChangeOperatingMode(newOperatingMode, oldOperatingMode, supportedOperatingModes, interfaceSubmodule, createdDuringUndo);
      }

      if (newOperatingMode == PnIoOperatingMode.Shared)
      {
        bool pnIoCreateVirtualIoSystemAtIoDevice = interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoCreateVirtualIoSystemAtIoDevice", new AttributeAccessCode(), false);
        if (pnIoCreateVirtualIoSystemAtIoDevice)
        {
          // While a copy undo is running, the virtual IO system has already been recreated with
          // the copied controller. It only needs to be re-parented to this IO device rather than
          // created again through ManageVirtualIoSystem.
          if ((interfaceSubmodule.HwcnBasicsFacade.EngineeringSystemState & EngineeringSystemStateConstants.CopyUndoExecuting) == EngineeringSystemStateConstants.CopyUndoExecuting)
          {
            // Falls das Kopieren des IOCtl vollständig geschah (hier: Undo) wurde ein Virtuelle IO-System angelegt. Dort muss nunmehr der IO-Device angemeldet werden.
            IConfigObjectTypeInfo types = HwcnBasicsFacade.HwcnMetaService.GetConfigObjectTypeInfo("Virtual\\MDD_Virtual_IoSystem_1.0");

            var ioSystems = interfaceSubmodule.LinkAccess.GetLinkedObjects((int)ConfigDeviceItemData.DeviceItems, types);

            // Re-parenting is done only when exactly one virtual IO system is found. With zero or
            // several, the parent link is left unchanged.
            if (ioSystems.Count == 1)
            {
              // This replaces the first Parent link in place. The collection is assumed to hold at
              // least one entry.
              ioSystems[0].LinkAccess.GetLinkCollection((int)DeviceItemData.Parent)[0] = NavigationUtilities.GetIODevice(interfaceSubmodule);
            }
          }
          else
          {
            var methodData = interfaceSubmodule.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "ManageVirtualIoSystem";
            interfaceSubmodule.BaseActions.CallMethod(methodData);
          }
        }

        // Bei Shared ist IODeviceStateIsUnknown nicht erlaubt
        interfaceSubmodule.AttributeAccess.AddAnyAttribute<bool>("PnIoInterfaceIsOptional", null, false, false, true);
      }
    }

    /// <summary>
    /// Handled das AcfsLoaded-Ereignis
    /// </summary>
    /// <param name="mgr">Der Manager</param>
    protected override void RegisterAcfsLoaded(IAcfManager mgr)
    {
      // A missing PnIoOperatingMode attribute falls back to 1.
      PnIoOperatingMode operatingMode = (PnIoOperatingMode)((IConfigObject)mgr.ConfigObject).AttributeAccess.GetAnyAttribute<uint>("PnIoOperatingMode", new AttributeAccessCode(), 1u);
      // The AcfsLoaded handler is needed only for controller or shared interfaces. A pure IO
      // device never subscribes.
      if (operatingMode == PnIoOperatingMode.IOController || operatingMode == PnIoOperatingMode.Shared)
      {
        mgr.AcfsLoaded += new AcfsLoadedEventHandler(this.OnAcfsLoaded);
      }
    }

    /// <summary>
    /// Fetchs Acf's activated by ChangeOperatingMode().
    /// </summary>
    /// <param name="pnInterface">the IDevice interface</param>
    /// <returns>list of client extension AcfAttributes</returns>
    protected override List<AcfAttribute> AcfIDeviceClientExtensions(IConfigBase pnInterface)
    {
      if (pnInterface == null)
      {
        throw new ArgumentNullException(nameof(pnInterface));
      }

      List<AcfAttribute> mustBeLoaded = new List<AcfAttribute>();

      var cpu = NavigationUtilities.GetCpuOfModule(pnInterface);
      // Without a CPU, only the router and PROFIsafe extensions can end up in the list.
      if (cpu != null)
      {
        // alle Acf's holen, die abhängig von der Operationsmode Client-Extensions laden müssen
        // PNTM - Client EXT muss unabhängig von OUM geladen werden
        var methodData = pnInterface.HwcnBasicsFacade.CreateMethodData();
        methodData.Name = "LoadExtensionAcfOnOperatingModeChange";
        methodData.Arguments["IDeviceAcf"] = IDeviceUtility.GetIAcfIDevice(pnInterface);
        methodData.Arguments["MustBeLoaded"] = mustBeLoaded;
        methodData.Arguments["Interface"] = pnInterface;
        // The CPU fills mustBeLoaded through the method arguments, so the list must already exist
        // before this call. The router and PROFIsafe entries below are added after the CPU's
        // entries.
        cpu.BaseActions.CallMethod(methodData);
      }

      //***ACF/LINK LOADING FOR ROUTERS***

      //IDevice is Router -> load Router-ACF and necessary ACFs
      AttributeAccessCode accessCode = new AttributeAccessCode();

      int routerCapabilities = pnInterface.AttributeAccess.GetAnyAttribute<int>("PnIoRouterCapabilities", accessCode, 0);

      // Either of the two lowest router capability bits (mask 0x3) is enough. For example, a value
      // of 2 loads the router extension, and a value of 4 does not.
      if ((routerCapabilities & 0x3) != 0)
      {
        mustBeLoaded.Add(new AcfAttribute("AcfIDeviceTMExtension", 12, 0, 0, AcfActivators.None));
      }

      //ACFs/Links for PROFIsafe-Module-Support on IDevice
      //(in CoreSystem, because this is not DeviceModule-dependant like on PNCP)
      bool profisafeModuleSupported = pnInterface.AttributeAccess.GetAnyAttribute<bool>("NcmPnProfiSafeModuleSupported", accessCode.GetNew(), false);
      if (profisafeModuleSupported)
      {
        mustBeLoaded.Add(new AcfAttribute("AcfNcmIDevicePROFIsafeExtension", 14, 0, 0, AcfActivators.None));
      }

      return mustBeLoaded;
    }

    /// <summary>
    /// Refreshes the operating mode and, for a shared interface, loads or unloads the client extension acfs
    /// depending on whether the interface is connected to an Ethernet node.
    /// </summary>
    /// <param name="interfaceSubmodule">the Interface</param>
    protected override void RefreshOperatingMode(IConfigBase interfaceSubmodule)
    {
      // The base refresh runs first, and the operating mode is read only afterwards, so the
      // decision below sees the refreshed value.
      base.RefreshOperatingMode(interfaceSubmodule);

      AttributeAccessCode attrAccess = new AttributeAccessCode();
      uint operatingMode = interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnIoOperatingMode", attrAccess, 1u);

      if (operatingMode == (uint)PnIoOperatingMode.Shared)
      {
        // A shared interface that is not attached to any Ethernet node has its client extensions
        // unloaded. As soon as it is attached to at least one node, they are loaded.
        int referenceCount = NavigationUtilities.GetNodes(interfaceSubmodule, (int)NavigationUtilities.ConnectorClassID.I_ETHERNET).Count;
        if (referenceCount == 0)
        {
          UnLoadAcfClientExtensions(interfaceSubmodule);
        }
        else
        {
          LoadAcfClientExtensions(interfaceSubmodule);
        }
      }
    }

    #endregion virtual members

    #region private methods

    /// <summary>
    /// Ereignishandler für das AcfsLoaded-Ereignis des Acf-Managers
    /// </summary>
    /// <param name="sender">Sender des Ereignisses</param>
    /// <param name="eventArgs">Eventargumente des Ereignisses</param>
    private void OnAcfsLoaded(object sender, AcfsLoadedEventArgs eventArgs)
    {
      IConfigBase interfaceSubmodule = eventArgs.AcfManager.ConfigObject;

      // The handler keeps refreshing after each load until the mode device ACF is present, and
      // then unsubscribes itself. A refresh is skipped while the interface has no container.
      if (interfaceSubmodule.AcfManager.GetAcfByName(this.AcfPnModeDeviceIFCpuName) == null)
      {
        var container = interfaceSubmodule.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
        if (container != null)
        {
          RefreshOperatingMode(interfaceSubmodule);
        }
      }
      else
      {
        // done
        this.UnregisterAcfsLoaded(eventArgs.AcfManager, this.OnAcfsLoaded);
      }
    }

    /// <summary>
    /// Eine generische Methode, die zurückgibt, ob die Schnittstelle von IO-Devices genutzt wird.
    /// </summary>
    /// <param name="methodData">Methodendaten; hier GetIOsysUsage</param>
    private void GenericMethodGetIoSysUsage(IMethodData methodData)
    {
      int ioSystemUsage = 0;

      IConfigObject configObject = methodData.ConfigObject;
      var context = configObject.ConfigObject.CoreObject;

      // Only the IODevice flag is ever set here. The method returns 0 when no IO devices are
      // linked.
      if (NavigationUtilities.GetIODevices(context).Any())
      {
        ioSystemUsage |= (int)IOsysUsageConstants.IODevice;
      }

      methodData.ReturnValue = ioSystemUsage;
    }

    /// <summary>
    /// Multicast GetBackPackAttributes in IDevice interface
    /// </summary>
    /// <param name="methodData">Method data interface</param>
    private void MulticastMethod_GetBackPackAttributes(IMethodData methodData)
    {
      // Just make sure that we have all of the parameters available
      if (methodData == null)
      {
        return;
      }

      IDictionary<long, string> attributes = methodData.Arguments["Attributes"] as IDictionary<long, string>;
      if (attributes == null)
      {
        return;
      }

      IConfigBase interfaceSubmodule = methodData.ConfigObject;
      var attrCode = new AttributeAccessCode();
      // The mode is reported only when the attribute read succeeded, so a default value is never
      // written into the backpack.
      uint operatingMode = interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnIoOperatingMode", attrCode, (uint)PnIoOperatingMode.IODevice);
      if (attrCode.IsOkay)
      {
        // Key 1030 is the operating mode entry. SetBackPackAttributes reads the same key.
        // Dictionary.Add throws if another handler has already added this key.
        attributes.Add(1030L, operatingMode.ToString());
      }
    }

    /// <summary>
    /// Multicast SetBackPackAttributes in IDevice interface
    /// </summary>
    /// <param name="methodData">Method data interface</param>
    private void MulticastMethod_SetBackPackAttributes(IMethodData methodData)
    {
      // Just make sure that we have all of the parameters available
      if (methodData == null)
      {
        return;
      }

      IDictionary<long, string> attributes = methodData.Arguments["Attributes"] as IDictionary<long, string>;
      if (attributes == null)
      {
        return;
      }

      IConfigBase interfaceSubmodule = methodData.ConfigObject;
      var attrCode = new AttributeAccessCode();
      string newUMO;

      if (attributes.TryGetValue(1030L, out newUMO))
      {
        // Convert.ToUInt32 throws if the stored text is not a valid unsigned number. A null string
        // converts to 0.
        uint pnIoOperatingModeNew = Convert.ToUInt32(newUMO);
        uint pnIoOperatingModeCurrent = interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnIoOperatingMode", attrCode, (uint)PnIoOperatingMode.IODevice);
        // The attribute is written only when the value actually differs, so setting the same mode
        // again triggers no change.
        if (pnIoOperatingModeCurrent != pnIoOperatingModeNew)
        {
          interfaceSubmodule.AttributeAccess.SetAnyAttribute("PnIoOperatingMode", pnIoOperatingModeNew);
        }
      }
    }
    #endregion private methods
  }
}
