/*
 * Navigation and attribute utilities used by the redundancy synchronization strategies. Starting
 * from an IO device connector, they follow object links to find the PLC head the connector is
 * assigned to, the redundant partner of a head or controller connector, the sibling connectors
 * under the same parent, and the connectors under a partner controller's interface. The attribute
 * helpers copy a named set of expando attributes between connectors or reset a connector to fixed
 * defaults. They write through CoreAttributeAccess without checking the results.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.RedundantAttributeSynchronizer
{
  internal class SysRedSynchronizationHelper : ISysRedSynchronizationHelper
  {
    public ICoreObject GetAssignedPlcHead(ICoreObject ioDeviceConnector)
    {
      if (ioDeviceConnector == null)
      {
        throw new ArgumentNullException("ioDeviceConnector");
      }
      // The chain runs from HeadModuleToMastersystem to the master system, then its Master link,
      // that object's parent and finally its Container link. A break anywhere in the chain yields
      // null instead of an exception.
      return ioDeviceConnector.GetLinkedObject(DeviceItemBaseData.HeadModuleToMastersystem)?.GetLinkedObject(MastersystemData.Master)?.GetParent()?.GetLinkedObject(BaseDeviceItemData.Container);
    }

    /// <summary>
    /// A null input gives null, so callers can chain this after GetAssignedPlcHead without a null
    /// check.
    /// </summary>
    public ICoreObject GetRedundantPartner(ICoreObject coreObject)
    {
      if (coreObject == null)
      {
        return null;
      }
      return HSystemBasics.GetRedundantPartner(coreObject);
    }

    public List<ICoreObject> GetOtherConnectors(ICoreObject ioDeviceConnector)
    {
      if (ioDeviceConnector == null)
      {
        throw new ArgumentNullException("ioDeviceConnector");
      }
      // The casts to Object force a reference comparison, so only the given connector itself is
      // excluded. The result is a materialized list.
      return NavigationUtilities.GetIODevices(ioDeviceConnector.GetParent()).Where((ICoreObject p) => (Object)p != (Object)ioDeviceConnector).ToList();
    }

    public List<ICoreObject> GetAllConnectorsFromRedundantPartnerIfR1ConnectionAvailable(ICoreObject ioDeviceConnector)
    {
      if (ioDeviceConnector == null)
      {
        throw new ArgumentNullException("ioDeviceConnector");
      }
      List<ICoreObject> iODevices = new List<ICoreObject>();
      // The IO controller connector is taken as the Container of the device connector's parent.
      // Each missing step below returns the empty list rather than null.
      ICoreObject iOControllerConnector = ioDeviceConnector.GetParent()?.GetLinkedObject(BaseDeviceItemData.Container);
      if (iOControllerConnector == null)
      {
        return iODevices;
      }
      ICoreObject redundantIOControllerConnector = GetRedundantPartner(iOControllerConnector);
      if (redundantIOControllerConnector == null)
      {
        return iODevices;
      }
      // The meta service passed in comes from the partner connector's own config object.
      ICoreObject interfaceSubmodule = NavigationUtilities.GetInterfaceSubmodule(redundantIOControllerConnector, redundantIOControllerConnector.GetConfigObject().ConfigObject.HwcnBasicsFacade.HwcnMetaService);
      if (interfaceSubmodule != null)
      {
        iODevices = NavigationUtilities.GetIODevices(interfaceSubmodule);
      }
      return iODevices;
    }

    public int GetConnectionCount(ICoreObject ioDeviceConnector)
    {
      if (ioDeviceConnector == null)
      {
        throw new ArgumentNullException("ioDeviceConnector");
      }
      // Counts every device under the same parent that has a HeadModuleToMastersystem link,
      // including the given device. For example, three devices of which two are linked give 2.
      List<ICoreObject> iODevices = NavigationUtilities.GetIODevices(ioDeviceConnector.GetParent());
      int connectionCount = 0;
      foreach (ICoreObject iODevice in iODevices)
      {
        if (iODevice.GetLinkedObject(DeviceItemBaseData.HeadModuleToMastersystem) != null)
        {
          connectionCount++;
        }
      }
      return connectionCount;
    }

    public void SyncAttributes(ICoreObject targetConnector, ICoreObject sourceConnector, List<string> attributeList)
    {
      if (targetConnector == null)
      {
        throw new ArgumentNullException("targetConnector");
      }
      if (sourceConnector == null)
      {
        throw new ArgumentNullException("sourceConnector");
      }
      if (attributeList == null)
      {
        throw new ArgumentNullException("attributeList");
      }
      // Iterating over a copy keeps the loop independent of later changes to attributeList. Each
      // value is written exactly as read, without checking either access result.
      foreach (string attributeName in attributeList.ToList())
      {
        object attributeValue = AttributeUtilities.GetAttribute(sourceConnector, "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", attributeName);
        CoreAttributeAccess.SetAttribute(targetConnector, attributeName, "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", attributeValue);
      }
    }

    public void ResetAttributes(ICoreObject ioDeviceConnector)
    {
      if (ioDeviceConnector == null)
      {
        throw new ArgumentNullException("ioDeviceConnector");
      }
      // Defaults are boxed with specific types (long, byte, int, uint, bool) and written with
      // those types, so changing a literal's suffix changes the type that is stored.
      Dictionary<string, object> attributes = new Dictionary<string, object>();
      attributes.Add("PnIoDeviceLocalReductionRatio", 1L);
      attributes.Add("PnIoFrameClass", 1L);
      attributes.Add("PnIoSdbUpdateTime", 0L);
      attributes.Add("PnIoUserAdjustedUpdTime", 1L);
      attributes.Add("PnIoWatchdogFactor", 3L);
      attributes.Add("PnIrtSyncRole", (byte)0);
      attributes.Add("PnUpdateTimeMode", (byte)0);
      attributes.Add("PnStationNumber", 0);
      attributes.Add("PnIrtMrpdRedundancyLevel", 0u);
      attributes.Add("IsSlaveType", true);
      object isPbLink;
      // The four IePbLink defaults are added only when reading PnUpdateTimeModeIePbLink from this
      // connector returns Okay.
      if (CoreAttributeAccess.GetAttribute(ioDeviceConnector, "PnUpdateTimeModeIePbLink", "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", out isPbLink) == CoreAttributeAccess.AccessCode.Okay)
      {
        attributes.Add("PnDeviceLocalReductionRatioIePbLink", 1L);
        attributes.Add("PnIoUserAdjustedUpdTimeIePbLink", 32L);
        attributes.Add("PnWatchdogFactorIePbLink", 3L);
        attributes.Add("PnUpdateTimeModeIePbLink", (byte)0);
      }
      SetAttributes(ioDeviceConnector, attributes);
    }

    /// <summary>
    /// The access code of each write is ignored, so a rejected attribute does not stop the
    /// remaining ones.
    /// </summary>
    private void SetAttributes(ICoreObject ioDeviceConnector, Dictionary<string, object> attributes)
    {
      foreach (KeyValuePair<string, object> attribute in attributes)
      {
        CoreAttributeAccess.SetAttribute(ioDeviceConnector, attribute.Key, "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", attribute.Value);
      }
    }
  }
}
