using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Structs;
using Siemens.Welrator.HwConfiguration.Basics.SystemData;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.IntItf.ModuleNo.AttributeStructure.TechnologySpecific;
using Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp;
using Siemens.Welrator.HwConfiguration.PNFunctions.TechnologySpecific;
using Siemens.Welrator.HwConfiguration.PNFunctions.TechnologySpecific.PnIrtFv;
using Siemens.Welrator.HwConfiguration.Project.Selection;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
  internal static partial class SdbUtility
  {
    /// <summary>
    /// instanceNumber -1 selects the single media redundancy domain of the interface; any other
    /// value is a zero-based MRP instance, and the lookup takes the one-based number, so 0 becomes
    /// 1.
    /// </summary>
    private static byte[] GenerateMrpUuid(IConfigBase interfaceSubmodule, int instanceNumber = -1)
    {
      IConfigBase domainObj;
      if (instanceNumber == -1)
        domainObj = NavigationUtilities.GetMediaRedundancyDomainOfInterface(interfaceSubmodule);
      else
        domainObj = MultipleMrpDataUtilities.GetDomainOfInstance(interfaceSubmodule, instanceNumber + 1);
      string pnName;
      // A missing domain falls back to the default domain name, so a domain-less interface still
      // gets a stable id hashed from the default name.
      if (PnNameOfStationConverter.EncodePnNameOfStation(domainObj == null
                                                                     ? PNFunctions.NT_DefaultMediaRedDomainName
                                                                     : domainObj.AttributeAccess.GetAnyAttribute("Name", new AttributeAccessCode(), PNFunctions.NT_DefaultMediaRedDomainName),
                                                         null, null, out pnName, false) != PnNameOfStationConverter.DnsNameConvertStatus.OK 
       || pnName == null)
        return new byte[] { 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255 };

      byte[] uuid;
      // The id is the 16-byte MD5 hash of the UTF-8 encoded name, so every interface in the same
      // domain gets the same id.
      if (MD5Encryptor.Encrypt(new UTF8Encoding().GetBytes(pnName), out uuid))
        return uuid;

      return new byte[] { 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255 };
    }

    /// <summary>
    /// Returns the PDIR subframe data block
    /// </summary>
    /// <param name="interfaceSubmodule"></param>
    /// <returns></returns>
    internal static byte[] GetPDIRSubframeData(IConfigBase interfaceSubmodule)
    {
      //Syntax of one PD Sub Frame Block:
      //2 byte BlockType + 2 byte BlockLength + 1 byte BlockVersionHigh + 1 byte BlockVersionLow +
      //2 byte FrameID + 1 byte FrameDirection + 2 byte SendOffsetLower + 2 byte SendOffsetUpper +
      //2 byte Reserved + 4 byte DataLength + 1 byte CompatibilityMode+ 1 byte PaddingByte == 20 Byte
      //Restriction: The allowed size of a pd block type (without BlockType and BlockLength) is 1024 Bytes
      //       PDIRData ::= SEQUENCE ( SIZE (1..65535)) OF PDIRSubframeBlock
      //       PDIRSubframeBlock ::= SEQUENCE { blockType ( 8192 )                                             Unsigned16,
      //                                        blockLength                                                    Unsigned16,
      //                                        versionHigh ( 1 ), versionLow ( 0 ),
      //                                        pDIRSubframeData                                               PDIRData,
      //                                        pnIOStatus                                                     PNIOStatus
      //                                      } -- Block block type subframe
      //       PDIRData ::= SEQUENCE (SIZE (1..4294)) OF SubframeBlock 
      //       SubframeBlock ::= SEQUENCE
      //                         {
      //                          frameID                         Unsigned16 (0x8000..0xFBFF), -- PDIR Begin frameID
      //                          sfDirection                     SFDirection,
      //                          sendOffset                      Unsigned32,
      //                          dataLength                      Unsigned32 (720),
      //                          compatibilityMode               PNIO-Version,
      //                          padding                         Unsigned8 (0), -- mandatory
      //                          pdIRSubframeData                PDIRSubframeData
      //                                                                 (SIZE(1 | 3 | 5 | 9)),
      //                          subframeBlockProperties         SFIOCRProperties
      //                          }

      var subframeData = new PDIRSubframeData();

      // Signal whether the function is called for controller-interface or for device-interface
      //
      bool isInterfaceOfController = interfaceSubmodule.IsControllerInterfaceSubmodule();

      // this is the controller interface
      var controller = isInterfaceOfController
                         ? interfaceSubmodule
                         : NavigationUtilities.GetControllerOfDevice(interfaceSubmodule);
      if (controller == null)
      {
        // A device with no assigned controller has no frame data to report.
        return null;
      }

      // -------------------------------
      // Collect all PnFrameData objects
      // -------------------------------
      //
      var method = controller.ConfigObject.HwcnBasicsFacade.CreateMethodData();
      method.Name = "GetPnFrameDataListOfController";

      // Set argument to return only dfp subframe data for device interface
      //
      if (!isInterfaceOfController)
      {
        // Get all needed Data of the interface of the current device instance
        //
        var ioDeviceId = NavigationUtilities.GetIODevice(interfaceSubmodule.ConfigObject.CoreObject);
        if (ioDeviceId == null)
        {
          return null;
        }

        // The argument is set only for device interfaces, so the controller returns just the
        // frames for that device; with no argument all of its frames come back.
        method.Arguments["CoreId"] = ioDeviceId.Id.GetHashCode();
      }

      // Call base action with above set parameter
      //
      controller.BaseActions.CallMethod(method);

      // Get return object
      //
      var pnFrameDataList = method.Arguments["PnFrameDataList"] as List<IPnFrameData>;
      if (pnFrameDataList == null)
      {
        return null;
      }

      // ---------------------------------------
      // Create PDIRFrameData from PnFrameData's
      // ---------------------------------------
      //
      foreach (IPnFrameData pnFrameData in pnFrameDataList)
      {
        // no IPnDfpFrameData-Object ?
        //
        var dfpFrameData = pnFrameData as IPnDfpFrameData;
        // Only DFP frames carry subframes; any other frame type adds no block.
        if (dfpFrameData == null)
          continue;

        var subframeBlock = new SubframeBlock { FrameID = Convert.ToInt32(pnFrameData.FrameID) };

        var subframeBlockProperties = subframeBlock.Properties;
        subframeBlockProperties.DistributedWatchDogFactor =
          Convert.ToInt32(dfpFrameData.DistributedWdFactor);
        subframeBlockProperties.RestartFactorForDistributedWD =
          Convert.ToInt32(dfpFrameData.DistributedRestartFactor);

        // Get interface subframe
        //
        IPnSubframeData dfpSubframe = Utility.GetSubframeOfInterface(interfaceSubmodule, dfpFrameData);
        // A DFPMode of 0 means this interface has no subframe in the frame; otherwise it is the
        // interface's subframe id.
        subframeBlockProperties.DFPMode = dfpSubframe == null ? 0 : dfpSubframe.SubframeId;

        // Set data the collected data
        //
        subframeBlockProperties.DFPRedundantPathLayout = dfpFrameData.DfpRedundantPathLayout ? 1 : 0;

        // Any non-zero frame direction is written as DFP type 1.
        subframeBlockProperties.DFPType = Convert.ToInt32(pnFrameData.FrameDirection) != 0 ? 1 : 0;

        // Get the SFIOCRProperties
        subframeBlockProperties.SFCRC16 = Convert.ToInt32(dfpFrameData.SfCrc16);

        // The subframes need to be in the ascending order.
        // For transmission (Output FrameID) we start with the first subframe
        // For reception (Input FrameID) the order needs to be numbered in the descending order

        IList<IPnSubframeData> subframeList = dfpFrameData.Subframes.Values;

        // Input frames list their subframes in reverse, for example ids 1,2,3 are written as
        // 3,2,1, which gives the descending order needed on reception.
        if (Convert.ToInt32(dfpFrameData.FrameDirection) == (int)Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Cytato.DFPFrameDataDirection.inbound)
        {
          subframeList = new List<IPnSubframeData>();
          for (int i = dfpFrameData.Subframes.Values.Count - 1; i >= 0; i--)
          {
            subframeList.Add(dfpFrameData.Subframes.Values[i]);
          }
        }

        foreach (IPnSubframeData pnSubframe in subframeList)
        {
          var subframeData1 = new SubframeData
            {
              Position = pnSubframe.SubframeId,
              DataLength = pnSubframe.SubframeLength
            };
          subframeBlock.AddSubframeData(subframeData1);
        }

        subframeData.AddSubframeBlock(subframeBlock);
      }

      // When no DFP frame was found, null is returned rather than an empty PDIR block.
      return subframeData.NumberOfSubframeBlocks <= 0 ? null : subframeData.ToByteArray;
    }

    /// <summary>
    /// Returns IDs of Interface Submodule
    /// </summary>
    /// <param name="interfaceSubmodule"></param>
    /// <returns></returns>
    internal static byte[] GetBlockIdentifications(IConfigObject interfaceSubmodule, bool isS7Plus)
    {
      if (interfaceSubmodule == null)
      {
        return null;
      }

      // Get Ids of Interface or Port Customization (GSDML v2.4)
      //
      int vendorId;
      int deviceId;
      if (interfaceSubmodule.GetPnCustomizeAttributeFromIF("PnCustomizationEnabled",
                                                           "CKPnCustEnab", false))
      {
        // The ushort cast keeps only the low 16 bits, so the value fits the 2-byte field written
        // below.
        vendorId =
          (ushort)
          interfaceSubmodule.GetPnCustomizeAttributeFromIF("PnVendorIdCustomized",
                                                           "CKPnVenIdCust", 0);
        deviceId =
          (ushort)
          interfaceSubmodule.GetPnCustomizeAttributeFromIF("PnDeviceIdCustomized",
                                                           "CKPnDevIdCust", 0);
      }
      else
      {
        var ac = new AttributeAccessCode();

        // ac.GetNew() gives the second read a fresh access code, so status from the first read
        // does not carry over.
        vendorId = interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnVendorId", ac, 0);
        deviceId = interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnDeviceId", ac.GetNew(), 0);
      }

      // Determine instance of Interface or Port
      //
      var instance = interfaceSubmodule.GetInstanceIdForPnIdentificationBlock();

      // Non-S7Plus targets get a fixed 6-byte big-endian-free raw layout: vendor, device and
      // instance, 2 bytes each; S7Plus uses the structured block format.
      if (isS7Plus == false)
      {
        //6byte Data (Vendor 2Byte + Device 2Byte + Instance 2Byte)
        //
        var writer = new BlobCreator(6);
        writer.SerializeIntExt(vendorId, 2);
        writer.SerializeIntExt(deviceId, 2);
        writer.SerializeIntExt(instance, 2);
        return writer.ToByteArray();
      }
      else
      {
        var idBlock = new IdentificationBlock
        {
          VendorID = vendorId,
          DeviceID = deviceId,
          InstanceID = instance
        };
        return idBlock.ToByteArray;
      }
    }

    /// <summary>
    /// The instance written in the identification block of an interface or a port: the instance (object UUID local
    /// index) of the interface, for a port that of its interface.
    /// </summary>
    internal static int GetInstanceIdForPnIdentificationBlock(this IConfigBase interfaceOrPort)
    {
      IConfigBase interfaceSubmodule = DeviceItemType.IsInterfaceSubmodule(interfaceOrPort) ? interfaceOrPort : NavigationUtilities.GetInterfaceOfPort(interfaceOrPort) ?? interfaceOrPort;
      return PnInstanceIdUtilities.GetInstanceIdForRemoteIoDevice(interfaceSubmodule);
    }

    internal static bool IsPdevRequiredForSDB2003(IConfigBase deviceInterfaceSubmodule)
    {
      var controllerNode = NavigationUtilities.GetControllerOfDevice(deviceInterfaceSubmodule);

      // There could be no controller. e.g.: When we use AssettName Translation Tool.
      // In this case, we should generate PDEV. 
      if (controllerNode == null)
      {
        // With no controller nothing can decide otherwise, so PDEV is always generated.
        return true;
      }

      var ac = new AttributeAccessCode();
      bool pnIrtGeneratePdevInSDB2008 = controllerNode.AttributeAccess.GetAnyAttribute("PnIrtGeneratePdevInSDB2008", ac, false);

      // See also 283298 [EMEA][REMOVE_AS_LAST][PN][General] PNSubframeData is generated in SDB 2003 post R400 
      // The new format(rev 3.6) will be generated if a R600 iMaster or higher SDB reader is used. PDEV won't be generated.
      // PDEV will be only generated when R600 or newer version FWs(S7-400PN, S7-300PN, Devices) are used, 
      // or any of old FW devices is connected to the R600 or newer version FWs (Devices, switch).
      if (!pnIrtGeneratePdevInSDB2008)
      {
        return true;
      }

      // Need to generate the PNSubframeData with rev 3.6 format,
      // so PDEV rev3.5 should NOT be generated to check if device, switch or controller(If there is no Multi IRT subnet, the subframeData in PDEV is also generated) is with new style or
      // the connected device could operate with PNSubframeData rev3.6.

      // This connected "deviceItr" can be: Device, Nos or Conneted Interface of the current device.
      // This deviceItr belongs to the interface of subnetTop.
      using (var irtTopSubframeData = TypedModelObjectUtility.GetTypedModelObject<ITypedModelObjectPNInterface>(deviceInterfaceSubmodule.CoreObject, deviceInterfaceSubmodule.HwcnBasicsFacade))
      {
        // PDEV is needed only when the interface is not the IRT top device.
        pnIrtGeneratePdevInSDB2008 = !Utility.IsIrtTopDevice(irtTopSubframeData);
      }

      return pnIrtGeneratePdevInSDB2008;
    }

    internal static bool GetAllConnectedInterfacesSupportLldpNoD(IConfigBase interfaceSubmodule,
                                                                 ref IHwcnCoreObjectCollection allInterfaces)
    {
      if (interfaceSubmodule == null)
      {
        Debug.Assert(false);
        return false;
      }

      var ac = new AttributeAccessCode();

      // get node of the looked-at interface
      IConfigBase connectedNode = NavigationUtilities.GetSubnet(NavigationUtilities.GetNode(interfaceSubmodule.ConfigObject, NavigationUtilities.TraverseUplevel.VIRTUAL_SUBNET));

      if (connectedNode == null)
      {
        // interface is not connected
        // Queryied interface supports LLDP-No D, but is not connected
        //
        if (allInterfaces.Contains(interfaceSubmodule.ConfigObject.CoreObject))
          return true;

        IConfigBase container = NavigationUtilities.GetContainer(interfaceSubmodule);
        foreach (IConfigBase linkedInterface in ((IConfigObject)container).LinkAccess.GetObjects("LinkNavigator", "GetInterfacesLocalExt"))
        {
          if (NavigationUtilities.GetNode(linkedInterface, NavigationUtilities.TraverseUplevel.VIRTUAL_SUBNET) != null)
          {
            // A longer circle was detected
            // Check if PnLLDPLegacyEnforce was already checked for current interface
            //
            if (linkedInterface.HwcnBasicsFacade.CacheService.Contains(ObjectId.Null, CacheScope.Session, CacheKeyMultiInterfaceModeNameOfDevice + linkedInterface.ConfigObject.CoreObject.Id.ToString()))
            {
              bool multiInterfaceModeNameOfDevice;
              if (linkedInterface.ConfigObject.HwcnBasicsFacade.CacheService.LoadData(ObjectId.Null, CacheScope.Session, CacheKeyMultiInterfaceModeNameOfDevice
                                                                                                                         + linkedInterface.ConfigObject.CoreObject.Id.ToString(),
                                                                                      out multiInterfaceModeNameOfDevice) == CacheAccessCode.OK)
                return multiInterfaceModeNameOfDevice;
            }

            if (CanSkipLLDPModeOfInterfaceSubmodule(allInterfaces, linkedInterface))
            {
              continue;
            }

            // The interface is added before the recursive call so that the recursion finds it in
            // the collection and skips it, which stops endless recursion on rings.
            allInterfaces.Add(linkedInterface.CoreObject);

            // One interface that lacks LLDP-No-D support or enforces legacy mode makes the whole
            // group false, and the walk stops at once.
            if (linkedInterface.AttributeAccess.GetAnyAttribute("PnLLDPNoDSupported",
                                                                ac.GetNew(), false) == false
              || (linkedInterface.AttributeAccess.GetAnyAttribute("PnLLDPLegacyEnforce",
                                                                  ac.GetNew(), false)) == true)
            {
              return false;
            }
            else
            {
              if (!GetAllConnectedInterfacesSupportLldpNoD(linkedInterface, ref allInterfaces))
              {
                return false;
              }
            }
          }
        }

        // An unconnected interface still has to be in the collection so that the caller caches the
        // result under its id as well.
        if (!allInterfaces.Contains(interfaceSubmodule.ConfigObject.CoreObject))
          allInterfaces.Add(interfaceSubmodule.ConfigObject.CoreObject);

        return true;
      }

      // Loop over all interfaces of subnet
      //
      foreach (
        IConfigBase iterConnetedInterface in NavigationUtilities.GetInterfacesOfSubnet(connectedNode))
      {
        // the interface was already checked
        bool multiInterfaceModeNameOfDevice;
        if (iterConnetedInterface.HwcnBasicsFacade.CacheService.Contains(ObjectId.Null, CacheScope.Session, CacheKeyMultiInterfaceModeNameOfDevice
                                                                                                                 + iterConnetedInterface.ConfigObject.CoreObject.Id.ToString()))
        {
          var haveLoaded = iterConnetedInterface.ConfigObject.HwcnBasicsFacade.CacheService.LoadData(ObjectId.Null, CacheScope.Session, CacheKeyMultiInterfaceModeNameOfDevice
                                                                                                                                        + iterConnetedInterface.ConfigObject.CoreObject.Id.ToString(),
                                                                                                     out multiInterfaceModeNameOfDevice) == CacheAccessCode.OK;
          if (haveLoaded)
          {
            // Make sure current component could be in container, 
            // this current component also need to be saved in container which has lldpNoD mode.
            // when the interface was master, othter cycle will find this component in master mode.
            if (!allInterfaces.Contains(interfaceSubmodule.ConfigObject.CoreObject))
            {
              allInterfaces.Add(interfaceSubmodule.ConfigObject.CoreObject);
            }
            return multiInterfaceModeNameOfDevice;
          }
        }

        if (CanSkipLLDPModeOfInterfaceSubmodule(allInterfaces, iterConnetedInterface))
        {
          continue;
        }
        // The interface is marked before its attributes are read or its container is walked, so
        // any path that comes back to it skips it.
        allInterfaces.Add(iterConnetedInterface.ConfigObject.CoreObject);

        // check LLDP-No-D attribute of the connected interface
        if (iterConnetedInterface.AttributeAccess.GetAnyAttribute("PnLLDPNoDSupported",
                                                                  ac.GetNew(), false) ==
            false
            || (iterConnetedInterface.AttributeAccess.GetAnyAttribute("PnLLDPLegacyEnforce",
                                                                      ac.GetNew(), false)) == true)
        {
          return false;
        }
        else
        {
          // follow circle
          foreach (
            IConfigBase linkedInterface1 in
              ((IConfigObject)NavigationUtilities.GetContainer(iterConnetedInterface)).
                LinkAccess.GetObjects("LinkNavigator", "GetInterfacesLocalExt"))
          {
            // Only sibling interfaces that sit on a subnet and were not yet visited or excluded
            // are followed; the others cannot take part in the circle.
            if (NavigationUtilities.GetNode(linkedInterface1, NavigationUtilities.TraverseUplevel.VIRTUAL_SUBNET) != null
                && !CanSkipLLDPModeOfInterfaceSubmodule(allInterfaces, linkedInterface1))
            {

              if (linkedInterface1.HwcnBasicsFacade.CacheService.Contains(ObjectId.Null, CacheScope.Session, CacheKeyMultiInterfaceModeNameOfDevice
                                                                                                             + linkedInterface1.ConfigObject.CoreObject.Id.ToString()))
              {
                bool haveLoaded = linkedInterface1.ConfigObject.HwcnBasicsFacade.CacheService.LoadData(ObjectId.Null, CacheScope.Session, CacheKeyMultiInterfaceModeNameOfDevice
                                                                                                                                           + linkedInterface1.ConfigObject.CoreObject.Id.ToString(),
                                                                                                        out multiInterfaceModeNameOfDevice) == CacheAccessCode.OK;
                if (haveLoaded)
                {
                  return multiInterfaceModeNameOfDevice;
                }
              }

              // The visited check is repeated here because the cache lookup above may have missed,
              // and the collection is what keeps the recursion finite.
              if (!allInterfaces.Contains(linkedInterface1.CoreObject))
              {
                allInterfaces.Add(linkedInterface1.CoreObject);
                if (linkedInterface1.AttributeAccess.GetAnyAttribute(
                  "PnLLDPNoDSupported", ac.GetNew(),
                  false) == false
                  || (linkedInterface1.AttributeAccess.GetAnyAttribute("PnLLDPLegacyEnforce",
                                                                       ac.GetNew(), false)) ==
                  true)
                {
                  return false;
                }
                else
                {
                  if (!GetAllConnectedInterfacesSupportLldpNoD(linkedInterface1, ref allInterfaces))
                  {
                    return false;
                  }
                }
              }
            }
          }
        }
      }

      // All connected Interfaces support LLDPNoD
      //
      return true;
    }

    /// <summary>
    /// Skip an interface that was already visited, or one marked as not relevant, so that it
    /// neither adds to the result nor is walked again.
    /// </summary>
    private static bool CanSkipLLDPModeOfInterfaceSubmodule(IHwcnCoreObjectCollection allInterfaces, IConfigBase interfaceSub)
    {
      return ( allInterfaces.Contains(interfaceSub.CoreObject) ||
               interfaceSub.AttributeAccess.GetAnyAttribute("PnLLDPNotASRelevant", new AttributeAccessCode(), false) );
    }

    internal static byte[] GetPDInterfaceAdjustBlock(IConfigBase interfaceSubmodule, out bool returnValue)
    {
      var ac = new AttributeAccessCode();
      returnValue = false;

      // Interfaces without LLDP-No-D support get no adjust block, and returnValue stays false.
      if (interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnLLDPNoDSupported", ac,
                                                             false) == false)
      {
        return null;
      }

      if (SkipPDEVBlock(interfaceSubmodule, "SkipPDInterfaceAdjust"))
      {
        return null;
      }

      var block = new PDInterfaceAdjustStruct();

      bool multiInterfaceModeNameOfDevice;
      // This is the fast path: one result is stored under every interface of a connected group, so
      // the first call computes it and later calls only read it.
      if (interfaceSubmodule.HwcnBasicsFacade.CacheService.LoadData(ObjectId.Null, CacheScope.Session, CacheKeyMultiInterfaceModeNameOfDevice
                                                                                                       + interfaceSubmodule.CoreObject.Id.ToString(),
                                                                    out multiInterfaceModeNameOfDevice) == CacheAccessCode.OK)
      {
        block.MultiInterfaceModeNameOfDevice = multiInterfaceModeNameOfDevice ? 1 : 0;
        returnValue = true;
        return block.ToByteArray;
      }

      // The walk fills this collection with every interface it reached, and each of them gets the
      // same cached value, so the group's interfaces all write the same mode.
      IHwcnCoreObjectCollection allInterfaces = new NavigationUtilities.CoreObjectList(new ICoreObject[0]);
      multiInterfaceModeNameOfDevice = (GetAllConnectedInterfacesSupportLldpNoD(interfaceSubmodule, ref allInterfaces));
      foreach (ICoreObject currentInterface in allInterfaces)
      {
        interfaceSubmodule.HwcnBasicsFacade.CacheService.SaveData(ObjectId.Null, CacheScope.Session, CacheKeyMultiInterfaceModeNameOfDevice
                                                                                                     + currentInterface.Id.ToString(),
                                                                  multiInterfaceModeNameOfDevice);
      }


      block.MultiInterfaceModeNameOfDevice = multiInterfaceModeNameOfDevice ? 1 : 0;
      returnValue = true;
      return block.ToByteArray;
    }

    /// <summary>
    /// Method called to fetch isochrongous mode data for putting into SDB
    /// </summary>
    /// <param name="interfaceSubmodule">The PROFINET interfaces for which SDB is to be generated</param>
    /// <param name="module">(optional) module, which possibly to be found in the SDB source context</param>
    /// <param name="returnValueOk">OUT-parameter indicating if the method was used without any error</param>
    /// <param name="isoDataModel">used data model, specifiying content and structure of 'Isochronous Mode Data Block' and 'Isochronous Mode Data Modification Block''</param>
    /// <returns>isochronous mode data block or isochronous mode data modification block, when option write isochronous modification in use</returns>
    internal static byte[] GetIsochronousModeData(IConfigBase interfaceSubmodule, IConfigBase module, out bool returnValueOk,
      PnIsoDataModel isoDataModel = PnIsoDataModel.Model1)
    {
      returnValueOk = false;
      AttributeAccessCode ac = new AttributeAccessCode();
      //
      uint pnIsoTi = 0,
      pnIsoTo = 0,
      pnIsoT_IO_InputValid = 0,
      pnIsoT_IO_OutputValid = 0,
      pnIsoT_IO_InputValidIM = 0,
      pnIsoToIM = 0;

      if (interfaceSubmodule != null)
      {
        pnIsoTi = interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIsoTi", ac, (uint)0);
        ac.Reset();
        pnIsoTo = interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIsoTo", ac, (uint)0);
        ac.Reset();
        if (PnIsoDataModel.Model1 != isoDataModel)
        {
          pnIsoToIM = interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIsoToIM", ac, (uint)0);
          ac.Reset();
          pnIsoT_IO_InputValidIM = interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIsoT_IO_InputValidIM", ac,
            (uint)0);
          ac.Reset();
        }
        // Read as long and converted, so a negative or too large stored value throws in
        // Convert.ToUInt32 instead of wrapping.
        pnIsoT_IO_InputValid = Convert.ToUInt32(
          interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIsoT_IO_InputValid", ac,
                                                              0L));


        // IO_OutputValid need to be bigger than CalculatedPartIrt, more time for device task.
        //
        ac.Reset();
        long ioOutputValid = interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIsoT_IO_OutputValid", ac.GetNew(),
                                                                                0L);

        long partIrt = 0;
        var syncDomain = NavigationUtilities.GetSyncDomainOfInterface(interfaceSubmodule);
        if (syncDomain != null)
        {
          var syncDomainAcf = syncDomain.AcfManager.GetAcfByName("AcfSyncDomain") as IAcfSyncDomain;
          if (syncDomainAcf != null)
          {
            partIrt = syncDomainAcf.SlcAndCytatoResults.CalculatedPartIrt;
          }
        }

        // The configured output-valid time is used only when it is above the calculated IRT part
        // or device-local output valid is enabled; otherwise the IRT part is the lower bound, for
        // example a configured 100 with partIrt 250 gives 250.
        if (ioOutputValid > partIrt ||
            interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIsoUseDeviceLocalOutputValid", ac.GetNew(),
                                                               false))
        {
          pnIsoT_IO_OutputValid = Convert.ToUInt32(
            interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIsoT_IO_OutputValid", ac,
                                                               0L));
        }
        else
        {
          pnIsoT_IO_OutputValid = Convert.ToUInt32(partIrt);
        }
      }

      int slotNr = 0;
      // The defaults of slot 0 and subslot 1 are used when no module is passed or it is neither a
      // module nor a submodule.
      int subslotNr = 1;
      if (module != null)
      {
        if (DeviceItemType.Get(module).Submodule)
        {
          subslotNr = module.AttributeAccess.GetAnyAttribute("PnSubslotNumber", ac.GetNew(), 1);
          slotNr = GetSlotNumber(module);
        }
        else if (DeviceItemType.Get(module).Module)
        {
          slotNr = module.AttributeAccess.GetAnyAttribute("PositionNumber", ac.GetNew(), 0);
        }
      }

      int cacf = 0;
      var myIOSystem = NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule(interfaceSubmodule);
      if (myIOSystem != null)
      {
        ac.Reset();
        // CACF stays 0 when there is no IO system, and defaults to 1 when the IO system lacks the
        // attribute.
        cacf = myIOSystem.AttributeAccess.GetAnyAttribute("PnIsoCacf", ac, 1);
      }

      int tdc = 0;
      var controller = NavigationUtilities.GetControllerOfDevice(interfaceSubmodule);
      if (controller != null)
      {
        tdc = (int)controller.AttributeAccess.GetAnyAttribute("PnIoSendClockFactor", ac.GetNew(), 0L);
      }

      var isochronousModeData = new IsochronModeDataBlockStruct();

      // Block Length - 28 Bytes for this Block
      //
      isochronousModeData.BlockLength = 28; // 28 = 0x1C;

      // Block-Type is 0x0204 for 
      // Isochronous Mode Data Block
      //
      isochronousModeData.BlockType = 516; // 516 = 0x0204;

      //------ Block Header ------
      //--------------------------
      //
      // Block Version High 
      //
      isochronousModeData.BlockVersionHigh = 1;

      // Block Version Low
      //
      isochronousModeData.BlockVersionLow = 0;

      // WORD ActIdent : 1 = Slot 
      //
      // WORD SubSlot : 2 = Submodule 
      //
      isochronousModeData.SlotNumber = slotNr;
      isochronousModeData.SubSlotNumber = subslotNr;
      //
      // CACF := 1 "Cycle adjustment control is fixed"
      // CACF := 2 "Cycle adjustment control is optional"
      //
      isochronousModeData.CACF = cacf;
      //
      // TDC := Transmit data clock (in 1ms units), 1..n, 0 = not used
      //
      isochronousModeData.TDC = tdc;

      switch (isoDataModel)
      {
        case PnIsoDataModel.Model1:
          FillIsochronousBlock_Model1(isochronousModeData, pnIsoTi, pnIsoTo, pnIsoT_IO_InputValid, pnIsoT_IO_OutputValid);
          break;
        case PnIsoDataModel.Model2:
          // Subtype.Get is called with module, which may be null for Models 2 and 3.
          FillIsochronousBlock_Model2(isochronousModeData, pnIsoTi, pnIsoTo, pnIsoToIM, pnIsoT_IO_InputValid, pnIsoT_IO_OutputValid,
            Subtype.Get(module));
          break;
        case PnIsoDataModel.Model3:
          FillIsochronousBlock_Model3(isochronousModeData, pnIsoTi, pnIsoTo, pnIsoToIM, pnIsoT_IO_InputValid, pnIsoT_IO_InputValidIM,
            pnIsoT_IO_OutputValid, Subtype.Get(module));
          break;
      }

      // A value is always reported as ok here; only the early start leaves returnValueOk false,
      // and no branch returns before this.
      returnValueOk = true;
      return isochronousModeData.ToByteArray();
    }
  }
}
