/*
 * Uploads parameter and address tables read back from a device into the configuration objects of
 * that device, and supplies the device-side data used when device data blocks are built.
 * InterpretParameterTable maps every (slot, subslot) pair to a configuration object through
 * CollectObjectsInDevice, finds each address block's parameter block by offset, and sends its
 * datasets down three paths: one dataset at a time, as a rebuilt parameter block passed to the
 * SetParameterBlock method, or to the handlers for the isochronous and CIM SNMP records. The other
 * methods answer capability queries, build station name aliases from port links, serve cached data
 * records and clear those caches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.Utilities.Language.TypeConversion;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess;
using Siemens.Welrator.HwConfiguration.Basics.Structs;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.MachineTailor;
using Siemens.Welrator.HwConfiguration.BusinessLogic.ActionDlcs.CreateDeviceSdbDatablockFromDevice;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Model;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Sdb.Parser.DeviceSdb;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities.Exceptions;
using Siemens.Welrator.HwConfiguration.HwcnTypes.BasicsTypes;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNBase.Interpreter.PnDeviceSdb2003DB;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies.SubslotDataCreator;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Transfer;
using static Siemens.Welrator.HwConfiguration.PNFunctions.Common.Utility;
using Siemens.Welrator.HwConfiguration.PNFunctions.Core;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.AccessPoint_core.Interpreter;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IOCRs_core.Interpreter;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SecurityClass.Interpreter;
using Siemens.Welrator.HwConfiguration.PNFunctions.Properties;
using Siemens.Welrator.HwConfiguration.VirtualObjectModel.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SdbStrategy
{
	internal partial class AcfPnDeviceSdbStrategy : AcfBase, IPnDeviceUploadStrategyScopeExtension, IPnDeviceSdbStrategy, IPnDeviceSdbStrategyBase, IPnDeviceSdbUploadStrategy, IPnDeviceUploadStrategyExtension, ISubslotDataCreatorHelper
	{
		public virtual void InterpretParameterTable(byte[] parameterTable, byte[] addressTable)
		{
			// The map is built once, before any table is parsed, so every address block below is
			// resolved against the same snapshot of modules and submodules.
			TwoKeyDictionary<int, int, IConfigObject> twoKeyDictionary = CollectObjectsInDevice();
			IDeviceSdbParser deviceSdbParser = ((IConfigObject)AcfManager).ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.BusinessLogic.Sdb.Parser.DeviceSdb.DeviceSdbDlc", false) as IDeviceSdbParser;
			IAdrTab adrTab = deviceSdbParser.InitAdrTab(addressTable, 0, addressTable.Length);
			IParameterDaten parameterDaten = deviceSdbParser.InitParameterDaten(parameterTable, 0, parameterTable.Length);
			AttributeAccessCode authorization = new AttributeAccessCode();
			string anyAttribute = ((IConfigObject)((IConfigObject)AcfManager).ConfigObject).AttributeAccess.GetAnyAttribute("GSDFileName", authorization.GetNew(), string.Empty);
			// A module counts as GSD-based only if the GSDFileName read succeeds and returns a
			// non-empty name; a failed read with a default value does not count. This flag later
			// selects the longer dataset header in Upload_SetParameterToModule.
			bool isGsdModule = authorization.IsOkay && !string.IsNullOrEmpty(anyAttribute);
			// Parameter blocks are indexed by their BlockOffset so that each address block's
			// ParaDS_Offset can find its block directly. Two blocks with the same offset make
			// Dictionary.Add throw.
			Dictionary<int, IParameterDatenblock> dictionary = new Dictionary<int, IParameterDatenblock>();
			foreach (IParameterDatenblock parameterDatenBlock in parameterDaten.ParameterDatenBlocks)
			{
				dictionary.Add(parameterDatenBlock.BlockOffset, parameterDatenBlock);
			}
			foreach (IAdrBlock adrBlock in adrTab.AdrBlocks)
			{
				// An offset of zero means the address block has no parameter block, so it is
				// skipped.
				if (adrBlock.ParaDS_Offset == 0)
				{
					continue;
				}
				int slot = adrBlock.Slot;
				int subslot = adrBlock.Subslot;
				IConfigObject configObject = null;
				// The exact (slot, subslot) entry is preferred. Otherwise the module-level entry
				// stored under subslot -1 is used. For example, slot 2 subslot 5 with no submodule
				// entry falls back to key (2, -1) if the module was registered there.
				if (twoKeyDictionary.ContainsKey(slot, subslot))
				{
					configObject = twoKeyDictionary.GetValue(slot, subslot);
				}
				else if (twoKeyDictionary.ContainsKey(slot, -1))
				{
					configObject = twoKeyDictionary.GetValue(slot, -1);
				}
				if (configObject == null)
				{
					continue;
				}
				if (!dictionary.TryGetValue((int)adrBlock.ParaDS_Offset, out IParameterDatenblock value))
				{
					continue;
				}
				// Dataset 32816 is kept out of the general list, because only
				// Upload_IsochronBlock0x8030 handles it, further below.
				IEnumerable<IDataset> datasets = value.Datasets.Where((IDataset ds) => ds.ParaDS_Nr != 32816);
				// Ports and interface submodules also get each dataset uploaded on its own.
				// Dataset 94337 passes only its net data, and every other dataset passes its
				// complete data block, header included.
				if (UploadDatasetByDataset(configObject))
				{
					foreach (IDataset item in datasets)
					{
						if (item.ParaDS_Nr == 94337)
						{
							Utility.UploadOneDataset(item.ParaDS_Nr, item.GetDatasetNetto(), interfaceSubmodule, configObject);
						}
						else
						{
							Utility.UploadOneDataset(item.ParaDS_Nr, item.GetCompleteDataBlock(), interfaceSubmodule, configObject);
						}
					}
					// After the single uploads, only dataset numbers below 32768 go on into the
					// rebuilt parameter block. For other objects the full list, minus 32816, is
					// used.
					datasets = datasets.Where((IDataset ds) => ds.ParaDS_Nr < 32768);
				}
				Upload_SetParameterToModule(datasets, configObject, isGsdModule);
				// The isochronous and CIM SNMP datasets are looked up in the unfiltered list, so
				// they are found whichever branch ran above. Each handler returns at once when its
				// dataset is absent.
				IDataset isochronDS = value.Datasets.FirstOrDefault((IDataset ds) => ds.ParaDS_Nr == 32816);
				Upload_IsochronBlock0x8030(isochronDS, configObject);
				IDataset cimSnmpDataset = value.Datasets.FirstOrDefault((IDataset ds) => ds.ParaDS_Nr == 33280);
				Upload_CimSnmpAdjust(cimSnmpDataset, configObject);
			}
		}

		/// <summary>
		/// Turns on ClockSyncMode for the object. If the object refuses the attribute, it is set on
		/// its parent instead. The TI and TO values parsed from the dataset's net data are written,
		/// together with PnIsochron, to the interface submodule field, not to the object passed in.
		/// </summary>
		private void Upload_IsochronBlock0x8030(IDataset isochronDS, IConfigObject currentObject)
		{
			if (isochronDS == null)
			{
				return;
			}
			if (!currentObject.AttributeAccess.SetAnyAttribute("ClockSyncMode", true).IsOkay)
			{
				((IConfigObject)currentObject.LinkAccess.ParentObject).AttributeAccess.SetAnyAttribute("ClockSyncMode", true);
			}
			byte[] datasetNetto = isochronDS.GetDatasetNetto();
			IsochronModeDataBlockStruct isochronModeDataBlockStruct = new IsochronModeDataBlockStruct(datasetNetto);
			uint tI = isochronModeDataBlockStruct.TI;
			uint tO = isochronModeDataBlockStruct.TO;
			IConfigBase configBase = interfaceSubmodule;
			((IConfigObject)configBase).AttributeAccess.SetAnyAttribute("PnIsochron", true);
			((IConfigObject)configBase).AttributeAccess.SetAnyAttribute("PnIsoTi", tI);
			((IConfigObject)configBase).AttributeAccess.SetAnyAttribute("PnIsoTo", tO);
		}

		/// <summary>
		/// Returns true for ports and for interface submodules, and false for every other device
		/// item type.
		/// </summary>
		protected virtual bool UploadDatasetByDataset(IConfigObject currentObject)
		{
			DeviceItemType deviceItemType = DeviceItemType.Get(currentObject);
			if (!deviceItemType.Port)
			{
				return deviceItemType.InterfaceSubmodule;
			}
			return true;
		}

		/// <summary>
		/// The second parameter hides the interfaceSubmodule field. The caller passes the object
		/// resolved for the slot. Nothing is uploaded when either argument is null or the dataset
		/// has no net data.
		/// </summary>
		private void Upload_CimSnmpAdjust(IDataset cimSnmpDataset, IConfigObject interfaceSubmodule)
		{
			if (cimSnmpDataset == null || interfaceSubmodule == null)
			{
				return;
			}
			byte[] datasetNetto = cimSnmpDataset.GetDatasetNetto();
			if (datasetNetto.Length != 0)
			{
				CimSnmpAdjustRecordUploader cimSnmpAdjustRecordUploader = new CimSnmpAdjustRecordUploader();
				cimSnmpAdjustRecordUploader.Upload(interfaceSubmodule.ConfigObject.CoreObject, datasetNetto);
			}
		}

		/// <summary>
		/// Keys are the module's PositionNumber and the submodule's PnSubslotNumber. Both default
		/// to 0 when the attribute can't be read. Subslot -1 marks the module itself.
		/// </summary>
		protected virtual TwoKeyDictionary<int, int, IConfigObject> CollectObjectsInDevice()
		{
			List<IConfigBase> modules = ModulesAsConfigObject(((IConfigObject)AcfManager).ConfigObject.HwcnBasicsFacade);
			TwoKeyDictionary<int, int, IConfigObject> twoKeyDictionary = new TwoKeyDictionary<int, int, IConfigObject>();
			AttributeAccessCode authorization = new AttributeAccessCode();
			foreach (IConfigObject item in modules)
			{
				int anyAttribute = item.AttributeAccess.GetAnyAttribute("PositionNumber", authorization.GetNew(), 0);
				IList<IConfigBase> submodulesInternal = GetSubmodulesInternal((IConfigBase)item);
				// A module without submodules is always stored under its module key, because
				// address blocks for it can only resolve there.
				if (submodulesInternal == null || submodulesInternal.Count == 0)
				{
					twoKeyDictionary.SetValue(anyAttribute, -1, item);
					continue;
				}
				// A module that has submodules is also given a module-level entry, but only if it
				// has module addresses of its own.
				if (SdbUtility.HasModuleAddresses(item.ConfigObject.CoreObject))
				{
					twoKeyDictionary.SetValue(anyAttribute, -1, item);
				}
				foreach (IConfigObject item2 in submodulesInternal)
				{
					int anyAttribute2 = item2.AttributeAccess.GetAnyAttribute("PnSubslotNumber", authorization.GetNew(), 0);
					twoKeyDictionary.SetValue(anyAttribute, anyAttribute2, item2);
					// Objects linked to an interface submodule through its Elements collection get
					// their own entries under the same slot, keyed by their own PnSubslotNumber.
					if (!DeviceItemType.IsInterfaceSubmodule(item2))
					{
						continue;
					}
					foreach (IConfigObject linkedObject in item2.LinkAccess.GetObjectCollection((int)DeviceItemData.Elements))
					{
						anyAttribute2 = linkedObject.AttributeAccess.GetAnyAttribute("PnSubslotNumber", authorization.GetNew(), 0);
						twoKeyDictionary.SetValue(anyAttribute, anyAttribute2, linkedObject);
					}
				}
			}
			return twoKeyDictionary;
		}

		private void Upload_SetParameterToModule(IEnumerable<IDataset> datasets, IConfigObject configObject, bool isGsdModule)
		{
			// The header length comes from PnDsHeaderLength, with 6 as the default. A GSD module
			// that still reports 6 is moved to 8 bytes, which switches to the long header format
			// below.
			int headerLength = configObject.AttributeAccess.GetAnyAttribute("PnDsHeaderLength", new AttributeAccessCode(), 6);
			if (headerLength == 6 && isGsdModule)
			{
				headerLength = 8;
			}
			// Dataset headers start right after the 6-byte module block header. Payloads start
			// after all the headers, so each header can point forward to its data.
			int headerOffset = 6;
			// Buffer size is the 6-byte module block header plus, per dataset, one header of headerLength
			// bytes and its ParaDS_Len payload bytes. Example: two datasets of 10 and 4 bytes with
			// 8-byte headers give 6 + 18 + 12 = 36 bytes.
			byte[] parameterBlock = new byte[6 + datasets.Sum((IDataset ds) => ds.ParaDS_Len + headerLength)];
			// The datasets are enumerated again here and in the loop, so the filtered sequence
			// must give the same items each time for the sizes to match the buffer.
			int datasetCount = datasets.Count();
			WriteModuleBlockHeader(parameterBlock, 0, datasetCount);
			// With the existing example of 8-byte headers and payloads of 10 and 4 bytes, the
			// first header is at 6 and points to 22, holding data 22–31. The second header is at
			// 14 and points to 32, holding data 32–35.
			int blockoffset = 6 + headerLength * datasetCount;
			foreach (IDataset dataset in datasets)
			{
				// Short headers hold a 16-bit offset, an 8-bit number and an 8-bit length. Long
				// headers hold three 16-bit fields.
				if (headerLength < 8)
				{
					WriteDatasetHeader(parameterBlock, headerOffset, blockoffset, dataset.ParaDS_Nr, dataset.ParaDS_Len);
				}
				else
				{
					WriteDatasetHeaderLong(parameterBlock, headerOffset, blockoffset, dataset.ParaDS_Nr, dataset.ParaDS_Len);
				}
				// The net data is copied to the payload position, while the cursor moves by
				// ParaDS_Len. The two must agree, or later payloads shift or overrun the buffer.
				WriteDataset(parameterBlock, blockoffset, dataset.GetDatasetNetto());
				headerOffset += headerLength;
				blockoffset += dataset.ParaDS_Len;
			}
			// The block is handed to the object through its SetParameterBlock method, with
			// SdbVersion 0.
			IMethodData methodData = configObject.ConfigObject.HwcnBasicsFacade.CreateMethodData();
			methodData.Name = "SetParameterBlock";
			methodData.Arguments["SdbVersion"] = 0;
			methodData.Arguments["ParameterBlock"] = parameterBlock;
			configObject.BaseActions.CallMethod(methodData);
		}

		private void WriteModuleBlockHeader(byte[] data, int blockoffset, int ds_anz)
		{
			// Only the dataset count is written, at byte 3 of the header. Bytes 0–2 keep the zeros
			// of the new buffer.
			Transformator.Write8(data, blockoffset + 3, ds_anz);
		}

		private void WriteDatasetHeader(byte[] data, int blockoffset, int ds_offset, uint ds_nr, int ds_len)
		{
			Transformator.Write16(data, blockoffset, (ushort)ds_offset);
			// Number and length are cut to one byte each in this format.
			Transformator.Write8(data, blockoffset + 2, (int)ds_nr);
			Transformator.Write8(data, blockoffset + 3, ds_len);
		}

		private void WriteDatasetHeaderLong(byte[] data, int blockoffset, int ds_offset, uint ds_nr, int ds_len)
		{
			Transformator.Write16(data, blockoffset, (ushort)ds_offset);
			Transformator.Write16(data, blockoffset + 2, (int)ds_nr);
			Transformator.Write16(data, blockoffset + 4, ds_len);
		}

		private void WriteDataset(byte[] data, int blockoffset, byte[] dataset)
		{
			Array.Copy(dataset, 0, data, blockoffset, dataset.Length);
		}

		/// <summary>
		/// The checks run in order. If the controller can read PnExchangeWithoutMmcSupported and it
		/// is false, the answer is false at once. If the attribute can't be read, the checks go on.
		/// Next, PnIoExchangeWithoutMMC must be nonzero. Then a CP-specific answer wins when it has
		/// a value, otherwise the port-based answer does, and false is the result when neither has
		/// a value.
		/// </summary>
		public virtual bool IsExchangeWithoutMMCSupported()
		{
			AttributeAccessCode authorization = new AttributeAccessCode();
			bool exchangeSupported = ((IConfigObject)controllerInterfaceSubmodule).AttributeAccess.GetAnyAttribute("PnExchangeWithoutMmcSupported", authorization, defaultValue: false);
			if (authorization.IsOkay && !exchangeSupported)
			{
				return false;
			}
			if (!Convert.ToBoolean(((IConfigObject)controllerInterfaceSubmodule).AttributeAccess.GetAnyAttribute("PnIoExchangeWithoutMMC", authorization.GetNew(), 0u)))
			{
				return false;
			}
			SdbStrategyHelper sdbStrategyHelper = new SdbStrategyHelper();
			bool? cpSupported = sdbStrategyHelper.IsExchangeWithoutMMCSupportedCp(interfaceSubmodule);
			if (cpSupported.HasValue)
			{
				return cpSupported.Value;
			}
			bool? portsSupported = sdbStrategyHelper.IsExchangeWithoutMMCSupportedPorts(interfaceSubmodule, controllerInterfaceSubmodule);
			if (portsSupported.HasValue)
			{
				return portsSupported.Value;
			}
			return false;
		}

		/// <summary>
		/// Ports are visited in sorted order, so the alias entries follow port order. Docking ports
		/// give no entries. A port may add one entry for a programmable peer and then one entry for
		/// each linked partner port, named by SdbUtility.GetPortName.
		/// </summary>
		public IList<byte[]> GetStationNameAliases()
		{
			IList<byte[]> aliases = new List<byte[]>();
			IConfigObjectCollection portModules = NavigationUtilities.GetPortModules((IConfigObject)interfaceSubmodule);
			if (portModules.Count == 0)
			{
				return aliases;
			}
			List<IConfigBase> dockingPorts = ToolChangerUtility.GetDockingPorts((IConfigObject)interfaceSubmodule);
			foreach (IConfigBase item in NavigationUtilities.SortPortObjects(portModules))
			{
				if (dockingPorts.Contains(item))
				{
					continue;
				}
				if (MachineTailorUtility.IsProgrammablePeerEnabled((IConfigObject)item))
				{
					StationNameAliasEntryStruct stationNameAliasEntryStruct = new StationNameAliasEntryStruct
					{
						AliasName = string.Empty
					};
					aliases.Add(stationNameAliasEntryStruct.ToByteArray);
				}
				IConfigObjectCollection linkedObjects = ((IConfigObject)item).LinkAccess.GetLinkedObjects((int)DeviceItemData.PortToPorts, null);
				if (linkedObjects == null || linkedObjects.Count == 0)
				{
					continue;
				}
				foreach (IConfigBase item2 in linkedObjects)
				{
					StationNameAliasEntryStruct stationNameAliasEntryStruct2 = new StationNameAliasEntryStruct
					{
						AliasName = SdbUtility.GetPortName(item, item2)
					};
					aliases.Add(stationNameAliasEntryStruct2.ToByteArray);
				}
			}
			return aliases;
		}

		/// <summary>
		/// Returns the serialized cached parameter block for the module, or null when there is no
		/// cache or no entry for it.
		/// </summary>
		public byte[] GetDataRecords(object module)
		{
			if (Parameters == null)
			{
				return null;
			}
			if (Parameters.TryGetValue(module as IConfigObject, out ParameterDataBlockStruct value))
			{
				return value.ToByteArray;
			}
			return null;
		}

		/// <summary>
		/// Collections are cleared, not replaced, so any code holding these instances sees them
		/// empty. Single cached references are set to null so they are rebuilt on next use.
		/// ResetCompileTarget runs last.
		/// </summary>
		public virtual void ReleaseCaches()
		{
			if (Parameters != null)
			{
				Parameters.Clear();
			}
			if (configData != null)
			{
				configData.Clear();
			}
			m_tcc = null;
			m_itfController = null;
			m_Modules = null;
			m_IODevice = null;
			if (m_ConsistencyRecords != null)
			{
				m_ConsistencyRecords.Clear();
			}
			if (m_APIs != null)
			{
				m_APIs.Clear();
			}
			if (m_Submodules != null)
			{
				m_Submodules.Clear();
			}
			if (m_PnSubslotNumberSubmodules != null)
			{
				m_PnSubslotNumberSubmodules.Clear();
			}
			if (m_isPDevRequiredForSdb2003.HasValue)
			{
				m_isPDevRequiredForSdb2003 = null;
			}
			ResetCompileTarget();
		}

		/// <summary>
		/// ReturnValue is set to false before parsing, so an early return with a missing or
		/// non-byte-array argument leaves false. Block types 12547–12549, and any other unlisted
		/// value, are accepted without action. Any failure, including a missing argument key, is
		/// rethrown wrapped in PNFunctionsException.
		/// </summary>
		private void GenericMethodSetPnDeviceSdb2003XxxxDataBlock(IMethodData methodData)
		{
			if (methodData == null)
			{
				return;
			}
			try
			{
				methodData.ReturnValue = false;
				if (!(methodData.Arguments["PnDeviceSdb2003DataBlock"] is byte[] data))
				{
					return;
				}
				switch (Convert.ToInt32(methodData.Arguments["PnDeviceSdb2003DataBlockType"]))
				{
				case 12384:
					InterpretPnIODeviceDataBlock(data);
					break;
				case 12544:
					InterpretCommunicationData(data);
					break;
				case 12545:
					InterpretConfigurationData(data);
					break;
				case 12546:
					InterpretIOCRData(data);
					break;
				case 12547:
					break;
				case 12548:
					break;
				case 12549:
					break;
				}
			}
			catch (Exception ex)
			{
				throw new PNFunctionsException("GenericMethodSetPnDeviceSdb2003XxxxDataBlock", ex);
			}
		}

		/// <summary>
		/// Parses the DataRecordBlock argument and copies its accelerated-startup value to
		/// PnIoDeviceFSUPriority on the interface submodule. Parse failures are rethrown wrapped in
		/// PNFunctionsException.
		/// </summary>
		private void GenericMethodSetPNIODProperties(IMethodData methodData)
		{
			if (methodData == null)
			{
				return;
			}
			try
			{
				methodData.ReturnValue = false;
				byte[] dataRecord = methodData.Arguments["DataRecordBlock"] as byte[];
				IoDevicePropertiesStruct ioDevicePropertiesStruct = new IoDevicePropertiesStruct(dataRecord);
				((IConfigObject)interfaceSubmodule).AttributeAccess.SetAnyAttribute("PnIoDeviceFSUPriority", ioDevicePropertiesStruct.AcceleratedStartupProcedure);
			}
			catch (Exception ex)
			{
				throw new PNFunctionsException("GenericMethodSetPNIODProperties", ex);
			}
		}

		protected virtual IList<IConfigBase> GetModulesInternal()
		{
			return PnNavigationUtility.GetModulesSorted(interfaceSubmodule, null);
		}

		protected virtual IList<ICoreObject> GetModulesInternalCore()
		{
			return PnNavigationUtility.GetModulesSortedCore(interfaceSubmodule.CoreObject, null);
		}

		/// <summary>
		/// True only when the module's interface submodule is a direct child of the module and has
		/// an InterfaceOwner link.
		/// </summary>
		private bool IsModuleAnExternalInterfaceOfLinkedHM(IConfigBase module)
		{
			bool result = false;
			IConfigBase interfaceSubmodule = NavigationUtilities.GetInterfaceSubmodule((IConfigObject)module);
			if (interfaceSubmodule != null && ((IConfigObject)interfaceSubmodule).LinkAccess.ParentObject.Equals(module))
			{
				result = ((IConfigObject)interfaceSubmodule).LinkAccess.GetLinkedObject((int)DeviceItemBaseData.InterfaceOwner) != null;
			}
			return result;
		}

		/// <summary>
		/// The checks run in order: head module first, then CPU, then an external interface of a
		/// linked head module, then any other module. For a CPU, the list holds the virtual
		/// IDevice, if one exists, followed by its virtual submodules sorted by PositionNumber.
		/// Without a virtual IDevice the list is empty.
		/// </summary>
		protected virtual IList<IConfigBase> GetSubmodulesInternal(IConfigBase module)
		{
			if (DeviceItemType.IsHeadmodule((IConfigObject)module))
			{
				return PnNavigationUtility.GetHeadSubmodulesSorted(module);
			}
			if (DeviceItemType.IsCpu((IConfigObject)module))
			{
				List<IConfigBase> submodules = new List<IConfigBase>();
				IConfigBase virtualIDevice = NavigationUtilities.GetVirtualIDevice((IConfigObject)interfaceSubmodule, false);
				if (virtualIDevice != null)
				{
					submodules.Add(virtualIDevice);
					submodules.AddRange(VirtualObjectsUtility.GetVirtualSubmodulesSorted(virtualIDevice, "PositionNumber"));
				}
				return submodules;
			}
			if (IsModuleAnExternalInterfaceOfLinkedHM(module))
			{
				return PnNavigationUtility.GetHeadSubmodulesSorted(module);
			}
			return PnNavigationUtility.GetSubmodulesSorted(module);
		}

		private static int GetSingleStationNumber(IConfigObject itfDevice)
		{
			return AttributeUtilities.GetFirstPnStationNumber((IConfigObject)NavigationUtilities.GetIODevice(itfDevice, null));
		}

		/// <summary>
		/// The converter returns null for any source that isn't a U instead of throwing.
		/// </summary>
		private static Converter<T, U> DownCastConverter<T, U>() where T : class where U : class
		{
			return (T source) => source as U;
		}

		/// <summary>
		/// Returns false here. Derived strategies can override it to report shared submodules.
		/// </summary>
		protected virtual bool IsSharedSubmoduleExist(ICoreObject module)
		{
			return false;
		}

		/// <summary>
		/// Returns the node's NodeIPConfiguration value, or the value 0 when no node is found.
		/// </summary>
		private static NodeIPConfiguration GetNodeIPConfigurationFromInterface(IConfigBase interfaceSubmodule)
		{
			int structValue = 0;
			ICoreObject node = NavigationUtilities.GetNode(interfaceSubmodule.HwcnBasicsFacade, interfaceSubmodule.CoreObject, 3);
			if (node != null)
			{
				CoreAttributeAccess.GetAttributeFast(node, "NodeIPConfiguration", typeof(IPersistentExpandoData), out structValue, 0, false);
			}
			return (NodeIPConfiguration)structValue;
		}
	}
}
