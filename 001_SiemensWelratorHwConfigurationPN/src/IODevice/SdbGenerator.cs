/*
 * Builds the byte images of a device interface's configuration data blocks. The 2003 layout is
 * assembled here, and the 2008 layout is handed to a separate generator. GenerateSdb2003 first
 * builds the device data block, then either an AR table plus a station name alias table (real or
 * proxy devices) or an iDevice table, and prefixes them with a 64-byte directory whose pointers
 * are derived from the block lengths. Each AR or iDevice sub-table generator receives a running
 * offset by reference and advances it by the bytes it emitted, which is how every section pointer
 * is obtained. The Modules list is shared state: the device data block step fills it from the
 * strategy, and the configuration, address, submodule property and slot number steps read it, so
 * that step must run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.AttributeHandling.Meta;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.SdbStrategy;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.SDB;
using Siemens.Welrator.HwConfiguration.PNFunctions.RSI;
using Siemens.Welrator.HwConfiguration.PNFunctions.Cir;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressTailor;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.MachineTailor;
using Siemens.Welrator.HwConfiguration.PNFunctions;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SdbStrategy;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice
{
  /// <summary>
  /// Class to Provide implementation for PN IO specific SDB Generation
  /// </summary>
  public class SdbGenerator
  {
    #region Attributes
    /// <summary>
    /// Filled from the strategy while the device data block is built and reset to null at the start
    /// of each 2003 generation; every later table generator that walks modules reads this list.
    /// </summary>
    private IList<Object> Modules;
	  /// <summary>
	  /// Container of the controller interface, or null when no controller interface was passed to
	  /// the constructor.
	  /// </summary>
	  private IConfigBase m_Controller;
    /// <summary>
    /// Container of the device interface; it is read for the CIR attribute and gates the redundancy
    /// configuration lookup in GenerateSdb2003.
    /// </summary>
    private IConfigBase m_Headmodule;

    private IConfigObject ControllerItfSubmodule { get; set; }
    private IConfigObject DeviceItfSubmodule { get; set; }
    /// <summary>
    /// Source of every device-specific value written into the blocks; it is required and never
    /// replaced after construction.
    /// </summary>
    private IPnDeviceSdbStrategy SdbStrategy { get; set; }

    /// <summary>
    /// Numeric device kinds returned by the strategy; IsIDevice and IsShadowDevice test them as bit
    /// masks, so ProxyDevice (3) has both low bits set.
    /// </summary>
    private enum DeviceType
		{
			RealDevice = 0x00,
			ShadowDevice = 0x01,
			iDevice = 0x02,
			ProxyDevice = 0x03
		}

		/// <summary>
		/// Bytes reserved ahead of the module addresses when the device has an APDU controller, and
		/// the step used to round the APDU padding in CalculateAPDUOffset.
		/// </summary>
		private const int lengtAPDU = 4;
		/// <summary>
		/// Written as the AR table length when encapsulated record data is enabled.
		/// </summary>
		private const int lengthFrameAPDU = 40;

		#endregion
    // <summary>
		// Constructor
		// </summary>
		// <param name="controllerInterface">Controller interface object</param>
		// <param name="deviceItf">Device interface object</param>
    public SdbGenerator( IConfigBase controllerInterface, IConfigBase deviceItf, IPnDeviceSdbStrategy strategy )
		{
      // The controller interface may be null, in which case m_Controller stays null, but the
      // device interface and the strategy are required and throw ArgumentNullException; the casts
      // throw InvalidCastException if the objects are not IConfigObject instances.
      this.ControllerItfSubmodule = (IConfigObject)controllerInterface;
      this.DeviceItfSubmodule = (IConfigObject)(deviceItf ?? throw new ArgumentNullException("deviceItf"));
			this.SdbStrategy = strategy ?? throw new ArgumentNullException("strategy");

			// The containers are resolved once here, so later changes to the links are not seen by
			// this instance.
			IConfigBase controller = controllerInterface != null ? controllerInterface.LinkAccess.GetLinkedObject((int)Siemens.Automation.DomainModel.BaseDeviceItemData.Container) : null;

			m_Controller = controller;
			m_Headmodule = deviceItf.LinkAccess.GetLinkedObject((int)Siemens.Automation.DomainModel.BaseDeviceItemData.Container);
		}

		/// <summary>
		/// Generates Consis ten PN2003 SDB
		/// </summary>
		/// <param name="offsetVGAOutput">Output offset</param>
		/// <param name="offsetVGAInput">Input offset</param>
		/// <param name="inputDSNr">Input subslot number</param>
		/// <param name="outputDSNr">output subslot number</param>
		/// <param name="retVal">return value</param>
		/// <returns>byte array as PN2003 SDB</returns>
		public byte[] GenerateSdb2003(ref int offsetVGAInput, ref int offsetVGAOutput, ref int inputDSNr,
                                  ref int outputDSNr, ref bool retVal)
		{
			// Clearing Modules makes each generation start without the module list of a previous
			// call; it is refilled by the device data block step below.
			Modules = null;
      // An all-false 8-bit array is the fallback when there is no head module or no controller,
      // which selects the plain device data block.
      BitArray supportedBitArray = new BitArray(8);
      
      if (m_Headmodule != null) 
      {
        IConfigObject controller = NavigationUtilities.GetControllerInterfaceOfDeviceInterface(this.DeviceItfSubmodule);
        if (controller != null)
        {
          int nPnioRedConfigSupported = controller.AttributeAccess.GetAnyAttribute<int>("PnioRedConfigSupported", new AttributeAccessCode(), 0);
          // BitArray built from a byte is least significant bit first, so index 6 is mask 0x40;
          // for example an attribute value of 0x40 selects the V1_1 device data block below.
          supportedBitArray = new BitArray(new byte[] { (Byte)nPnioRedConfigSupported });
        }
      }

      IDecentralInterfaceSystemRedundancy acfr1  = this.DeviceItfSubmodule.AcfManager.GetSingleAcfByInterface(typeof (IDecentralInterfaceSystemRedundancy)) as IDecentralInterfaceSystemRedundancy;
      // The device data block must be built before the AR or iDevice tables, because it is where
      // Modules is populated.
      byte[] ioDeviceDataBlock = !supportedBitArray[6] ? this.GetDeviceDataBlock(acfr1) : this.GetDeviceDataBlockV1_1(acfr1);

      // Blocks left empty contribute zero bytes to the blob, so only the tables relevant to the
      // device type end up in the output.
      byte[] arTableBlock = new byte[0];
			byte[] stationNameAliasTableBlock = new byte[0];
      byte[] iDeviceTableBlock = new byte[0];
			DeviceType deviceType = (DeviceType)this.SdbStrategy.GetDeviceType();

      // Proxy devices take the same path as real devices; a shadow device is neither and reaches
      // the exception below, since IsIDevice(1) is false.
      if (deviceType == DeviceType.RealDevice || deviceType == DeviceType.ProxyDevice)
			{
        List<Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigObject> controllerInterfaces = NavigationUtilities.GetControllerInterfacesOfDeviceInterface(this.DeviceItfSubmodule);
        if ((controllerInterfaces != null) && (controllerInterfaces.Count > 0))
        {
          Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigObject controller = controllerInterfaces[0].LinkAccess.ParentObject;
          if (controller != null)
          {
            if (controller.AttributeAccess.GetAnyAttribute<bool>("PnIoCIR_Supported", new AttributeAccessCode(), false))
            {
              // The caller's VGA input and output offsets are both restarted at zero when the
              // first controller of the device reports CIR support.
              offsetVGAInput = offsetVGAOutput = 0;
            }
          }
        }

				arTableBlock = this.GetARTableBlock(ref offsetVGAInput, ref offsetVGAOutput, ref inputDSNr, ref outputDSNr, ref retVal);
        stationNameAliasTableBlock = this.GetStationNameAliasTableBlock();
			}
			else if (IsIDevice(deviceType) == true)
			{
				iDeviceTableBlock = this.GetiDeviceTableBlock(ref offsetVGAInput, ref offsetVGAOutput, ref inputDSNr, ref outputDSNr, ref retVal);
			}
			else
			{
				// Any device type other than real, proxy or iDevice aborts the whole generation.
				throw new PNFunctionsException("GetMainContentsDirectoryBlockSdb2003");
			}

			BlobCreator blobCreator = new BlobCreator();
      // Output order is directory, device data, AR table, alias table, iDevice table; the
      // directory pointers computed from the lengths assume exactly this order.
      blobCreator.SerializeByteArray(this.GetMainContentsDirectory(ioDeviceDataBlock.Length, arTableBlock.Length, stationNameAliasTableBlock.Length, deviceType));
			blobCreator.SerializeByteArray(ioDeviceDataBlock);
			blobCreator.SerializeByteArray(arTableBlock);
			blobCreator.SerializeByteArray(stationNameAliasTableBlock);
			blobCreator.SerializeByteArray(iDeviceTableBlock);
			return blobCreator.ToByteArray();
		}

		/// <summary>
		/// Main content directory which says the oreder of IO Config Data Block,
		/// AR Config Data Block and if any S to S specific block
		/// </summary>
		/// <param name="IoConfigDataBlockLength"> IO Device Config Data block length</param>
		/// <param name="ARTableBlockLength">AR block Length</param>
		private byte[] GetMainContentsDirectory(int IoDeviceDataBlockLength, int ARTableBlockLength, int stationNameAliasTableBlock, DeviceType deviceType)
		{
      // Any failure while filling the directory is wrapped in a PNFunctionsException with the
      // block name.
      try
      {
        MainContentStructSdb2003 mainContent = new MainContentStructSdb2003();
        // The directory is 64 bytes, so the device data block always starts at offset 64.
        mainContent.BlockLength = 64;
        mainContent.Version = 0x0100;
        mainContent.StationNr = this.SdbStrategy.GetStationNr();
        mainContent.IOSystemNr = this.SdbStrategy.GetIOSystemNr();

        if (deviceType == DeviceType.RealDevice || deviceType == DeviceType.ProxyDevice)
        {
          mainContent.IODevicePointer = 64;
          // Example: a 120-byte device data block gives an AR table pointer of 64 + 120 = 184.
          mainContent.ARTablePointer = mainContent.IODevicePointer + IoDeviceDataBlockLength;
          mainContent.iDeviceTablePointer = 0; // IDEVICE

          bool exchangeWithoutMMCSeupported = this.SdbStrategy.IsExchangeWithoutMMCSupported();
          bool hasProgrammablePeer = MachineTailorUtility.HasInterfaceProgrammablePeer(this.DeviceItfSubmodule);

          // The alias table is only referenced when exchange without MMC or a programmable peer
          // applies and the alias table actually has bytes; otherwise two pointers are declared
          // and the alias pointer is zero.
          if (exchangeWithoutMMCSeupported || hasProgrammablePeer)
          {
            if (stationNameAliasTableBlock > 0)
            {
              mainContent.NumberOfPointers = 4;
              // Example: with the AR table at 184 and 300 bytes long, the alias table pointer is
              // 484.
              mainContent.StationNameAliasTablePointer = mainContent.ARTablePointer + ARTableBlockLength;
            }
            else
            {
              mainContent.NumberOfPointers = 2;
              mainContent.StationNameAliasTablePointer = 0;
            }
          }
          else
          {
            mainContent.NumberOfPointers = 2;
            mainContent.StationNameAliasTablePointer = 0;
          }
        }
        else if (deviceType == DeviceType.iDevice)
        {
          mainContent.NumberOfPointers = 3;
          mainContent.IODevicePointer = 64;
          mainContent.ARTablePointer = 0; // none
          // For an iDevice the AR and alias blocks are empty in GenerateSdb2003, so the iDevice
          // table directly follows the device data block.
          mainContent.iDeviceTablePointer = mainContent.IODevicePointer + IoDeviceDataBlockLength;
        }

        return mainContent.ToByteArray;
      }
      catch (Exception ex)
      {
        throw new PNFunctionsException("GetMainContentsDirectoryBlockSdb2003", ex);
      }
		}

		/// <summary>
		/// IO Device Config Data block
		/// </summary>
		/// <returns>IO Device Config Data block as bytearray</returns>
		private byte[] GetDeviceDataBlock(IDecentralInterfaceSystemRedundancy decentralInterfaceSystemRedundancy)
		{
      // Fills the plain device data structure from the strategy; exceptions are wrapped with the
      // block name.
      try
      {
        // Without a redundancy ACF the device is treated as having no redundancy.
        RedundancyLevel rdIOInterface = decentralInterfaceSystemRedundancy == null ? RedundancyLevel.NoRedundancy : decentralInterfaceSystemRedundancy.RedundancyLevel();

        IODeviceDataStruct ioDeviceData = new IODeviceDataStruct();

        ioDeviceData.DeviceFunctionStatus = this.SdbStrategy.GetDeviceFunctionStatus();
        // Only levels above RL_S1 count as system redundancy.
        ioDeviceData.IsSystemRedundancy = rdIOInterface > RedundancyLevel.RL_S1;
        SetDeviceTypeInfos(ioDeviceData);
        SetToolChangerInfos(ioDeviceData);
        // This must follow SetToolChangerInfos because it reads ToolID; the device is active if
        // already marked so or has tool ID 0, and never while machine tailoring is enabled for the
        // interface.
        ioDeviceData.IsActive = (ioDeviceData.IsActive == true || ioDeviceData.ToolID == 0) &&
          !MachineTailorUtility.IsMachineTailoringEnabledForIoDeviceInterface(this.DeviceItfSubmodule);
        SetShareUUID(ioDeviceData);
        SetAddressModeFlags(ioDeviceData);
        ioDeviceData.IpAddress = new IPAddress(SdbStrategy.GetIPAdress()).ToByteArray();

        string name = this.SdbStrategy.GetNameOfStation();
        if (name != null)
        {
          // A null station name leaves the name and its length at their defaults.
          ioDeviceData.NameOfStation = name;
          ioDeviceData.StationNameLength = name.Length;
        }

        // The strategy is initialized with the controller interface before modules and slot
        // numbers are read from it.
        SdbStrategy.InitializeArData(this.ControllerItfSubmodule);
        // Stores the module list that the later AR or iDevice table generators iterate.
        this.Modules = this.SdbStrategy.GetModules();
        ushort slotCount;
        ushort maxSlotNumber;
        this.SdbStrategy.GetSlotCountAndMaxSlotNumber(out slotCount, out maxSlotNumber);
        ioDeviceData.SlotCount = slotCount;
        ioDeviceData.MaxSlotNumber = maxSlotNumber;
        // 4068 is passed as the fallback when the attribute gives no value.
        ioDeviceData.MaxRecordSize = this.SdbStrategy.GetAttributeValue("PnIoMaxRecordSupported", 4068);

        this.SetSystemRedundancyInfos(ioDeviceData, rdIOInterface);

        ioDeviceData.AssetManagementDataSupported = this.SdbStrategy.IsAssetManagementDataSupported();
        ioDeviceData.MultipleWriteSupported = this.SdbStrategy.IsMultipleWriteSupported();
        SetDeviceModeInfos(ioDeviceData);

        return ioDeviceData.ToByteArray;
      }
      catch (Exception ex)
      {
        throw new PNFunctionsException("GetDeviceDataBlock", ex);
      }
    }

    /// <summary>
    /// IO Device Config Data block
    /// </summary>
    /// <returns>IO Device Config Data block as bytearray</returns>
    private byte[] GetDeviceDataBlockV1_1(IDecentralInterfaceSystemRedundancy decentralInterfaceSystemRedundancy)
    {
      // Variant of the device data block that carries a name and IP address for a first and, with
      // redundancy above S2, a second head; exceptions are wrapped as in GetDeviceDataBlock.
      try
      {
        RedundancyLevel rdIOInterface = decentralInterfaceSystemRedundancy == null ? RedundancyLevel.NoRedundancy : decentralInterfaceSystemRedundancy.RedundancyLevel();

        IODeviceDataStructForR1Config ioDeviceData = new IODeviceDataStructForR1Config(rdIOInterface);

        IPnDeviceSdbStrategy sdbStrategyHigherThanS2;
        IConfigObject otherInstance;
        // Returns the strategy of the other head only when the level is above RL_S2 and another
        // head interface exists; otherwise null, and only the first head fields are filled.
        sdbStrategyHigherThanS2 = FindSDBStartegyForHigherThanS2(rdIOInterface, out otherInstance);

        ioDeviceData.DeviceFunctionStatus = this.SdbStrategy.GetDeviceFunctionStatus();
        ioDeviceData.IsSystemRedundancy = rdIOInterface > RedundancyLevel.RL_S1;
        SetDeviceTypeInfos(ioDeviceData);
        SetToolChangerInfos(ioDeviceData);
        // Same active rule as in GetDeviceDataBlock, again after ToolID has been set.
        ioDeviceData.IsActive = (ioDeviceData.IsActive == true || ioDeviceData.ToolID == 0) &&
          !MachineTailorUtility.IsMachineTailoringEnabledForIoDeviceInterface(this.DeviceItfSubmodule);
        SetShareUUID(ioDeviceData);
        SetAddressModeFlags(ioDeviceData);

        // The current interface always supplies the first head entries.
        SetHeadRelevantInformation(ioDeviceData, this.SdbStrategy);

        if (sdbStrategyHigherThanS2 != null)
        {
          SetHeadRelevantInformation(ioDeviceData, sdbStrategyHigherThanS2, false);
        }

        SdbStrategy.InitializeArData(this.ControllerItfSubmodule);
        this.Modules = this.SdbStrategy.GetModules();
        ushort slotCount;
        ushort maxSlotNumber;
        this.SdbStrategy.GetSlotCountAndMaxSlotNumber(out slotCount, out maxSlotNumber);
        ioDeviceData.SlotCount = slotCount;
        ioDeviceData.MaxSlotNumber = maxSlotNumber;
        ioDeviceData.MaxRecordSize = this.SdbStrategy.GetAttributeValue("PnIoMaxRecordSupported", 4068);
        ioDeviceData.MultipleWriteSupported = this.SdbStrategy.IsMultipleWriteSupported();
        SetSystemRedundancyInfos(ioDeviceData, rdIOInterface);
        SetDeviceModeInfos(ioDeviceData);

        return ioDeviceData.ToByteArray;
      }
      catch (Exception ex)
      {
        throw new PNFunctionsException("GetDeviceDataBlock", ex);
      }
    }

    /// <summary>
    /// Walks every element of the rack of the first linked head and, for each head module whose
    /// interface submodule is not this one, takes that interface and its strategy; the last such
    /// match wins. Below RL_S3, or with no match, the result is null and otherInterface stays this
    /// interface.
    /// </summary>
    private IPnDeviceSdbStrategy FindSDBStartegyForHigherThanS2(RedundancyLevel redLevel, out IConfigObject otherInterface)
    {
      IPnDeviceSdbStrategy sdbStrategyHigherThantS2 = null;
      otherInterface = this.DeviceItfSubmodule;
      if (redLevel > RedundancyLevel.RL_S2)
      {
        foreach (IConfigObject headModule in NavigationUtilities.GetElements(NavigationUtilities.GetRack(this.DeviceItfSubmodule.ConfigObject.LinkAccess.GetLinkedObjects((int)DeviceItemBaseData.Heads, null)[0])))
        {
          if (DeviceItemType.IsHeadmodule(headModule) == true)
          {
            IConfigObject intfSubmoduleToUse = NavigationUtilities.GetInterfaceSubmodule(headModule);
            if (intfSubmoduleToUse != null)
            {
              if (intfSubmoduleToUse != this.DeviceItfSubmodule)
              {
                otherInterface = intfSubmoduleToUse;
                sdbStrategyHigherThantS2 = SDBCompileUtility.GetSDBStrategy(intfSubmoduleToUse);
              }
            }
          }
        }
      }
      return sdbStrategyHigherThantS2;
    }

    /// <summary>
    /// Sets SR alarm behavior, CiR support and the SRP mode. The attribute reads are wrapped in
    /// Lazy so each is made only on a branch that uses it. Above RL_S1 it always uses SRP mode 2
    /// plus the head module CIR flag. Otherwise a controller without CIR gives mode 1 with both
    /// flags false.
    /// </summary>
    private void SetSystemRedundancyInfos(IODeviceDataStruct ioDeviceData, RedundancyLevel redundancyLevel)
    {
      Lazy<bool> isCirSupported = new Lazy<bool>(()
          => m_Headmodule?.AttributeAccess.GetAnyAttribute<bool>("PnIoCIR_Supported", new AttributeAccessCode(), false) ?? false
          );

      Lazy<bool> isSRAlarmBehaviorEnabled = new Lazy<bool>(()
        => DeviceItfSubmodule.AttributeAccess.GetAnyAttribute<bool>(
          "PnIoPrmBeginPrmEndSequenceSupported", new AttributeAccessCode(), false)
        );

      if (redundancyLevel > RedundancyLevel.RL_S1)
      {
        ioDeviceData.SRAlarmBehavior = isSRAlarmBehaviorEnabled.Value;
        ioDeviceData.SupportCiR = isCirSupported.Value;
        ioDeviceData.SupportSRP = (ushort)SupportSRPAttributeEnum.SRP_Mode2;
      }
      else
      {

        // Example: controller with CIR, device with redundant AR support, AR type not
        // SysRedundancyS2 gives SRP mode 2 with SR alarm behavior and CiR both false.
        if (m_Controller?.AttributeAccess.GetAnyAttribute<bool>("PnIoCIR_Supported", new AttributeAccessCode(), false) ?? false)
        {
          bool supportsRedundant = DeviceItfSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoRedundantARSupported", new AttributeAccessCode(), false);

          if (supportsRedundant)
          {
            ioDeviceData.SupportSRP = (ushort)SupportSRPAttributeEnum.SRP_Mode2;
          }
          else
          {
            ioDeviceData.SupportSRP = (ushort)SupportSRPAttributeEnum.SRP_Mode1;
          }

          if (this.SdbStrategy.GetArType() == (int)ArType.SysRedundancyS2)
          {
            ioDeviceData.SRAlarmBehavior = isSRAlarmBehaviorEnabled.Value;
            ioDeviceData.SupportCiR = isCirSupported.Value;
          }
          else
          {
            ioDeviceData.SRAlarmBehavior = false;
            ioDeviceData.SupportCiR = false;
          }

        }
        else
        {
          ioDeviceData.SupportSRP = (ushort)SupportSRPAttributeEnum.SRP_Mode1;
          ioDeviceData.SRAlarmBehavior = false;
          ioDeviceData.SupportCiR = false;
        }
      }
    }

    /// <summary>
    /// When any port of the interface has multiple connection enabled the tool changer station,
    /// slot and subslot are forced to zero; the tool ID is always taken from the strategy.
    /// </summary>
    private void SetToolChangerInfos(IODeviceDataStruct ioDeviceData)
    {
      // Check if Multiple Connection Enabled
      if (IsMultipleConnectionEnabled())
      {
        ioDeviceData.ToolChangerStationNumber = 0;
        ioDeviceData.ToolChangerPortSlotNumber = 0;
        ioDeviceData.ToolChangerPortSubSlotNumber = 0;
      }
      else
      {
        ioDeviceData.ToolChangerStationNumber = this.SdbStrategy.GetToolChangerStationNumber();
        ioDeviceData.ToolChangerPortSlotNumber = this.SdbStrategy.GetToolChangerPortSlotNumber();
        ioDeviceData.ToolChangerPortSubSlotNumber = this.SdbStrategy.GetToolChangerPortSubSlotNumber();
      }
      ioDeviceData.ToolID = this.SdbStrategy.GetToolId();
    }

    /// <summary>
    /// Copies check-device-ID and the optional name overwrite flag, then the startup settings. An
    /// extended parameter object from the strategy wins over the legacy startup mode.
    /// AllowNameOfStationOverwrite is only written when the strategy reports the feature as
    /// supported.
    /// </summary>
    private void SetDeviceModeInfos(IODeviceDataStruct ioDeviceData)
    {
      ioDeviceData.CheckDeviceID = this.SdbStrategy.GetCheckDeviceId();
      bool allowNameOfStationOverwrite;
      if (SdbStrategy.IsAllowNameOfStationOverwriteSupported(out allowNameOfStationOverwrite))
      {
        ioDeviceData.AllowNameOfStationOverwrite = allowNameOfStationOverwrite;
      }

      IStartupModeParams startupModeParams = this.SdbStrategy.GetStartupModeEx();

      if (startupModeParams == null)
      {
        // Legacy
        PnStartupMode startupMode = (PnStartupMode)this.SdbStrategy.GetStartupMode();

        if (startupMode == PnStartupMode.Legacy)
        {
          ioDeviceData.HighPrioScanCycleIn10ms = 0;
          ioDeviceData.FastStartupProcedure = false;
          ioDeviceData.AcceleratedStartupProcedure = false;
        }
        else if (startupMode == PnStartupMode.FastStartup)
        {
          ioDeviceData.HighPrioScanCycleIn10ms = 50;
          ioDeviceData.FastStartupProcedure = false;
          ioDeviceData.AcceleratedStartupProcedure = true;
        }
        else if (startupMode == PnStartupMode.MediumStartup)
        {
          ioDeviceData.HighPrioScanCycleIn10ms = 50;
          ioDeviceData.FastStartupProcedure = true;
          ioDeviceData.AcceleratedStartupProcedure = true;
        }
      }
      else
      {
        // IP suite remanence is only written on this path; the legacy path leaves it unchanged.
        ioDeviceData.IpSuiteRemanenze = startupModeParams.IpSuiteRemanenze;
        ioDeviceData.HighPrioScanCycleIn10ms = startupModeParams.HighPrioScanCycleIn10ms;
        ioDeviceData.FastStartupProcedure = startupModeParams.FastStartupProcedure;
        ioDeviceData.AcceleratedStartupProcedure = startupModeParams.AcceleratedStartupProcedure;
      }
    }

    /// <summary>
    /// Device ID, vendor ID and instance ID are copied from the strategy together.
    /// </summary>
    private void SetShareUUID(IODeviceDataStruct ioDeviceData)
    {
      ioDeviceData.DeviceID = this.SdbStrategy.GetDeviceId();
      ioDeviceData.VendorID = this.SdbStrategy.GetVendorId();
      ioDeviceData.InstanceID = this.SdbStrategy.GetDeviceInstance();
    }

    /// <summary>
    /// Sets the iDevice and shadow flags with the bit tests; only a proxy device additionally gets
    /// its type byte and proxy station number.
    /// </summary>
    private void SetDeviceTypeInfos(IODeviceDataStruct ioDeviceData)
    {
      DeviceType deviceType = (DeviceType)this.SdbStrategy.GetDeviceType();
      ioDeviceData.iDevice = IsIDevice(deviceType);
      ioDeviceData.ShadowDevice = IsShadowDevice(deviceType);
      if (deviceType == DeviceType.ProxyDevice)
      {
        ioDeviceData.DeviceType = Convert.ToByte(DeviceType.ProxyDevice);
        ioDeviceData.ProxyStationNumber = this.SdbStrategy.GetProxyStationNumber();
      }
    }

    /// <summary>
    /// Address mode flags come from the strategy; IP issue and IP source are only cleared when a
    /// controller interface exists and address tailoring is enabled at it.
    /// </summary>
    private void SetAddressModeFlags(IODeviceDataStruct ioDeviceData)
    {
      ioDeviceData.AddressModeFlags = this.SdbStrategy.GetDeviceAddressMode();

      if (this.ControllerItfSubmodule != null)
      {
        IConfigBase node = NavigationUtilities.GetNode(DeviceItfSubmodule, 3);
        if (AddressTailorUtility.IsAddressTailoringEnabledIoControllerInterfaceStartObject(this.ControllerItfSubmodule))
        {
          // Cleared when the node does not get its IP suite via another path, or when the second
          // attribute says it does.
          if (!node.AttributeAccess.GetAnyAttribute<bool>("PnIoIpSuiteViaOtherPath", new AttributeAccessCode(), false) || node.AttributeAccess.GetAnyAttribute<bool>("PnPnIpSuiteViaOtherPath", new AttributeAccessCode(), false))
          {
            // IpIssue meaning in HWCN is a little bit strange, K-Bus logic does not work here
            ioDeviceData.IpIssue = false;
            ioDeviceData.IpSource = false;
          }
        }
      }
    }

    private IPnDeviceSdbStrategy GetSDBStrategy()
    {
      foreach (IConfigObject head in NavigationUtilities.GetElements(NavigationUtilities.GetRack(this.DeviceItfSubmodule.ConfigObject.LinkAccess.GetLinkedObjects((int)DeviceItemBaseData.Heads, null)[0])))
      {
        var oInterface = NavigationUtilities.GetInterfaceSubmodule(head);
        if (oInterface != this.DeviceItfSubmodule)
        {
          return SDBCompileUtility.GetSDBStrategy(oInterface);
        }
      }
      return null;
    }

    /// <summary>
    /// Writes the IP address and, if not null, the station name with its length into either the
    /// first or the second head fields of the R1 structure.
    /// </summary>
    private void SetHeadRelevantInformation(IODeviceDataStructForR1Config ioDeviceData, IPnDeviceSdbStrategy sdbStrategy, bool firstHead = true)
    {
      string name = sdbStrategy.GetNameOfStation();
      IPAddress ipaddress = new IPAddress(sdbStrategy.GetIPAdress());

      if (firstHead)
      {
        ioDeviceData.IpAddressFirst = ipaddress.ToByteArray();

        if (name != null)
        {
          ioDeviceData.NameOfStationFirst = name;
          ioDeviceData.StationNameLengthFirst = name.Length;
        }
      }
      else
      {
        ioDeviceData.IpAddressSecond = ipaddress.ToByteArray();

        if (name != null)
        {
          ioDeviceData.NameOfStationSecond = name;
          ioDeviceData.StationNameLengthSecond = name.Length;
        }
      }

    }

    /// <summary>
    /// Returns true as soon as one port submodule has multiple connection enabled; no port
    /// collection means false.
    /// </summary>
    private bool IsMultipleConnectionEnabled()
    {
      IConfigObjectCollection submodules = NavigationUtilities.GetPortModules(this.DeviceItfSubmodule);

      if (submodules == null)
      {
        return false;
      }

      foreach (IConfigObject submodule in submodules)
      {
        if (submodule.AttributeAccess.GetAnyAttribute<bool>("PnIsMultipleConnectionEnabled", new AttributeAccessCode(), false))
        {
          return true;
        }
      }
      return false;
    }

    // <summary>
    // AR Table Block used only for real devices or proxy
    // </summary>
    // <returns>AR Table Block as bytearray</returns>
    private byte[] GetARTableBlock(ref int offsetVGAInput, ref int offsetVGAOutput, ref int inputDSNr,
                                   ref int outputDSNr, ref bool retVal)
    {
      // Each generator advances currPtr by the bytes it produced, so each pointer is the section
      // offset inside the AR table, starting after the fixed header. Sections that produced
      // nothing get pointer zero. The pointer count and table length depend on PrmID, SR info,
      // diagnosis and record options. Exceptions are wrapped with the block name.
      try
      {
        IConfigObject controllerInterfaceSubmodule = NavigationUtilities.GetControllerOfDevice(this.DeviceItfSubmodule);

        List<Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnIrtArStartupMode> irtArStartUpModes = Utility.GetSupportedIrtArStartupModes(controllerInterfaceSubmodule);

        AttributeAccessCode attributehandlingCode = new AttributeAccessCode();
        bool generateSdb2003ForV1_1 = controllerInterfaceSubmodule != null ? controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoGenerateSDB2003BlocksV1_1", attributehandlingCode, false) : false;

        bool isKnownPrmID = true;

        // PrmID data is omitted only when the controller neither offers the v1_1 IRT startup mode
        // (or has no list) nor forces V1_1 blocks.
        if (irtArStartUpModes == null || !irtArStartUpModes.Contains(PnIrtArStartupMode.CONNECTION_START_v1_1))
        {
          // no activated IRT option
          if (!generateSdb2003ForV1_1)
          {
            isKnownPrmID = false;
          }
        }

        bool encapsulatedDiagnosis = this.SdbStrategy.IsSubmodulePropertiesRequired();
        bool encapsulatedRecordData = false;
        // Encapsulated record data needs a controller interface; without one it stays off.
        if (controllerInterfaceSubmodule != null)
        {
          encapsulatedRecordData = Utility.IsSoeSupportedBySystem(this.DeviceItfSubmodule, controllerInterfaceSubmodule);
        }
        SRInfoDataRecordStructForSdb2003 srinfodata = null;
        RedundancyLevel rdLevel = RedundancyLevel.NoRedundancy;

        IDecentralInterfaceSystemRedundancy acfr1 = this.DeviceItfSubmodule.AcfManager.GetSingleAcfByInterface(typeof (IDecentralInterfaceSystemRedundancy)) as IDecentralInterfaceSystemRedundancy;
        if (acfr1 != null)
        {
          rdLevel = acfr1.RedundancyLevel();
          srinfodata = acfr1.GetSRInfoData<SRInfoDataRecordStructForSdb2003>();
        }

        // Submodule alarm management is enabled exactly when SR info data was obtained from the
        // redundancy ACF.
        bool subModuleAlarmMgmt = srinfodata != null;

        // create it
        ARTableDataStruct ARTableData = new ARTableDataStruct(isKnownPrmID, encapsulatedDiagnosis, encapsulatedRecordData, subModuleAlarmMgmt);

        ARTableData.BlockVersion = (ushort)SdbBlockVersion.V1_0;
        ARTableData.BlockCount = 1;

        // The first section begins right after the fixed AR table header.
        int currPtr = ARTableData.BlockLength;

        ARTableData.PointerCommunication = currPtr;
        ARTableData.SetCommunication(this.GenerateCommunicationData(ref currPtr));

        ARTableData.PointerConfiguration = currPtr;
        // The configuration bytes are kept because the config ID below is computed from them.
        byte[] data = this.GenerateConfigurationData(ref currPtr);
        ARTableData.SetConfiguration(data);

        ARTableData.PointerIOCRData = currPtr;

        byte[] iocrRelatedData = this.GenerateIOCRData(ref currPtr, this.DeviceItfSubmodule.ConfigObject);
        ARTableData.SetIOCRData(iocrRelatedData);

        ARTableData.PointerIOCRMulticastData = currPtr;
        byte[] mcrData = this.GenerateIOCRMulticastData(ref currPtr);
        ARTableData.SetIOCRMulticastData(mcrData);
        // The multicast generator emits nothing unless MCR applies, so an unchanged offset means
        // the section is absent and its pointer is cleared.
        if (currPtr == ARTableData.PointerIOCRMulticastData)
        {
          ARTableData.PointerIOCRMulticastData = 0;
        }

        ARTableData.PointerAlarmCR = currPtr;
        ARTableData.SetAlarmCRData(this.GenerateAlarmCRData(ref currPtr));

        ARTableData.PointerRecordCR = currPtr;
        ARTableData.SetRecordCRData(GenerateRecordDataCRData(ref currPtr));

        ARTableData.PointerAddressTable = currPtr;
        // The address table also advances the caller's VGA offsets and data set numbers and may
        // clear retVal when the size limit is reached.
        ARTableData.SetAddressTable(this.GenerateAddressTable(ref currPtr, ref offsetVGAInput, ref offsetVGAOutput, ref inputDSNr, ref outputDSNr, ref retVal));
        // Both VGA offsets are rounded up to even, for example 7 becomes 8, before the next device
        // uses them.
        if(offsetVGAInput %2 != 0) offsetVGAInput++;
        if(offsetVGAOutput %2 != 0) offsetVGAOutput++;

        ARTableData.PointerParameterTable = currPtr;
        ARTableData.SetParameterTable(this.GenerateParameterTable(ref currPtr));

        ARTableData.PointerConsistencyTable = currPtr;
        ARTableData.SetConsistencyTable(this.GenerateConsistencyTable(ref currPtr));

        ARTableData.PointerLocalSCFAdaptionTable = currPtr;
        ARTableData.SetLocalSCFAdaptionTable(this.GenerateLocalSCFAdaptionTable(ref currPtr));
        if (currPtr == ARTableData.PointerLocalSCFAdaptionTable)
        {
          ARTableData.PointerLocalSCFAdaptionTable = 0;
        }

        if (this.SdbStrategy.IsAATSupported())
        {
          ARTableData.PointerAdditionalAddressTable = currPtr;
          ARTableData.SetAdditionalAddressTable(this.GenerateAdditionalAddressTable(ref currPtr));
        }
        else
        {
          ARTableData.PointerAdditionalAddressTable = 0;
        }

        // Twelve pointers is the base count; it becomes 11 when no AR record table is written.
        ARTableData.CountPointers = 12;

        byte[] ARRecordTable = new byte[0];
        bool isRecordLongSubsrequired;
        // The AR record table is never written at redundancy level RL_S2.
        if (this.SdbStrategy.IsARRecordSupported(out isRecordLongSubsrequired) && rdLevel != RedundancyLevel.RL_S2)
        {
          ARTableData.PointerARRecordTable = currPtr;

          // Without long subslot records the table stays empty, currPtr does not move, and the
          // pointer is reset to zero below.
          if (isRecordLongSubsrequired)
          {
            ARRecordTable = this.GenerateARRecordTable(ref currPtr);
          }

          ARTableData.SetARRecordTable(ARRecordTable);
          if (currPtr == ARTableData.PointerARRecordTable)
          {
            ARTableData.PointerARRecordTable = 0;
          }
        }
        else
        {
          ARTableData.CountPointers = 11;
          ARTableData.PointerARRecordTable = 0;
        }

        ARTableData.ARTableLength = 28;

        if (isKnownPrmID)
        {
          // Example: no AR record table (11) with PrmID gives 13 pointers and a 32-byte table
          // length.
          ARTableData.CountPointers += 2;
          ARTableData.ARTableLength = 32;

          if (this.SdbStrategy.IsIRInfoBlockRequired())
          {
            ARTableData.PointerIRInfoData = currPtr;
            byte[] IRInfoBlock = this.SdbStrategy.GetIRInfoBlock();
            ARTableData.SetIRInfoBlock(IRInfoBlock);
            // The strategy returns raw bytes, so the offset is advanced here rather than in a
            // generator.
            currPtr += IRInfoBlock.Length;
          }
        }

        if (srinfodata != null)
        {
          // SR info data sets the count to 14 outright, replacing any value computed above.
          ARTableData.CountPointers = 14;
          ARTableData.PointerSRInfoData = currPtr;
          ARTableData.SetSRInfoData(srinfodata.ToByteArray);
          currPtr += srinfodata.ToByteArray.Length;
        }

        if (encapsulatedDiagnosis)
        {
          // this needs to be always after IRInfoBlock and ARUUID
          ARTableData.CountPointers += 2;
          // Example: 14 pointers with SR info plus diagnosis give 16 pointers and a length of 36
          // with PrmID.
          ARTableData.ARTableLength += 4;
          ARTableData.PointerSubmoduleProperties = currPtr;
          ARTableData.SetSubmoduleProperties(this.GenerateSubmoduleProperties(ref currPtr));
        }

        if (encapsulatedRecordData)
        {
          // Encapsulated record data fixes the count at 17 and the length at 40, regardless of the
          // earlier adjustments.
          ARTableData.CountPointers = 17;
          ARTableData.ARTableLength = lengthFrameAPDU;
          ARTableData.PointerRsInfoTable = currPtr;
          ARTableData.SetRsInfoTable(this.GenerateRsInfoTable(ref currPtr));
        }

        // The config ID is patched into the serialized bytes, so it must be computed after
        // ToByteArray.
        byte[] arTableAsData = ARTableData.ToByteArray;

        // The big-endian value at byte 12 is used as an offset; the AR type is read 6 bytes past
        // it and the config ID is written 14 bytes past it.
        ushort pointer = GetUShort(arTableAsData, 12);
        ushort arTypePointer = GetUShort(arTableAsData, (ushort)(pointer + 6));

        if (arTypePointer == (ushort)ArType.SysRedundancyS2 && NavigationUtilities.GetNode(this.DeviceItfSubmodule.ConfigObject, 3) != null)
        {
          // The 8-byte config ID is built from IP addresses and the same configuration, IOCR,
          // multicast, AR record and SR info bytes already placed in the table.
          ConfigIdGenerator configIdGeneator = new ConfigIdGenerator();
          configIdGeneator.SetIpAddresses(this.DeviceItfSubmodule.ConfigObject);
          configIdGeneator.SetConfigurationDataBlock(data);
          configIdGeneator.SetIOCRDataBlock(iocrRelatedData);
          configIdGeneator.SetIOCRMulticastDataBlock(mcrData);
          configIdGeneator.SetARRecordTable(ARRecordTable);
          configIdGeneator.SetSRInfoDataRecord(srinfodata);
          Array.Copy(configIdGeneator.GenerateConfigId(), 0, arTableAsData, pointer + 14, 8);
        }

        return arTableAsData;
      }
      catch (Exception ex)
      {
        throw new PNFunctionsException("GetARTableBlock", ex);
      }
    }

    /// <summary>
    /// Reads two bytes at ptr as one big-endian 16-bit value; example bytes 0x01 0x2C give 300 on
    /// any host byte order.
    /// </summary>
    private static ushort GetUShort(byte[] sdbData, ushort ptr)
    {
      byte[] two = { sdbData[ptr], sdbData[ptr + 1] };
      //SDB is always big endian
      if (BitConverter.IsLittleEndian)
      {
        Array.Reverse(two);
      }

      return BitConverter.ToUInt16(two, 0);
    }

    /// <summary>
    /// Without a redundancy ACF the level is NoRedundancy, the other interface is this one and the
    /// other strategy is null; otherwise the other head is looked up as in
    /// FindSDBStartegyForHigherThanS2.
    /// </summary>
    private void GetOtherStrategy(out IConfigObject otherInterface, out IPnDeviceSdbStrategy otherStrategy, out RedundancyLevel redLevel)
    {
      IDecentralInterfaceSystemRedundancy r1 = this.DeviceItfSubmodule.AcfManager.GetSingleAcfByInterface(typeof (IDecentralInterfaceSystemRedundancy)) as IDecentralInterfaceSystemRedundancy;
      redLevel = RedundancyLevel.NoRedundancy;
      otherInterface = DeviceItfSubmodule;
      otherStrategy = null;
      if (r1 != null)
      {
        redLevel = r1.RedundancyLevel();
        otherStrategy = FindSDBStartegyForHigherThanS2(redLevel, out otherInterface);
      }
    }

    /// <summary>
    /// StationNameAlias Table Block used only for real devices with MMC card
    /// </summary>
    /// <returns>StationNameAlias Table Block as bytearray</returns>
    private byte[] GetStationNameAliasTableBlock()
    {

      // The lookup runs outside the try block, so its exceptions are not wrapped as
      // PNFunctionsException.
      IConfigObject otherInterface;
      IPnDeviceSdbStrategy otherStrategy;
      RedundancyLevel redLevel;
      GetOtherStrategy(out otherInterface, out otherStrategy, out redLevel);

      try
      {
        bool exchangeWithoutMMCSupported = this.SdbStrategy.IsExchangeWithoutMMCSupported();
        // No AliasEntries for the first Head, if nothing to do
        bool hasProgrammablePeer = MachineTailorUtility.HasInterfaceProgrammablePeer(this.DeviceItfSubmodule);
        // An empty result also gives the alias table a zero pointer in the main directory.
        if (exchangeWithoutMMCSupported == false && hasProgrammablePeer == false)
        {
          return new byte[0];
        }

        // A second head is only checked when one was found, and it must also qualify, or the whole
        // table is empty.
        if ((otherStrategy != null))
        {
          bool exchangeWithoutMMCSupportedSecondHead = otherStrategy.IsExchangeWithoutMMCSupported();
          bool hasProgrammablePeerSecondHead = MachineTailorUtility.HasInterfaceProgrammablePeer(otherInterface);
          // No AliasEntries for the second Head, if nothing to do
          if (exchangeWithoutMMCSupportedSecondHead == false && hasProgrammablePeerSecondHead == false)
          {
            return new byte[0];
          }
        }

        // When there is no other head, otherInterface is this interface, so the same attribute is
        // checked twice.
        if (!this.DeviceItfSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoSubmoduleModelSupp", new AttributeAccessCode(), false) || !otherInterface.AttributeAccess.GetAnyAttribute<bool>("PnIoSubmoduleModelSupp", new AttributeAccessCode(), false))
        {
          // No AliasEntries if PnIoSubmoduleModelSupp is disabled
          return new byte[0];
        }


        // The second array entry may be null when no other head exists.
        return NameAliasTableBuilder.Generate(redLevel, new[] { this.SdbStrategy, otherStrategy });
      }
      catch (Exception e)
      {
        throw new PNFunctionsException("GetStationNameAliasTableBlock", e);
      }
    }

    /// <summary>
    /// iDevice Table Block used only for iDevices
    /// </summary>
    /// <returns>iDevice Table Block as bytearray</returns>
    private byte[] GetiDeviceTableBlock(ref int offsetVGAInput, ref int offsetVGAOutput, ref int inputDSNr,
        ref int outputDSNr,
        ref bool retVal)
    {
      // Builds the iDevice table with configuration, address, optional frame resource and
      // parameter sections, plus IO config data when the interface requests it; offsets are
      // tracked as in GetARTableBlock and exceptions are wrapped.
      try
      {
        bool generateIoConfigData = this.DeviceItfSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoGenerateIOConfigDataIDevice", new AttributeAccessCode(), false);
        iDeviceTableStruct iDevtabs = new iDeviceTableStruct(generateIoConfigData);

        iDevtabs.BlockVersion = (ushort)SdbBlockVersion.V1_0;
        iDevtabs.BlockCount = 1;

        int currPtr = iDevtabs.BlockLength;

        // Allocate the pointers correct on Start...
        iDevtabs.SetCountPointers(4);

        iDevtabs.PointerConfiguration = currPtr;
        iDevtabs.SetConfiguration(this.GenerateConfigurationData(ref currPtr));

        iDevtabs.PointerAddressTable = currPtr;
        iDevtabs.SetAddressTable(this.GenerateAddressTable(ref currPtr, ref offsetVGAInput,
                             ref offsetVGAOutput,
                             ref inputDSNr, ref outputDSNr, ref retVal));

        AttributeAccessCode code = new AttributeAccessCode();

        // A zero value, including the fallback when the attribute is missing, adds the frame
        // resource table.
        uint val = this.DeviceItfSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnPdevParametrizationDecentral", code.GetNew(), (UInt32)0);
        if (val == 0U)
        {
          iDevtabs.PointerFrameRessourceTable = currPtr;
          iDevtabs.SetFrameRessourceTable(this.GenerateFrameRessourceTable(ref currPtr));
        }

        iDevtabs.PointerParameterTable = currPtr;
        iDevtabs.SetParameterTable(this.GenerateParameterTable(ref currPtr));

        // The length stays 12 unless IO config data is appended, in which case it becomes the full
        // structure length.
        iDevtabs.iDeviceTableLength = 12;

        if (generateIoConfigData)
        {
          // The pointer count grows from 4 to 5 to make room for the IO config data pointer.
          iDevtabs.SetCountPointers(5);
          iDevtabs.PointerIoConfigData = currPtr;
          iDevtabs.SetIoConfigData(this.GenerateIoConfigData(ref currPtr));
          iDevtabs.iDeviceTableLength = iDevtabs.Length;
        }

        return iDevtabs.ToByteArray;

      }
      catch (Exception ex)
      {
        throw new PNFunctionsException("GenericMethodGetiDeviceTableBlock", ex);
      }

    }

    /// <summary>
    /// Generates Consistent PN2008 SDB
    /// </summary>
    /// <returns></returns>
    public byte[] GenerateSdb2008()
    {
      // The 2008 layout is built entirely by Sdb2008Generator from the device interface and the
      // strategy; no state of this instance besides those two is used.
      Sdb2008Generator generator = new Sdb2008Generator();
      return generator.GenerateSdb2008(this.DeviceItfSubmodule, this.SdbStrategy);
    }

    /// <summary>
    /// Communication Data
    /// </summary>
    /// <param name="currOffset">Current offset of the block</param>
    /// <returns>Communication Data as byte array</returns>
    private byte[] GenerateCommunicationData(ref int currOffset)
    {
      // Fills the communication block from the strategy and the controller's RSI service and
      // advances currOffset by the fixed block length.
      CommunicationStruct comData = new CommunicationStruct();

      comData.Version = (ushort)SdbBlockVersion.V1_0;
      comData.ARBlockVersion = (ushort)SdbBlockVersion.V1_0;
      comData.ARType = this.SdbStrategy.GetArType();

      Guid deviceKey = this.SdbStrategy.GetArUuid();

      byte[] guidByteArray = deviceKey.ToByteArray();

      // For SysRedundancyS2 the last two AR UUID bytes are overwritten.
      if (comData.ARType == (int)ArType.SysRedundancyS2)
      {
        IDecentralInterfaceSystemRedundancy acfInterfaceSystemRedundancy = this.DeviceItfSubmodule.ConfigObject.AcfManager.GetSingleAcfByInterface(typeof (IDecentralInterfaceSystemRedundancy)) as IDecentralInterfaceSystemRedundancy;

        if (acfInterfaceSystemRedundancy != null)
        {
          acfInterfaceSystemRedundancy.RedundancyLevel();
        }

        if (this.ControllerItfSubmodule != null)
        {
          this.m_Controller.AttributeAccess.GetAnyAttribute<bool>("PnIoCIR_Supported", new AttributeAccessCode(), false);
        }

        this.m_Headmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoCIR_Supported", new AttributeAccessCode(), false);
        // BitArray copies bit 4 into a byte as mask 0x10, so byte 14 becomes 0x00 and byte 15
        // becomes 0x10.
        BitArray bitarr = new BitArray(8 /*byte*/);
        
        bitarr[4] = true; // Bit 12
        byte[] data = new byte[1];
        bitarr.CopyTo(data, 0);

        guidByteArray[14] = 0x00;
        guidByteArray[15] = data[0];
      }

      comData.ARUuid = guidByteArray;
      comData.API = 0;

      IRsiIplessCommunication rsi = this.ControllerItfSubmodule.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IRsiIplessCommunication>();

      comData.PullModuleAlarmAllowed = this.SdbStrategy.IsPullModuleAlarmAllowed();
      comData.DCPEnableReadOnly = this.SdbStrategy.IsDcpReadOnlyEnabled();
      comData.RSIProtocolSupported = rsi.IsRsiProtocolEnabled(this.ControllerItfSubmodule.ConfigObject.CoreObject, this.DeviceItfSubmodule.ConfigObject.CoreObject);
      comData.StartUpMode = this.SdbStrategy.StartUpMode();
      comData.AcknowledgeCompanionAR = this.SdbStrategy.AcknowledgeCompanionAR();
      comData.CompanionAR = this.SdbStrategy.CompanionAR();
      comData.DeviceAccess = this.SdbStrategy.DeviceAccess();
      comData.ParameterizationServer = this.SdbStrategy.ParameterizationServer();
      comData.SupervisorTakeoverAllowed = this.SdbStrategy.SupervisorTakeoverAllowed();
      comData.ARInitState = this.SdbStrategy.InitState();
      comData.CMIActivityTimeout = this.SdbStrategy.GetCmiActivityTimeout();

      currOffset += comData.BlockLength;

      return comData.ToByteArray;
    }

    /// <summary>
    /// Config Data
    /// </summary>
    /// <param name="currOffset">Current offset of the block</param>
    /// <returns>Config Data as byte array</returns>
    private byte[] GenerateConfigurationData(ref int currOffset)
    {
      // The configuration block version chosen by the strategy decides the subblock layout. V1_0
      // writes one slot subblock per module, V1_2 one subblock per API. Any other version gives
      // only the aligned header.
      ARBlockStruct configData = new ARBlockStruct();

      int blockVersion = this.SdbStrategy.GetBlockVersion((int)SdbBlockType.Configuartion);

      configData.BlockVersion = blockVersion;

      switch (blockVersion)
      {
        case (int)SdbBlockVersion.V1_0:
        foreach (var slot in this.Modules)
        {
          ARConfigSlotStruct configMRPData = Utility.GetConfigurationSlotData(slot, 0, this.SdbStrategy);
          configData.AddSubblock(configMRPData.ToByteArray);
        }
        break;
        case (int)SdbBlockVersion.V1_2:
        foreach (uint api in this.SdbStrategy.GetAPIs())
        {
          ARConfigAPIStruct configData1 = Utility.GetConfigurationAPIData(api, this.SdbStrategy, this.Modules);
          configData1.API = api;
          configData.AddSubblock(configData1.ToByteArray);
        }
        break;
      }

      // check if 64 bit alignment
      configData.AlignmentBlock();

      // The length is read after alignment, so the offset includes the padding bytes.
      currOffset += configData.BlockLength;

      return configData.ToByteArray;
    }

    /// <summary>
    /// IOCRData of the
    /// </summary>
    /// <param name="currOffset">Current offset of the block</param>
    /// <returns> IOCRData as byte array</returns>
    private byte[] GenerateIOCRData(ref int currOffset, IConfigBase deviceInterfaceSubmodule)
    {
      // V1_0 and V1_2 differ only in the utility that builds the RT IOCR subblocks; in both, the
      // regular list is added before the FF list. Other versions add no subblocks and leave the
      // version unset.
      ARBlockStruct IOCRData = new ARBlockStruct();

      int blockVersion = this.SdbStrategy.GetBlockVersion((int)SdbBlockType.IOCR);

      switch (blockVersion)
      {
        case (int)SdbBlockVersion.V1_0:
        
        IOCRData.BlockVersion = (ushort)blockVersion;
        List<byte[]> rtIOCRDataBlockList;
        List<byte[]> rtIOCRDataBlockListFF;

        Utility.GetIOCRDataV100(out rtIOCRDataBlockList, out rtIOCRDataBlockListFF, this.SdbStrategy, deviceInterfaceSubmodule);

        if (rtIOCRDataBlockList != null && rtIOCRDataBlockList.Count != 0)
        {
          foreach (byte[] rtIOCRData in rtIOCRDataBlockList)
          {
            IOCRData.AddSubblock(rtIOCRData);
          }
        }

        if (rtIOCRDataBlockListFF != null && rtIOCRDataBlockListFF.Count != 0)
        {
          foreach (byte[] rtIOCRData in rtIOCRDataBlockListFF)
          {
            IOCRData.AddSubblock(rtIOCRData);
          }
        }

        break;
        case (int)SdbBlockVersion.V1_2:
        
        IOCRData.BlockVersion = (ushort)blockVersion;
        List<byte[]> rtIOCRDataBlockList1;
        List<byte[]> rtIOCRDataBlockListFF1;

        Utility.GetIOCRDataV102(out rtIOCRDataBlockList1, out rtIOCRDataBlockListFF1, this.SdbStrategy, deviceInterfaceSubmodule);

        if (rtIOCRDataBlockList1 != null && rtIOCRDataBlockList1.Count != 0)
        {
          foreach (byte[] rtIOCRData in rtIOCRDataBlockList1)
          {
            IOCRData.AddSubblock(rtIOCRData);
          }
        }

        if (rtIOCRDataBlockListFF1 != null && rtIOCRDataBlockListFF1.Count != 0)
        {
          foreach (byte[] rtIOCRData in rtIOCRDataBlockListFF1)
          {
            IOCRData.AddSubblock(rtIOCRData);
          }
        }

        break;
      }

      IOCRData.AlignmentBlock();

      currOffset = currOffset + IOCRData.BlockLength;
      return IOCRData.ToByteArray;
    }

    /// <summary>
    /// Generate IOCRMulticastData
    /// </summary>
    /// <returns>IOCR Multicast Data Block as bytearray</returns>
    private byte[] GenerateIOCRMulticastData(ref int currOffset)
    {
      // Emits only an aligned, empty multicast block, and only when the controller supports MCR
      // data and the IO device's frame data reports RT class 2. In every other case it returns no
      // bytes and leaves the offset unchanged.
      IConfigBase controllerIFSubmodule = NavigationUtilities.GetControllerOfDevice(this.DeviceItfSubmodule);

      if (controllerIFSubmodule != null)
      {
        bool isMcrSupported = controllerIFSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoMcrDataSupported", new AttributeAccessCode(), false);

        // Wrapped in a delegate so the IO system and device lookups run only when MCR is
        // supported.
        Func<IConfigBase> getIoDevice = () =>
        {
          var linkedIOSystem = NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(controllerIFSubmodule);
          return NavigationUtilities.GetIODevice(this.DeviceItfSubmodule, linkedIOSystem?.CoreObject);
        };

        if (isMcrSupported)
        {
          if (SdbUtility.GetRtClassfromFrameDataListOf(getIoDevice()?.CoreObject) == PnRtClass.RT2_CLASS)
          {
            ARBlockStruct MCRData = new ARBlockStruct();

            MCRData.AlignmentBlock();
            currOffset = currOffset + MCRData.BlockLength;
            return MCRData.ToByteArray;
          }
        }
      }

      return new byte[0];
    }

    /// <summary>
    /// AlarmCRData
    /// </summary>
    /// <param name="currOffset">Current offset of the block</param>
    /// <returns>AlarmCRData as byte array</returns>
    private byte[] GenerateAlarmCRData(ref int currOffset)
    {
      // Alarm CR values are fixed except the timeout, retries, properties and tag headers; the
      // last three fall back to 0, 0xC000 and 0xA000.
      AlarmCRDataStruct alarmCRData = new AlarmCRDataStruct();

      alarmCRData.Version = (ushort)SdbBlockVersion.V1_0;
      alarmCRData.AlarmCRBlockVersion = (ushort)SdbBlockVersion.V1_0;
      alarmCRData.AlarmCRType = (ushort)AlarmCRTypeAttributeEnum.Fixed;
      alarmCRData.RTATimeoutFactor = this.SdbStrategy.GetRTATimeoutFactor();
      alarmCRData.RTARetries = this.SdbStrategy.GetRTARetries();
      alarmCRData.AlarmCRProperties = this.SdbStrategy.GetAttributeValue("AlarmCRProperties", 0);
      alarmCRData.AlarmCRTagHeaderHigh = this.SdbStrategy.GetAttributeValue("AlarmCRTagHeaderHigh", 0xC000);
      alarmCRData.AlarmCRTagHeaderLow = this.SdbStrategy.GetAttributeValue("AlarmCRTagHeaderLow", 0xA000);
      alarmCRData.Ethertype = 0x88BA;

      currOffset += alarmCRData.BlockLength;
      return alarmCRData.ToByteArray;
    }

    /// <summary>
    /// this block is specially for those submodules/slots which have their own diagnosis.
    /// In an AR PNIO submodules/whole slots could be removed from the communication and are not
    /// interested into the diagnosis communication which has to be maintained. This block has 
    /// the properties about that you can accept the diagnosis communications or not
    /// </summary>
    /// <param name="currOffset"></param>
    /// <returns></returns>
    private byte[] GenerateSubmoduleProperties(ref int currOffset)
    {
      // Adds one subblock per API that has at least one submodule property entry, then adds the
      // header length to the overall length that advances the offset.
      SubmodulePropertiesSDBStruct submodulePropertiesStruct = new SubmodulePropertiesSDBStruct();

      foreach (uint api in this.SdbStrategy.GetAPIs())
      {
        SubmodulePropertiesAPIStruct subpropAPI = Utility.GetSubmodulePropertiesAPIData(api, this.SdbStrategy, this.Modules);
        if (subpropAPI.BlockCount > 0)
        {
          subpropAPI.API = api;
          submodulePropertiesStruct.AddSubblock(subpropAPI.ToByteArray);
        }
      }
      submodulePropertiesStruct.OverallBlockLength += submodulePropertiesStruct.BlockLength;

      currOffset += submodulePropertiesStruct.OverallBlockLength;
      return submodulePropertiesStruct.ToByteArray;
    }

    /// <summary>
    /// Generate Record Data CR Data
    /// </summary>
    /// <param name="currOffset"></param>
    /// <returns></returns>
    private static byte[] GenerateRecordDataCRData(ref int currOffset)
    {
      // Contains only a version; its length is fixed by the structure.
      RecordCRDataStruct recordCRData = new RecordCRDataStruct();
      recordCRData.SetVersion((ushort)SdbBlockVersion.V1_0);

      currOffset += recordCRData.BlockLength;
      return recordCRData.ToByteArray;
    }

    /// <summary>
    /// Returns the controller's IOXS VGA generation flag, or false when there is no device
    /// interface or no controller.
    /// </summary>
    private bool IsVgaGenerationForIOXSDisabled()
    {
      if (this.DeviceItfSubmodule != null)
      {
        IConfigObject controllerInterfaceSubmodule = NavigationUtilities.GetControllerOfDevice(this.DeviceItfSubmodule);
        if (controllerInterfaceSubmodule != null)
        {
          return controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoDisableVgaGenerateForIOXS", new AttributeAccessCode(), false);
        }
      }
      return false;
    }

    /// <summary>
    /// GenerateAddressTable
    /// </summary>
    /// <param name="currOffset"></param>
    /// <returns></returns>
    private byte[] GenerateAddressTable(ref int currOffset, ref int offsetVGAInput, ref int offsetVGAOutput,
        ref int inputDSNr,
        ref int outputDSNr, ref bool retVal)
    {
      // Builds the address table from the strategy's per-module blocks, moving the caller's VGA
      // offsets and data set numbers. It reserves and pads the APDU area when the device has an
      // APDU controller. retVal becomes false once adding a block would exceed the size cap.
      ARBlockStruct addressTable = new ARBlockStruct();

      addressTable.BlockVersion = this.SdbStrategy.GetBlockVersion((int)SdbBlockType.AddressTable);
      // Start offsets are saved before the APDU reservation so the padding below measures the full
      // length used, including those 4 bytes.
      int offsetVGAInputAPDUStart = offsetVGAInput;
      int offsetVGAOutputAPDUStart = offsetVGAOutput;

      bool hasAPDU = Siemens.Welrator.HwConfiguration.Basics.Utilities.AttributeUtilities.HasDeviceAPDUController(this.DeviceItfSubmodule);

      if (hasAPDU)
      {
        offsetVGAInput += lengtAPDU;
        offsetVGAOutput += lengtAPDU;
      }

      // check if this input NUU will be the first in the Address table
      bool isFirstInAddressTable = PreConditionForInputAddressIsTheFirstInAddressTable(this.DeviceItfSubmodule, hasAPDU);

      // we need to know whether the IOXS VGA generation is disabled (necessary for logical addresses computation)
      bool isVgaGenerationForIOXSDisabled = IsVgaGenerationForIOXSDisabled();

      // for Modules in the Controller
      foreach (object modulesGSDF in Modules)
      {
        // Input/Output Address Mapping Header
        // Input Address Mapping Header for NUU INPUT Submodule
        // Output Address Mapping Header for NUU OUTPUT Submodule
        IList<byte[]> resultList = this.SdbStrategy.GetLogicalAddressBlocks(modulesGSDF, ref offsetVGAInput, ref offsetVGAOutput, ref inputDSNr, ref outputDSNr, isVgaGenerationForIOXSDisabled, isFirstInAddressTable);

        foreach (byte[] resultItem in resultList)
        {
          // Address Table Block needs to have max. 65527 Bytes
          if (65527 < addressTable.BlockLength + resultItem.Length)
          {
            retVal = false;
            // Only the remaining blocks of the current module are skipped; later modules are still
            // offered to the table.
            break;
          }

          addressTable.AddSubblock(resultItem);
        }
      }

      if (hasAPDU)
      {
        // Example: start 10 and end 30 give a length of 20 and padding 24, ending at 54, which is
        // start plus 44.
        offsetVGAInput += CalculateAPDUOffset(offsetVGAInputAPDUStart, offsetVGAInput);
        offsetVGAOutput += CalculateAPDUOffset(offsetVGAOutputAPDUStart, offsetVGAOutput);
      }

      // check if 64 bit alignment
      addressTable.AlignmentBlock();
      currOffset += addressTable.BlockLength;
      return addressTable.ToByteArray;
    }

    /// <summary>
    /// True only for an APDU controller whose interface is a dummy submodule, whose frame classes
    /// exclude RT_CLASS_1, and which has at least one dummy port; non-dummy ports are skipped.
    /// </summary>
    private bool PreConditionForInputAddressIsTheFirstInAddressTable(IConfigObject interfaceSubmodule, bool isAPDUController )
    {
      if (isAPDUController)
      {
        List<PnIoFrameClass> suppFrameClasses = PnAttributeUtility.GetSuppFrameClasses(interfaceSubmodule);
        if (suppFrameClasses.Contains(PnIoFrameClass.RT_CLASS_1))
        {
          return false;
        }

        if (!IsDummySubmodule(interfaceSubmodule))
        {
          return false;
        }

        bool res = false;
        foreach (IConfigObject portSubmodule in NavigationUtilities.GetPortModules(interfaceSubmodule))
        {
          if (IsDummySubmodule(portSubmodule))
          {
            res = IsDummySubmodule(portSubmodule);
            if (!res)
            {
              break;
            }
          }
        }
        return res;
      }
      return false;
    }

    /// <summary>
    /// A failed attribute read or the value UNKNOWN both mark the submodule as dummy.
    /// </summary>
    private bool IsDummySubmodule(IConfigObject submodule)
    {
      var code = new AttributeAccessCode();

      // No such Attribute means this is dummy submodule
      IoType intfType = (IoType)submodule.AttributeAccess.GetAnyAttribute<int>("IoType", code, (int)IoType.UNKNOWN);

      return (!code.IsOkay || intfType == IoType.UNKNOWN);
    }

    /// <summary>
    /// Pads the used length up to 44 bytes, or if already longer, by 0 to 3 bytes to the next
    /// multiple of 4. Example: length 50 gives -6, then -2, then 2, ending 52 bytes after the
    /// start.
    /// </summary>
    private static int CalculateAPDUOffset(int startOffset, int endOffset)
    {
      int vgaRealLength = endOffset - startOffset;
      int apduOffset = 44 - vgaRealLength;
      while (apduOffset < 0)
      {
        apduOffset += lengtAPDU;
      }
      return apduOffset;
    }

    /// <summary>
    /// GenerateiDeviceConfigData
    /// </summary>
    /// <param name="currOffset"></param>
    /// <returns></returns>
    private byte[] GenerateIoConfigData(ref int currOffset)
    {
      // Writes a fixed 32-byte IO config table with data lengths from the utility and AR and CR
      // counts from attributes; the AR count defaults to 1 and the multicast counts are always 0.
      int maxInputLength, maxOutputLength, maxDataLength;

      var code = new AttributeAccessCode();
      ARIoConfigDataTable ioConfigDataTable = new ARIoConfigDataTable();
      ioConfigDataTable.BlockLength = 32;
      int numberOfAR = (int)this.DeviceItfSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnIoNumberOfAR", code.GetNew(), (uint)1);
      Utility.GetDataLengthsforIDevice(DeviceItfSubmodule.ConfigObject, out maxInputLength, out maxOutputLength, out maxDataLength);

      ioConfigDataTable.MaxInputLength = maxInputLength;
      ioConfigDataTable.MaxOutputLength = maxOutputLength;
      ioConfigDataTable.MaxDataLength = maxDataLength;
      ioConfigDataTable.NumberOfAR = numberOfAR;
      ioConfigDataTable.NumberOfAdditionalMulticastProviderCR = 0;
      ioConfigDataTable.NumberOfMulticastConsumerCR = 0;
      ioConfigDataTable.NumberOfAdditionalInputCR = this.DeviceItfSubmodule.AttributeAccess.GetAnyAttribute<int>("PnIoNumberOfAdditionalInputCR", code.GetNew(), 0);
      ioConfigDataTable.NumberOfAdditionalOutputCR = this.DeviceItfSubmodule.AttributeAccess.GetAnyAttribute<int>("PnIoNumberOfAdditionalOutputCR", code.GetNew(), 0);

      currOffset += ioConfigDataTable.BlockLength;

      return ioConfigDataTable.ToByteArray;
    }

    /// <summary>
    /// GenerateParameterTable
    /// </summary>
    /// <param name="currOffset"></param>
    /// <returns></returns>
    private byte[] GenerateParameterTable(ref int currOffset)
    {
      // Parameter blocks come from the strategy; the version is V1_1 only when the controller asks
      // for V1_1 blocks, and V1_0 otherwise or without a controller.
      IConfigObject controllerInterfaceSubject = NavigationUtilities.GetControllerOfDevice(this.DeviceItfSubmodule);

      ushort blockVersion = (ushort)SdbBlockVersion.V1_0;

      if (controllerInterfaceSubject != null)
      {
        var code = new AttributeAccessCode();
        bool generateIRT_V1_1 = controllerInterfaceSubject.AttributeAccess.GetAnyAttribute<bool>("PnIoGenerateSDB2003BlocksV1_1", code, false);

        if (generateIRT_V1_1)
        {
          blockVersion = (ushort)SdbBlockVersion.V1_1;
        }
      }

      ARBlockStruct ParameterTable = new ARBlockStruct();

      ParameterTable.BlockVersion = blockVersion;

      foreach (byte[] PBlock in this.SdbStrategy.GetParamData())
      {
        ParameterTable.AddSubblock(PBlock);
      }

      ParameterTable.AlignmentBlock();

      currOffset += ParameterTable.BlockLength;

      return ParameterTable.ToByteArray;
    }

    /// <summary>
    /// GenerateConsistencyTable
    /// </summary>
    /// <param name="currOffset"></param>
    /// <returns></returns>
    private byte[] GenerateConsistencyTable(ref int currOffset)
    {
      // Wraps the strategy's consistency blocks in an aligned V1_0 block; an empty list still
      // yields the header.
      ARBlockStruct consistencyTable = new ARBlockStruct();

      consistencyTable.BlockVersion = (ushort)SdbBlockVersion.V1_0;

      foreach (byte[] cBlock in this.SdbStrategy.GetConsistencyData())
      {
        consistencyTable.AddSubblock(cBlock);
      }

      consistencyTable.AlignmentBlock();

      currOffset += consistencyTable.BlockLength;

      return consistencyTable.ToByteArray;
    }

    /// <summary>
    /// local SCF adaption
    /// </summary>
    /// <param name="currOffset"></param>
    /// <returns></returns>
    private byte[] GenerateLocalSCFAdaptionTable(ref int currOffset)
    {
      // Returns no bytes and leaves the offset unchanged when the strategy gives null or no
      // blocks, which lets the caller clear the section pointer.
      ARBlockStruct LocalSCFTable = new ARBlockStruct();
      LocalSCFTable.BlockVersion = (ushort)SdbBlockVersion.V1_0;

      IList<byte[]> localSCFBlockData = this.SdbStrategy.GetLocalSCFAdaptionBlock();
      if (localSCFBlockData != null)
      {
        foreach (byte[] LSCFBlock in localSCFBlockData)
        {
          LocalSCFTable.AddSubblock(LSCFBlock);
        }

        LocalSCFTable.AlignmentBlock();
        if (LocalSCFTable.BlockCount != 0)
        {
          currOffset += LocalSCFTable.BlockLength;
          return LocalSCFTable.ToByteArray;
        }
      }
      return new byte[0];
    }

    /// <summary>
    /// Generate Additional Address Data
    /// </summary>
    /// <param name="currOffset"></param>
    /// <returns></returns>
    private byte[] GenerateAdditionalAddressTable(ref int currOffset)
    {
      // Always one subblock for the whole slot, with subslot 0xFFFF, the slot number found among
      // Modules and the alarm filter from the strategy.
      ARBlockStruct AdditionalAddressConfigData = new ARBlockStruct();
      AdditionalAddressConfigData.BlockVersion = (ushort)SdbBlockVersion.V1_0;
      AdditionalAddressBlockStruct AdditionalAddressBlock = new AdditionalAddressBlockStruct();
      AdditionalAddressBlock.BlockType = (int)SdbBlockType.AdditionalAddress;
      AdditionalAddressBlock.BlockVersion = (ushort)SdbBlockVersion.V1_0;
      AdditionalAddressBlock.SlotNumber = this.GetSlotNumber();
      AdditionalAddressBlock.SubSlotNumber = 0xFFFF;
      AdditionalAddressBlock.OBFilter = this.SdbStrategy.GetAlarmFilter();
      AdditionalAddressConfigData.AddSubblock(AdditionalAddressBlock.ToByteArray);

      AdditionalAddressConfigData.AlignmentBlock();

      currOffset += AdditionalAddressConfigData.BlockLength;

      return AdditionalAddressConfigData.ToByteArray;
    }

    /// <summary>
    /// Generate AR record data
    /// </summary>
    /// <param name="currOffset"></param>
    /// <returns></returns>
    private byte[] GenerateARRecordTable(ref int currOffset)
    {
      // Produces bytes only when parameter speedup is supported and the strategy returns at least
      // one record; otherwise the offset is unchanged and the caller clears the pointer.
      if (this.SdbStrategy.IsParamSpeedupSupported())
      {
        var controllerInterfaceSubject = NavigationUtilities.GetControllerOfDevice(this.DeviceItfSubmodule);

        ushort blockVersion = (ushort)SdbBlockVersion.V1_0;

        if (controllerInterfaceSubject != null)
        {
          bool generateIRT_V1_1 = controllerInterfaceSubject.AttributeAccess.GetAnyAttribute<bool>("PnIoGenerateSDB2003BlocksV1_1", new AttributeAccessCode(), false);

          if (generateIRT_V1_1)
          {
            blockVersion = (ushort)SdbBlockVersion.V1_1;
          }
        }

        ARBlockStruct arRecordData;

        if (blockVersion == (ushort)SdbBlockVersion.V1_0)
        {
          arRecordData = new ARBlockStruct();
        }
        else
        {
          // The V1_1 layout carries a PrmID field, which is filled from a CRC-64 of the first
          // record block after alignment.
          arRecordData = new ARBlockStructWithPrmID();
        }

        arRecordData.BlockVersion = blockVersion;
        IList<byte[]> blocklist = this.SdbStrategy.GetARRecordData();

        foreach (byte[] block in blocklist)
        {
          arRecordData.AddSubblock(block);
        }

        arRecordData.AlignmentBlock();

        if (arRecordData.BlockCount != 0)
        {
          if (blockVersion == (ushort)SdbBlockVersion.V1_1)
          {
            Crc64 crc = new Crc64();
            (arRecordData as ARBlockStructWithPrmID).PrmID = crc.ComputeHash(blocklist[0]);
          }

          currOffset += arRecordData.BlockLength;
          return arRecordData.ToByteArray;
        }
      }
      return new byte[0];
    }

    /// <summary>
    /// A default RS info table whose overall length advances the offset.
    /// </summary>
    private byte[] GenerateRsInfoTable(ref int currOffset)
    {
      RsInfoTableBlockStruct rsInfoTable = new RsInfoTableBlockStruct();
      currOffset += (int)rsInfoTable.OverallBlockLength;
      return rsInfoTable.ToByteArray;
    }

    /// <summary>
    /// Always holds two frame resource subblocks, the one for true before the one for false.
    /// </summary>
    private byte[] GenerateFrameRessourceTable(ref int currOffset)
    {
      ARBlockStruct frameRessourceTable = new ARBlockStruct();

      frameRessourceTable.BlockVersion = (ushort)SdbBlockVersion.V1_0;
      frameRessourceTable.AddSubblock(this.SdbStrategy.GetFrameRessource(true));
      frameRessourceTable.AddSubblock(this.SdbStrategy.GetFrameRessource(false));
      frameRessourceTable.AlignmentBlock();

      currOffset += frameRessourceTable.BlockLength;

      return frameRessourceTable.ToByteArray;
    }
    #region Check Methods

    /// <summary>
    /// A bit test: 2 and 3 both pass, so a proxy device also reports as iDevice here.
    /// </summary>
    private static bool IsIDevice(DeviceType deviceType)
    {
      if ((deviceType & DeviceType.iDevice) == DeviceType.iDevice)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// A bit test: 1 and 3 both pass, so a proxy device also reports as shadow here.
    /// </summary>
    private static bool IsShadowDevice(DeviceType deviceType)
    {
      if ((deviceType & DeviceType.ShadowDevice) == DeviceType.ShadowDevice)
      {
        return true;
      }

      return false;
    }
    /// <summary>
    /// Depends on Modules having been filled by the device data block step.
    /// </summary>
    private int GetSlotNumber()
    {
      return Utility.GetSlotNumber(this.DeviceItfSubmodule, this.Modules);
    }
    #endregion
  }
}
