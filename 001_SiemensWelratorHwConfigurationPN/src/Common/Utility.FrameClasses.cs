/*
 * Extension helpers for the configuration object model: a recursive depth-first search that
 * reports whether port-to-partner-port links lead back to the starting interface, a breadth-first
 * search that returns the chain of interfaces between two interfaces, typed attribute
 * get/set/delete wrappers, and a frame length calculation for virtual devices. The frame length
 * path starts at GetFrameLengthsOfVirtualIDevice or GetFrameLengthsOfVirtualDxDevice, which may
 * set DiscardIOXS on the shared ParamObjectRefreshSlcInput. From there it runs through the two
 * GetAddressLengthOfDeviceItem overloads into DoGetAddressLengthOfDeviceItem. That method filters
 * each device item by shared-device assignment, adds its lengths through AddFrameLengths and
 * recurses into its exported linked elements. The frame class helpers read the enumerated
 * supported frame class attribute of interface submodules, or the frame class stored on the
 * device's IO system connector.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using HwcnBasics = Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Services;
using Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Helpers;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Objects.Modules;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Interfaces;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Interfaces.Events;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice.DomainObjects;
using HwcnModel = Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Basics.Resources;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
  /// <summary>
  /// Additional utility functions are needed
  /// </summary>
  public static partial class Utility
  {
    /// <summary>
    /// Check if a ring exists in the stations
    /// </summary>
    /// <param name="port">Port</param>
    /// <param name="visitedPorts">Visited Ports</param>
    /// <param name="visitedInterfaces">Visited Interfaces</param>
    /// <returns>TRUE if ring exists</returns>
    internal static bool IsRingPresent(IConfigBase port, List<IConfigBase> visitedPorts, List<IConfigBase> visitedInterfaces)
    {
      // The interface owning the port is the node of this search; a port without an interface ends
      // this branch with no ring.
      IConfigBase currInterface = port.GetInterfaceOfPort();
      if (currInterface == null)
        return false;

      IConfigObjectCollection portList = currInterface.GetPortModules();

      // Precondition: the top-level caller passes empty lists, so visitedInterfaces[0] becomes the
      // start interface that a ring has to return to.
      visitedInterfaces.Add(currInterface);
      // Every port of the interface is explored, except on the very first call, where the list is
      // cut down to the starting port alone.
      if (visitedPorts.Count == 0)
      {
        // For the first time only the given port of the current interface is considered
        portList.Clear();
        portList.Add(port);
      }

      foreach (IConfigBase currPort in portList)
      {
        // Each port is marked visited before its partners are inspected, so when a partner later
        // lists this port as its own partner, that link is skipped.
        List<IConfigBase> partnerPorts = GetPartnerPorts(currPort);
        visitedPorts.Add(currPort);
        if (partnerPorts.Count > 0)
        {
          foreach (IConfigBase partnerPort in partnerPorts)
          {
            // Partner ports already seen are ignored, which stops the walk from crossing straight
            // back over the link it came through.
            if (!visitedPorts.Contains(partnerPort))
            {
              // Reaching an interface that is already on the visited list ends the whole search at
              // once: true if it is the start interface, false for any other, without trying the
              // remaining ports.
              IConfigBase currentInterface = partnerPort.GetInterfaceOfPort();
              // Check if already visited Interface is reached
              if (visitedInterfaces.Contains(currentInterface))
              {
                // Check if this is the interface from where we started
                if (currentInterface == visitedInterfaces[0])
                {
                  return true;
                }
                else
                {
                  return false;
                }
              }
              else
              {
                // An unseen interface is searched recursively with the same lists, so marks left
                // by this branch stay set for the branches tried afterwards; only a true result
                // stops the loop early.
                if (IsRingPresent(partnerPort, visitedPorts, visitedInterfaces))
                  return true;
              }
            }
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Get Path of the Interfaces
    /// </summary>
    /// <param name="sourceInterface">Source Interface</param>
    /// <param name="targetInterface">Target Interface</param>
    /// <returns>Path of interfaces</returns>
    internal static List<IConfigBase> GetInterfacesOnShortestPath(IConfigBase sourceInterface, IConfigBase targetInterface)
    {
      // Create Data Structure
      List<IConfigBase> visitedInterfaces = new List<IConfigBase>();
      // parents[i] holds the index in visitedInterfaces of the interface from which entry i was
      // first reached; -1 marks the source.
      List<int> parents = new List<int>();

      visitedInterfaces.Add(sourceInterface);
      parents.Add(-1);
      // visitedInterfaces doubles as the breadth-first queue: entries before currentInterfaceIndex
      // are processed, later ones are still waiting.
      int currentInterfaceIndex = 0;

      IConfigBase currentInterface = null;
      do
      {
        currentInterface = visitedInterfaces[currentInterfaceIndex];
        // The loop stops as soon as the target is taken from the queue; because entries are queued
        // in order of hop count, the first chain found has the fewest hops.
        if (currentInterface == targetInterface)
          break;

        IConfigObjectCollection toBeVisitedInterfaces = currentInterface.GetConnectedInterfaces();
        // An interface with no connected interfaces is simply passed over, and the next queued
        // entry is taken.
        if (toBeVisitedInterfaces == null)
        {
          currentInterfaceIndex++;
          continue;
        }

        foreach (IConfigBase toBeVisitedInterface in toBeVisitedInterfaces)
        {
          // An interface is queued only once, so its parent stays the first, nearest one that
          // reached it, and cycles in the network cannot loop forever.
          if (!visitedInterfaces.Contains(toBeVisitedInterface))
          {
            visitedInterfaces.Add(toBeVisitedInterface);
            parents.Add(currentInterfaceIndex);
          }
        }
        // Not reached after the break, so currentInterfaceIndex then stays on the target; the
        // walk below starts from that entry.
        currentInterfaceIndex++;
      } while (currentInterfaceIndex < visitedInterfaces.Count);

      // check if target interface exists
      if (currentInterface != targetInterface)
        return new List<IConfigBase>();

      // Traverse from targetPort's Interface to sourcePort's Interface
      currentInterfaceIndex = visitedInterfaces.IndexOf(currentInterface);
      // The parent chain is followed from the target back to -1, and pushing onto a stack reverses
      // it, so the list runs from source to target. Example: A links to B and B to C; visited =
      // [A,B,C], parents = [-1,0,1]; starting at C (index 2) pushes C, B, A and yields [A,B,C]. If
      // source equals target, the result is just [source].
      Stack<IConfigBase> routePath = new Stack<IConfigBase>();
      while (currentInterfaceIndex != -1)
      {
        routePath.Push(visitedInterfaces[currentInterfaceIndex]);
        currentInterfaceIndex = parents[currentInterfaceIndex];
      }

      return new List<IConfigBase>(routePath);
    }

    /// <summary>
    /// Updates the compatible address initializer attribute on a given configbase item
    /// </summary>
    /// <param name="item">configbase item</param>
    /// <param name="load">load/unload</param>
    internal static void UpdateCompatibleAcfLAddressX(IConfigBase item, bool load)
    {
      AcfAttribute acfAttribute;
      // The attribute name depends on the project compatibility version: 13.0 or above uses
      // AcfLAddressInitialiser, older projects use AcfLAddressDeviceItem, both with the same
      // numeric arguments.
      if (item.HwcnBasicsFacade.ReleaseManagementService.ProjectCompatibilityVersion >= new Version(13, 0))
        acfAttribute = new AcfAttribute("AcfLAddressInitialiser", 1, 0, 0, 0);
      else
        acfAttribute = new AcfAttribute("AcfLAddressDeviceItem", 1, 0, 0, 0);

      // The same attribute chosen above is passed whether adding or removing, so both directions
      // use the version-dependent name.
      if (load)
      {
        AcfUtility.AddAcf(item, acfAttribute);
      }
      else
      {
        AcfUtility.RemoveAcf(item, acfAttribute);
      }
    }

    internal static T GetAttribute<T>(this IConfigObject configObject, string attributeName)
    {
      // Shortest overload: default(T) is the fallback handed to the read, and the access status is
      // thrown away.
      return GetAttribute<T>(configObject, attributeName, default(T));
    }

    internal static T GetAttribute<T>(this IConfigObject configObject, string attributeName, T defaultValue)
    {
      AttributeAccessCode ac;
      // The access code is discarded, so this overload cannot tell the caller whether the read
      // succeeded.
      return GetAttribute<T>(configObject, attributeName, defaultValue, out ac);
    }

    internal static T GetAttribute<T>(this IConfigObject configObject, string attributeName, T defaultValue,
      out AttributeAccessCode ac)
    {
      if (configObject == null)
        throw new ArgumentNullException("configObject");
      // A null, empty or whitespace-only name throws ArgumentNullException, not ArgumentException.
      if (String.IsNullOrWhiteSpace(attributeName))
        throw new ArgumentNullException("attributeName");

      ac = new AttributeAccessCode();
      // defaultValue is handed to GetAnyAttribute, and ac receives that call's access status for
      // the caller to check.
      var value = configObject.AttributeAccess.GetAnyAttribute<T>(attributeName, ac, defaultValue);
      return value;
    }

    internal static void DeleteAttribute(this IConfigObject configObject, string attributeName)
    {
      if (configObject == null)
        throw new ArgumentNullException("configObject");
      if (String.IsNullOrWhiteSpace(attributeName))
        throw new ArgumentNullException("attributeName");
      // Removing only when the name is listed makes deleting a missing attribute a no-op instead
      // of an error.
      if (configObject.AttributeAccess.Attributes.Contains(attributeName))
        configObject.AttributeAccess.RemoveAttribute(attributeName);
    }

    internal static AttributeAccessCode SetAttribute<T>(this IConfigBase configObject, string attributeName, T value)
    {
      if (configObject == null)
        throw new ArgumentNullException("configObject");
      if (String.IsNullOrWhiteSpace(attributeName))
        throw new ArgumentNullException("attributeName");

      // UnDefined means no add was attempted: an attribute that already exists keeps its type and
      // is only overwritten.
      var retCode = AddAttributeReturnCode.UnDefined;
      // A missing attribute is created first, with the full name of T as its type and default(T)
      // as its initial value.
      if (!configObject.AttributeAccess.Attributes.Contains(attributeName))
        retCode = configObject.AttributeAccess.AddAnyAttribute(attributeName, typeof(T).FullName, default(T));

      // A failed add is reported as an InvalidAccess code instead of an exception, and the set is
      // skipped.
      if (retCode != AddAttributeReturnCode.UnDefined && retCode != AddAttributeReturnCode.OK)
      {
        var ac = new AttributeAccessCode();
        ac.Set(AttributeAccessCode.AccessCode.InvalidAccess);
        return ac;
      }

      return configObject.AttributeAccess.SetAnyAttribute(attributeName, value);
    }

    /// <summary>
    /// calculation of frame length of a virtual Ixdevice
    /// </summary>
    /// <param name="paramObjectRefreshSlcInput"></param>
    /// <param name="virtualIDevice"></param>
    /// <param name="forceIOXS">forces IOXS apdu is present that's needed for assinged ix devices</param>
    internal static void GetFrameLengthsOfVirtualIDevice(IConfigBase virtualIDevice, ParamObjectRefreshSlcInput paramObjectRefreshSlcInput, bool forceIOXS = false)
    {
      // These one-byte values are only fallbacks; DoGetAddressLengthOfDeviceItem replaces them
      // with each item's PnIOCSLength and PnIOPSLength type attributes when those exist.
      const int ioCSLength = 1;
      const int ioPSLength = 1;

      // A null device adds nothing and leaves paramObjectRefreshSlcInput untouched.
      if (virtualIDevice == null)
      {
        return;
      }

      if (!forceIOXS)
      {
        // DiscardIOXS is derived from the device interface submodule; with forceIOXS the value
        // already on paramObjectRefreshSlcInput is kept.
        paramObjectRefreshSlcInput.DiscardIOXS = !GetIOXSRequired(PnNavigationUtility.GetDeviceInterfaceSubmoduleOfVirtualDeviceItem(virtualIDevice));
      }

      // The virtual device item itself is always counted without scope, before any of its virtual
      // submodules.
      GetAddressLengthOfDeviceItem(virtualIDevice.CoreObject, paramObjectRefreshSlcInput, ioCSLength, ioPSLength);
      // Get Submodules
      List<IConfigObject> virtualSubmodules = NavigationUtilities.GetVirtualSubmodules(virtualIDevice);
      // The shared IDevice check runs only when a compile scope is set; without one every
      // submodule goes through the unscoped rule.
      var remoteVSlave = paramObjectRefreshSlcInput.CompileScope != null
                         ? DomainObjectFactorySID.FromRemoteVirtualSlave(virtualIDevice) : null;
      bool belongsToSharedIDevice = remoteVSlave != null ? remoteVSlave.BelongsToSharedIDevice : false;
      foreach (IConfigObject virtualSubmodule in virtualSubmodules)
      {
        // Submodules of a shared IDevice are counted with CompileScope as scope, so only those
        // assigned to that scope contribute lengths.
        if (belongsToSharedIDevice)
        {
          GetAddressLengthOfDeviceItem(virtualSubmodule.ConfigObject.CoreObject, paramObjectRefreshSlcInput,
            ioCSLength, ioPSLength, paramObjectRefreshSlcInput.CompileScope);
        }
        else
        {
          GetAddressLengthOfDeviceItem(virtualSubmodule.ConfigObject.CoreObject, paramObjectRefreshSlcInput,
            ioCSLength, ioPSLength);
        }
      }
    }

    /// <summary>
    /// calculation of frame length of a virtual dxdevice
    /// </summary>
    /// <param name="paramObjectRefreshSlcInput"></param>
    /// <param name="virtualDxDevice"></param>
    /// <param name="forceIOXS">forces IOXS apdu is present that's needed for assinged ix devices</param>
    internal static void GetFrameLengthsOfVirtualDxDevice(IConfigBase virtualDxDevice, ParamObjectRefreshSlcInput paramObjectRefreshSlcInput, bool forceIOXS = false)
    {
      const int ioCSLength = 1;
      const int ioPSLength = 1;

      if (virtualDxDevice == null)
      {
        return;
      }

      if (!forceIOXS)
      {
        paramObjectRefreshSlcInput.DiscardIOXS = !GetIOXSRequired(PnNavigationUtility.GetDeviceInterfaceSubmoduleOfVirtualDeviceItem(virtualDxDevice));
      }

      // Unlike the IDevice path, the device and its transfer areas are always counted without
      // scope, so no filtering by controller takes place.
      GetAddressLengthOfDeviceItem(virtualDxDevice.CoreObject, paramObjectRefreshSlcInput, ioCSLength, ioPSLength);
      // Get Submodules
      foreach (ICoreObject virtualSubmodule in NavigationUtilities.GetTransferAreasOfVirtualDevices(virtualDxDevice.CoreObject))
      {
        GetAddressLengthOfDeviceItem(virtualSubmodule, paramObjectRefreshSlcInput, ioCSLength, ioPSLength);
      }
    }

    /// <summary>
    /// supported frame classes calculation to use for IR communication
    /// </summary>
    /// <param name="controllerInterfaceSubmodule"></param>
    /// <param name="deviceInterfaceSubmodule"></param>
    /// <returns></returns>
    internal static List<PnIoFrameClass> GetIntersectionOfSupportedFrameClasses(IConfigBase controllerInterfaceSubmodule, IConfigBase deviceInterfaceSubmodule)
    {
      AttributeAccessCode ac = new AttributeAccessCode();
      List<PnIoFrameClass> IRFrameClassesOfDevice = new List<PnIoFrameClass>();
      // The enumerated attribute is a composite whose children each hold one frame class as a byte
      // value; if the read fails, the device list stays empty.
      ICompositeAttribute irDeviceFrameClasses = deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(Xdd + "PnIoSuppFrameClass" + Enumerated, ac, null);
      if (ac.IsOkay)
      {
        foreach (ICompositeAttribute node in irDeviceFrameClasses.Children)
          IRFrameClassesOfDevice.Add((PnIoFrameClass)Convert.ToByte(node.Value));
      }
      // Reset clears the access code so that the controller read below reports only its own
      // status.
      ac.Reset();

      List<PnIoFrameClass> irControllerFrameClasses = new List<PnIoFrameClass>();
      ICompositeAttribute irControllerFrameClassesTemp = controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(Xdd + "PnIoSuppFrameClass" + Enumerated, ac, null);
      if (ac.IsOkay)
      {
        foreach (ICompositeAttribute node in irControllerFrameClassesTemp.Children)
          irControllerFrameClasses.Add((PnIoFrameClass)Convert.ToByte(node.Value));
      }

      List<PnIoFrameClass> resultOfSupportedFrameClasses = new List<PnIoFrameClass>();
      // Standard is always in the result, even when neither side lists any frame class; IRFrames
      // and IR2StIF are added only when both sides list them. Example: device [Standard, IRFrames]
      // and controller [Standard, IRFrames, IR2StIF] give [Standard, IRFrames].
      resultOfSupportedFrameClasses.Add(PnIoFrameClass.Standard);
      if (IRFrameClassesOfDevice.Contains(PnIoFrameClass.IRFrames) && irControllerFrameClasses.Contains(PnIoFrameClass.IRFrames))
      {
        resultOfSupportedFrameClasses.Add(PnIoFrameClass.IRFrames);
      }
      if (IRFrameClassesOfDevice.Contains(PnIoFrameClass.IR2StIF) && irControllerFrameClasses.Contains(PnIoFrameClass.IR2StIF))
      {
        resultOfSupportedFrameClasses.Add(PnIoFrameClass.IR2StIF);
      }
      return resultOfSupportedFrameClasses;
    }

    /// <summary>
    /// supported frame classes calculation - will be used to check the IRT capability of the device in case 
    /// IR communication is used
    /// </summary>
    /// <param name="deviceInterfaceSubmodule"></param>
    /// <returns></returns>
    internal static List<PnIoFrameClass> GetSupportedFrameClassesOfDevice(IConfigObject deviceInterfaceSubmodule)
    {
      AttributeAccessCode ac = new AttributeAccessCode();
      List<PnIoFrameClass> IRFrameClassesOfDevice = new List<PnIoFrameClass>();
      ICompositeAttribute irDeviceFrameClasses = deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(Xdd + "PnIoSuppFrameClass" + Enumerated, ac, null);

      // Unlike the intersection above, Standard is not added here, so an unreadable attribute
      // gives an empty list.
      if (ac.IsOkay)
      {
        foreach (ICompositeAttribute node in irDeviceFrameClasses.Children)
          IRFrameClassesOfDevice.Add((PnIoFrameClass)Convert.ToByte(node.Value));
      }

      return IRFrameClassesOfDevice;
    }

    internal static PnIoFrameClass GetFrameClassOfDevice(IConfigObject deviceInterfaceSubmodule)
    {
      // The frame class is read from the device's connector to the IO system, not from the
      // submodule itself; a device with no connector reports None.
      var deviceInterface = deviceInterfaceSubmodule.ConfigObject.GetIODeviceIOSystemConnector();
      if (deviceInterface == null)
      {
        return PnIoFrameClass.None;
      }

      var ac = new AttributeAccessCode();
      // None is also the fallback value of the read, and the stored long is cast straight to the
      // enum.
      var frameClass = (PnIoFrameClass)deviceInterface.AttributeAccess.GetAnyAttribute<long>("PnIoFrameClass", ac, (long)PnIoFrameClass.None);
      return frameClass;
    }

    /// <summary>
    /// calculation of the frame length of a deviceitem
    /// </summary>
    /// <param name="deviceItem">deviceitem</param>
    /// <param name="paramObjectRefreshSlcInput"></param>
    /// <param name="ioCSLength"></param>
    /// <param name="ioPSLength"></param>
    /// <param name="useScope"></param>
    /// <param name="plc"></param>
    /// <param name="nIOCRSubmoduleList"></param>
    /// <param name="assignedSubmodules"></param>
    private static void DoGetAddressLengthOfDeviceItem(ICoreObject deviceItem, ParamObjectRefreshSlcInput paramObjectRefreshSlcInput, int ioCSLength, int ioPSLength,
      Boolean useScope, ICoreObject plc, ICollection<ICoreObject> nIOCRSubmoduleList = null, ICollection<ICoreObject> assignedSubmodules = null)
    {
      if (deviceItem == null)
        throw new ArgumentNullException("deviceItem");

      // Items of an invalid type and ES-only objects return before the recursion below, so their
      // linked items are skipped as well.
      var deviceItemType = DeviceItemType.Get(deviceItem);
      if (!deviceItemType.TypeIsValid)
      {
        return;
      }

      if (DeviceItemFeature.IsEsObjectOnly(deviceItem))
      {
        // IO-Controller does not report any data/size, do not count
        return;
      }
      // This flag decides only whether this item's own lengths are added; its linked items are
      // still visited and each decides for itself.
      var countFrameOfDeviceItem = true;

      if (paramObjectRefreshSlcInput.SharedDeviceSupported)
      {
        uint sharedIoAssignmentInbDevice = 0;
        // SharedIoAssignment falls back to 0 when absent, and it is used only by the unscoped
        // branch.
        deviceItem.GetAttributeFast("SharedIoAssignment", typeof(HwcnModel.IPersistentExpandoData), out sharedIoAssignmentInbDevice, 0u, true);
        if (useScope)
        {
          // Calculate for Shared IO Device with controller-scope
          countFrameOfDeviceItem = IntegratedSharedIAndIoDeviceService.IsAssignedToPlc(deviceItem, plc);
        }
        else
        {
          // Have the same logic as before Shared IO Device supported
          countFrameOfDeviceItem = sharedIoAssignmentInbDevice == 0;
        }
      }

      // IDevice, Submodule
      if (countFrameOfDeviceItem)
      {
        // Virtual submodules get a second filter that can only switch counting off: with scope
        // they must be assigned to plc, otherwise they must be assigned inside the project.
        if (SharedIDeviceService.IsVirtualSubmodule(deviceItem))
        {
          // use always scope if the VirtualSubmodule belongs to a SharedIDevice
          if (useScope)
          {
            countFrameOfDeviceItem = SharedIDeviceService.IsAssignedToPlc(deviceItem, plc);
          }
          else
          {
            countFrameOfDeviceItem = SharedIDeviceService.IsAssignedInsideProject(deviceItem); 
          }
        }
      }

      // Only exported Elements links are followed, and the using block disposes the linked-object
      // collection once the loop is done.
      using(var linkedObjects = deviceItem.GetLinkedObjects(Siemens.Automation.DomainModel.DeviceItemData.Elements, GetLinkedObjectsFlags.ExportedOnly))
      {
        if (countFrameOfDeviceItem)
        {
          // Type attributes override the incoming lengths, and the overridden values are passed on
          // to linked items, so a child without its own attribute inherits its parent's value.
          // Example: a parent with PnIOCSLength 2 makes a child lacking that attribute count with
          // 2, not 1. A filtered-out item passes its incoming lengths on unchanged.
          ioCSLength = AttributeUtilities.GetTypeAttribute<int>(paramObjectRefreshSlcInput.HwcnBasicsFacade.HwcnMetaService,
              deviceItem, "PnIOCSLength", ioCSLength);
          ioPSLength = AttributeUtilities.GetTypeAttribute<int>(paramObjectRefreshSlcInput.HwcnBasicsFacade.HwcnMetaService,
            deviceItem, "PnIOPSLength", ioPSLength);
          AddFrameLengths(deviceItem, paramObjectRefreshSlcInput, ioCSLength, ioPSLength);
        }
        foreach (ICoreObject item in linkedObjects)
        {
          // Duplicate filtering applies only to the direct linked items of the top-level call,
          // because the recursive call below passes no lists.
          if (nIOCRSubmoduleList != null && assignedSubmodules != null)
          {
            // Avoid to count submodule which is already in the same layer
            if (assignedSubmodules.Contains(item) || nIOCRSubmoduleList.Contains(item))
            {
              continue;
            }
            // Each accepted item is recorded in the caller's nIOCRSubmoduleList, so a later call
            // with the same lists skips it.
            nIOCRSubmoduleList.Add(item);
          }
          // Continue frame length calculation for submodule
          DoGetAddressLengthOfDeviceItem(item, paramObjectRefreshSlcInput, ioCSLength, ioPSLength,
            useScope, plc);
        }
      }
    }

    /// <summary>
    /// calculation of the frame length of a deviceitem
    /// </summary>
    /// <param name="deviceItem">deviceitem</param>
    /// <param name="paramObjectRefreshSlcInput"></param>
    /// <param name="ioCSLength"></param>
    /// <param name="ioPSLength"></param>
    /// <param name="nIOCRSubmoduleList"></param>
    /// <param name="assignedSubmodules"></param>
    internal static void GetAddressLengthOfDeviceItem(ICoreObject deviceItem, ParamObjectRefreshSlcInput paramObjectRefreshSlcInput, int ioCSLength, int ioPSLength,
       ICollection<ICoreObject> nIOCRSubmoduleList = null, ICollection<ICoreObject> assignedSubmodules = null)
    {
      // Unscoped entry point: plc is null, so the shared-device filters use the SharedIoAssignment
      // and inside-project rules instead of an assignment check.
      if (deviceItem == null)
        throw new ArgumentNullException("deviceItem");
      DoGetAddressLengthOfDeviceItem(deviceItem, paramObjectRefreshSlcInput, ioCSLength,
        ioPSLength, false, null, nIOCRSubmoduleList, assignedSubmodules);
    }

    /// <summary>
    /// calculation of the frame length of a deviceitem for given scope
    /// </summary>
    /// <param name="deviceItem">deviceitem</param>
    /// <param name="paramObjectRefreshSlcInput"></param>
    /// <param name="ioCSLength"></param>
    /// <param name="ioPSLength"></param>
    /// <param name="scope">Controller for Shared IO Device, IOCS-owner IO Device for Shared IDevice</param>
    /// <param name="nIOCRSubmoduleList"></param>
    /// <param name="assignedSubmodules"></param>
    internal static void GetAddressLengthOfDeviceItem(ICoreObject deviceItem, ParamObjectRefreshSlcInput paramObjectRefreshSlcInput, int ioCSLength, int ioPSLength,
      ICoreObject scope, ICollection<ICoreObject> nIOCRSubmoduleList = null, ICollection<ICoreObject> assignedSubmodules = null)
    {
      if (deviceItem == null)
        throw new ArgumentNullException("deviceItem");
      // Scoped entry point: a scope is required because both assignment checks compare items
      // against it.
      if (scope == null)
        throw new ArgumentNullException("scope");
      DoGetAddressLengthOfDeviceItem(deviceItem, paramObjectRefreshSlcInput, ioCSLength,
        ioPSLength, true, scope, nIOCRSubmoduleList, assignedSubmodules);
    }
  }
}
