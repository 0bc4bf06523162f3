using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Addresses;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Facades;
using static Siemens.Welrator.HwConfiguration.PNFunctions.Common.SharedDeviceUtility;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.LogicalFilters;
using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SdbStrategy
{
	/// <summary>
	///  Represents the ACF for providing SDB strategy in the case of PN IO peripheral device which is assigned to an IO controller (vendor shared device).
	/// </summary>
	[Acf("AcfPnSharedDeviceSdbStrategy", 11, 0, 0, 0)]
	class AcfPnSharedDeviceSdbStrategy : AcfPnDeviceSdbStrategy
	{
		/// <summary>The attribute the API of a module or submodule is read from.</summary>
		private const string PnAPI = BusinessLogic.Constants.AttributeNames.PnAPI;
		private const string PnSubslotNumber = BusinessLogic.Constants.Attributes.PnSubslotNumber;
		private const string PnPdevParametrizationDecentral = BusinessLogic.Constants.AttributeNames.PnPdevParametrizationDecentral;
		private const string PnIoCIR_Supported = BusinessLogic.Constants.Attributes.PnIoCIR_Supported;
		private const string PnIoExternalSendClockFactor = BusinessLogic.Constants.AttributeNames.PnIoExternalSendClockFactor;

		/// <summary>
		/// Initializes a new instance of the <see cref="AcfPnSharedDeviceSdbStrategy"/> class.
		/// </summary>
		/// <param name="acfInfo">The interface.</param>
		public AcfPnSharedDeviceSdbStrategy(IAcfInfo acfInfo)
			: base(acfInfo)
		{
			m_MustCreateProxyAddressBlock = false;
			m_SharedDeviceUtility = new SharedDeviceUtilityFacade();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AcfPnSharedDeviceSdbStrategy"/> class.
		/// </summary>
		/// <param name="acfInfo">The interface.</param>
		/// <param name="sharedDeviceUtility">Facade for object ISharedDeviceUtility.</param>
		public AcfPnSharedDeviceSdbStrategy(IAcfInfo acfInfo, ISharedDeviceUtility sharedDeviceUtility)
			: this(acfInfo)
		{
			m_SharedDeviceUtility = sharedDeviceUtility;
		}


		/// <summary>
		/// ParamData format .
		/// </summary>
		public override IList<byte[]> GetParamData()
		{
			// The blocks of each parameter module are appended in the iteration order of
			// Parameters.Keys. A null Parameters yields an empty list, not null.
			IList<byte[]> result = new List<byte[]>();

			if (Parameters != null)
			{
				foreach (var module in Parameters.Keys)
				{
					result = result.Concat(GenerateParameterDataBlock(module)).ToList();
				}
			}

			return result;
		}

		/// <summary>
		/// Generates the parameter data block.
		/// </summary>
		/// <param name="module">The module.</param>
		private IList<byte[]> GenerateParameterDataBlock(IConfigObject module)
		{
			int ioType = module.AttributeAccess.GetAnyAttribute<int>(DeviceItemData.IoType, new AttributeAccessCode(), 0);
			ParameterDataBlockStruct parameterDataBlockStruct = Parameters[module];
			IList<byte[]> result = new List<byte[]>
			{
				parameterDataBlockStruct.ToByteArray
			};

			// Below project compatibility major version 13, a module with both input and output
			// bits set (ioType & 3 == 3) can get its parameter block emitted a second time,
			// directly after the first copy.
			if (module.ConfigObject.HwcnBasicsFacade.ReleaseManagementService.ProjectCompatibilityVersion.Major < 13 && ((ioType & 3) == 3))
			{
				IPropertyContainer firstAddress;
				IPropertyContainer lastAddress;
				bool hasAsymmetricSubslots;
				AddressUtility.GetAddressObjectsOfModule(module.ConfigObject.CoreObject, out firstAddress, out lastAddress, out hasAsymmetricSubslots);
				if (firstAddress != null)
				{
					int? offsetInBits = 0;
					// The second copy is added only when the first address starts on bit offset 0
					// and the block holds at least one dataset. A missing first dataset, or one
					// numbered 32816, qualifies.
					if (firstAddress.GetBitOffset(offsetInBits) == 0 && parameterDataBlockStruct.ParamBlockCount > 0)
					{
						ParameterDatasetStruct paramDataset = parameterDataBlockStruct.GetParamDataset(0);
						if (paramDataset == null || paramDataset.ParaDSNumber == 32816)
						{
							result.Add(parameterDataBlockStruct.ToByteArray);
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Get device's parameter data block.
		/// </summary>
		/// <returns>Device's parameter data block.</returns>
		public override byte[] GetPrmDataBlock()
		{
			// Parameters is dereferenced without a null check here, unlike GetParamData, so
			// callers must have filled it first.
			ICollection<IConfigObject> parameterModules = Parameters.Keys;
			List<byte> parameterDataBlock = new List<byte>();
			foreach (IConfigObject parameterModule in parameterModules)
			{
				int ioType = parameterModule.AttributeAccess.GetAnyAttribute<int>(DeviceItemData.IoType, new AttributeAccessCode(), 0);
				ParameterDataBlockStruct moduleParameterData = Parameters[parameterModule];
				parameterDataBlock.AddRange(moduleParameterData.ToByteArray);
				// A module with both input and output bits set contributes its block twice, but
				// only if it has an input address starting at bit offset 0. Otherwise it
				// contributes it once.
				if ((ioType & 3) == 3)
				{
					if (AddressUtility.GetAllAddresses(parameterModule.ConfigObject.CoreObject).FirstOrDefault(a => a.GetIoType() == IoType.ISInput && a.GetBitOffset(0) == 0) != null)
					{
						parameterDataBlock.AddRange(moduleParameterData.ToByteArray);
					}
				}
			}
			return parameterDataBlock.ToArray();
		}

		/// <summary>
		/// Creates IO entries for IOXS:ANY, MAP and IOCS:ANY
		/// </summary>
		/// <param name="inputPnFrameData">IO expected frame corresponding to the input submodule</param>
		/// <param name="outputPnFrameData">IO expected frame corresponding to the output submodule</param>
		/// <param name="inputRelatedObjects">Buffer for input cross-references</param>
		/// <param name="outputRelatedObjects">Buffer for output cross-references</param>
		/// <param name="api">APISubblock.</param>
		/// <param name="isAPDU">Indicates if APDU</param>
		protected override void CreateRelatedIOEntries(
			IPnFrameData inputPnFrameData,
			IPnFrameData outputPnFrameData,
			out byte[] inputRelatedObjects,
			out byte[] outputRelatedObjects,
			uint api,
			bool isAPDU)
		{
			IOCRAPISubblockStruct inputIocrApi = new IOCRAPISubblockStruct();
			IOCRAPISubblockStruct outputIocrApi = new IOCRAPISubblockStruct();
			inputIocrApi.API = outputIocrApi.API = api;
			// Modules are visited sorted relative to interfaceSubmodule, so entries inside each
			// IOCR API subblock follow that order.
			foreach (IConfigBase module in PnNavigationUtility.GetModulesFromCoreObjectsSorted(this.Modules, interfaceSubmodule))
			{
				AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
				int apiSlotNumber = module.AttributeAccess.GetAnyAttribute(DeviceItemData.PositionNumber, attributeAccessCode, 0);
				bool hasModuleInternalIOAddress = SdbUtility.HasModuleInOutOrDiagAddress(module);

				IList<IConfigBase> modulSubmodules = GetSubmodulesInternal(module);
				// A module with no assigned submodules, no own IO or diagnostic address and no
				// shared submodule is represented by itself at subslot 1. Otherwise the slot would
				// be missing from the related entries.
				if (modulSubmodules.Count == 0 && !hasModuleInternalIOAddress && !IsSharedSubmoduleExist(module.CoreObject))
				{
					int apiSubslotNumber = 1;

					// The continue skips the rest of this module, including the internal-address
					// step below. That step cannot apply here anyway, because
					// hasModuleInternalIOAddress is false on this branch.
					if (module.AttributeAccess.GetAnyAttribute<uint>(PnAPI, attributeAccessCode.GetNew(), 0) != api)
						continue;

					CreateRelatedEntries(module, apiSlotNumber, apiSubslotNumber, inputPnFrameData, outputPnFrameData, inputIocrApi, outputIocrApi, isAPDU);
				}
				else
				{
					foreach (var submodule in modulSubmodules)
					{
						// A submodule without a subslot attribute defaults to subslot 1, and only
						// submodules on the requested API are added.
						int apiSubslotNumber = submodule.AttributeAccess.GetAnyAttribute<int>(PnSubslotNumber, attributeAccessCode.GetNew(), 1);
						if (submodule.AttributeAccess.GetAnyAttribute<uint>(PnAPI, attributeAccessCode.GetNew(), 0) == api)
						{
							CreateRelatedEntries(submodule, apiSlotNumber, apiSubslotNumber, inputPnFrameData, outputPnFrameData, inputIocrApi, outputIocrApi, isAPDU);
						}
					}
				}

				// A non-virtual module with its own IO or diagnostic address gets an extra entry
				// at subslot 1, but only when it is assigned to the PLC being compiled. This can
				// happen in addition to its submodule entries.
				if (hasModuleInternalIOAddress && !DeviceItemType.IsVirtual(module) && IntegratedSharedIAndIoDeviceService.IsAssignedToPlc(module.CoreObject, CompileTarget))
				{
					int apiSubslotNumber = 1;
					if (module.AttributeAccess.GetAnyAttribute<uint>(PnAPI, attributeAccessCode.GetNew(), 0) == api)
					{
						CreateRelatedEntries(module, apiSlotNumber, apiSubslotNumber, inputPnFrameData, outputPnFrameData, inputIocrApi, outputIocrApi, isAPDU);
					}
				}
			}

			inputRelatedObjects = inputIocrApi.ToByteArray;
			outputRelatedObjects = outputIocrApi.ToByteArray;
		}

		/// <summary>
		///  Only create IOCS for NIOCR
		/// </summary>
		/// <param name="pnFrameData">IO expected frame corresponding to the IO NIOCR submodule</param>
		/// <param name="ioRelatedObjects">Buffer for input cross-references</param>
		/// <param name="api">APISubblock.</param>
		/// <param name="isAPDU">Indicates if APDU</param>
		protected override void CreateRelatedIOEntriesForNIOCR(
			IPnFrameData pnFrameData,
			out byte[] ioRelatedObjects,
			uint api,
			bool isAPDU)
		{
			IOCRAPISubblockStruct ioCrAPI = new IOCRAPISubblockStruct { API = api };

			// Only submodules assigned through the interface are considered for the NIOCR frame.
			// The modules come from the frame's core ids rather than from all modules.
			var assignedSubmodules = SubmoduleGranularUtility.AssignedSubmodules(interfaceSubmodule.CoreObject, interfaceSubmodule.HwcnBasicsFacade);

			foreach (var module in SubmoduleGranularUtility.GetFrameModulesSortedFromCoreIds(pnFrameData.CoreIds, assignedSubmodules, interfaceSubmodule))
			{
				AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
				int apiSlotNumber = SubmoduleGranularUtility.GetSlotNumberForNIOCRRelatedIOEntries(module);
				bool hasModuleInternalIOAddress = SdbUtility.HasModuleInOutOrDiagAddress(module);
				bool includesShareIOCoreInCacheData;
				IList<IConfigBase> modulSubmodules = GetSubmodulesInternalFromCacheNIOCR(module, assignedSubmodules, out includesShareIOCoreInCacheData);
				//Create IOCS entries for modules without submodules (since no modules of the IO device will be visible in the SubslotTable)
				if (modulSubmodules.Count == 0 && !hasModuleInternalIOAddress && !IsSharedSubmoduleExist(module.CoreObject) && !includesShareIOCoreInCacheData)
				{
					int apiSubslotNumber = 1;
					if (module.AttributeAccess.GetAnyAttribute<uint>(PnAPI, attributeAccessCode.GetNew(), 0) != api)
					{
						continue;
					}
					CreateRelatedEntriesForNIOCR(module, apiSlotNumber, apiSubslotNumber, pnFrameData, ioCrAPI, isAPDU);
				}
				else
				{
					foreach (var submodule in modulSubmodules)
					{
						int apiSubslotNumber = submodule.AttributeAccess.GetAnyAttribute<int>(PnSubslotNumber, attributeAccessCode.GetNew(), 1);
						if (submodule.AttributeAccess.GetAnyAttribute<uint>(PnAPI, attributeAccessCode.GetNew(), 0) == api)
						{
							CreateRelatedEntriesForNIOCR(submodule, apiSlotNumber, apiSubslotNumber, pnFrameData, ioCrAPI, isAPDU);
						}
					}
				}
				//Create IOCS entry for virtual subslots of module (since we ignore virtual submodules during submodule enumeration)
				if (hasModuleInternalIOAddress && !DeviceItemType.IsVirtual(module) && DeviceItemType.IsModule(module))
				{
					int apiSubslotNumber = 1;
					if (module.AttributeAccess.GetAnyAttribute<uint>(PnAPI, attributeAccessCode.GetNew(), 0) == api)
					{
						CreateRelatedEntriesForNIOCR(module, apiSlotNumber, apiSubslotNumber, pnFrameData, ioCrAPI, isAPDU);
					}
				}
			}

			ioRelatedObjects = ioCrAPI.ToByteArray;
		}

		/// <summary>
		/// Returns the SDB blocks needed for the system description of modules.
		/// </summary>
		public override void CreateModuleSubmoduleAddressEntries(IConfigObject module, IConfigBase submodule, bool vgaGenerationForIOXSDisabled, bool preConditionForInputAddressIsTheFirstInAddressTable)
		{
			AttributeAccessCode ac = new AttributeAccessCode();
			// The sort order here is the reverse of the one in CreateRelatedEntries: APDU
			// controllers get descending IO type for address entries but ascending IO type for
			// related entries.
			SortOrder order = IsAPDUController() ? SortOrder.IoTypeDesc : SortOrder.IoTypeAsc;
			uint parametrizationMode = interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(PnPdevParametrizationDecentral, ac.GetNew(), 0);
			// The flag is true for any nonzero parametrization mode, while the related-entry
			// methods test for exactly 1. With 0 meaning central and 1 meaning local, the two
			// agree only for those two values.
			List<IPropertyContainer> addressObjects = SdbUtility.GetAddressObjectsSorted_SharedDevice((IConfigObject)(submodule ?? module), order, parametrizationMode != 0/* 0:central param, 1:local param*/);

			bool useLogicalBaseAddress = true;
			int count = 1;

			foreach (var addressObj in addressObjects)
			{
				// Only the first successfully created entry uses the logical base address. Entries
				// that come back null neither consume that slot nor advance count.
				var entry = CreateAddressEntry(submodule ?? module, addressObj, vgaGenerationForIOXSDisabled, false, useLogicalBaseAddress);
				if (entry != null)
				{
					useLogicalBaseAddress = false; //only for the first entry should accour.
					// Because count starts at 1, the first non-null entry is flagged StartOfModule
					// and every later one gets 0. For example, three addresses give the flags
					// StartOfModule, 0, 0.
					if (count <= 1)    //StartOfModule
					{
						entry.AddressFlags = (uint)AddressFlag.StartOfModule;
					}
					else
					{
						entry.AddressFlags = 0;
					}

					entry.SlotNumber = module.AttributeAccess.GetAnyAttribute<int>(DeviceItemData.PositionNumber, ac.GetNew(), 0);
					// Without a submodule the entry uses subslot 1. A submodule missing the
					// attribute also falls back to 1.
					entry.SubslotNumber = submodule != null ? submodule.AttributeAccess.GetAnyAttribute<int>(DeviceItemData.PnSubslotNumber, ac.GetNew(), 1) : 1;
					GetPnAPIForAddressBlock(submodule ?? module, entry);

					Addresses.Add(entry);
					count++;
				}
			}

			// Address-less modules still need an address entry on ASOM-based controllers, so a
			// dummy entry is added. Other controllers add nothing in this case.
			if (addressObjects.Count == 0 && IsControllerAsomBased)
			{
				var dummyEntry = CreateDummyAddressEntry(submodule ?? module, null, vgaGenerationForIOXSDisabled);
				dummyEntry.SlotNumber = module.AttributeAccess.GetAnyAttribute<int>(DeviceItemData.PositionNumber, ac.GetNew(), 0);
				dummyEntry.SubslotNumber = submodule != null ? submodule.AttributeAccess.GetAnyAttribute<int>(DeviceItemData.PnSubslotNumber, ac.GetNew(), 1) : 1;
				GetPnAPIForAddressBlock(submodule ?? module, dummyEntry);
				Addresses.Add(dummyEntry);
			}
		}

		/// <summary>
		/// Creates related IOCS entries
		/// </summary>
		/// <param name="module">module or headmoudle if only one module exists</param>
		/// <param name="slotNumber">slot number of the module</param>
		/// <param name="subslotNumber">assigned subslot number of the submodule</param>
		/// <param name="inputPnFrameData">IO expected frame corresponding to the input submodule</param>
		/// <param name="outputPnFrameData">IO expected frame corresponding to the output submodule</param>
		/// <param name="inputIocrApi">input IOCR API list on engineer side</param>
		/// <param name="outputIocrApi">output IOCR API list on engineer side</param>
		/// <param name="bAPDUController">If the IO cotroller is "Acyclic Fail-safe" - controller, true, otherwise false</param>
		public override void CreateRelatedEntries(
			IConfigBase module,
			int slotNumber,
			int subslotNumber,
			IPnFrameData inputPnFrameData,
			IPnFrameData outputPnFrameData,
			IOCRAPISubblockStruct inputIocrApi,
			IOCRAPISubblockStruct outputIocrApi,
			bool bAPDUController)
		{
			// The sort order follows the controller kind: ascending IO type for APDU controllers,
			// descending otherwise.
			SortOrder order = bAPDUController ? SortOrder.IoTypeAsc : SortOrder.IoTypeDesc;
			AttributeAccessCode ac = new AttributeAccessCode();
			uint parametrizationMode = interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(PnPdevParametrizationDecentral, ac, 0);
			List<IPropertyContainer> addressObjects = SdbUtility.GetAddressObjectsSorted_SharedDevice((IConfigObject)module, order, parametrizationMode == 1);
			foreach (var addressObj in addressObjects)
			{
				IoType ioType = addressObj.GetIoType();
				int length = addressObj.GetLengthInByte();

				// len is the IOXS status length for this IO type. In each IOCR, the data direction
				// carries data length plus status, and the opposite direction carries status only.
				// For example, a 4-byte input with len 1 gives 5 in the input IOCR and 1 in the
				// output IOCR.
				int len = Utility.GetIOXSLength(interfaceSubmodule, ioType, 1);
				// Diagnosis is treated like input. A type that has both the input and output bits
				// takes the input branch, because the else-if is never reached for it.
				if ((((int)ioType) & (int)IoType.ISDiagnosis) == (int)IoType.ISDiagnosis || (((int)ioType) & (int)IoType.ISInput) == (int)IoType.ISInput)
				{
					CreateRelatedIOEntry(slotNumber, subslotNumber, length + len, inputIocrApi, ioType, inputPnFrameData);
				}
				else if ((((int)ioType) & (int)IoType.ISOutput) == (int)IoType.ISOutput)
				{
					CreateRelatedIOEntry(slotNumber, subslotNumber, len, inputIocrApi, ioType, inputPnFrameData);
				}

				if ((((int)ioType) & (int)IoType.ISDiagnosis) == (int)IoType.ISDiagnosis || (((int)ioType) & (int)IoType.ISInput) == (int)IoType.ISInput)
				{
					CreateRelatedIOEntry(slotNumber, subslotNumber, len, outputIocrApi, ioType, outputPnFrameData);
				}
				else if ((((int)ioType) & (int)IoType.ISOutput) == (int)IoType.ISOutput)
				{
					CreateRelatedIOEntry(slotNumber, subslotNumber, length + len, outputIocrApi, ioType, outputPnFrameData);
				}
			}

			// On ASOM-based controllers a module without addresses still gets a status-only entry
			// in both IOCRs, typed as input.
			if (addressObjects.Count == 0 && IsControllerAsomBased)
			{
				// AS-i interface masters get no entry here, because the IO driver rejects a
				// zero-size IOCS or MAP.
				if (Subtype.Get(module).SystemASiInterfaceMaster)
				{
					    //do nothing since IO Driver will not accept IOCS or MAP with size 0
				}
				else
				{
					IoType ioType = (IoType)module.AttributeAccess.GetAnyAttribute<int>(DeviceItemData.IoType, new AttributeAccessCode(), 0);
					int len = Utility.GetIOXSLength(interfaceSubmodule, ioType, 1);
					CreateRelatedIOEntry(slotNumber, subslotNumber, len, inputIocrApi, IoType.ISInput, inputPnFrameData);
					CreateRelatedIOEntry(slotNumber, subslotNumber, len, outputIocrApi, IoType.ISInput, outputPnFrameData);
				}
			}
		}

		/// <summary>
		/// Creates related IOCS entries for fail-safe connection (NIOCR) 
		/// </summary>
		/// <param name="module">module or headmodule if only one module exists</param>
		/// <param name="slotNumber">slot number of the module</param>
		/// <param name="subslotNumber">assigned subslot number of the submodule</param>
		/// <param name="pnFrameData">IO expected frame corresponding to the input submodule</param>
		/// <param name="iocrApi">input IOCR API list on engineer side</param>
		/// <param name="bAPDUController">If the IO cotroller is "Acyclic Fail-safe" - controller, true, otherwise false</param>
		public override void CreateRelatedEntriesForNIOCR(
			IConfigBase module,
			int slotNumber,
			int subslotNumber,
			IPnFrameData pnFrameData,
			IOCRAPISubblockStruct iocrApi,
			bool bAPDUController)
		{
			SortOrder order = bAPDUController ? SortOrder.IoTypeAsc : SortOrder.IoTypeDesc;
			AttributeAccessCode ac = new AttributeAccessCode();
			uint parametrizationMode = interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(PnPdevParametrizationDecentral, ac, 0);
			List<IPropertyContainer> addressObjects = SdbUtility.GetAddressObjectsSorted_SharedDevice((IConfigObject)module, order, parametrizationMode == 1);
			foreach (var addressObj in addressObjects)
			{
				IoType ioType = addressObj.GetIoType();
				int length = addressObj.GetLengthInByte();

				int len = Utility.GetIOXSLength(interfaceSubmodule, ioType, 1);
				// An NIOCR frame has a single direction, so only the half matching FrameDirection
				// is written into the single API subblock.
				if (pnFrameData.FrameDirection == (int)IoIdentifier.Input)
				{
					if ((((int)ioType) & (int)IoType.ISDiagnosis) == (int)IoType.ISDiagnosis || (((int)ioType) & (int)IoType.ISInput) == (int)IoType.ISInput)
					{
						CreateRelatedIOEntryForNIOCR(slotNumber, subslotNumber, length + len, iocrApi, ioType, pnFrameData);
					}
					else if ((((int)ioType) & (int)IoType.ISOutput) == (int)IoType.ISOutput)
					{
						CreateRelatedIOEntryForNIOCR(slotNumber, subslotNumber, len, iocrApi, ioType, pnFrameData);
					}
				}
				if (pnFrameData.FrameDirection == (int)IoIdentifier.Output)
				{
					if ((((int)ioType) & (int)IoType.ISDiagnosis) == (int)IoType.ISDiagnosis || (((int)ioType) & (int)IoType.ISInput) == (int)IoType.ISInput)
					{
						CreateRelatedIOEntryForNIOCR(slotNumber, subslotNumber, len, iocrApi, ioType, pnFrameData);
					}
					else if ((((int)ioType) & (int)IoType.ISOutput) == (int)IoType.ISOutput)
					{
						CreateRelatedIOEntryForNIOCR(slotNumber, subslotNumber, length + len, iocrApi, ioType, pnFrameData);
					}
				}
			}

			// Only an input-typed status entry is made for the frame, whichever way the frame
			// points.
			if (addressObjects.Count == 0 && IsControllerAsomBased)//IOCS: IOX_S:None and ASOM-BASED controller
			{
				if (Subtype.Get(module).SystemASiInterfaceMaster)
				{
					    //do nothing since IO Driver will not accept IOCS or MAP with size 0
				}
				else
				{
					IoType ioType = (IoType)module.AttributeAccess.GetAnyAttribute<int>(DeviceItemData.IoType, new AttributeAccessCode(), 0);
					int len = Utility.GetIOXSLength(interfaceSubmodule, ioType, 1);
					CreateRelatedIOEntryForNIOCR(slotNumber, subslotNumber, len, iocrApi, IoType.ISInput, pnFrameData);
				}
			}
		}

		/// <summary>
		/// Creates related IOCS entries ewitout API
		/// </summary>
		/// <param name="module">module or headmodule if only one module exists</param>
		/// <param name="slotNumber">slot number of the module</param>
		/// <param name="subslotNumber">assigned subslot number of the submodule</param>
		/// <param name="inputPnFrameData">IO expected frame corresponding to the input submodule</param>
		/// <param name="outputPnFrameData">IO expected frame corresponding to the output submodule</param>
		/// <param name="inputIocrApi">input IOCR API list on engineer side</param>
		/// <param name="outputIocrApi">output IOCR API list on engineer side</param>
		/// <param name="bAPDUController">If the IO cotroller is "Acyclic Fail-safe" - controller, true, otherwise false</param>
		public override void CreateRelatedEntriesNoApi(
			IConfigBase module,
			int slotNumber,
			int subslotNumber,
			IPnFrameData inputPnFrameData,
			IPnFrameData outputPnFrameData,
			IOCRRelatedSubblockStructV1_0 inputIocrApi,
			IOCRRelatedSubblockStructV1_0 outputIocrApi,
			bool bAPDUController)
		{
			SortOrder order = bAPDUController ? SortOrder.IoTypeAsc : SortOrder.IoTypeDesc;
			// The variants without an API use a fixed status length of 1 rather than
			// GetIOXSLength, and always pass false for decentral parametrization.
			List<IPropertyContainer> addressObjects = SdbUtility.GetAddressObjectsSorted_SharedDevice((IConfigObject)module, order, false);
			foreach (var addressObj in addressObjects)
			{
				IoType ioType = addressObj.GetIoType();
				int length = addressObj.GetLengthInByte();

				if ((((int)ioType) & (int)IoType.ISDiagnosis) == (int)IoType.ISDiagnosis || (((int)ioType) & (int)IoType.ISInput) == (int)IoType.ISInput)
				{
					CreateRelatedIOEntry(slotNumber, subslotNumber, length + 1, inputIocrApi, ioType, inputPnFrameData);
				}
				else if ((((int)ioType) & (int)IoType.ISOutput) == (int)IoType.ISOutput)
				{
					CreateRelatedIOEntry(slotNumber, subslotNumber, 1, inputIocrApi, ioType, inputPnFrameData);
				}

				if ((((int)ioType) & (int)IoType.ISDiagnosis) == (int)IoType.ISDiagnosis || (((int)ioType) & (int)IoType.ISInput) == (int)IoType.ISInput)
				{
					CreateRelatedIOEntry(slotNumber, subslotNumber, 1, outputIocrApi, ioType, outputPnFrameData);
				}
				else if ((((int)ioType) & (int)IoType.ISOutput) == (int)IoType.ISOutput)
				{
					CreateRelatedIOEntry(slotNumber, subslotNumber, length + 1, outputIocrApi, ioType, outputPnFrameData);
				}
			}

			if (addressObjects.Count == 0 && IsControllerAsomBased)
			{
				// Each fallback entry takes the frame data of the subblock it is placed in.
				CreateRelatedIOEntry(slotNumber, subslotNumber, 1, inputIocrApi, IoType.ISInput, inputPnFrameData);
				CreateRelatedIOEntry(slotNumber, subslotNumber, 1, outputIocrApi, IoType.ISInput, outputPnFrameData);
			}
		}

		/// <summary>
		/// Creates related IOCS entries for fail-safe connection (NIOCR)
		/// </summary>
		/// <param name="module">Individual Proxy Module.</param>
		/// <param name="slotNumber">slot number of the module.</param>
		/// <param name="subslotNumber">assigned subslot number of the submodule.</param>
		/// <param name="pnFrameData">IO expected frame corresponding to the input NIOCR submodule</param>
		/// <param name="iocrApi">input IOCR API list on engineer side</param>
		/// <param name="bAPDUController">If the IO cotroller is "Acyclic Fail-safe" - controller, true, otherwise false</param>
		public override void CreateRelatedEntriesForNIOCRNoApi(
			IConfigBase module,
			int slotNumber,
			int subslotNumber,
			IPnFrameData pnFrameData,
			IOCRRelatedSubblockStructV1_0 iocrApi,
			bool bAPDUController)
		{
			SortOrder order = bAPDUController ? SortOrder.IoTypeAsc : SortOrder.IoTypeDesc;
			// bitOffset stays null, so GetLengthInByte is called with a null offset for every
			// address.
			int? bitOffset = null;
			List<IPropertyContainer> addressObjects = SdbUtility.GetAddressObjectsSorted_SharedDevice((IConfigObject)module, order, false);
			foreach (var addressObj in addressObjects)
			{
				IoType ioType = addressObj.GetIoType();
				int length = addressObj.GetLengthInByte(bitOffset);
				if (pnFrameData.FrameDirection == (int)IoIdentifier.Input)
				{
					if ((((int)ioType) & (int)IoType.ISDiagnosis) == (int)IoType.ISDiagnosis || (((int)ioType) & (int)IoType.ISInput) == (int)IoType.ISInput)
					{
						CreateRelatedIOEntryForNIOCR(slotNumber, subslotNumber, length + 1, iocrApi, ioType, pnFrameData);
					}
					else if ((((int)ioType) & (int)IoType.ISOutput) == (int)IoType.ISOutput)
					{
						CreateRelatedIOEntryForNIOCR(slotNumber, subslotNumber, 1, iocrApi, ioType, pnFrameData);
					}
				}
				if (pnFrameData.FrameDirection == (int)IoIdentifier.Output)
				{
					if ((((int)ioType) & (int)IoType.ISDiagnosis) == (int)IoType.ISDiagnosis || (((int)ioType) & (int)IoType.ISInput) == (int)IoType.ISInput)
					{
						CreateRelatedIOEntryForNIOCR(slotNumber, subslotNumber, 1, iocrApi, ioType, pnFrameData);
					}
					else if ((((int)ioType) & (int)IoType.ISOutput) == (int)IoType.ISOutput)
					{
						CreateRelatedIOEntryForNIOCR(slotNumber, subslotNumber, length + 1, iocrApi, ioType, pnFrameData);
					}
				}
			}

			if (addressObjects.Count == 0 && IsControllerAsomBased)
			{
				CreateRelatedIOEntryForNIOCR(slotNumber, subslotNumber, 1, iocrApi, IoType.ISInput, pnFrameData);
			}
		}


		/// <summary>
		/// Creates subslot data object
		/// </summary>
		/// <param name="submodule">device item which is a submodule</param>
		/// <param name="dummySubmodule">true if the submodule is a dummy</param>
		/// <param name="bAPDUController">If the IO cotroller is "Acyclic Fail-safe" - controller, true, otherwise false</param>
		protected override ARConfigSubslotStruct CreateSubslotData(IConfigBase submodule, bool dummySubmodule, bool bAPDUController/*because CommonIOCRParameters.UsedInLocalIOCR.PNIOCR_FS_Length is stored in controller IF instead of fail-safe submodule.*/)
		{
			// The APDU flag is always passed as true, because PNIOCR_FS_Length is stored on the
			// controller interface rather than on the fail-safe submodule.
			return base.CreateSubslotData(submodule, dummySubmodule, true);
		}

		protected override IPropertyContainer GetAddressCoreObjectPC(IConfigBase submodule, IPropertyContainer addressObj, IoType io, bool inputAddressIsTheFirstInAddressTable)
		{
			return GetBaseAddressPC(addressObj, submodule, interfaceSubmodule, io);
		}

		protected override AddressTableEntryStruct FindLowestSubslotAddressEntry(IList<AddressTableEntryStruct> addresses, bool bAPDU, int ioType, bool inputAddressIsTheFirstInAddressTable)
		{
			// Without APDU the first entry is returned as is, which requires a non-empty list.
			// With APDU the smallest subslot number wins, and on a tie the earliest entry is kept.
			if (!bAPDU)
			{
				return addresses[0];
			}
			AddressTableEntryStruct lowestAddressEntry = addresses[0];
			foreach (AddressTableEntryStruct addressEntry in addresses)
			{
				if (addressEntry.SubslotNumber < lowestAddressEntry.SubslotNumber)
				{
					lowestAddressEntry = addressEntry;
				}
			}
			return lowestAddressEntry;
		}

		private static IPropertyContainer GetBaseAddressPC(IPropertyContainer addressObj, IConfigBase module, IConfigObject interfaceSubmodule, IoType ioType)
		{
			bool hasAsymmetricSubslots;
			IPropertyContainer firstContainer, lastContainer;
			AddressUtility.GetAddressObjectsOfModule(module.ConfigObject.CoreObject, out firstContainer, out lastContainer, out hasAsymmetricSubslots);

			// For a head module, the first and last containers come from its first non-interface
			// submodule, in sorted order, instead of from the head module itself.
			if (DeviceItemType.IsHeadmodule(module))
			{
				foreach (var submodule in PnNavigationUtility.GetSubmodulesSorted(module.ConfigObject))
				{
					if (!DeviceItemType.Get(submodule).InterfaceSubmodule)
					{
						AddressUtility.GetAddressObjectsOfModule(submodule.CoreObject, out firstContainer, out lastContainer, out hasAsymmetricSubslots);
						break;
					}
				}
			}

			// When a virtual I-device exists, diagnosis addresses are taken from the
			// decentral-parametrization diagnostic address instead of addressObj.
			if (NavigationUtilities.GetVirtualIDevice(interfaceSubmodule.ConfigObject, false) != null && ioType == IoType.ISDiagnosis)
			{
				return SdbUtility.GetDiagAddrIfPdevParamDecentral(module.ConfigObject);/*Since diag addr would be the natural basis*/
			}

			// addressObj is returned only if the module, or the chosen submodule, has any address
			// object. Otherwise the result is null.
			if (firstContainer != null || lastContainer != null)
			{
				return addressObj;
			}

			return null;
		}


		/// <summary>
		/// Determines the AR type of the device.
		/// </summary>
		/// <returns>The AR type.</returns>
		public override ushort GetArType()
		{
			IDecentralInterfaceSystemRedundancy dif = interfaceSubmodule.ConfigObject.AcfManager.GetSingleAcfByInterface(typeof(IDecentralInterfaceSystemRedundancy)) as IDecentralInterfaceSystemRedundancy;
			if (dif != null)
			{
				// A recognized system redundancy level decides the AR type on its own. Any other
				// level falls through to the CIR checks below.
				switch (dif.RedundancyLevel())
				{
					case RedundancyLevel.SystemRedundancyS2:
					case RedundancyLevel.ConfigurationError:
						return (ushort)ArType.IOCARSingle;

					case RedundancyLevel.SystemRedundancyS2Master:
					case RedundancyLevel.SystemRedundancyS2Slave:
						return (ushort)ArType.IOCARSR;
				}
			}

			IConfigBase controllerInterfaceSubmoduleParent = controllerInterfaceSubmodule.LinkAccess.GetLinkedObject((int)BaseDeviceItemData.Container);
			IConfigBase interfaceSubmoduleParent = interfaceSubmodule.LinkAccess.GetLinkedObject((int)BaseDeviceItemData.Container);
			bool controllerSupportsIOCR = controllerInterfaceSubmoduleParent.AttributeAccess.GetAnyAttribute<bool>(PnIoCIR_Supported, new AttributeAccessCode(), false);
			bool deviceSupportsIOCR = interfaceSubmoduleParent.AttributeAccess.GetAnyAttribute<bool>(PnIoCIR_Supported, new AttributeAccessCode(), false);
			// The SR type needs CIR support on both the controller and the device. If only the
			// controller supports it, the result is Single, even if RT class 3 applies.
			if (controllerSupportsIOCR && deviceSupportsIOCR)
			{
				return (ushort)ArType.IOCARSR;
			}
			if (controllerSupportsIOCR)
			{
				return (ushort)ArType.IOCARSingle;
			}

			// RTC3 is chosen only for an RT class 3 frame list on a device assigned to the PLC
			// being compiled.
			if (SdbUtility.GetRtClassfromFrameDataList(interfaceSubmodule) == PnRtClass.RtClass3
				&& IntegratedSharedIAndIoDeviceService.IsAssignedToPlc(interfaceSubmodule.CoreObject, CompileTarget))
			{
				return (ushort)ArType.IOCARSingleRTC3;
			}

			return (ushort)ArType.IOCARSingle;
		}

		/// <summary>
		/// Gets the submodules in the provided module.
		/// </summary>
		/// <param name="module">The configuration object of a module.</param>
		/// <returns>
		/// A list of the configuration object of submodules with would be identified by GSD and an index between 0x0001 – 0x7FFF of ACF Meta.
		/// </returns>
		protected override IList<IConfigBase> GetSubmodulesInternal(IConfigBase module)
		{
			List<IConfigBase> subModules = new List<IConfigBase>();

			// Submodules not assigned to the compiled PLC are dropped. Every count and enumeration
			// that relies on this method sees only assigned submodules.
			foreach (var subModule in base.GetSubmodulesInternal(module))
			{
				if (IntegratedSharedIAndIoDeviceService.IsAssignedToPlc(subModule.CoreObject, CompileTarget))
				{
					subModules.Add(subModule);
				}
			}

			return subModules;
		}

		protected override IList<IConfigBase> GetModulesInternal()
		{
			return PnNavigationUtility.GetModulesSorted(this.interfaceSubmodule, new IntegratedSharedAssignmentFilter());
		}

		protected override IList<ICoreObject> GetModulesInternalCore()
		{
			return PnNavigationUtility.GetModulesSortedCore(this.interfaceSubmodule.CoreObject, new IntegratedSharedAssignmentFilter());
		}

		public override void GetSlotCountAndMaxSlotNumber(out ushort slotCount, out ushort maxSlotNumber)
		{
			slotCount = 0;
			maxSlotNumber = 0;
			foreach (var module in this.GetModules())
			{
				IConfigBase configObject = (IConfigBase)module;
				// A slot counts if it has assigned submodules or no shared submodule. This matches
				// the modules that produce related entries above. maxSlotNumber stays 0 when no
				// module counts.
				if (GetSubmodulesInternal(configObject).Count != 0 || !IsSharedSubmoduleExist(configObject.CoreObject))
				{
					++slotCount;
					ushort slotNumber = GetSlotNumber(module);
					if (slotNumber > maxSlotNumber)
					{
						maxSlotNumber = slotNumber;
					}
				}
			}
		}

		protected override bool IsSharedSubmoduleExist(ICoreObject module)
		{
			return SharedDeviceUtility.IsSharedSubmoduleExist(module, AcfManager.ConfigObject.HwcnBasicsFacade, CompileTarget);
		}

		protected override bool CreateLogicalAddressBlocks(object moduleObject, bool preConditionForInputAddressIsTheFirstInAddressTable)
		{
			IConfigObject module = moduleObject as IConfigObject;

			ObjectId id = module.ConfigObject.CoreObject.Id;
			// Only the first module in Modules arms the proxy flag. An empty Modules leaves it
			// unchanged, through the null-conditional defaulting to false.
			if (Modules.FirstOrDefault()?.Id.Equals(id) ?? false)
			{
				//create proxy entry
				//create only one proxy entry
				m_MustCreateProxyAddressBlock = true;
			}

			// Returning early when there are no addresses leaves the flag armed, so the proxy
			// entry goes to the next module that has addresses.
			if (Addresses.Count == 0)
			{
				return false;
			}

			CreateMAPAddressEntry(module, preConditionForInputAddressIsTheFirstInAddressTable);

			if (m_MustCreateProxyAddressBlock)
			{
				CreateStationProxyAddressEntry(module);
				// Clearing the flag ensures at most one proxy entry per arming.
				m_MustCreateProxyAddressBlock = false;
			}

			return true;
		}

		public override bool IsARRecordSupported(out bool active)
		{
			bool isARSupported = base.IsARRecordSupported(out active);
			AttributeAccessCode ac = new AttributeAccessCode();
			// The value read here is discarded. The read only checks through ac whether the
			// interface carries a SharedIoAssignment attribute at all.
			interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("SharedIoAssignment", ac, 0);
			// Devices without that attribute keep the base result. Shared devices not assigned to
			// this PLC always report the AR record as inactive.
			if (ac.IsOkay && !IntegratedSharedIAndIoDeviceService.IsAssignedToPlc(interfaceSubmodule.CoreObject, CompileTarget))
			{
				active = false;
			}
			return isARSupported;
		}

		/// <summary>
		/// Interprets received CR blocks
		/// </summary>
		/// <param name="ioDeviceConnector">connector of the IO device</param>
		/// <param name="ioDeviceInterfaceSubmodule">plugged interface submodule of the IO device</param>
		/// <param name="data">data byte array</param>
		protected override void InterpretCRBlock(IConfigObject ioDeviceConnector, IConfigBase ioDeviceInterfaceSubmodule, byte[] data)
		{
			// The base interpretation runs even when data is null. Only the shared-device handling
			// below needs the block.
			base.InterpretCRBlock(ioDeviceConnector, ioDeviceInterfaceSubmodule, data);
			if (data == null)
			{
				return;
			}
			IOCREntryStruct ioCREntry = new IOCREntryStruct(data);
			// Only input CR blocks carry the send clock factor applied here.
			if (ioCREntry.IOCRType != (int)CrReference.Input)
				return;

			// The external send clock factor is written only when this controller owns the device
			// and parametrization is allowed for it.
			if (m_SharedDeviceUtility.GetSharedAccess(ioDeviceInterfaceSubmodule.CoreObject) == SharedIoAssignment.OwnedByCurrentIO && !m_SharedDeviceUtility.IsParametrizationDisallowed(ioDeviceInterfaceSubmodule.CoreObject, ioDeviceInterfaceSubmodule.HwcnBasicsFacade))
				ioDeviceInterfaceSubmodule.AttributeAccess.SetAnyAttribute<long>(PnIoExternalSendClockFactor, ioCREntry.SendClockFactor);
		}

		/// <summary>
		/// Get Device APIs
		/// </summary>
		/// <returns>Device APIs</returns>
		public override uint[] GetAPIs()
		{
			// APIs is rebuilt on every call, so duplicate APIs collapse into one. The order of the
			// returned array follows the HashSet and is not guaranteed.
			APIs = new HashSet<uint>();
			foreach (ICoreObject module in Modules)
			{
				IConfigBase configObject = interfaceSubmodule.ConfigObject.HwcnBasicsFacade.GetConfigObject(module);
				IList<IConfigBase> submodules = GetSubmodulesInternalFromCache(configObject);
				AttributeAccessCode attributeAccessCode = new AttributeAccessCode();

				foreach (IConfigBase submodule in submodules)
				{
					uint api = submodule.AttributeAccess.GetAnyAttribute<uint>(PnAPI, attributeAccessCode, 0);
					APIs.Add(api);
				}
				//Add the default API of the given module if it has no assigned submodule and no vendor shared subslot
				//Custom shared subslots or submodules added by cloning a shared device would not allow any submodule for any API
				//But default shared subslot can (in the case of Master Non-assigned) allow API 0 and should not be counted.
				if (submodules.Count == 0 && !FindSubModule(module, SharedIoAssignment.OwnedByCurrentIO, interfaceSubmodule.HwcnBasicsFacade, out _, CompileTarget))
				{
					uint api = configObject.AttributeAccess.GetAnyAttribute<uint>(PnAPI, attributeAccessCode.GetNew(), 0);
					APIs.Add(api);
				}
			}
			return APIs.ToArray();
		}


		private enum IoIdentifier
		{
			/// <summary>
			/// Compared with FrameDirection, so Input must remain 0 and Output 1.
			/// </summary>
			Input = 0,

			Output
		}

		private enum CrReference
		{
			/// <summary>
			/// Compared with IOCRType from the received block, where input is 1.
			/// </summary>
			Input = 1,

			Output
		}

		private bool m_MustCreateProxyAddressBlock;

		private ISharedDeviceUtility m_SharedDeviceUtility;
	}
}
