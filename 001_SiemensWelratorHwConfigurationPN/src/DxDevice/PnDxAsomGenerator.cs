using System;
using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;

using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.Interfaces;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.SdbStrategy;
using BufferManager = Siemens.Welrator.HwConfiguration.Basics.Utilities.BufferManager;
using ARConfigSlotStruct = Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.SdbStrategy.ARConfigSlotStruct;

using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice
{
	/// <summary>
	///     Generator for SDB extensions of the IO system.
	/// </summary>
	internal class PnDxAsomGenerator
	{
		#region Constructor

		/// <summary>
		///     Initializes a new instance of the <see cref="PnDxAsomGenerator" /> class.
		/// </summary>
		/// <param name="deviceItf">Transfer area</param>
		/// <param name="strategy">Strategy for IsoChron SDB generation.</param>
		public PnDxAsomGenerator(IConfigBase deviceItf, IAcfPnDxSdbStrategyDevice strategy)
		{
			InterfaceSubmodule = deviceItf;
			SdbStrategy = strategy;
		}

		#endregion

		#region Privat Properties

		/// <summary>
		///     Interface submodule that hosts or uses the sub system.
		/// </summary>
		private IConfigBase InterfaceSubmodule
		{
			get { return m_InterfaceSubmodule; }
			set { m_InterfaceSubmodule = value; }
		}

		/// <summary>
		///     SDB strategy object for device.
		/// </summary>
		private IAcfPnDxSdbStrategyDevice SdbStrategy
		{
			get { return m_SdbStrategy; }
			set { m_SdbStrategy = value; }
		}
		#endregion

		#region Public Methods

		/// <summary>
		///     Gets the IO Device specific data for a given station number.
		/// </summary>
		/// <param name="stationNumber">Station number.</param>
		/// <returns>IO Device specific SDB data.</returns>
		public ParameterDataBlockStruct GetIoDevParamData(int stationNumber)
		{
			// The datasets are added in a fixed order: 0x3101 configuration, 0x3102 IO CR, 0x3103
			// multicast IO CR.
			var result = new ParameterDataBlockStruct(false);
			// InitializeArData must run before any generator below, because they read from the
			// strategy.
			SdbStrategy.InitializeArData(stationNumber);

			var configurationData = GenerateConfigurationData();

			if (configurationData != null)
			{
				var parameterDataset = new ParameterDatasetStruct();
				parameterDataset.ParaDSNumber = 0x3101;
				parameterDataset.AddParaBlock(configurationData);
				result.AddParamDSBlock(parameterDataset);
			}

			var ioCrData = GenerateIOCRData(stationNumber);

			if (ioCrData != null)
			{
				var parameterDataset = new ParameterDatasetStruct();
				parameterDataset.ParaDSNumber = 0x3102;
				parameterDataset.AddParaBlock(ioCrData);
				result.AddParamDSBlock(parameterDataset);
			}

			var multicastIoCrData = GenerateMulticastIOCRData(stationNumber);

			// The multicast generator returns an empty array, never null, so a 0x3103 dataset is
			// always added, even when it is empty.
			if (multicastIoCrData != null)
			{
				var parameterDataset = new ParameterDatasetStruct();
				parameterDataset.ParaDSNumber = 0x3103;
				parameterDataset.AddParaBlock(multicastIoCrData);
				result.AddParamDSBlock(parameterDataset);
			}
			return result;
		}

		#endregion
		#region helper methods
		/// <summary>
		///     Generates the byte structure for the IO device specific configuration data.
		/// </summary>
		/// <returns>Byte structure for IO device configuration data.</returns>
		public byte[] GenerateConfigurationData()
		{
			var result = new ExpectedSubmoduleDataStruct();
			// Block version 1 selects the configuration layout; a version other than 0x0100 or
			// 0x0102 gives no sub-blocks.
			int version = SdbStrategy.GetBlockVersion(1);

			var pnDxGeneratorHelper = new PnDxGeneratorHelper(SdbStrategy);
			int slotCount = 0;
			switch (version)
			{
				case 0x0100:

					foreach (var module in SdbStrategy.GetModules())
					{
						// Version 0x0100 never sets APICount, so its slots are counted
						// separately for the check below.
						var slot = pnDxGeneratorHelper.GetConfigurationSlotData(module, 0L);
						result.AddSubBlock(slot.ByteArray);
						result.BlockLength += slot.SlotBlockLength;
						slotCount++;
					}

					break;
				case 0x0102:
					var apis = SdbStrategy.GetAPIs();
					int count = 0;
					foreach (uint api in apis)
					{
						var apiBlock = GetConfigurationAPIData(api, pnDxGeneratorHelper);
						apiBlock.API = api;
						result.AddSubBlock(apiBlock.ToByteArray);
						count++;
					}

					result.APICount = count;
					break;
			}
			// Pads to a 16-byte multiple, e.g. a 40-byte result gets 8 bytes of padding, making
			// 48.
			int alignment = BufferManager.Alignment(result.ToByteArray.Length, 16);

			if (alignment != 0)
			{
				result.AddAlignment(new byte[alignment]);
			}
			if (result.APICount > 0 || slotCount > 0)
			{
				return result.ToByteArray;
			}
			return null;
		}

		private ARConfigAPIStruct GetConfigurationAPIData(long api, PnDxGeneratorHelper pnDxGeneratorHelper)
		{
			var result = new ARConfigAPIStruct();
			foreach (IConfigBase module in SdbStrategy.GetModules())
			{
				ICoreObject virtualModule = PnDxUtility.GetVirtualSubmodule(module.ConfigObject.CoreObject);
				// Diagnostic virtual submodules are never written to the API configuration.
				if (PnDxUtility.IsDiagnostic(virtualModule))
					continue;

				ARConfigSlotStruct slot = pnDxGeneratorHelper.GetConfigurationSlotData(module, api);
				// Slots that have no submodules for this API are left out.
				if (slot.SubmoduleCount > 0)
				{
					result.AddSubblock(slot.ByteArray);
				}
			}
			return result;
		}


		/// <summary>
		///     Generates SDB structure for IO device specific IO CR parameters.
		/// </summary>
		/// <param name="stationNumber">Station number.</param>
		/// <returns>Generated SDB structure.</returns>
		private byte[] GenerateIOCRData(int stationNumber)

		{
			var result = new IOCRDataStruct();

			if (m_InterfaceSubmodule != null)
			{
				var virtualDevice = PnDxUtility.GetVirtualDeviceFromStationNumber(stationNumber, m_InterfaceSubmodule.CoreObject);
				// Throws if no virtual device matches the station number, because the result is
				// dereferenced without a check.
				var configBaseData = virtualDevice.GetAttributeSet(typeof(IConfigBaseData)) as IConfigBaseData;

				int version = SdbStrategy.GetBlockVersion(0);

				int count = 0;

				switch (version)
				{
					case 0x0100:
						break;
					case 0x0102:

						// The device type name decides whether the CR entries are built for the
						// provider side.
						bool isProvider = configBaseData.ConfigObjectTypeName.Equals("DxDevice\\MDD_Virtual_PnDxDeviceSender_1.0");

						var elementsV102 = GetIOCRDataV102(isProvider);

						foreach (var element in elementsV102)
						{
							result.AddSubBlock(element);
							count++;
						}
						result.IOCRCount = count;
						break;
					case 0x0101:
						break;
				}

				int alignment = BufferManager.Alignment(result.ToByteArray.Length, 16);

				if (alignment != 0)
				{
					result.AddAlignment(new byte[alignment]);
				}
			}
			// Versions 0x0100 and 0x0101 leave IOCRCount at 0, so null is returned and no 0x3102
			// dataset is added.
			if (result.IOCRCount > 0)
			{
				return result.ToByteArray;
			}
			return null;
		}

		private IList<byte[]> GetIOCRDataV102(bool isProvider)
		{
			return SdbStrategy.GetCREntry(isProvider, true);
		}

		/// <summary>
		///     Generates SDB structure for IO device specific Multicast IO CR parameters.
		/// </summary>
		/// <param name="stationNumber">Station number.</param>
		/// <returns>Generated SDB structure.</returns>
		private byte[] GenerateMulticastIOCRData(int stationNumber)
		{
			PnRtClass rtClass = PnDxUtility.GetRtClass(InterfaceSubmodule, PnInterfaceType.Device);

			// Only RT class 3 produces multicast data; any other class returns an empty array.
			if(rtClass != PnRtClass.Class3)
				return new byte[0];

			var result = new MIOCRDataStruct();

			if (m_InterfaceSubmodule != null)
			{
				ICoreObject virtualDevice = PnDxUtility.GetVirtualDeviceFromStationNumber(stationNumber, m_InterfaceSubmodule.CoreObject);
				var virtualDeviceConfigBaseData = virtualDevice.GetAttributeSet(typeof(IConfigBaseData)) as IConfigBaseData;

				int count = 0;
				foreach (var element in SdbStrategy.GetCRMulticastEntry(stationNumber))
				{
					result.AddSubBlock(element);

					++count;

					if (virtualDeviceConfigBaseData != null &&
					    !virtualDeviceConfigBaseData.ConfigObjectTypeName.Equals("DxDevice\\MDD_Virtual_PnDxDeviceSender_1.0"))
					{
						// The last non-sender element sets the block length: 8 plus its length,
						// e.g. a 20-byte element gives 28.
						result.BlockLength = 8 + element.Length;
					}
				}
				result.MIOCRCount = count;

				int alignment = BufferManager.Alignment(result.ToByteArray.Length, 16);
				if (alignment != 0)
				{
					result.AddAlignment(new byte[alignment]);
				}
				return result.ToByteArray;
			}
			return new byte[0];
		}

		#endregion

		#region Variables

		/// <summary>
		///     This is the actual Strategy Object
		/// </summary>
		private IAcfPnDxSdbStrategyDevice m_SdbStrategy;

		/// <summary>
		///     This is the transfer area that has been requested for generation
		/// </summary>
		private IConfigBase m_InterfaceSubmodule;

		#endregion
	}
}
