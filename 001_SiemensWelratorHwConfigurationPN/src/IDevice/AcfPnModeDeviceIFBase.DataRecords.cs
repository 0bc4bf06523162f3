/*
 * Handles the generic method calls and consistency checks of a PROFINET interface that can act as
 * an I-device, as one part of a partial class. The methods read their inputs from the IMethodData
 * argument dictionary and hand results back through ReturnValue or by writing into the same
 * arguments. Together they cover the optional device flag, the IO device parameter data and data
 * records, the FS hello block, the reaction when the interface is connected to or removed from an
 * IO system, and PD sync data. Three consistency checks report errors through
 * ICheckConsistencyMethodData: address mappings, the central Pdev sync role, and whether any
 * transfer area exists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.ObjectFrame.MetaData;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.IODevParamData;
using Siemens.Welrator.HwConfiguration.PNFunctions.IOSystem;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.MachineTailor;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.SDB;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.AddressMapping;
using Siemens.Welrator.Hwcn.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Sdb;
using Siemens.Welrator.HwConfiguration.BusinessLogic.UploadProxy;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping;
using Siemens.Welrator.HwConfiguration.Basics;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Methods = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
	public abstract partial class AcfPnModeDeviceIFBase : AcfBase, IAcfIDevice
	{
		/// <summary>
		/// The flag is stored only when the operating mode is shared device or IO and the interface
		/// submodule already belongs to an IO system. In every other case the request is silently
		/// ignored, yet ReturnValue is still true. Convert.ToBoolean turns a null Selection into
		/// false.
		/// </summary>
		private static void GenericMethodSetIsOptionalDevice(IMethodData methodData)
		{
			bool optionalDevice = Convert.ToBoolean(methodData.Arguments["Selection"]);

			IConfigBase configBase = methodData.ConfigObject;

			if (AttributeUtilities.GetOperatingMode(configBase) == AttributeValues.PnIoOperatingMode.SharedDevice ||
				AttributeUtilities.GetOperatingMode(configBase) == AttributeValues.PnIoOperatingMode.IO)
			{
				if (NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule(configBase.CoreObject) != null)
				{
					MachineTailorUtility.SetOptionalDeviceStatus(configBase, optionalDevice);
				}
			}

			methodData.ReturnValue = true;
		}

		/// <summary>
		/// Reports true only when the mode is shared device or IO and the stored status is enabled.
		/// In any other mode the result is false, whatever was stored before.
		/// </summary>
		private static void GenericMethodGetIsOptionalDevice(IMethodData methodData)
		{
			bool optionalDevice = false;

			IConfigBase configBase = methodData.ConfigObject;

			if (AttributeUtilities.GetOperatingMode(configBase) == AttributeValues.PnIoOperatingMode.SharedDevice ||
				AttributeUtilities.GetOperatingMode(configBase) == AttributeValues.PnIoOperatingMode.IO)
			{
				if (MachineTailorUtility.IsOptionalDeviceEnabled(configBase))
				{
					optionalDevice = true;
				}
			}

            methodData.ReturnValue = optionalDevice;
		}

		/// <summary>
		/// Returns without setting ReturnValue when no SDB strategy is found. The strategy and the
		/// later Pdev block both depend on isLocalDevice, which stays false when the argument is
		/// absent.
		/// </summary>
		private void GenericMethodGetIoDevParam(IMethodData methodData)
		{
			if (methodData == null)
			{
				return;
			}

			bool isLocalDevice = false;
			object isLocalDeviceArgument = methodData.Arguments["IsLokaliDevice"];

			if (isLocalDeviceArgument != null)
			{
				isLocalDevice = Convert.ToBoolean(isLocalDeviceArgument);
			}

			IPnDeviceSdbStrategy strategy = SDBCompileUtility.GetSDBStrategy(AcfManager.ConfigObject as IConfigObject, isLocalDevice);
			if (strategy == null)
			{
				return;
			}

			IConfigBase controllerInterface = methodData.Arguments["IOControllerInterface"] as IConfigBase;
			ParameterDataBlockStruct paramData = Utility.GetIoDevParamData(strategy, methodData.ConfigObject, controllerInterface, isLocalDevice);

			// A missing parameter block is replaced by an empty one, so callers still receive a
			// byte array.
			if (paramData == null)
			{
				paramData = new ParameterDataBlockStruct(false);
			}

			// Only a local device whose Pdev is parametrized centrally (the decentral attribute
			// reads 0) gets the extra dataset 0x3080 holding the frame resource table data. It is
			// added only when that table is available.
			if (isLocalDevice)
			{
				AttributeAccessCode code = new AttributeAccessCode();

				if (((IConfigObject)methodData.ConfigObject).AttributeAccess.GetAnyAttribute("PnPdevParametrizationDecentral", code.GetNew(), (uint)0) == 0)
				{
					byte[] blockData = Utility.GetFrameRessourceTableDataPlus(strategy);

					if (blockData != null)
					{
						ParameterDatasetStruct paramDs = new ParameterDatasetStruct();
						paramDs.ParaDSNumber = 0x3080;
						paramDs.AddParaBlock(blockData);
						paramData.AddParamDSBlock(paramDs);
					}
				}
			}
			// The caches are released only after the block has been serialized, because
			// serializing may still use strategy data.
			methodData.ReturnValue = paramData.ToByteArray;
            strategy.ReleaseCaches();
        }

		/// <summary>
		/// Hands the uploaded data records to an upload strategy. When no connector is passed, the
		/// IO device of this ACF's object is used instead.
		/// </summary>
		private void GenericMethodSetIoDevParam(IMethodData methodData)
		{
			if (methodData == null)
			{
				return;
			}

			// Anything that is not a Dictionary<uint, byte[]> arrives here as null and is passed
			// on unchanged.
			Dictionary<uint, byte[]> dataRecords = methodData.Arguments["DataRecords"] as Dictionary<uint, byte[]>;
			ICoreObject connector = methodData.Arguments["Connector"] as ICoreObject;

			if (connector == null)
			{
				connector = NavigationUtilities.GetIODevice(AcfManager.ConfigObject.CoreObject, null);
			}

			bool isLocalDevice = false;
			object isLocalDeviceArgument = methodData.Arguments["IsLokaliDevice"];

			if (isLocalDeviceArgument != null)
			{
				isLocalDevice = Convert.ToBoolean(isLocalDeviceArgument, System.Globalization.CultureInfo.InvariantCulture);
			}

			IDeviceIODevParamDataUploadStrategy uploadStrategy = new IDeviceIODevParamDataUploadStrategy(AcfManager.ConfigObject.CoreObject, connector, isLocalDevice);

			uploadStrategy.UploadIODevParamConfig(dataRecords);
		}

		/// <summary>
		/// Always asks for the non-local SDB strategy, unlike the parameter data getter, which
		/// honours the local device flag.
		/// </summary>
		private void GenericMethodGetDataRecordsConf(IMethodData methodData)
		{
			IConfigBase module = methodData.Arguments["Module"] as IConfigBase;
			IConfigBase controllerInterface = methodData.Arguments["IOControllerInterface"] as IConfigBase;
			IPnDeviceSdbStrategy strategy = SDBCompileUtility.GetSDBStrategy(AcfManager.ConfigObject as IConfigObject, false);

			methodData.ReturnValue = Utility.GetDataRecordsConf(module, methodData.ConfigObject, controllerInterface, strategy);
		}

		private void GenericMethodSetDataRecordsConf(IMethodData methodData)
		{
			IConfigObject module = methodData.Arguments["Module"] as IConfigObject;
			Utility.SetDataRecordsConf(methodData.Arguments["DataRecords"], methodData.ConfigObject, module);
		}

		/// <summary>
		/// The result defaults to success with an empty FSHelloBlock. A caller therefore gets an
		/// empty block unless DCP hello is supported and FSU priority is set.
		/// </summary>
		private void GenericMethodGetFSHelloBlock(IMethodData data)
		{
			IConfigBase configObject = AcfManager.ConfigObject;
			AttributeAccessCode code = new AttributeAccessCode();

			data.ReturnValue = true;
			data.Arguments["FSHelloBlock"] = new byte[] { };

			if (configObject.AttributeAccess.GetAnyAttribute("PnIoDCPHelloSupported", code, false))
			{
				// The access code is reset so that the status of the first read does not carry
				// over into the second.
				code.Reset();

				if (configObject.AttributeAccess.GetAnyAttribute("PnIoDeviceFSUPriority", code, false))
				{
					FSHelloBlockStruct fsHelloBlock = new FSHelloBlockStruct();
					fsHelloBlock.FSHelloInterval = 30;
					fsHelloBlock.FSHelloRetry = 15;

					// Only the first docking station is used. The delay comes from the largest
					// delay among the interfaces on the shortest path to it, combined with the
					// power-on-to-comm-ready time.
					List<ICoreObject> dockingStations = ToolChangerUtility.GetDockingStationOfInterfaceCore(configObject);

					if (dockingStations.Count > 0)
					{
						int powerOnToCommReady = configObject.AttributeAccess.GetAnyAttribute("PnIoPowerOnToCommReady", code, 0);

						IConfigBase dockingStation = configObject.HwcnBasicsFacade.GetConfigObject(dockingStations[0]);

						uint delay = (uint)GetHelloDelay(GetMaxDelay(Utility.GetInterfacesOnShortestPath(configObject, dockingStation)), powerOnToCommReady);

						fsHelloBlock.FSHelloDelay = delay;

						// Mode 2 is chosen when a delay remains and mode 1 otherwise. For example,
						// if GetHelloDelay yields 0, the block is sent with mode 1 and delay 0,
						// the same as when there is no docking station.
						if (delay > 0)
						{
							fsHelloBlock.FSHelloMode = 2;
						}
						else
						{
							fsHelloBlock.FSHelloMode = 1;
						}
					}
					else
					{
						fsHelloBlock.FSHelloMode = 1;
						fsHelloBlock.FSHelloDelay = 0;
					}

					data.Arguments["FSHelloBlock"] = fsHelloBlock.ToByteArray;
				}
			}
		}

		/// <summary>
		/// ReturnValue stays false unless the block parses as a dataset with exactly one sub-block
		/// and DCP hello is supported, in which case FSU priority is switched on.
		/// </summary>
		private void GenericMethodSetFSHelloBlock(IMethodData methodData)
		{
			if (methodData == null)
			{
				return;
			}

			methodData.ReturnValue = false;
			byte[] fsInfomation = methodData.Arguments["FSHelloBlock"] as byte[];

			if (fsInfomation != null)
			{
				ParameterDatasetStruct paraDataSet = new ParameterDatasetStruct(fsInfomation, true);

				if (paraDataSet.ParamSubBlockCount == 1)
				{
					byte[] parBlock = paraDataSet.GetParaBlock(0);

					if (parBlock != null)
					{
						// Big-endian reading: skip to offset 10, read a 16-bit length (the index
						// is now 12), step back to offset 8, and read length + 4 bytes from there.
						// For example, a length of 8 covers the 12 bytes from offset 8 to offset
						// 19.
						BlobCreator readBlobCreator = new BlobCreator(parBlock) { BigEndian = true };
						readBlobCreator.Index += 10;
						ushort BytesCount = (ushort)readBlobCreator.DeSerializeShort();
						readBlobCreator.Index -= 4;
						readBlobCreator.DeSerializeByteArrayOfKnownSize(BytesCount + 4);

						IConfigBase configObject = methodData.ConfigObject;

						AttributeAccessCode code = new AttributeAccessCode();

						if (configObject.AttributeAccess.GetAnyAttribute("PnIoDCPHelloSupported", code, false))
						{
							configObject.AttributeAccess.SetAnyAttribute("PnIoDeviceFSUPriority", true);
							methodData.ReturnValue = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Does nothing without a connector. Deleted means the interface left the IO system; every
		/// other state is treated as a new connection.
		/// </summary>
		protected virtual void MethodIOSystemConnectionChanged(IMethodData methodData)
		{
			if (methodData == null)
			{
				return;
			}

			IConfigBase configObject = methodData.ConfigObject;

			Methods.IOSystemConnectionChanged.States state = (Methods.IOSystemConnectionChanged.States)methodData.Arguments["State"];
            IConfigBase connector = (IConfigBase)methodData.Arguments["IoConnectorOfInterface"];

			if (connector != null)
			{
				if (state == Methods.IOSystemConnectionChanged.States.Deleted)
				{
					// On removal, the not-assigned link is dropped and the node's flag for NoS via
					// another path is cleared.
					Utility.RemoveNotAssignedLink(connector);

					IConfigBase node = NavigationUtilities.GetNode(configObject, 3);

					if (node != null)
					{
						node.AttributeAccess.SetAnyAttribute("PnPnNoSViaOtherPath", false);
					}

					// Load limitation is reactivated on this interface, and below on the
					// controller interface, but only where support is reported.
					if (configObject.AttributeAccess.GetAnyAttribute("PnNRTFeedInLoadLimitationSupported", new AttributeAccessCode(), false))
					{
						configObject.AttributeAccess.SetAnyAttribute("PnNRTFeedInLoadLimitationActivated", true);
					}

                    // The null-conditional call gives null when the device has no controller
                    // interface, which skips that update.
                    IConfigBase interfaceConfigObj = NavigationUtilities.GetControllerInterfaceOfIODevice(connector.CoreObject)?.GetConfigObject();

                    if (interfaceConfigObj != null)
                    {
                        AttributeAccessCode code = new AttributeAccessCode();
                        bool loadLimitationSupported = interfaceConfigObj.AttributeAccess.GetAnyAttribute("PnNRTFeedInLoadLimitationSupported", code, false);

                        // The controller interface is only changed when the attribute read
                        // succeeded, reports support and this interface acts as an I-device.
                        if (code.IsOkay && loadLimitationSupported && AttributeUtilities.IsIDevice(configObject))
                        {
                            interfaceConfigObj.AttributeAccess.SetAnyAttribute("PnNRTFeedInLoadLimitationActivated", true);
                        }
                    }

					// An upload proxy gets its transfer area handling reset to 0 and is set
					// read-only.
					if (Subtype.IsUploadProxy(configObject))
					{
						SetPvcHandlingTransferArea(configObject, 0);
						SetUploadProxyToReadOnly(configObject);
					}
				}
				else
				{
					// On connection, the not-assigned link is created and logged with the
					// connector id, the head device id (null if none is found) and the project id.
					Utility.CreateNotAssignedLink(connector);
					IoSystemLinkEventSource.Log.CreateNotAssignedLink(connector.CoreObject.Id.ToString(), PnNavigationUtility.GetHeadDeviceOfInterface(connector.CoreObject.GetParent().GetConfigObject())?.CoreObject.Id.ToString(), IoSystemLinkEventSource.Log.GetProjectId(connector.CoreObject));
					// FSU priority is cleared on every connection. The optional device status is
					// cleared at the end of this branch as well.
					configObject.AttributeAccess.SetAnyAttribute("PnIoDeviceFSUPriority", false);

					if (Subtype.IsUploadProxy(configObject))
					{
						configObject.AttributeAccess.SetAnyAttribute("IsPersistentReadOnly", true);
					}

                    // Load limitation is kept only while the interface still has central IO
                    // communication.
                    if (!Utility.HasCentralInterfaceIoCommunication(configObject))
                    {
                        configObject.AttributeAccess.SetAnyAttribute("PnNRTFeedInLoadLimitationActivated", false);
                    }

					MachineTailorUtility.SetOptionalDeviceStatus(configObject, false);
				}
			}
		}

		/// <summary>
		/// Returns without a result when the interface is not RT-synchronized as a slave. It
		/// reports false when no sync domain is found, and otherwise lets CompileUtility fill the
		/// struct as a decentral interface.
		/// </summary>
		private void GenericMethodGetPdSyncDataStruct(IMethodData methodData)
		{
			if (methodData == null)
			{
				return;
			}

			if (!SdbUtility.IsRTSync(AcfManager.ConfigObject, AttributeValues.PnInterfaceType.Slave))
			{
				return;
			}

			IConfigObject syncDomain = NavigationUtilities.GetSyncDomainOfInterface(methodData.ConfigObject);

			if (syncDomain != null)
			{
				Siemens.Welrator.HwConfiguration.PNFunctions.Common.CompileUtility.FillPdSyncDataStruct(methodData, methodData.ConfigObject, syncDomain, Siemens.Welrator.HwConfiguration.Basics.Utilities.PnInterfaceType.Decentral);
			}
			else
			{
				methodData.ReturnValue = false;
			}
		}

		/// <summary>
		/// Checks whether the given interfaceSubmodule has another type that is similar to a cpu9
		/// </summary>
		/// <param name="interfaceSubmodule">The interfaceSubmodule the check is performed for</param>
		/// <returns>True if the interfaceSubmodule is similar to a cpu9, otherwise return false</returns>
		protected virtual bool CheckOtherTypeWhichIsSimilarToCpu(IConfigBase interfaceSubmodule)
		{
			// A null submodule counts as not similar. Otherwise the attribute decides, falling
			// back to false when it cannot be read.
			if (interfaceSubmodule == null)
			{
				return false;
			}
            AttributeAccessCode code = new AttributeAccessCode();

            return interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIDevicePdevCheckSubordinateIoController", code,false);
		}

		/// <summary>
		/// Checks that maximal number of address mappings is not exceeded.
		/// </summary>
		/// <param name="checkData">the binding used for IF specific checks</param>
		private void CheckConsistencyAddressMapping(ICheckConsistencyMethodData checkData)
		{
			// No check runs when no virtual device is available. Each reported mapping number
			// produces one error entry, and the total count is then compared with the limit.
			IConfigBase iDevice = checkData.ConfigObject;
			PnIDeviceModel model = AddressMappingUtility.GetIDeviceModelFromInterface(iDevice);
			

			// Get the virtual device with the mapping.
			IConfigBase virtualDevice = IDeviceUtility.GetAvailableVirtualDevice(iDevice);
			if (virtualDevice == null)
			{
				return;
			}
			// Main variables used later on.
			int virtualSubmodulesCount;
			int addressMappingsSetting;
			List<int> addressMappingsNumbers;

			if (model == PnIDeviceModel.Modular)
			{
				// In the modular model, each virtual module is checked separately, with its
				// submodules sorted by position number. Each message names the submodule and the
				// module's slot position.
				IEnumerable<IConfigObject> virtualModules = NavigationUtilities.GetVirtualModules(virtualDevice);
				// As we have several modules with a single submodule each, it is necessary to set this variable!
				int virtualSubmodulePositionNumber = 0;

				foreach (IConfigBase virtualModule in virtualModules)
				{
					 addressMappingsNumbers = VirtualObjectsUtility.GetMultipleAddressMappingNumbers(VirtualObjectsUtility.GetVirtualSubmodulesOfModuleSorted(virtualModule, "PositionNumber"), model);
					virtualSubmodulePositionNumber = AttributeUtilities.GetPositionNumber(virtualModule);

					foreach (int mappingNumber in addressMappingsNumbers)
					{
						checkData.Log(iDevice,
										"PnFunctionsInterfaceSubmodulesFeedback",
										"CC_MultipleAddressMappingsModus3",
										new MessageCellParameters(null, Utility.GetNameWithContainer(iDevice), mappingNumber.ToString(), HeadingAddressMappingSubslot, virtualSubmodulePositionNumber.ToString(), HeadingAddressMappingSlot),
										"CC_MultipleAddressMappingsModus3");

						checkData.SetReturnCode(iDevice, ActionReturnCode.Error);
					}
				}
			}
			else
			{
				// Get the sorted number of the virtual submodules.
				List<IConfigBase> virtualSubmodules = VirtualObjectsUtility.GetVirtualSubmodulesSorted(virtualDevice, "PositionNumber");
				// Without a list of submodules the check cannot go on, so it throws instead of
				// reporting.
				if (virtualSubmodules == null)
				{
					throw new ArgumentException("Unable to retrieve virtual submodules.");
				}

				addressMappingsNumbers = VirtualObjectsUtility.GetMultipleAddressMappingNumbers(virtualSubmodules, model);
				// Choosing the right heading
				string heading = null;
				
				// Only the one-subslot model labels the conflict by slot; every other non-modular
				// model labels it by subslot.
				if (model != PnIDeviceModel.OneSubslot)
				{
					heading = HeadingAddressMappingSubslot;
				}
				else
				{
					heading = HeadingAddressMappingSlot;
				}

				foreach (int mappingNumber in addressMappingsNumbers)
				{
					checkData.Log(iDevice,
									"PnFunctionsInterfaceSubmodulesFeedback",
									"CC_MultipleAddressMappings",
									new MessageCellParameters(null, Utility.GetNameWithContainer(iDevice), mappingNumber.ToString(), heading),
									"CC_MultipleAddressMappings");

					checkData.SetReturnCode(iDevice, ActionReturnCode.Error);
				}

			}

			// The limit falls back to DefaultMaxAddressMappings when the attribute cannot be read.
			// For example, 10 virtual submodules against a limit of 8 logs the limit 8 and the
			// excess 2.
			virtualSubmodulesCount = NavigationUtilities.GetVirtualSubmodules(virtualDevice).Count;
			addressMappingsSetting = iDevice.AttributeAccess.GetAnyAttribute<int>("PnIDeviceMaxAddressMappings", new AttributeAccessCode(), DefaultMaxAddressMappings);
			if (virtualSubmodulesCount > addressMappingsSetting)
			{
				checkData.Log(iDevice, "PnFunctionsInterfaceSubmodulesFeedback", "CC_MAX_NUMBER_OF_ADDRESSMAPPING_EXCEEDED", new MessageCellParameters(null, addressMappingsSetting, virtualSubmodulesCount - addressMappingsSetting), m_PnIDeviceCommunication);
				checkData.SetReturnCode(iDevice, ActionReturnCode.Error);
			}
		}

		/// <summary>
		/// Checks whether the Central Pdev has a synchronization role with a number
		/// unequal to 0. An error is indicated if Central-Pdev is incorrectly
		/// configured in the operation function. 
		/// </summary>
		/// <param name="checkData">the binding used for IF specific checks.</param>
		private void CheckConsistencyIDeviceCentralPdevSynchronizationRole(ICheckConsistencyMethodData checkData)
		{
			IConfigBase iDevice = checkData.ConfigObject;

			// The check applies only to a central Pdev, where the decentral parametrization
			// attribute reads 0.
			if (iDevice.AttributeAccess.GetAnyAttribute("PnPdevParametrizationDecentral", new AttributeAccessCode(), (uint)0) == 0)
			{
				// only central Pdev!
				ICoreObject ioDevice = NavigationUtilities.GetIODevice(iDevice.ConfigObject.CoreObject, null);

				// Without an IO device there is no sync role to check. Any adjusted sync role
				// other than 0 is an error.
				if (ioDevice != null)
				{
					uint synchronizationNumber = (uint)PnAttributeUtility.GetAdjustedSyncRole(ioDevice);

					if (synchronizationNumber != 0)
					{
						checkData.Log(iDevice, "PnFunctionsInterfaceSubmodulesFeedback", "CC_IDEVICE_CENTRAL_PDEV_RTCLASS_OPERATION", new MessageCellParameters(null, (object[])null), m_PnIDeviceSynchronization);
						checkData.SetReturnCode(iDevice, ActionReturnCode.Error);
					}
				}
			}
		}

        /// <summary>
        /// Check transfer area consistency
        /// </summary>
        /// <param name="checkData">The binding used for IF specific checks.</param>
        protected void CheckConsistencyAvailableTransferArea(ICheckConsistencyMethodData checkData)
        {
            if (checkData == null)
            {
                return;
            }

            IConfigBase iDevice = checkData.ConfigObject;

            // Looks up the virtual input and output devices separately, since either may be
            // missing.
            IConfigBase virtualInputDevice = NavigationUtilities.GetVirtualIDevice(iDevice, true);
            IConfigBase virtualOutputDevice = NavigationUtilities.GetVirtualIDevice(iDevice, false);
            List<IConfigObject> virtualSubmodules = new List<IConfigObject>();

            if (virtualInputDevice != null)
            {
                virtualSubmodules.AddRange(NavigationUtilities.GetVirtualSubmodules(virtualInputDevice));
            }

            // The output device is consulted only when the input device supplied no submodules.
            // For example, no input submodules and 2 output submodules raise no error.
            if (virtualOutputDevice != null && virtualSubmodules.Count == 0)
            {
                virtualSubmodules.AddRange(NavigationUtilities.GetVirtualSubmodules(virtualOutputDevice));
            }

            // An error is logged only when neither virtual device has any submodule, meaning no
            // address area was assigned.
            if (virtualSubmodules.Count == 0)
            {
                checkData.Log(iDevice, "PnFunctionsInterfaceSubmodulesFeedback", "CC_IDEVICE_NO_ADDRESS_ASSIGNMENT", new MessageCellParameters(null, (object[])null), m_PnIDeviceCommunication);
                checkData.SetReturnCode(iDevice, ActionReturnCode.Error);
            }
        }
	}
}
