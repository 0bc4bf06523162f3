/*
 * Builds two binary download blocks for a DxDevice interface submodule, taking all device-specific
 * data from an IAcfPnDxSdbStrategyDevice strategy. GenerateSdb2003 joins four parts in a fixed
 * order: a 64-byte main contents directory, a device data block, an AR table and a station name
 * alias table. The AR table is made of sub-tables, and their pointers come from a running offset
 * that each Generate helper advances by the length of the block it returns. VGA input/output
 * offsets and input/output DS numbers are passed in and out by ref, so a caller can carry the
 * numbering on to the next device. GenerateSdb2008 hands its work to Sdb2008Generator, and errors
 * raised while building the directory, device data, AR table or alias table are rethrown as
 * PNFunctionsException with the block's name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using PnInterfaceType = Siemens.Welrator.HwConfiguration.Basics.Utilities.PnInterfaceType;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.Interfaces;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.SdbStrategy;
using MainContentStructSdb2003 = Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.SdbStrategy.MainContentStructSdb2003;
using ARTableDataStruct = Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.SdbStrategy.ARTableDataStruct;
using ARConfigSlotStruct = Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.SdbStrategy.ARConfigSlotStruct;
using ARBlockStruct = Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.SdbStrategy.ARBlockStruct;
using Siemens.Welrator.HwConfiguration.PNFunctions.Manager;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics;


namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice
{
	/// <summary>
	/// Keeps no state between calls except the VGA/DS counter mirrors, which GenerateAddressTable
	/// overwrites each time it runs.
	/// </summary>
	internal class PnDxSdbGenerator
	{
		#region private member variables

		/// <summary>
		/// Supplies every device-specific value and sub-block; the generator only arranges them and
		/// computes pointers and lengths.
		/// </summary>
		private IAcfPnDxSdbStrategyDevice m_SdbStrategy;

		/// <summary>
		/// Used to find the sender interface submodule and the virtual device for a station number;
		/// only the IOCR and multicast builders check it for null.
		/// </summary>
		private IConfigBase m_InterfaceSubmodule;

		/// <summary>
		/// The initial values of these counters are replaced in GenerateAddressTable by the ref
		/// arguments passed to GenerateSdb2003.
		/// </summary>
		private int m_OffsetDSNr = 8;
		private int m_OffsetVGAInput = 0;
		private int m_OffsetVGAOutput = 0;
		private int m_InputDSNr = 2;
		private int m_OutputDSNr = 2;

		#endregion

		#region private auxiliary types

		/// <summary>
		/// GenerateSdb2003 accepts only value 1 from the strategy's GetDeviceType; any other value
		/// throws.
		/// </summary>
		private enum DeviceType
		{
			RealDevice = 1
		}

		#endregion

		#region constructor

		public PnDxSdbGenerator(IConfigBase deviceItf, IAcfPnDxSdbStrategyDevice strategy)
		{
			InterfaceSubmodule = deviceItf;
			SdbStrategy = strategy;
		}

		#endregion

		#region private properties

		private IConfigBase InterfaceSubmodule
		{
			get { return m_InterfaceSubmodule; }
			set { m_InterfaceSubmodule = value; }
		}

		private IAcfPnDxSdbStrategyDevice SdbStrategy
		{
			get { return m_SdbStrategy; }
			set { m_SdbStrategy = value; }
		}

		/// <summary>
		/// These properties mirror the ref counters and are refreshed before and after each module
		/// in GenerateAddressTable.
		/// </summary>
		public int OffsetVGAInput
		{
			get { return m_OffsetVGAInput; }
			set { m_OffsetVGAInput = value; }
		}

		public int OffsetVGAOutput
		{
			get { return m_OffsetVGAOutput; }
			set { m_OffsetVGAOutput = value; }
		}

		public int OffsetDSNr
		{
			get { return m_OffsetDSNr; }
			set { m_OffsetDSNr = value; }
		}

		public int InputDSNr
		{
			get { return m_InputDSNr; }
			set { m_InputDSNr = value; }
		}

		public int OutputDSNr
		{
			get { return m_OutputDSNr; }
			set { m_OutputDSNr = value; }
		}

		#endregion

		#region Public functions

		/// <summary>
		/// The device data block is built first: it calls InitializeArData on the strategy before
		/// any AR table data is requested, and its length is needed to place the AR table pointer
		/// in the directory.
		/// </summary>
		public byte[] GenerateSdb2003(ref int offsetVGAInput, ref int offsetVGAOutput, ref int inputDSNr, ref int outputDSNr, int stationNumber)
		{
			BlobCreator blobCreator = new BlobCreator();

			//get bytearray for SDB2003 DeviceData
			byte[] bytesDeviceDataBlock = GetDeviceDataBlock(stationNumber);

			//get SDB2003 AR table
			byte[] bytesARTableBlock;
			byte[] bytesStationNameAliasTable;

			//create main content structure
			byte[] bytesMainContentsDirectoryBlock;

			//Dummy ByteArray for Configdata
			byte[] dummyCfgData = new byte[]{};

			//we must differentiate which type of device we currently have here
			if (SdbStrategy.GetDeviceType() == (int)DeviceType.RealDevice)
			{
				// May advance the four ref counters, and rounds both VGA offsets up to an even
				// value before returning.
				bytesARTableBlock = GetARTableBlock(ref offsetVGAInput, ref offsetVGAOutput, ref inputDSNr, ref outputDSNr, stationNumber);
				bytesStationNameAliasTable = GetStationNameAliasTableBlock();
			}
				//we cannot determine which type of device we currently have here!
			else
			{
				// No part of the SDB is produced for an unsupported device type.
				throw new PNFunctionsException("GetMainContentsDirectoryBlockSdb2003");
			}

			//get main content structure
			bytesMainContentsDirectoryBlock = GetMainContentsDirectory(bytesDeviceDataBlock.Length, stationNumber);

			//put complete SDB together
			blobCreator.SerializeByteArray(bytesMainContentsDirectoryBlock);
			// The byte order must match the directory pointers: the device data starts at 64 and
			// the AR table directly follows it.
			blobCreator.SerializeByteArray(bytesDeviceDataBlock);
			blobCreator.SerializeByteArray(bytesARTableBlock);
			blobCreator.SerializeByteArray(bytesStationNameAliasTable);
			blobCreator.SerializeByteArray(dummyCfgData);

			// The result is the concatenation of the parts in the order they were serialized.
			return blobCreator.ToByteArray();
		}

		private byte[] GetMainContentsDirectory(int dxDeviceDataBlockLength, int stationNumber)
		{
			try
			{
				MainContentStructSdb2003 m_MainContentStructure2003;
				m_MainContentStructure2003 = new MainContentStructSdb2003();
				// The directory is a fixed 64 bytes, so the device data begins at offset 64; with
				// a 120-byte device data block, ARTablePointer becomes 184.
				m_MainContentStructure2003.BlockLength = 64;
				m_MainContentStructure2003.Version = 0x0100;
				m_MainContentStructure2003.StationNr = stationNumber;
				m_MainContentStructure2003.IOSystemNr = SdbStrategy.GetIOSystemNr();
				m_MainContentStructure2003.DxDevicePointer = 64;
				m_MainContentStructure2003.ARTablePointer = m_MainContentStructure2003.DxDevicePointer + dxDeviceDataBlockLength;
				m_MainContentStructure2003.DxDeviceTablePointer = 0;
				// Two is the count of pointers set to a nonzero value here, DxDevicePointer and
				// ARTablePointer.
				m_MainContentStructure2003.NumberOfPointers = 0x02;
				m_MainContentStructure2003.StationNameAliasTablePointer = 0;
				return m_MainContentStructure2003.ByteArray;
			}
			catch (Exception ex)
			{
				throw new PNFunctionsException("GetMainContentsDirectoryBlockSdb2003", ex);
			}
		}

		/// <summary>
		/// Fills a DxDeviceDataStruct from strategy values and returns its serialized bytes; any
		/// failure is wrapped with the block's name.
		/// </summary>
		private byte[] GetDeviceDataBlock(int stationNumber)
		{
			try
			{
				var deviceDataStruct = new DxDeviceDataStruct();

				deviceDataStruct.DeviceFunctionStatus = SdbStrategy.GetDeviceFunctionStatus();
				deviceDataStruct.iDevice = false;
				deviceDataStruct.ShadowDevice = true;
				deviceDataStruct.ToolChangerStationNumber = SdbStrategy.GetToolChangerStationNumber();
				deviceDataStruct.ToolChangerPortSlotNumber = SdbStrategy.GetToolChangerPortSlotNumber();
				deviceDataStruct.ToolChangerPortSubSlotNumber = SdbStrategy.GetToolChangerPortSubSlotNumber();
				deviceDataStruct.ToolID = SdbStrategy.GetToolId();

                // Only a ToolID of 0 sets IsActive here; for any other tool the field keeps the
                // value the struct already had.
                if (deviceDataStruct.ToolID == 0) // Tool == no tool
                {
                    deviceDataStruct.IsActive = true;
                }

                deviceDataStruct.DeviceID = SdbStrategy.GetDeviceId();
				deviceDataStruct.VendorID = SdbStrategy.GetVendorId();
				deviceDataStruct.InstanceID = PnInstanceIdUtilities.GetInstanceIdForDxDevice();
				deviceDataStruct.AddressModeFlags = SdbStrategy.GetDeviceAddressMode();
				// The IP address is always written as the all-zero address.
				deviceDataStruct.IpAddress = (new IPAddress(0)).ToByteArray();
				String tmp = SdbStrategy.GetNameOfStation(stationNumber);
				deviceDataStruct.NameOfStation = tmp;
				// A null station name throws NullReferenceException here, which the catch below
				// wraps.
				deviceDataStruct.StationNameLength = tmp.Length;


				// Must run before GetModules and the AR table calls so the strategy has AR data
				// for this station.
				SdbStrategy.InitializeArData(stationNumber);
				// Counts the modules and tracks the highest slot number; modules in slots 0, 2 and
				// 5 add 3 to SlotCount and raise MaxSlotNumber to 5 unless it already held more.
				foreach (var mod in SdbStrategy.GetModules())
				{
					deviceDataStruct.SlotCount++;
					int slot = SdbStrategy.GetSlotNumber(mod);
					if (slot > deviceDataStruct.MaxSlotNumber)
						deviceDataStruct.MaxSlotNumber = slot;
				}

				deviceDataStruct.MaxRecordSize = 0;
				deviceDataStruct.MultipleWriteSupported = false;

				// Extended startup parameters take precedence; the plain enum is used only when
				// the strategy returns null.
				IStartupModeParams startupMode = SdbStrategy.GetStartupModeEx();
				if (startupMode == null)
				{
					// A startup mode other than Normal, Accelerated or Fast leaves all four
					// startup fields unchanged.
					var startupModeValue = (PnStartupMode)SdbStrategy.GetStartupMode();
					if (startupModeValue == PnStartupMode.Normal)
					{
						deviceDataStruct.IpSuiteRemanenze = false;
						deviceDataStruct.HighPrioScanCycleIn10ms = 0;
						deviceDataStruct.FastStartupProcedure = false;
						deviceDataStruct.AcceleratedStartupProcedure = false;
					}
					else if (startupModeValue == PnStartupMode.Accelerated)
					{
						deviceDataStruct.IpSuiteRemanenze = true;
						deviceDataStruct.HighPrioScanCycleIn10ms = 50;
						deviceDataStruct.FastStartupProcedure = false;
						deviceDataStruct.AcceleratedStartupProcedure = true;
					}
					else if (startupModeValue == PnStartupMode.Fast)
					{
						deviceDataStruct.IpSuiteRemanenze = true;
						deviceDataStruct.HighPrioScanCycleIn10ms = 50;
						deviceDataStruct.FastStartupProcedure = true;
						deviceDataStruct.AcceleratedStartupProcedure = true;
					}
				}
				else
				{
					deviceDataStruct.IpSuiteRemanenze = startupMode.IpSuiteRemanenze;
					deviceDataStruct.HighPrioScanCycleIn10ms = startupMode.HighPrioScanCycleIn10ms;
					deviceDataStruct.FastStartupProcedure = startupMode.FastStartupProcedure;
					deviceDataStruct.AcceleratedStartupProcedure = startupMode.AcceleratedStartupProcedure;
				}

				return deviceDataStruct.ByteArray;
			}
			catch (Exception ex)
			{
				throw new PNFunctionsException("GetDeviceDataBlock", ex);
			}
		}




		/// <summary>
		/// Each sub-table pointer is the running offset at the moment that sub-table is generated,
		/// counted from the start of the AR table; if the header is H bytes and the configuration
		/// block is 48 bytes, PointerIOCRData is H + 48.
		/// </summary>
		private byte[] GetARTableBlock(ref int offsetVGAInput, ref int offsetVGAOutput, ref int inputDSNr, ref int outputDSNr, int stationNumber)
		{

			try
			{
				ARTableDataStruct m_ARTableStruct;
				m_ARTableStruct = new ARTableDataStruct(true);

				m_ARTableStruct.BlockVersion = 0x0100;
				m_ARTableStruct.BlockCount = 0x01;
				int currOffset = m_ARTableStruct.BlockLength;

				// Sub-tables that are never generated get a zero pointer and add nothing to the
				// offset.
				m_ARTableStruct.PointerCommunication = 0x00000000;
				m_ARTableStruct.PointerConfiguration = currOffset;
				m_ARTableStruct.Configuration = GenerateConfigurationData(ref currOffset);
				m_ARTableStruct.PointerIOCRData = currOffset;
				m_ARTableStruct.IOCRData = GenerateIOCRData(ref currOffset, stationNumber);
				m_ARTableStruct.PointerIOCRMulticastData = currOffset;
				m_ARTableStruct.IOCRMulticastData = GenerateIOCRMulticastData(ref currOffset, stationNumber);
				m_ARTableStruct.PointerAlarmCR = 0x00000000;
				m_ARTableStruct.PointerRecordCR = 0x00000000;
				m_ARTableStruct.PointerAddressTable = currOffset;
				m_ARTableStruct.AddressTable = GenerateAddressTable(ref currOffset, ref offsetVGAInput, ref offsetVGAOutput, ref inputDSNr, ref outputDSNr, stationNumber);
				/* reset offset, if stepped over by odd byte*/
				if (offsetVGAInput % 2 != 0)
				{
					offsetVGAInput = offsetVGAInput + 1;
				}
				if (offsetVGAOutput % 2 != 0)
				{
					offsetVGAOutput = offsetVGAOutput + 1;
				}

				m_ARTableStruct.PointerParameterTable = currOffset;
				m_ARTableStruct.ParameterTable = GenerateParameterTable(ref currOffset);
				m_ARTableStruct.PointerConsistencyTable = currOffset;
				m_ARTableStruct.ConsistencyTable = GenerateConsistencyTable(ref currOffset);
				m_ARTableStruct.PointerLocalSCFAdaptionTable = 0x00000000;
				m_ARTableStruct.PointerAdditionalAddressTable = 0x00000000;
				m_ARTableStruct.PointerARRecordTable = 0x00000000;
				// The final values written are 14 pointers and an ARTableLength of 32.
				m_ARTableStruct.CountPointers = 12;

				m_ARTableStruct.ARTableLength = 28;

				m_ARTableStruct.CountPointers = m_ARTableStruct.CountPointers + 2;
				m_ARTableStruct.ARTableLength = 32;

				return m_ARTableStruct.ByteArray;
			}
			catch (Exception ex)
			{
				throw new PNFunctionsException("GetARTableBlock", ex);
			}
		}

		/// <summary>
		/// Returns an empty array, which adds no bytes to the SDB, when exchange without MMC is not
		/// supported or there are no aliases; otherwise one subblock per alias, padded to 16 bytes.
		/// </summary>
		private byte[] GetStationNameAliasTableBlock()
		{
			try
			{
				// The table should not be part of the SDB
				// because it has to be PDEV and TOOL specific
				if (!SdbStrategy.IsExchangeWithoutMMCSupported())
				{
					return new byte[]{};
				}

				var arBlockStruct = new ARBlockStruct();
				var stationNameAliases = SdbStrategy.GetStationNameAliases();
				if (stationNameAliases == null || stationNameAliases.Count == 0)
				{
					return new byte[]{};
				}

				// Generate the station name Alias subblocks for all relevant sender device-interface-submodules
				foreach (var stationNameAlias in stationNameAliases)
				{
					arBlockStruct.AddSubblock(stationNameAlias);
				}

				arBlockStruct.AlignmentBlock(16);

				return arBlockStruct.ByteArray;
			}
			catch (Exception ex)
			{
				throw new PNFunctionsException("GetStationNameAliasTableBlock", ex);
			}
		}

		/// <summary>
		/// Generates the sdb 2008 with the device name of station and the tool name
		/// </summary>
		/// <returns></returns>
		public byte[] GenerateSdb2008()
		{
			// The IRT data for SDB 2002 is derived from the interface submodule's config object
			// and passed to the generator with the strategy.
			Sdb2008Generator sdb2008Generator;
			byte[] bytearray;

			sdb2008Generator = new Sdb2008Generator();
			bytearray = sdb2008Generator.GenerateSdb2008(InterfaceSubmodule, SdbStrategy, PnDxUtility.GeneratePnIRTDataIntoSdb2002(InterfaceSubmodule.ConfigObject));
			return bytearray;
		}

		#endregion

		#region private functions

		/// <summary>
		/// For block version 100, one slot subblock per module for the default API; for version
		/// 102, one API subblock per API returned by the strategy; any other version yields a block
		/// with only its version set. The running offset grows by the aligned block length.
		/// </summary>
		private byte[] GenerateConfigurationData(ref int currOffset)
		{
			ARBlockStruct m_ARBlockStruct;
			m_ARBlockStruct = new ARBlockStruct();

			int version = SdbStrategy.GetBlockVersion((int)PnArBlockParameterType.Config);

			m_ARBlockStruct.BlockVersion = (ushort)version;
			PnDxGeneratorHelper pnDxGeneratorHelper = new PnDxGeneratorHelper(SdbStrategy);

			if (version == AcfConstants.SdbRecord.PnArBlock.BlockVersion100)
			{
				foreach (var mod in SdbStrategy.GetModules())
				{
					ARConfigSlotStruct data = pnDxGeneratorHelper.GetConfigurationSlotData(mod, AcfConstants.SdbRecord.ArConfigAPI.DefaultApi);
					m_ARBlockStruct.AddSubblock(data.ByteArray);
				}
			}
			else
				if (version == AcfConstants.SdbRecord.PnArBlock.BlockVersion102)
				{
					foreach (var api in SdbStrategy.GetAPIs())
					{
						ARConfigAPIStruct data2 = this.GetConfigurationAPIData(api, pnDxGeneratorHelper);
						// The API number is assigned here because GetConfigurationAPIData does not
						// set it.
						data2.API = api;
						m_ARBlockStruct.AddSubblock(data2.ToByteArray);
					}
				}


			m_ARBlockStruct.AlignmentBlock(16);//check for 16 alignment, in Output "AddressOffset" there should be a factor of 16; Which would be 19,5 without alignment.

			currOffset = currOffset + m_ARBlockStruct.BlockLength;
			return m_ARBlockStruct.ByteArray;
		}

		/// <summary>
		/// Collects slot subblocks for one API, skipping modules that have no submodules in that
		/// API.
		/// </summary>
		private ARConfigAPIStruct GetConfigurationAPIData(long api, PnDxGeneratorHelper pnDxGeneratorHelper)
		{
			ARConfigAPIStruct m_ARConfigAPIStruct;
			m_ARConfigAPIStruct = new ARConfigAPIStruct();

			foreach (var mod in SdbStrategy.GetModules())
			{
				ARConfigSlotStruct data = pnDxGeneratorHelper.GetConfigurationSlotData(mod, api);
				if (data.SubmoduleCount > 0)
				{
					m_ARConfigAPIStruct.AddSubblock(data.ByteArray);
				}

			}
			return m_ARConfigAPIStruct;
		}

		/// <summary>
		/// Entries are added only for block version 102; a null interface submodule returns the
		/// empty block without advancing the offset.
		/// </summary>
		private byte[] GenerateIOCRData(ref int currOffset, int stationNumber)
		{
			ARBlockStruct m_ARBlockStruct;
			m_ARBlockStruct = new ARBlockStruct();

			if (InterfaceSubmodule != null)
			{
				var portSubmodule = PnDxUtility.GetVirtualDeviceFromStationNumber(stationNumber, InterfaceSubmodule.CoreObject);
				var senderConfigBaseData = portSubmodule.GetAttributeSet(typeof(IConfigBaseData)) as IConfigBaseData;

				int version = this.SdbStrategy.GetBlockVersion((int)PnArBlockParameterType.Iocr);
				if (version == AcfConstants.SdbRecord.PnArBlock.BlockVersion102)//0x102
				{
					m_ARBlockStruct.BlockVersion = (ushort)version;
					// The device counts as provider only when the virtual device's type name is
					// the virtual sender type, and that flag selects the CR entries the strategy
					// returns.
					var isSenderModule = senderConfigBaseData.ConfigObjectTypeName.Equals("DxDevice\\MDD_Virtual_PnDxDeviceSender_1.0");
					foreach (var data in GetIOCRDataV102(isSenderModule))
					{
						m_ARBlockStruct.AddSubblock(data);
					}
				}

				m_ARBlockStruct.AlignmentBlock(16);

				currOffset = currOffset + m_ARBlockStruct.BlockLength;
			}

			return m_ARBlockStruct.ByteArray;
		}

		/// <summary>
		/// The second argument is always true in this generator.
		/// </summary>
		private IList<byte[]> GetIOCRDataV102(bool isProvider)
		{
			return SdbStrategy.GetCREntry(isProvider, true);
		}

		/// <summary>
		/// Only an RT class 3 sender interface produces a multicast block; otherwise an empty array
		/// is returned and the offset is left as it was.
		/// </summary>
		private byte[] GenerateIOCRMulticastData(ref int currOffset, int stationNumber)
		{
			if (PnDxUtility.GetRtClass(InterfaceSubmodule, PnInterfaceType.Sender) == PnRtClass.Rt_Class_3)
			{
				ARBlockStruct m_ARBlockStruct;
				m_ARBlockStruct = new ARBlockStruct();

				if (InterfaceSubmodule != null)
				{
					var portSubmodule = PnDxUtility.GetVirtualDeviceFromStationNumber(stationNumber, InterfaceSubmodule.CoreObject);
					var senderConfigBaseData = portSubmodule.GetAttributeSet(typeof(IConfigBaseData)) as IConfigBaseData;

					foreach (var crMulticastEntry in SdbStrategy.GetCRMulticastEntry(stationNumber))
					{
						m_ARBlockStruct.AddSubblock(crMulticastEntry);

						if (!senderConfigBaseData.ConfigObjectTypeName.Equals("DxDevice\\MDD_Virtual_PnDxDeviceSender_1.0"))
						{
							// For a device that is not the virtual sender, the block length is set
							// to 8 plus the length of the entry just added, replacing the length
							// accumulated by AddSubblock.
							m_ARBlockStruct.BlockLength = 8 + crMulticastEntry.Length;
						}
					}
					m_ARBlockStruct.AlignmentBlock(16);

					currOffset = currOffset + m_ARBlockStruct.BlockLength;

					return m_ARBlockStruct.ByteArray;
				}
			}

			return new byte[]{};
		}

		/// <summary>
		/// Checks if a VGA should be generated, if a IO-X-S connection is used
		/// </summary>
		/// <returns></returns>
		private bool IsVgaGenerationForIOXSDisabled()
		{
			// Returns the sender's disable-VGA-for-IOXS attribute, with false as the default and
			// as the result when there is no interface or sender config object.
			if (InterfaceSubmodule != null)
			{
				var coreObjectOfSenderSubmodule = PnDxUtility.GetSenderInterfaceSubmodule(InterfaceSubmodule.CoreObject);
				var senderConfigBase = InterfaceSubmodule.HwcnBasicsFacade.GetConfigObject(coreObjectOfSenderSubmodule);
				if (senderConfigBase != null)
				{
					return senderConfigBase.AttributeAccess.GetAnyAttribute<bool>(AcfConstants.Attributes.PnIoDisableVgaGenerateForIOXS, new AttributeAccessCode(), false);
				}
			}

			return false;
		}

		/// <summary>
		/// The strategy advances the four ref counters as it hands out logical address blocks
		/// module by module, and the mirror properties are updated after each module.
		/// </summary>
		private byte[] GenerateAddressTable(ref int currOffset, ref int offsetVGAInput, ref int offsetVGAOutput, ref int inputDSNr, ref int outputDSNr,
			   int stationNumber)
		{
			ARBlockStruct m_ARBlockStruct;
			m_ARBlockStruct = new ARBlockStruct();


			m_ARBlockStruct.BlockVersion = (ushort)SdbStrategy.GetBlockVersion((int)PnArBlockParameterType.Addresses);

			OffsetVGAInput = offsetVGAInput;
			OffsetVGAOutput = offsetVGAOutput;
			InputDSNr = inputDSNr;
			OutputDSNr = outputDSNr;

			var modules = SdbStrategy.GetModules();

			bool each = false;
			foreach (var mod in modules)
			{

				// The IOXS flag is read again for every module and passed to the strategy.
				var blocks = SdbStrategy.GetLogicalAddressBlocks(mod, ref offsetVGAInput, ref offsetVGAOutput, ref inputDSNr, ref outputDSNr, IsVgaGenerationForIOXSDisabled(), stationNumber);
				foreach (var data in blocks)
				{
					// The flag is never reset, so exactly one DAP block is inserted, before the
					// first address block of the whole table, and none if no module yields blocks.
					if (!each)
					{
						m_ARBlockStruct.AddSubblock(SdbStrategy.GenerateDapBlock(data));
						each = true;
					}
					m_ARBlockStruct.AddSubblock(data);
				}

				OffsetVGAInput = offsetVGAInput;
				OffsetVGAOutput = offsetVGAOutput;
				InputDSNr = inputDSNr;
				OutputDSNr = outputDSNr;
			}

			m_ARBlockStruct.AlignmentBlock(16);
			currOffset = currOffset + m_ARBlockStruct.BlockLength;
			return m_ARBlockStruct.ByteArray;
		}

		/// <summary>
		/// Generates the parameter table of the SDB2003
		/// </summary>
		/// <param name="currOffset"></param>
		/// <returns></returns>
		private byte[] GenerateParameterTable(ref int currOffset)
		{
			// Get the sender submodule
			var coreObjectOfSenderSubmodule = PnDxUtility.GetSenderInterfaceSubmodule(InterfaceSubmodule.CoreObject);
			var senderConfigBase = InterfaceSubmodule.HwcnBasicsFacade.GetConfigObject(coreObjectOfSenderSubmodule);

			// Version 100 is used unless the sender's SDB2003 V1.1 attribute is true, which
			// selects version 101.
			int version = AcfConstants.SdbRecord.PnArBlock.BlockVersion100;
			if (senderConfigBase != null)
			{
				var accessCode = new AttributeAccessCode();
				var getAnOld = senderConfigBase.AttributeAccess.GetAnyAttribute<bool>(AcfConstants.Attributes.PnIoGenerateSDB2003BlocksV1_1, accessCode, false);
				if (getAnOld)
				{
					version = AcfConstants.SdbRecord.PnArBlock.BlockVersion101;
				}
			}

			// Create ArBlock Structure
			ARBlockStruct m_ARBlockStruct;
			m_ARBlockStruct = new ARBlockStruct();
			m_ARBlockStruct.BlockVersion = (ushort)version;
			// Each parameter record supplied by the strategy becomes one subblock, in the order
			// returned.
			foreach (var data in SdbStrategy.GetParamData())
			{
				m_ARBlockStruct.AddSubblock(data);
			}

			m_ARBlockStruct.AlignmentBlock(16);
			currOffset = currOffset + m_ARBlockStruct.BlockLength;
			return m_ARBlockStruct.ByteArray;
		}

		/// <summary>
		/// Always produces an empty version 100 block containing only its header and alignment, and
		/// advances the offset by that length.
		/// </summary>
		private static byte[] GenerateConsistencyTable(ref int currOffset)
		{
			ARBlockStruct m_ARBlockStruct;
			m_ARBlockStruct = new ARBlockStruct();
			m_ARBlockStruct.BlockVersion = (ushort)AcfConstants.SdbRecord.PnArBlock.BlockVersion100;

			m_ARBlockStruct.AlignmentBlock(16);

			currOffset = currOffset + m_ARBlockStruct.BlockLength;

			return m_ARBlockStruct.ByteArray;
		}
		#endregion

	}
}
