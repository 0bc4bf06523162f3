/*
 * Runs consistency checks on one IO device interface used as an optional device and reports each
 * violation through the supplied check-consistency data. CheckConsistency stores the feedback
 * service ID and then calls eight checks in fixed order. Each check inspects the interface, its
 * port modules, its connected interfaces or its parent device. On a hit, most checks call
 * ReportConsistencyError, which marks the object ConsistencyFailed and logs a message ID with a
 * navigator to the relevant setting; the MAU type check logs a warning instead. No check stops the
 * others, so one run can produce several messages.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.Interface;
using System.Collections.Generic;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.MachineTailoring.UI
{
  public class OptionalDevice : ITailoringConsistency
  {
    /// <summary>
    /// Maps each boundary attribute name checked in CheckPortBoundariesConsistency to the text
    /// inserted as the second message argument; a name without an entry here would make the lookup
    /// in CheckPortBoundaryConsistencyGeneric throw KeyNotFoundException.
    /// </summary>
    private readonly Dictionary<string, string> portBoundaryNames = new Dictionary<string, string>()
    {
      {
        "PnIrtPortSyncDomainBoundary",
        "Sync Domain Boundary"
      },
      {
        "PnPTPBoundary",
        "PTP Boundary"
      },
      {
        "PnDCPBoundary",
        "DCP Boundary"
      }
    };
    /// <summary>
    /// Holds the interface under check; the checks cast it back to IConfigObject where a helper
    /// needs that type, which succeeds because it came from an IConfigObject.
    /// </summary>
    private IConfigBase m_IODevice;
    /// <summary>
    /// Set on each CheckConsistency call and read by ReportConsistencyError, so it must be assigned
    /// before any check runs.
    /// </summary>
    private string m_FeedbackServiceID;

    /// <summary>
    /// The cast throws InvalidCastException if the object does not implement IConfigBase.
    /// </summary>
    public OptionalDevice(IConfigObject ioDeviceInterface) => this.m_IODevice = (IConfigBase) ioDeviceInterface;

    public void CheckConsistency(
      ICheckConsistencyMethodData consistencyFeedbackMethodData,
      string feedbackServiceId)
    {
      // A null data object leaves nowhere to report, so no check runs and the stored service ID
      // stays unchanged.
      if (consistencyFeedbackMethodData == null)
        return;
      this.m_FeedbackServiceID = feedbackServiceId;
      this.CheckToolChangerWithOptionalDeviceConsistency(this.m_IODevice, consistencyFeedbackMethodData);
      this.CheckSyncRoleOfOptionalDeviceConsistency(this.m_IODevice, consistencyFeedbackMethodData);
      this.CheckMrpRoleOfOptionalDeviceConsistency(this.m_IODevice, consistencyFeedbackMethodData);
      this.CheckNeighborIDeviceConsistency(this.m_IODevice, consistencyFeedbackMethodData);
      this.CheckOptionalIDeviceConsistency(this.m_IODevice, consistencyFeedbackMethodData);
      this.CheckFixedPeerConsistency(this.m_IODevice, consistencyFeedbackMethodData);
      this.CheckPortBoundariesConsistency((IConfigObject) this.m_IODevice, consistencyFeedbackMethodData);
      this.CheckMAUTypeConsistency((IConfigObject) this.m_IODevice, consistencyFeedbackMethodData);
    }

    public void CheckConsistency(
      ICheckConsistencyMethodData consistencyFeedbackMethodData,
      string feedbackServiceId,
      bool omitTopologyCheck)
    {
    }

    private void CheckToolChangerWithOptionalDeviceConsistency(
      IConfigBase ioDeviceInterface,
      ICheckConsistencyMethodData consistencyFeedbackMethodData)
    {
      // One argument array is reused for both branches; at most one report comes from this check
      // because both branches leave the loop.
      object[] args = new object[1];
      foreach (IConfigObject portModule in NavigationUtilities.GetPortModules((IConfigObject) ioDeviceInterface))
      {
        IConfigBase ioSubmodule = (IConfigBase) portModule;
        // A port that itself allows multiple connections is reported and the loop stops.
        if (Siemens.Welrator.HwConfiguration.Basics.Utilities.MachineTailor.MachineTailorUtility.IsMultipleConnectionEnabled(portModule))
        {
          ILocationNavigator locationNavigator = ioDeviceInterface.HwcnBasicsFacade.CreateLocationNavigator(ioSubmodule, PortUtility.GetDetailInfoPort(portModule.ConfigObject, "PNPortOptionsMenu"), "Topological");
          args[0] = (object) AttributeUtilities.GetSubmoduleNameWithContainer(portModule);
          this.ReportConsistencyError(locationNavigator, ioSubmodule, consistencyFeedbackMethodData, "CC_OPTIONAL_DEVICE_WITH_TOOL_CHANGER_PORT", args);
          break;
        }
        IConfigObjectCollection linkedObjects = portModule.LinkAccess.GetLinkedObjects((int) DeviceItemData.PortToPorts, (IConfigObjectTypeInfo) null);
        // Otherwise the port is reported only when it has exactly one linked partner port and that
        // partner allows multiple connections; ports with no partner or several partners pass.
        if (linkedObjects != null && linkedObjects.Count != 0 && linkedObjects.Count == 1 && Siemens.Welrator.HwConfiguration.Basics.Utilities.MachineTailor.MachineTailorUtility.IsMultipleConnectionEnabled((IConfigObject) linkedObjects[0]))
        {
          ILocationNavigator locationNavigator = ioDeviceInterface.HwcnBasicsFacade.CreateLocationNavigator(ioSubmodule, PortUtility.GetDetailInfoPort(portModule.ConfigObject, "PNPortOptionsMenu"), "Topological");
          args[0] = (object) AttributeUtilities.GetSubmoduleNameWithContainer(portModule);
          this.ReportConsistencyError(locationNavigator, ioSubmodule, consistencyFeedbackMethodData, "CC_OPTIONAL_DEVICE_INTERCONNECTED_WITH_TOOL_CHANGER_PORT", args);
          break;
        }
      }
    }

    private void CheckSyncRoleOfOptionalDeviceConsistency(
      IConfigBase ioDeviceInterface,
      ICheckConsistencyMethodData consistencyFeedbackMethodData)
    {
      AttributeAccessCode metadata = new AttributeAccessCode();
      // The sync role is read from the IO device that contains the interface, not from the
      // interface itself; an absent attribute reads as 0 before the cast.
      AttributeValues.PnIrtSyncRole syncRole = (AttributeValues.PnIrtSyncRole) ((IConfigObject) NavigationUtilities.GetIODevice((IConfigObject) ioDeviceInterface, (ICoreObject) null)).AttributeAccess.GetAnyAttribute<byte>("PnIrtSyncRole", metadata, (byte) 0);
      // Only these three role values are reported; any other value passes without a message.
      if (syncRole == AttributeValues.PnIrtSyncRole.SyncSlave || syncRole == AttributeValues.PnIrtSyncRole.SyncMaster || syncRole == AttributeValues.PnIrtSyncRole.Unspecified)
      {
        object[] args = new object[1]
        {
          (object) AttributeUtilities.GetSubmoduleNameWithContainer((IConfigObject) ioDeviceInterface)
        };
        ILocationNavigator locationNavigator = GeneralUtilities.GetLocationNavigator((IConfigObject) ioDeviceInterface, "LogicalNet", string.Format("{0}.{1}", (object) "AdvancedOptions", (object) "sec_SynchronizationHeader"), "PnIrtSyncRole", (string) null);
        this.ReportConsistencyError(locationNavigator, ioDeviceInterface, consistencyFeedbackMethodData, "CC_OPTIONAL_DEVICE_INCOMPATIBLE_SYNC_ROLE", args);
      }
    }

    private void CheckMrpRoleOfOptionalDeviceConsistency(
      IConfigBase ioDeviceInterface,
      ICheckConsistencyMethodData consistencyFeedbackMethodData)
    {
      object[] args = new object[1];
      AttributeAccessCode metadata = new AttributeAccessCode();
      // The MRP role is read from the interface itself, with 0 as the default when the attribute
      // is absent.
      AttributeValues.PnMrpRole mrpRole = (AttributeValues.PnMrpRole) ioDeviceInterface.AttributeAccess.GetAnyAttribute<uint>("PnMrpRole", metadata, 0U);
      // The three manager roles are reported, and execution then continues into the ring port
      // check below, so a manager can receive a second message.
      if (mrpRole == AttributeValues.PnMrpRole.Manager || mrpRole == AttributeValues.PnMrpRole.RingManagerRedundant || mrpRole == AttributeValues.PnMrpRole.AutoMRPManager)
      {
        args[0] = (object) AttributeUtilities.GetSubmoduleNameWithContainer(ioDeviceInterface);
        ILocationNavigator locationNavigator = GeneralUtilities.GetLocationNavigator((IConfigObject) ioDeviceInterface, "LogicalNet", string.Format("{0}.{1}", (object) "AdvancedOptions", (object) "sec_MediaRedundancyHeader"), "PnMrpRole", (string) null);
        this.ReportConsistencyError(locationNavigator, ioDeviceInterface, consistencyFeedbackMethodData, "CC_OPTIONAL_DEVICE_INCOMPATIBLE_MRP_ROLE", args);
      }
      // Without an MRP role there are no ring ports to examine.
      if (mrpRole == AttributeValues.PnMrpRole.None)
        return;
      int fixedPeerPortCount = 0;
      // The selected ring ports come from calling the method "GetSelectedRingPorts" on the
      // interface and reading the "SelectedRingPorts" argument it fills in.
      IMethodData methodData = ioDeviceInterface.HwcnBasicsFacade.CreateMethodData();
      methodData.Name = "GetSelectedRingPorts";
      ioDeviceInterface.BaseActions.CallMethod(methodData);
      IConfigObjectCollection selectedRingPorts = (IConfigObjectCollection) methodData.Arguments["SelectedRingPorts"];
      // Only exactly two selected ring ports are checked; any other count returns without a
      // message.
      if (selectedRingPorts.Count != 2)
        return;
      foreach (IConfigObject configObject in selectedRingPorts)
      {
        if (Utility.GetPartnerPorts(configObject).Count == 1)
          ++fixedPeerPortCount;
      }
      // With two ring ports, an odd count means exactly one of them has a single partner port.
      // Ports with 1 and 0 partners give 1 and an error, while 1 and 1 give 2 and 0 and 0 give 0,
      // and both of those pass.
      if (fixedPeerPortCount % 2 == 0)
        return;
      args[0] = (object) AttributeUtilities.GetSubmoduleNameWithContainer(ioDeviceInterface);
      ILocationNavigator ringPortLocationNavigator = GeneralUtilities.GetLocationNavigator((IConfigObject) ioDeviceInterface, "LogicalNet", string.Format("{0}.{1}", (object) "AdvancedOptions", (object) "sec_MediaRedundancyHeader"), "PnMrpRole", (string) null);
      this.ReportConsistencyError(ringPortLocationNavigator, ioDeviceInterface, consistencyFeedbackMethodData, "CC_OPTIONAL_DEVICE_MRP_RING_PORT_ERROR", args);
    }

    private void ReportConsistencyError(
      ILocationNavigator locationNavigator,
      IConfigBase consistencyObject,
      ICheckConsistencyMethodData checkData,
      string errorMessage,
      object[] parameters = null)
    {
      // The object is marked failed before logging, and the message goes under the service ID
      // stored by CheckConsistency, with the array values as its parameters.
      checkData.SetReturnCode(consistencyObject, ActionReturnCode.ConsistencyFailed);
      checkData.Log(consistencyObject, this.m_FeedbackServiceID, errorMessage, new MessageCellParameters(locationNavigator, parameters), (string) null);
    }

    private void CheckNeighborIDeviceConsistency(
      IConfigBase ioDeviceInterface,
      ICheckConsistencyMethodData consistencyFeedbackMethodData)
    {
      object[] args = new object[1];
      IConfigObjectCollection connectedInterfaces = NavigationUtilities.GetConnectedInterfaces((IConfigObject) ioDeviceInterface);
      if (connectedInterfaces.Count == 0)
        return;
      foreach (IConfigObject configObject in connectedInterfaces)
      {
        IConfigBase ioSubmodule = (IConfigBase) configObject;
        // The interface's own IO controller is skipped, and every other connected interface is
        // checked.
        if (!configObject.Equals((object) NavigationUtilities.GetControllerInterfaceOfDeviceInterface((IConfigObject) ioDeviceInterface)))
        {
          // An I-device neighbour passes only when its PDEV is parameterized decentrally, and any
          // other neighbour passes only when IsPDEVDevice holds. A failing neighbour is reported
          // on the neighbour itself, with a navigator to its PnPdevParametrizationDecentral
          // setting.
          if (AttributeUtilities.IsIDevice(configObject))
          {
            if (!AttributeUtilities.IsDecentralPDEV(configObject))
            {
              args[0] = (object) AttributeUtilities.GetSubmoduleNameWithContainer(configObject);
              ILocationNavigator locationNavigator = GeneralUtilities.GetLocationNavigator(configObject, "LogicalNet", "PNOperatingModeMenu", "PnPdevParametrizationDecentral", (string) null);
              this.ReportConsistencyError(locationNavigator, ioSubmodule, consistencyFeedbackMethodData, "CC_OPTIONAL_DEVICE_IOD_PDEV_ASSIGNED_IOCONTROLLER", args);
            }
          }
          else if (!GeneralUtilities.IsPDEVDevice(configObject))
          {
            args[0] = (object) AttributeUtilities.GetSubmoduleNameWithContainer(configObject);
            ILocationNavigator locationNavigator = GeneralUtilities.GetLocationNavigator(configObject, "LogicalNet", "PNOperatingModeMenu", "PnPdevParametrizationDecentral", (string) null);
            this.ReportConsistencyError(locationNavigator, ioSubmodule, consistencyFeedbackMethodData, "CC_OPTIONAL_DEVICE_IOD_PDEV_ASSIGNED_IOCONTROLLER", args);
          }
        }
      }
      // The interface itself is then held to the same I-device rule: an I-device without decentral
      // PDEV parameterization is reported once on itself.
      if (!AttributeUtilities.IsIDevice((IConfigObject) ioDeviceInterface) || AttributeUtilities.IsDecentralPDEV((IConfigObject) ioDeviceInterface))
        return;
      args[0] = (object) AttributeUtilities.GetSubmoduleNameWithContainer((IConfigObject) ioDeviceInterface);
      ILocationNavigator ownLocationNavigator = GeneralUtilities.GetLocationNavigator((IConfigObject) ioDeviceInterface, "LogicalNet", "PNOperatingModeMenu", "PnPdevParametrizationDecentral", (string) null);
      this.ReportConsistencyError(ownLocationNavigator, ioDeviceInterface, consistencyFeedbackMethodData, "CC_OPTIONAL_DEVICE_IOD_PDEV_ASSIGNED_IOCONTROLLER", args);
    }

    private void CheckOptionalIDeviceConsistency(
      IConfigBase ioDeviceInterface,
      ICheckConsistencyMethodData consistencyFeedbackMethodData)
    {
      object[] args = new object[1];
      // Only an I-device interface for which no IO system is found gets reported; interfaces that
      // are not I-devices always pass.
      if (!AttributeUtilities.IsIDevice((IConfigObject) ioDeviceInterface) || NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule(ioDeviceInterface.CoreObject) != null)
        return;
      args[0] = (object) AttributeUtilities.GetSubmoduleNameWithContainer((IConfigObject) ioDeviceInterface);
      ILocationNavigator locationNavigator = (ILocationNavigator) ioDeviceInterface.ConfigObject.HwcnBasicsFacade.CreateLocationNavigator(ioDeviceInterface, (string) null, "LogicalNet");
      this.ReportConsistencyError(locationNavigator, ioDeviceInterface, consistencyFeedbackMethodData, "CC_OPTIONAL_IDEVICE_MUST_HAVE_SUPERORDINATE", args);
    }

    private void CheckFixedPeerConsistency(
      IConfigBase ioDeviceInterface,
      ICheckConsistencyMethodData consistencyFeedbackMethodData)
    {
      object[] args = new object[1];
      int fixedPeerPortCount = 0;
      foreach (IConfigObject portModule in NavigationUtilities.GetPortModules((IConfigObject) ioDeviceInterface))
      {
        // A port with exactly one partner port counts as a fixed peer.
        if (Utility.GetPartnerPorts(portModule).Count == 1)
        {
          ++fixedPeerPortCount;
          // Every fixed-peer port past the second adds another report: four such ports give counts
          // 3 and 4, and so two identical messages.
          if (fixedPeerPortCount > 2)
          {
            args[0] = (object) AttributeUtilities.GetSubmoduleNameWithContainer((IConfigObject) ioDeviceInterface);
            ILocationNavigator locationNavigator = ioDeviceInterface.HwcnBasicsFacade.CreateLocationNavigator(ioDeviceInterface, (string) null, "Topological");
            this.ReportConsistencyError(locationNavigator, ioDeviceInterface, consistencyFeedbackMethodData, "CC_OPTIONAL_DEVICE_MAX_FIXED_PEER_LIMIT_EXCEEDED", args);
          }
        }
      }
    }

    private void CheckPortBoundariesConsistency(
      IConfigObject ioDeviceInterface,
      ICheckConsistencyMethodData consistencyFeedbackMethodData)
    {
      // Each port is tested against all three boundary attributes, so one port can produce up to
      // three messages.
      foreach (IConfigObject portModule in NavigationUtilities.GetPortModules(ioDeviceInterface))
      {
        this.CheckPortBoundaryConsistencyGeneric("PnIrtPortSyncDomainBoundary", portModule, consistencyFeedbackMethodData);
        this.CheckPortBoundaryConsistencyGeneric("PnPTPBoundary", portModule, consistencyFeedbackMethodData);
        this.CheckPortBoundaryConsistencyGeneric("PnDCPBoundary", portModule, consistencyFeedbackMethodData);
      }
    }

    private void CheckPortBoundaryConsistencyGeneric(
      string nameOfBoundary,
      IConfigObject portModule,
      ICheckConsistencyMethodData consistencyFeedbackMethodData)
    {
      AttributeAccessCode metadata = new AttributeAccessCode();
      object[] args = new object[2];
      uint boundaryValue = portModule.AttributeAccess.GetAnyAttribute<uint>(nameOfBoundary, metadata, 0U);
      IConfigBase ioSubmodule = (IConfigBase) portModule;
      // A value of 0, which is also the default when the attribute is absent, means the boundary
      // is not set and passes; any nonzero value is reported with the port name and the boundary's
      // display text.
      if (boundaryValue == 0U)
        return;
      ILocationNavigator locationNavigator = this.m_IODevice.HwcnBasicsFacade.CreateLocationNavigator(ioSubmodule, (string) null, "Topological");
      args[0] = (object) AttributeUtilities.GetSubmoduleNameWithContainer(portModule);
      args[1] = (object) this.portBoundaryNames[nameOfBoundary];
      this.ReportConsistencyError(locationNavigator, ioSubmodule, consistencyFeedbackMethodData, "CC_OPTIONAL_DEVICE_WITH_SET_BOUNDARIES", args);
    }

    private void CheckMAUTypeConsistency(
      IConfigObject ioDeviceInterface,
      ICheckConsistencyMethodData consistencyFeedbackMethodData)
    {
      foreach (IConfigObject portModule in NavigationUtilities.GetPortModules(ioDeviceInterface))
      {
        // Only the first port with exactly one partner is examined: the break runs whether or not
        // its MAU type check fails, so later ports are never looked at.
        if (Utility.GetPartnerPorts(portModule).Count == 1)
        {
          if (!Siemens.Welrator.HwConfiguration.Basics.Utilities.MachineTailor.MachineTailorUtility.CheckMAUTypeStatus(portModule))
          {
            IConfigBase ioSubmodule = (IConfigBase) portModule;
            // The warning is logged under the fixed "PnFunctionsInterfaceSubmodulesFeedback"
            // service ID, not the ID passed to CheckConsistency, and without a location navigator.
            consistencyFeedbackMethodData.Log(ioSubmodule, "PnFunctionsInterfaceSubmodulesFeedback", "CC_OPTIONAL_DEVICE_MAU_TYPE_WARNING", new MessageCellParameters((ILocationNavigator) null, new object[1]
            {
              (object) AttributeUtilities.GetSubmoduleNameWithContainer(portModule)
            }), (string) null);
            // This sets ConsistencyWarning, unlike the ConsistencyFailed set by
            // ReportConsistencyError.
            consistencyFeedbackMethodData.SetReturnCode(ioSubmodule, ActionReturnCode.ConsistencyWarning);
          }
          break;
        }
      }
    }
  }
}
