namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Siemens.Automation.Basics;
  using Siemens.Automation.Basics.DataBinding;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.ObjectFrame.Meta;
  using Siemens.Automation.ObjectFrame.NameService;
  using Siemens.Automation.ProjectManager;
  using Siemens.Welrator.HwConfiguration.Basics.Basics;
  using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
  using Siemens.Welrator.HwConfiguration.Basics.Utilities;
  using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
  using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
  using Siemens.Welrator.HwConfiguration.Model;
  using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
  using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.IOConnectors;
  using Siemens.Automation.Opns.ObjectModel;
  using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;
  using Siemens.Automation.DomainServices.Interfaces;

  /// <summary>
  /// Utility Class PN IO
  /// </summary>
  public static partial class Utility
  {
    #region Methods

    /// <summary>
    /// Calculates the data lengths
    /// </summary>
    /// <param name="deviceItem">Device item.</param>
    /// <param name="paramObjectRefreshSlcInput">Parameter object Refresh Slot</param>
    /// <param name="ioCSLength">Length of the IO CS.</param>
    /// <param name="ioPSLength">Length of the IO PS.</param>
    internal static void AddFrameLengths(ICoreObject deviceItem, ParamObjectRefreshSlcInput paramObjectRefreshSlcInput, int ioCSLength, int ioPSLength)
    {
      if (deviceItem == null)
      {
        return;
      }

      IPropertyContainer inAdr;
      IPropertyContainer outAdr;
      bool svcAddressFound;
      var isValidAdr = GetAddressObjectsOfModule(deviceItem, out inAdr, out outAdr, out svcAddressFound);

      // HasUsingData only goes from false to true. A submodule that has only a diagnosis or
      // bit-offset address does not set it.
      if (!paramObjectRefreshSlcInput.HasUsingData && !svcAddressFound)
      {
        if (inAdr != null || outAdr != null)
        {
          paramObjectRefreshSlcInput.HasUsingData = true;
        }
      }

      if (DeviceItemType.IsVirtualSlave(deviceItem))
      {
        AddFrameLengthForVirtualSlave(deviceItem, paramObjectRefreshSlcInput);
      }
      else
      {
        // The diagnosis check through the IoType attribute runs only when the module has no
        // address entries at all. When entries exist, svcAddressFound keeps the value
        // GetAddressObjectsOfModule gave it.
        if (!isValidAdr)
        {
          svcAddressFound = IsDiagAddress(deviceItem, paramObjectRefreshSlcInput);
        }

        // Diagnosis and bit-offset submodules add no data bytes, only their status bytes, and
        // those only when DiscardIOXS is not set.
        if (svcAddressFound)
        {
          if (!paramObjectRefreshSlcInput.DiscardIOXS)
          {
            paramObjectRefreshSlcInput.InputGrossFrameLength += ioPSLength;
            paramObjectRefreshSlcInput.OutputGrossFrameLength += ioCSLength;

            // Augment the net data1)
            if (paramObjectRefreshSlcInput.PnIoNettoDataLengthIncludesIOxS)
            {
              paramObjectRefreshSlcInput.IoPSLength += ioPSLength;
              paramObjectRefreshSlcInput.IoCSLength += ioCSLength;
            }
          }
        }
        else if (inAdr == null && outAdr == null)
        {
          var deviceItemType = DeviceItemType.Get(deviceItem);

          if (deviceItemType.Submodule && deviceItemType.Virtual)
          {
            // Virtual Submodule
            var vsm = paramObjectRefreshSlcInput.HwcnBasicsFacade.GetConfigObject(deviceItem);
            var acs = new AttributeAccessCode();

            // Lengths come from the address range attributes and default to 0 when missing. An
            // IoType outside the three cases below adds nothing.
            var count = vsm.AttributeAccess.GetAnyAttribute<int>("InAddressRange", acs, 0);
            acs.GetNew();
            var length = vsm.AttributeAccess.GetAnyAttribute<int>("OutAddressRange", acs, 0);
            acs.GetNew();
            var type = (IoType)vsm.AttributeAccess.GetAnyAttribute<int>("PnVirtualSubmoduleGuiForwardIoType", acs, 0);

            switch (type)
            {
              case IoType.Input:
                paramObjectRefreshSlcInput.InputNetFrameLength += count;
                paramObjectRefreshSlcInput.InputGrossFrameLength += count;
                paramObjectRefreshSlcInput.InputGrossFrameLength += ioPSLength;
                paramObjectRefreshSlcInput.OutputGrossFrameLength += ioCSLength;
                break;
              case IoType.Output:
                paramObjectRefreshSlcInput.OutputNetFrameLength += length;
                paramObjectRefreshSlcInput.OutputGrossFrameLength += length;
                paramObjectRefreshSlcInput.InputGrossFrameLength += ioPSLength;
                paramObjectRefreshSlcInput.OutputGrossFrameLength += ioCSLength;
                break;
              case IoType.InputOutput:
                paramObjectRefreshSlcInput.InputGrossFrameLength += count;
                paramObjectRefreshSlcInput.InputNetFrameLength += count;
                paramObjectRefreshSlcInput.OutputGrossFrameLength += length;
                paramObjectRefreshSlcInput.OutputNetFrameLength += length;
                // For an InputOutput virtual submodule the input frame receives the IOCS length
                // and the output frame the IOPS length, as for overlapping submodules.
                // The status bytes of the Input and Output cases above are then added as well.
                paramObjectRefreshSlcInput.InputGrossFrameLength += ioCSLength;
                paramObjectRefreshSlcInput.OutputGrossFrameLength += ioPSLength;
                paramObjectRefreshSlcInput.InputGrossFrameLength += ioPSLength;
                paramObjectRefreshSlcInput.OutputGrossFrameLength += ioCSLength;
                break;
            }
          }
        }
        else
        {
          object inPip = null;
          object outPip = null;
          // These snapshots are taken before any data length is added, so the DiscardIOXS check
          // below can tell whether this submodule added data bytes.
          var inGrossFrameLengthSave = paramObjectRefreshSlcInput.InputGrossFrameLength;
          var outGrossFrameLengthSave = paramObjectRefreshSlcInput.OutputGrossFrameLength;

          // get the length with including extension bits
          var length = GetLength(inAdr, ref inPip, paramObjectRefreshSlcInput.SizePIPInput);
          paramObjectRefreshSlcInput.InputGrossFrameLength += length;
          paramObjectRefreshSlcInput.InputNetFrameLength += length;

          length = GetLength(outAdr, ref outPip, paramObjectRefreshSlcInput.SizePIPOutput);
          paramObjectRefreshSlcInput.OutputGrossFrameLength += length;
          paramObjectRefreshSlcInput.OutputNetFrameLength += length;

          // if discard ioxs
          if (paramObjectRefreshSlcInput.DiscardIOXS && inGrossFrameLengthSave == paramObjectRefreshSlcInput.InputGrossFrameLength && outGrossFrameLengthSave == paramObjectRefreshSlcInput.OutputGrossFrameLength)
          {
            ioCSLength = ioPSLength = 0;
          }

          // for overlapping submodules
          if (inAdr != null && outAdr != null)
          {
            paramObjectRefreshSlcInput.InputGrossFrameLength += ioCSLength;
            paramObjectRefreshSlcInput.OutputGrossFrameLength += ioPSLength;

            // Augment the net data1)
            if (paramObjectRefreshSlcInput.PnIoNettoDataLengthIncludesIOxS)
            {
              paramObjectRefreshSlcInput.IoCSLength += ioCSLength;
              paramObjectRefreshSlcInput.IoPSLength += ioPSLength;
            }
          }

          // The PIP sizes already hold the data length, added in GetLength. Here only the status
          // byte of the matching direction is added, and only when the address has a PIP number.
          AddPipValue(inPip, paramObjectRefreshSlcInput.SizePIPInput, ioPSLength);
          AddPipValue(outPip, paramObjectRefreshSlcInput.SizePIPOutput, ioCSLength);

          IncreaseCountPIPSubmodules(inPip, paramObjectRefreshSlcInput.CountPIPInput);
          IncreaseCountPIPSubmodules(outPip, paramObjectRefreshSlcInput.CountPIPOutput);

          paramObjectRefreshSlcInput.InputGrossFrameLength += ioPSLength;
          paramObjectRefreshSlcInput.OutputGrossFrameLength += ioCSLength;

          // Augment the net data1)
          if (paramObjectRefreshSlcInput.PnIoNettoDataLengthIncludesIOxS)
          {
            paramObjectRefreshSlcInput.IoPSLength += ioPSLength;
            paramObjectRefreshSlcInput.IoCSLength += ioCSLength;
          }
        }
      }

      return;
    }

    /// <summary>
    /// Returns true, if the module has a diagnosis address associated.
    /// </summary>
    /// <param name="deviceItem">Device item.</param>
    /// <param name="paramObjectRefreshSlcInput">Parameter object Refresh Slot</param>
    /// <returns>Flag whether deviceItem has a diagnosis value</returns>
    internal static bool IsDiagAddress(ICoreObject deviceItem, ParamObjectRefreshSlcInput paramObjectRefreshSlcInput)
    {
      // The type attribute comes first. The value -1 means it is missing, and only then is the
      // attribute read from the config object, where it defaults to 0.
      var ioType = IoType.NoIo;
      var attrValue = AttributeUtilities.GetTypeAttribute<int>(
        paramObjectRefreshSlcInput.HwcnBasicsFacade.HwcnMetaService,
        deviceItem,
        "IoType",
        -1);

      if (attrValue != -1)
      {
        ioType = (IoType)attrValue;
      }
      else
      {
        var module = deviceItem?.GetConfigObject();
        if (module != null)
        {
          var ac = new AttributeAccessCode();
          ioType = (IoType)module.AttributeAccess.GetAnyAttribute<int>("IoType", ac, 0);
        }
      }

      return ioType == IoType.Diagnostics;
    }

    /// <summary>
    /// Increases the count PIP submodules.
    /// </summary>
    /// <param name="pip">pip number.</param>
    /// <param name="countPIPSubmodules">Dict holds PIP number key and count submodules value.</param>
    private static void IncreaseCountPIPSubmodules(object pip, IDictionary<int, int> countPIPSubmodules)
    {
      if (pip == null)
      {
        return;
      }

      var pipInt = Convert.ToInt32(pip);

      // The first submodule seen in a PIP adds the key with a count of 0, and the increment that
      // follows makes it 1.
      if (!countPIPSubmodules.ContainsKey(pipInt))
      {
        countPIPSubmodules.Add(pipInt, 0);
      }

      countPIPSubmodules[pipInt]++;
    }

    /// <summary>
    /// Gets the length.
    /// </summary>
    /// <param name="adr">The adr.</param>
    /// <param name="pip">The pip.</param>
    /// <param name="sizePIP">size PIP Dict</param>
    /// <returns>Length of address</returns>
    private static int GetLength(IPropertyContainer adr, ref object pip, Dictionary<int, long> sizePIP)
    {
      if (adr == null)
      {
        return 0;
      }

      pip = adr.GetProcessImagePartNumber();

      // All Addresses are stored with length in bit in PDEV.
      var byteLength = (int)Math.Ceiling(adr.GetLength() / 8f);

      if (pip != null)
      {
        AddPipValue(pip, sizePIP, byteLength);
      }

      return byteLength;
    }

    /// <summary>
    /// Add the value to Dict PIP
    /// </summary>
    /// <param name="pip">pip number.</param>
    /// <param name="sizePIP">The size PIP.</param>
    /// <param name="value">value of address length.</param>
    internal static void AddPipValue(object pip, Dictionary<int, long> sizePIP, int value)
    {
      if (pip == null || sizePIP == null)
      {
        return;
      }

      var pipInt = Convert.ToInt32(pip);
      // When a PIP number is seen for the first time, the value becomes its starting size. Later
      // calls add to that size.
      if (sizePIP.Keys.Contains(pipInt))
      {
        sizePIP[pipInt] += value;
      }
      else
      {
        sizePIP.Add(pipInt, value);
      }
    }

    /// <summary>
    /// Add Frame Length for Virtual Slave
    /// </summary>
    /// <param name="deviceItem">Device item.</param>
    /// <param name="paramObjectRefreshSlcInput">Parameter object Refresh Slot</param>
    private static void AddFrameLengthForVirtualSlave(ICoreObject deviceItem, ParamObjectRefreshSlcInput paramObjectRefreshSlcInput)
    {
      var ac = new AttributeAccessCode();

      var module = deviceItem.GetLinkedObject(DeviceItemData.Parent, (GetLinkedObjectsFlags)32);
      var moduleConfig = paramObjectRefreshSlcInput.HwcnBasicsFacade.GetLeanConfigObject(module);
      // Modules flagged CountIOXSForCP always count one status byte per direction, even when PDEV
      // parametrization is not decentral.
      var countIoxS = moduleConfig.AttributeAccess.GetAnyAttribute<bool>("CountIOXSForCP", new AttributeAccessCode(), false);
      if (countIoxS && !paramObjectRefreshSlcInput.DiscardIOXS)
      {
        paramObjectRefreshSlcInput.InputGrossFrameLength += 1; // IOxS
        paramObjectRefreshSlcInput.OutputGrossFrameLength += 1; // IOxS
      }

      // Without decentral PDEV parametrization, only the CP status byte counted above goes into
      // the frames.
      if (!Convert.ToBoolean(moduleConfig.AttributeAccess.GetAnyAttribute<uint>("PnPdevParametrizationDecentral", ac.GetNew(), 0)))
      {
        return;
      }

      var ioXs = 0;

      var domainObjectSID = DomainObjectFactorySID.Create(deviceItem);

      var sharedIoAssignment = SharedIoAssignment.Local;

      // For shared-IDevice capable modules a local virtual object keeps Local access, and only
      // other objects ask for shared access within the compile scope.
      if (SharedIDeviceService.IsSharedIDeviceCapable(module))
      {
        if (!SharedIDeviceService.IsLocalVirtualObject(domainObjectSID))
        {
          sharedIoAssignment = SharedDeviceUtility.GetSharedAccess(module, paramObjectRefreshSlcInput.CompileScope);
        }
      }
      else
      {
        sharedIoAssignment = SharedDeviceUtility.GetSharedAccess(module);
      }

      // Status bytes are counted for the DAP and for each port module only when this controller
      // owns the module. A remote owner counts none of them here.
      if (sharedIoAssignment == SharedIoAssignment.Local)
      {
        // IoXS input = DAP IOxS + Module IOxS
        // IoXS output = DAP IOxS + Module IOxS
        ioXs = 1;
        var ports = moduleConfig.GetPortModules();
        if (ports != null)
        {
          ioXs += ports.Count;
        }
      }

      // The coupler is the submodule at position 0. It adds one status byte only when its own
      // access is Local, regardless of the module's access.
      if (Subtype.Get(module).PnPnCoupler)
      {
        // Device has a coupler and that coupler module has a DAP submodule
        var coupler = module.GetContainer().GetSubModulesSorted().FirstOrDefault(submodule => submodule.GetPositionNumber() == 0);
        if (coupler != null && SharedDeviceUtility.GetSharedAccess(coupler) == SharedIoAssignment.Local)
        {
          // IoXS  = DAP IOxS + Coupler IOxS
          ioXs++;
        }
      }

      if (!paramObjectRefreshSlcInput.DiscardIOXS)
      {
        paramObjectRefreshSlcInput.InputGrossFrameLength += ioXs;
        paramObjectRefreshSlcInput.OutputGrossFrameLength += ioXs;
      }
    }

    /// <summary>
    /// Gets the address objects of module.
    /// </summary>
    /// <param name="module">The module.</param>
    /// <param name="inAddressObj">The In address object.</param>
    /// <param name="outAddressObj">The Out address object.</param>
    /// <param name="hasDiagnosticAddresses">Flag wether one of the addresses is too big</param>
    /// <returns>True, as long as db entry is there.</returns>
    internal static bool GetAddressObjectsOfModule(ICoreObject module, out IPropertyContainer inAddressObj, out IPropertyContainer outAddressObj, out bool hasDiagnosticAddresses)
    {
      var bitAddressCountExceedsIoCount = false;
      inAddressObj = null;
      outAddressObj = null;
      hasDiagnosticAddresses = false;
      var adrList = module.GetAllAddresses();

      // The return value only tells whether any address entry exists. False leaves both address
      // objects null and the flag false.
      if (adrList == null || adrList.Count() == 0)
      {
        return false;
      }

      // Any address with a bit offset above 0 marks the module like a diagnosis address, because
      // its bits are already counted through the length in bits. It is never returned as an input
      // or output object.
      foreach (var adr in adrList)
      {
        if (adr.GetBitOffset() > 0)
        {
          bitAddressCountExceedsIoCount = true;

          // Note: process image bit used for addressing is accounted
          // by the length in bits
        }
        else
        {
          var ioType = adr.GetIoType();

          // When there are several addresses of the same direction, the last one in the list wins.
          switch (ioType)
          {
            case IoType.Output:
              outAddressObj = adr;
              break;

            case IoType.Input:
              inAddressObj = adr;
              break;

            case IoType.Diagnostics:
              SetAddressObjectsForDiagnosisIo(ref inAddressObj, ref outAddressObj, ref hasDiagnosticAddresses, adr);
              break;
          }
        }
      }

      if (bitAddressCountExceedsIoCount)
      {
        hasDiagnosticAddresses = true;
      }

      return true;
    }

    /// <summary>
    /// Returns true, if an IRT connection starts at an submodule of an interface
    /// module. Then that interface module is a top device.
    /// </summary>
    /// <param name="deviceInterfaceSubmodule"> An PN interface module</param>
    /// <returns>Flag whether device is IRT top device</returns>
    internal static bool IsIrtTopDevice(this ITypedModelObjectPNInterface deviceInterfaceSubmodule)
    {
      if (deviceInterfaceSubmodule == null)
      {
        return false;
      }

      var ioDevice = deviceInterfaceSubmodule.PNIODevice;
      if (ioDevice == null)
      {
        return false;
      }

      // Frame class 3 is the IRT class in this model.
      return (int)ioDevice.PnIoFrameClass == 3;
    }

    /// <summary>
    /// Check that device is synchronized
    /// </summary>
    /// <param name="interfaceSubmodule">interface submodule</param>
    /// <returns>Return true if device is synchronized</returns>
    internal static bool IsDeviceSynchronized(ICoreObject interfaceSubmodule)
    {
      var ioConnectors = interfaceSubmodule.GetIOConnectors();
      if (ioConnectors == null)
      {
        return false;
      }

      foreach (var ioConnector in ioConnectors)
      {
        // One connector with any sync role is enough to treat the device as synchronized. A null
        // connector list counts as not synchronized.
        if (ioConnector.GetAdjustedSyncRole() != PnIrtSyncRole.None)
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Check that the interface is synchronized
    /// </summary>
    /// <param name="interfaceCoreObject">interface core object</param>
    /// <returns>Return true if the interface is synchronized</returns>
    internal static bool IsInterfaceSynchronized(ICoreObject interfaceCoreObject)
    {
      var ioConnectors = interfaceCoreObject.GetIOConnectors();
      // No connectors counts as not synchronized, so the method returns true in that case as well.
      if (ioConnectors == null || ioConnectors.Count == 0)
      {
        // In this case, it would be assumed that synchronization value for its connectors would be 0(non synchronized).
        // Hence it is returning true.
        return true;
      }

      var isInterfaceSynchronized = false;
      foreach (var ioConnector in ioConnectors)
      {
        if (ioConnector.GetAdjustedSyncRole() != PnIrtSyncRole.None)
        {
          isInterfaceSynchronized = true;
          break;
        }
      }

      // The return value is inverted: true means no connector has a sync role, and false means at
      // least one connector is synchronized.
      if (!isInterfaceSynchronized)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Get Data lengths for IDevice
    /// </summary>
    /// <param name="interfaceSubmodule">device in which interface resides</param>
    /// <param name="maxInputLength">max Input Length</param>
    /// <param name="maxOutputLength">max Output Length.</param>
    /// <param name="maxDataLength">max data length</param>
    internal static void GetDataLengthsforIDevice(IConfigBase interfaceSubmodule, out int maxInputLength, out int maxOutputLength, out int maxDataLength)
    {
      var ac = new AttributeAccessCode();

      var paramObjectRefreshSlcInput = ParamObjectRefreshSlcInput.CreateParamObjectRefreshSlcInput(true, interfaceSubmodule.HwcnBasicsFacade);
      GetFrameLengthsOfVirtualIDevice(interfaceSubmodule.GetVirtualIDevice(true), paramObjectRefreshSlcInput, true);
      // Input and output are swapped on purpose here: the input frame seen from the virtual
      // IDevice is the output of the device interface, and the other way round.
      maxInputLength = (int)paramObjectRefreshSlcInput.OutputGrossFrameLength;
      maxOutputLength = (int)paramObjectRefreshSlcInput.InputGrossFrameLength;

      var maxIOXsPerFrame = (int)IntegratedSharedIAndIoDeviceService.GetSharedDeviceInfo(interfaceSubmodule.CoreObject).PnIoNumberOfARBasedOnUseCase;
      ac.Reset();
      var maxInputData = interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnIoMaxDeviceInputDataLength", ac, 1440); // Max. 1440 bytes, each AR has 1440 for output and  input
      ac.Reset();
      var maxOutputData = interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnIoMaxDeviceOutputDataLength", ac, 1440); // Max. 1440 bytes, each AR has 1440 for output and  input
      ac.Reset();
      var maxLength = interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnIoMaxDeviceDataLength", new AttributeAccessCode(), 0);

      maxInputLength = Math.Min(maxInputLength, maxInputData);
      maxOutputLength = Math.Min(maxOutputLength, maxOutputData);
      // The total grows with the number of ARs before the cap: 3 ARs with 100 input and 200 output
      // bytes give 900, which is then limited to PnIoMaxDeviceDataLength. When that attribute is
      // missing its default of 0 makes the result 0.
      maxDataLength = Math.Min(maxIOXsPerFrame * (maxInputLength + maxOutputLength), maxLength);
    }

    /// <summary>
    /// Compare for virtual submodules based on its position number and then for its address mapping number and reverse flag.
    /// </summary>
    /// <param name="virtualSubmodule1">virutal subomdule 1</param>
    /// <param name="virtualSubmodule2">virutal subomdule 2</param>
    /// <returns>Return -1, 0 or 1 depending on the order.</returns>
    internal static int CompareVirtualSubmodulesPositionNumber(IConfigBase virtualSubmodule1, IConfigBase virtualSubmodule2)
    {
      var posNum1 = virtualSubmodule1.GetPositionNumber();
      var posNum2 = virtualSubmodule2.GetPositionNumber();
      if (posNum1 != posNum2)
      {
        return posNum1.CompareTo(posNum2);
      }

      var addressMappingNumber1 = virtualSubmodule1.GetAddressMappingNumber();
      var addressMappingNumber2 = virtualSubmodule2.GetAddressMappingNumber();
      if (addressMappingNumber1 != addressMappingNumber2)
      {
        return addressMappingNumber1.CompareTo(addressMappingNumber2);
      }

      // Reverse direction is the last tie-breaker, so false sorts before true when position and
      // mapping number are equal.
      var ac = new AttributeAccessCode();
      var attribute1 = virtualSubmodule1.AttributeAccess.GetAnyAttribute<bool>("PnIsReverseDirectionVirtualSubmodule", ac, false);
      ac.Reset();
      var attribute2 = virtualSubmodule2.AttributeAccess.GetAnyAttribute<bool>("PnIsReverseDirectionVirtualSubmodule", ac, false);
      return attribute1.CompareTo(attribute2);
    }

    /// <summary>
    /// Compare for virtual modules based on its position number and then for its address mapping number.
    /// </summary>
    /// <param name="virtualModule1">virutal module pin module.</param>
    /// <param name="virtualModule2">virutal module 2</param>
    /// <returns>Return -1, 0 or 1 depending on the order.</returns>
    internal static int CompareVirtualModulesPositionNumber(IConfigObject virtualModule1, IConfigObject virtualModule2)
    {
      var posNum1 = virtualModule1.GetPositionNumber();
      var posNum2 = virtualModule2.GetPositionNumber();
      if (posNum1 != posNum2)
      {
        return posNum1.CompareTo(posNum2);
      }

      return CompareVirtualModulesAddressMappingNumber(virtualModule1, virtualModule2);
    }

    /// <summary>
    /// Compare for virtual submodules based on its address mapping number.
    /// </summary>
    /// <param name="VirtualSubmodule1">virutal subomdule 1</param>
    /// <param name="VirtualSubmodule2">virutal subomdule 2</param>
    /// <returns>Return -1, 0 or 1 depending on the order.</returns>
    internal static int CompareVirtualSubmodulesAddressMappingNumber(IConfigBase VirtualSubmodule1, IConfigBase VirtualSubmodule2)
    {
      return AddressMappingNumberCompareTemplate(VirtualSubmodule1, VirtualSubmodule2, virtualSubmodule => virtualSubmodule);
    }

    /// <summary>
    /// Compare for virtual modules based on its address mapping number
    /// </summary>
    /// <param name="VirtualModule1">virutal module 1</param>
    /// <param name="VirtualModule2">virutal module 2</param>
    /// <returns>Return -1, 0 or 1 depending on the order.</returns>
    internal static int CompareVirtualModulesAddressMappingNumber(IConfigObject VirtualModule1, IConfigObject VirtualModule2)
    {
      // Modules are compared through their first contained device item. A module with no items
      // passes null to the template.
      return AddressMappingNumberCompareTemplate(
        VirtualModule1,
        VirtualModule2,
        virtualModule =>
        {
          var modules = virtualModule.LinkAccess.GetObjectCollection(DeviceItemData.DeviceItems);
          if (modules == null || modules.Count == 0)
          {
            return null;
          }

          return modules[0];
        });
    }

    /// <summary>
    /// Port comparison
    /// </summary>
    /// <param name="port1">Port of module1</param>
    /// <param name="port2">Port of module2</param>
    /// <returns>Compare return value.</returns>
    internal static int ComparePortsBySlotAndPortNumber(IConfigBase port1, IConfigBase port2)
    {
      // Null ports sort after all non-null ports.
      if (port1 == null && port2 == null)
      {
        return 0;
      }

      if (port1 == null)
      {
        return 1;
      }

      if (port2 == null)
      {
        return -1;
      }

      var module1 = port1.ConfigObject.CoreObject.GetContainer();
      var module2 = port2.ConfigObject.CoreObject.GetContainer();

      // Ports that have no container are sorted by the position number of their linked interface
      // instead.
      if (module1 == null)
      {
        module1 = port1.ConfigObject.CoreObject.GetLinkedObject(DeviceItemData.Interface);
      }

      if (module2 == null)
      {
        module2 = port2.ConfigObject.CoreObject.GetLinkedObject(DeviceItemData.Interface);
      }

      var moduleSlotNumber1 = module1.GetPositionNumber();
      var moduleSlotNumber2 = module2.GetPositionNumber();
      var compareResult = moduleSlotNumber1.CompareTo(moduleSlotNumber2);

      if (compareResult != 0)
      {
        return compareResult;
      }

      var ac = new AttributeAccessCode();
      var port1Number = port1.AttributeAccess.GetAnyAttribute<int>("PnPortNumber", ac, 0);

      // A port without a readable port number sorts after the other port. If only the second port
      // lacks one, the first port sorts first.
      if (!ac.IsOkay)
      {
        return 1;
      }

      var port2Number = port2.AttributeAccess.GetAnyAttribute<int>("PnPortNumber", ac.GetNew(), 0);
      if (!ac.IsOkay)
      {
        return -1;
      }

      return port1Number.CompareTo(port2Number);
    }

    /// <summary>
    /// Gets the l - Address of Interface
    /// </summary>
    /// <param name="configObject">config Object</param>
    /// <returns>unsigned integer</returns>
    internal static uint GetLAddress(this IConfigBase configObject)
    {
      var method = configObject.ConfigObject.HwcnBasicsFacade.CreateMethodData();
      method.Name = "LAddressGetAddress";

      // The result is masked to the low 16 bits. A failed method call gives 0.
      return (configObject.BaseActions.CallMethod(method) ? (uint)((long)method.ReturnValue) : 0) & 0xFFFF;
    }

    /// <summary>
    /// The hardware identifier (L address) of the given index among the object's addresses
    /// (method LAddressGetAddressesEx); 0 when the call fails or the object has no address of
    /// that index.
    /// </summary>
    internal static long GetLAddressEx(this IConfigBase configObject, int index)
    {
      var method = configObject.ConfigObject.HwcnBasicsFacade.CreateMethodData();
      method.Name = "LAddressGetAddressesEx";
      if (configObject.BaseActions.CallMethod(method) && method.ReturnValue is long[] addresses
          && index >= 0 && index < addresses.Length)
      {
        return addresses[index];
      }
      return 0;
    }

    /// <summary>
    /// Verify whether this port is a pluggable port or not
    /// </summary>
    /// <param name="port"> port object</param>
    /// <returns> True if port is pluggable port</returns>
    internal static bool IsPluggablePort(IConfigObject port)
    {
      var attributeAccessCode = new AttributeAccessCode();
      var portIsNonPluggable = port.AttributeAccess.GetAnyAttribute<bool>("IsUndeletable", attributeAccessCode, false);
      // A port counts as pluggable only when the IsUndeletable attribute could be read and is
      // false. A missing attribute makes the port not pluggable.
      return attributeAccessCode.IsOkay && !portIsNonPluggable;
    }

    /// <summary>
    /// Verify whether this name of the object is unique or not
    /// </summary>
    /// <param name="configObject">config object</param>
    /// <returns>true if name of the object is unique within submodule scope</returns>
    internal static bool HasObjectUniqueName(IConfigBase configObject)
    {
      string objectName = string.Empty;

      objectName = configObject.AttributeAccess.GetAnyAttribute<string>("Name", new AttributeAccessCode(), null);
      var attrInfo = configObject.AttributeAccess.GetAttributeProperties("Name");

      if (configObject.AttributeAccess.NameService.IsUniqueValue(
       configObject.ConfigObject.CoreObject,
       attrInfo.Info,
       objectName,
       true).Return != NameServiceReturn.Succeeded)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Give a unique name to the object
    /// </summary>
    /// <param name="configObject">Config object which is passed to get unique name</param>
    internal static void MakeNameUnique(IConfigBase configObject)
    {
      string objectName = string.Empty;

      objectName = configObject.AttributeAccess.GetAnyAttribute<string>("Name", new AttributeAccessCode(), null);
      var attrInfo = configObject.AttributeAccess.GetAttributeProperties("Name");
      NameServiceResult nameServiceResult;
      nameServiceResult = configObject.AttributeAccess.NameService.GetUniqueValue(configObject.ConfigObject.CoreObject, attrInfo.Info, objectName, true);

      // If the name service cannot produce a unique value, the current name is left unchanged.
      if (nameServiceResult.Return == NameServiceReturn.Succeeded)
      {
        // Rename the configObject
        objectName = nameServiceResult.Value.ToString();
        configObject.ConfigObject.AttributeAccess.SetAnyAttribute<string>("Name", objectName);
      }
    }

    /// <summary>
    /// Create Not Assigned Link in S7-PCT
    /// </summary>
    /// <param name="ioSystemConnector">Create not assigned link</param>
    internal static void CreateNotAssignedLink(IConfigBase ioSystemConnector)
    {
      if (ioSystemConnector == null)
      {
        return;
      }

      var hwcnBasicsFacade = ioSystemConnector.ConfigObject.HwcnBasicsFacade;
      CreateNotAssignedLink(ioSystemConnector.CoreObject, hwcnBasicsFacade);
    }

    /// <summary>
    /// This overload takes the core object and facade directly. It does nothing when either of them
    /// is null.
    /// </summary>
    internal static void CreateNotAssignedLink(ICoreObject ioSystemConnector, IHwcnBasicsFacade facade)
    {
      if (ioSystemConnector == null || facade == null)
      {
        return;
      }

      object outgoingArguments;
      var incomingArguments = new NameObjectCollection();
      incomingArguments.Add("DeviceItem", ioSystemConnector);

      facade.CallMethod("UnassignDeviceItem", null, incomingArguments, out outgoingArguments);
    }

    /// <summary>
    /// Remove Not Assigned Link in S7-PCT from IO Device.
    /// </summary>
    /// <param name="device">IO Device.</param>
    internal static void RemoveNotAssignedLink(IConfigBase device)
    {
      var ioSystem = PnNavigationUtility.GetIOSystemOfIODevice(device);

      var deviceFacade = device.ConfigObject.HwcnBasicsFacade;

      var incomingArguments = new NameObjectCollection();
      incomingArguments.Add("DeviceItem", device.CoreObject);
      // A device with no IO system is assigned with a null master system argument.
      incomingArguments.Add("Mastersystem", ioSystem != null ? ioSystem.CoreObject : null);

      object outgoingArguments;
      deviceFacade.CallMethod("AssignDeviceItem", null, incomingArguments, out outgoingArguments);
    }
    #endregion
  }
}
