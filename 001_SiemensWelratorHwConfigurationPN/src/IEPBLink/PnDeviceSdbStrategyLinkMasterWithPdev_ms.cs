/*
 * Builds the PROFINET startup and parameter records for a link device whose interface and port
 * submodules are configured as submodules of their own. A small wrapper exposes two protected
 * members of an ACF-based SDB strategy so this class can hand the parameter work to it. The link
 * strategy gives the head, interface and up to two port submodules fixed subslot numbers, and
 * builds one AR config subslot entry for each. It derives the startup mode, address mode, station
 * name aliases and feature flags from attributes on the interface submodule and its controller.
 * InitializePrmData must run before GetParamData or ParamDataLength, because it is the only place
 * that sets the ACF instance they call.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.CompilerServices;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SdbStrategy;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.MachineTailor;
using Siemens.Welrator.HwConfiguration.Model;
using PnStartupMode = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnStartupMode;
using PnSuppControllerStartupMode = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnSuppControllerStartupMode;
using PnIoOperatingMode = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnIoOperatingMode;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IEPBLink
{
    /// <summary>
    /// Re-exposes the base strategy's Parameters and GetParamSlotBlock as internal so the link
    /// strategy can fill parameter blocks through this ACF, which InitializePrmData looks up by the
    /// name given in the attribute.
    /// </summary>
    [Acf("AcfPnDeviceSdbStrategyWrapper", 13, 0, 0, 0)]
    internal class AcfPnDeviceSdbStrategyWrapper : AcfPnDeviceSdbStrategy
    {
        /// <summary>
        /// Passes straight through to the base dictionary; InitializePrmData assigns a new, empty
        /// one before any blocks are requested.
        /// </summary>
        internal IDictionary<IConfigObject, ParameterDataBlockStruct> Parameters
        {
            get
            {
                return base.Parameters;
            }
            set
            {
                base.Parameters = value;
            }
        }
        
        public AcfPnDeviceSdbStrategyWrapper(IAcfInfo acfInfo) : base(acfInfo)
        {
        }

        /// <summary>
        /// Forwards to the base implementation; InitializePrmData calls it once for each collected
        /// submodule.
        /// </summary>
        internal void GetParamSlotBlock(IConfigBase module)
        {
            base.GetParamSlotBlock(module);
        }
    }
    
    /// <summary>
    /// Link master strategy that reports the head, interface and port submodules as real subslots
    /// instead of only the DP-side dummy submodule.
    /// </summary>
    internal class PnDeviceSdbStrategyLinkMasterWithPdev : PnDeviceSdbStrategyLinkMaster
	{
		/// <summary>
		/// Two-entry cache filled on the first GetPort call: index 0 holds port 1 and index 1 holds
		/// port 2, and an entry stays null when that port does not exist.
		/// </summary>
		private IConfigObject[] m_Ports;
		/// <summary>
		/// Cached head submodule; while no submodule at position 0 is found it stays null, so every
		/// access searches again.
		/// </summary>
		private IConfigObject m_Head;
		/// <summary>
		/// Assigned only in InitializePrmData; GetParamData and ParamDataLength dereference it
		/// without a check.
		/// </summary>
		private AcfPnDeviceSdbStrategyWrapper m_StrategyAcf;
		private IDictionary<IConfigObject, ParameterDataBlockStruct> m_Parameters;
		protected virtual IDictionary<IConfigObject, ParameterDataBlockStruct> Parameters
		{
			get
			{
				return this.m_Parameters;
			}
			set
			{
				this.m_Parameters = value;
			}
		}
		/// <summary>
		/// Lazily finds the link module's submodule at position number 0; the first match wins and
		/// is cached for later calls.
		/// </summary>
		internal IConfigObject HeadSubmodule
		{
			get
			{
				if (this.m_Head == null)
				{
					foreach (IConfigObject current in NavigationUtilities.GetSubModules(this.linkModule.ConfigObject))
					{
						if (AttributeUtilities.GetPositionNumber(current) == 0)
						{
							this.m_Head = current;
							break;
						}
					}
				}
				return this.m_Head;
			}
		}
		public PnDeviceSdbStrategyLinkMasterWithPdev(IConfigObject ieSubmodule, IConfigObject itfController) : base(ieSubmodule, itfController)
		{
		}
		/// <summary>
		/// The active flag is read from the controller only when the controller reports support;
		/// otherwise it stays false.
		/// </summary>
		public override bool IsAllowNameOfStationOverwriteSupported(out bool isAllowNameOfStationActive)
		{
			isAllowNameOfStationActive = false;
			bool anyAttribute = this.ControllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnAllowOverwriteNoISupported", new AttributeAccessCode(), false);
			if (anyAttribute)
			{
				isAllowNameOfStationActive = this.ControllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnAllowOverwriteNoIActive", new AttributeAccessCode(), false);
			}
			return anyAttribute;
		}
		/// <summary>
		/// On the first call, caches the interface's port modules at positions 1 and 2, and a later
		/// port with the same position replaces an earlier one. A missing port gives null, and a
		/// portNr other than 1 or 2 throws IndexOutOfRangeException. The cache is never rebuilt.
		/// </summary>
		protected IConfigObject GetPort(int portNr)
		{
			if (this.m_Ports == null)
			{
				this.m_Ports = new IConfigObject[2];
				foreach (IConfigObject current in NavigationUtilities.GetPortModules(this.interfaceSubmodule))
				{
					int positionNumber = AttributeUtilities.GetPositionNumber(current);
					if (positionNumber > 0 && positionNumber < 3)
					{
						this.m_Ports[positionNumber - 1] = current;
					}
				}
			}
			return this.m_Ports[portNr - 1];
		}
		/// <summary>
		/// Any module other than the interface submodule comes back alone in a one-item list. For
		/// the interface, the sorted head submodules are returned, or the interface itself when
		/// there are none, so the result is never empty.
		/// </summary>
		public override IList<object> GetSubmodules(object module)
		{
			if (module as IConfigBase != this.interfaceSubmodule)
			{
				List<object> singleModule = new List<object>();
				singleModule.Add(module);
				return singleModule;
			}
			List<IConfigBase> submodules = new List<IConfigBase>(this.GetSubmodulesInternal((IConfigBase)module));
			if (submodules.Count == 0)
			{
				submodules.Add((IConfigBase)module);
			}
			// Turns the List<IConfigBase> into the List<object> the interface signature requires.
			return submodules.ConvertAll<object>(DownCastConverter<IConfigBase, object>());
		}
		/// <summary>
		/// Builds a converter that casts with "as", so an item that is not a U becomes null instead
		/// of throwing.
		/// </summary>
		private static Converter<T, U> DownCastConverter<T, U>() where T : class where U : class
		{
			return delegate(T value)
			{
				return value as U;
			};
		}
		/// <summary>
		/// The DP submodule keeps the base behaviour. Every other module is treated as an
		/// IConfigObject, and its parent's head submodules are returned sorted, so passing a
		/// non-IConfigObject throws InvalidCastException.
		/// </summary>
		protected override IList<IConfigBase> GetSubmodulesInternal(IConfigBase module)
		{
			if (module == this.dpSubmodule)
			{
				return base.GetSubmodulesInternal(module);
			}
			return PnNavigationUtility.GetHeadSubmodulesSorted(((IConfigObject)module).LinkAccess.ParentObject);
		}
		/// <summary>
		/// The head and DP submodules both map to 1, the interface to 32768, and ports 1 and 2 to
		/// 32769 and 32770; anything unmatched gets 0. The head is checked first, and the port
		/// checks may fill the port cache as a side effect.
		/// </summary>
		protected override int GetSubSlotNumber(IConfigBase subModule)
		{
			if (subModule == this.HeadSubmodule)
			{
				return 1;
			}
			if (subModule == this.interfaceSubmodule)
			{
				return 32768;
			}
			if (subModule == this.GetPort(1))
			{
				return 32769;
			}
			if (subModule == this.GetPort(2))
			{
				return 32770;
			}
			if (subModule == this.dpSubmodule)
			{
				return 1;
			}
			return 0;
		}
		/// <summary>
		/// Reuses the dictionary when it exists. The DP submodule gets a single dummy entry, and
		/// every other module gets entries for head, interface, port 1 and port 2 in that order,
		/// skipping absent ports. Dictionary.Add throws if Modules yields the same object twice.
		/// </summary>
		protected override void InitializeConfigData()
		{
			if (this.configData == null)
			{
				this.configData = new Dictionary<IConfigObject, List<ARConfigSubslotStruct>>();
			}
			else
			{
				this.configData.Clear();
			}
			foreach (IConfigBase current in this.Modules)
			{
				List<ARConfigSubslotStruct> subslots = new List<ARConfigSubslotStruct>();
				if (current == this.dpSubmodule)
				{
					ARConfigSubslotStruct aRConfigSubslotStruct = PnDeviceSdbStrategyLinkMaster.CreateDummySubmodule(this.GetSubmoduleIdentNumber(current));
					if (aRConfigSubslotStruct != null)
					{
						subslots.Add(aRConfigSubslotStruct);
					}
				}
				else
				{
					ARConfigSubslotStruct aRConfigSubslotStruct = this.CreateSubSlotData(this.HeadSubmodule);
					if (aRConfigSubslotStruct != null)
					{
						subslots.Add(aRConfigSubslotStruct);
					}
					aRConfigSubslotStruct = this.CreateSubSlotData(this.interfaceSubmodule);
					if (aRConfigSubslotStruct != null)
					{
						subslots.Add(aRConfigSubslotStruct);
					}
					IConfigObject port = this.GetPort(1);
					if (port != null)
					{
						aRConfigSubslotStruct = this.CreateSubSlotData(port);
						if (aRConfigSubslotStruct != null)
						{
							subslots.Add(aRConfigSubslotStruct);
						}
					}
					IConfigObject port2 = this.GetPort(2);
					if (port2 != null)
					{
						aRConfigSubslotStruct = this.CreateSubSlotData(port2);
						if (aRConfigSubslotStruct != null)
						{
							subslots.Add(aRConfigSubslotStruct);
						}
					}
				}
				this.configData.Add((IConfigObject)current, subslots);
			}
		}
		/// <summary>
		/// When the interface carries PnIoAddressModeFlags, that value is returned unchanged.
		/// Otherwise the base is 0 if the PN node's NodeIPConfiguration is 0 and 5 if not, and
		/// advanced or system startup ORs in 16; for example, a non-zero IP configuration with
		/// advanced startup gives 5 | 16 = 21.
		/// </summary>
		public override uint GetDeviceAddressMode()
		{
			AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
			uint anyAttribute = this.interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnIoAddressModeFlags", attributeAccessCode, 0u);
			if (attributeAccessCode.IsOkay)
			{
				return anyAttribute;
			}
			anyAttribute = (uint)(((IConfigObject)PnNavigationUtility.GetPNNode(this.interfaceSubmodule.ConfigObject)).AttributeAccess.GetAnyAttribute<int>("NodeIPConfiguration", attributeAccessCode.GetNew(), 0) == 0 ? 0 : 5);
			PnStartupMode startupMode = (PnStartupMode)this.GetStartupMode();
			// True only for the advanced or system startup modes.
			bool isAdvancedOrSystemStartup = startupMode != PnStartupMode.PnStartupModeLegacy && (startupMode == PnStartupMode.PnStartupModeAdvanced || startupMode == PnStartupMode.PnStartupModeSystem);
			if (isAdvancedOrSystemStartup)
			{
				anyAttribute |= 16u;
			}
			return anyAttribute;
		}
		/// <summary>
		/// Resolves the controller lazily and stores it in ControllerInterfaceSubmodule. Without
		/// PnIoDeviceFSUPriority on the device the result is always legacy. Otherwise a controller
		/// supporting advanced gives advanced, and a controller supporting system gives system when
		/// the device supports DCP Hello. Without DCP Hello it gives advanced only for the IO
		/// device or controller-and-device operating modes. All other combinations stay legacy.
		/// </summary>
		public override ushort GetStartupMode()
		{
			PnStartupMode pnStartupMode = PnStartupMode.PnStartupModeLegacy;
			AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
			if (this.ControllerInterfaceSubmodule == null)
			{
				this.ControllerInterfaceSubmodule = NavigationUtilities.GetControllerOfDevice(this.interfaceSubmodule);
			}
			PnSuppControllerStartupMode pnSuppControllerStartupMode = PnSuppControllerStartupMode.PnSuppControllerStartupModeLegacy;
			if (this.ControllerInterfaceSubmodule != null)
			{
				// A missing controller or attribute leaves the supported mode at legacy, which
				// leads to a legacy result below.
				pnSuppControllerStartupMode = (PnSuppControllerStartupMode)this.ControllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnIoSuppStartupModes", attributeAccessCode, 0u);
			}
			bool anyAttribute = this.interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoDCPHelloSupported", attributeAccessCode.GetNew(), false);
			if (!this.interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoDeviceFSUPriority", attributeAccessCode.GetNew(), false))
			{
				return (ushort)pnStartupMode;
			}
			if (pnSuppControllerStartupMode == PnSuppControllerStartupMode.PnSuppControllerStartupModeAdvanced)
			{
				pnStartupMode = PnStartupMode.PnStartupModeAdvanced;
			}
			else if (pnSuppControllerStartupMode == PnSuppControllerStartupMode.PnSuppControllerStartupModeSystem)
			{
				if (anyAttribute)
				{
					pnStartupMode = PnStartupMode.PnStartupModeSystem;
				}
				else
				{
					PnIoOperatingMode operatingMode = AttributeUtilities.GetOperatingMode(this.interfaceSubmodule);
					if (operatingMode == PnIoOperatingMode.PnIoOperatingModeIoControllerAndIoDevice || operatingMode == PnIoOperatingMode.PnIoOperatingModeIoDevice)
					{
						pnStartupMode = PnStartupMode.PnStartupModeAdvanced;
					}
				}
			}
			else
			{
				pnStartupMode = PnStartupMode.PnStartupModeLegacy;
			}
			return (ushort)pnStartupMode;
		}
		/// <summary>
		/// Builds a subslot entry with submodule type 0 and one data descriptor of type 1 with
		/// length 0. A missing PnSubmoduleIdentNumber attribute yields ident number 0.
		/// </summary>
		private ARConfigSubslotStruct CreateSubSlotData(IConfigObject submodule)
		{
			ARConfigSubslotStruct aRConfigSubslotStruct = new ARConfigSubslotStruct();
			aRConfigSubslotStruct.SubslotNumber = this.GetSubSlotNumber(submodule);
			AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
			aRConfigSubslotStruct.SubmoduleIdentNr = submodule.AttributeAccess.GetAnyAttribute<uint>("PnSubmoduleIdentNumber", attributeAccessCode, 0u);
			ARConfigSubslotDataStruct aRConfigSubslotDataStruct = new ARConfigSubslotDataStruct();
			aRConfigSubslotStruct.SubmoduleType = 0;
			aRConfigSubslotDataStruct.SetDataDescriptionType(1);
			aRConfigSubslotDataStruct.SetDataLength(0);
			aRConfigSubslotStruct.AddSubmoduleData(aRConfigSubslotDataStruct);
			return aRConfigSubslotStruct;
		}
		/// <summary>
		/// Relies on InitializePrmData having set m_StrategyAcf.
		/// </summary>
		public override IList<byte[]> GetParamData()
		{
			return this.m_StrategyAcf.GetParamData();
		}
		public override int ParamDataLength(IConfigBase module)
		{
			return this.m_StrategyAcf.ParamDataLength(module);
		}
		/// <summary>
		/// Returns false when the controller explicitly reports no support, but a missing attribute
		/// lets the check go on. After that, PnIoExchangeWithoutMMC must be non-zero. If the CP
		/// helper gives a definite answer, that answer wins. Otherwise the port check must return
		/// an explicit true, so null counts as false.
		/// </summary>
		public override bool IsExchangeWithoutMMCSupported()
		{
			AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
			bool anyAttribute = ControllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnExchangeWithoutMmcSupported", attributeAccessCode, false);
			if (attributeAccessCode.IsOkay && !anyAttribute)
			{
				return false;
			}
			if (!Convert.ToBoolean(this.ControllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnIoExchangeWithoutMMC", attributeAccessCode.GetNew(), 0u)))
			{
				return false;
			}
			SdbStrategyHelper sdbStrategyHelper = new SdbStrategyHelper();
			bool? result = sdbStrategyHelper.IsExchangeWithoutMMCSupportedCp(this.interfaceSubmodule);
			if (result.HasValue)
			{
				return result.Value;
			}
			bool? portsSupported = sdbStrategyHelper.IsExchangeWithoutMMCSupportedPorts(this.interfaceSubmodule, this.ControllerInterfaceSubmodule);
			if (portsSupported.HasValue && portsSupported.Value)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Skips docking ports. For every other port it adds an empty alias if the programmable
		/// peer is enabled, plus one alias for each linked partner port; for example, a port with
		/// two partners and the peer enabled adds three entries. With no ports the list is empty.
		/// </summary>
		public override IList<byte[]> GetStationNameAliases()
		{
			IList<byte[]> aliases = new List<byte[]>();
			IConfigObjectCollection configObjectCollection = NavigationUtilities.GetPortModules((IConfigObject)interfaceSubmodule.ConfigObject);
			if (((ICollection)configObjectCollection).Count != 0)
			{
				List<IConfigBase> dockingPorts = ToolChangerUtility.GetDockingPorts((IConfigObject)interfaceSubmodule.ConfigObject);
				foreach (IConfigBase current in configObjectCollection)
				{
					if (!dockingPorts.Contains(current))
					{
						if (MachineTailorUtility.IsProgrammablePeerEnabled((IConfigObject)current))
						{
							StationNameAliasEntryStruct stationFunctionEntry = new StationNameAliasEntryStruct
							{
								AliasName = string.Empty
							};
							aliases.Add(stationFunctionEntry.ToByteArray);
						}
						IConfigObjectCollection linkedObjects = ((IConfigObject)current).LinkAccess.GetLinkedObjects((int)DeviceItemData.PortToPorts, (IConfigObjectTypeInfo)null);
						if (linkedObjects != null && ((ICollection)linkedObjects).Count != 0)
						{
							foreach (IConfigBase current2 in linkedObjects)
							{
								StationNameAliasEntryStruct stationFunctionEntry = new StationNameAliasEntryStruct
								{
									AliasName = SdbUtility.GetPortName(current, current2)
								};
								aliases.Add(stationFunctionEntry.ToByteArray);
							}
						}
					}
				}
			}
			return aliases;
		}
		/// <summary>
		/// Only PDEV devices, or devices with modules that use more than one API, can support the
		/// record. The controller attribute defaults to true when it is missing. Active is set only
		/// when both device speedup and controller support are true; for example, device false and
		/// controller true returns true with active false.
		/// </summary>
		public override bool IsARRecordSupported(out bool active)
		{
			active = false;
			if (!GeneralUtilities.IsPDEVDevice(this.interfaceSubmodule) && !Utility.HasDeviceModuleOrSubmoduleWithMoreAPIs(this.interfaceSubmodule))
			{
				return false;
			}
			AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
			bool anyAttribute = this.interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoParameterizationSpeedupSupported", attributeAccessCode, false);
			// Reset lets the same access code record the status of the controller read that
			// follows.
			attributeAccessCode.Reset();
			bool anyAttribute2 = this.ControllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoArRecordSupported", attributeAccessCode, true);
			bool bothSupported = anyAttribute && anyAttribute2;
			if (bothSupported)
			{
				active = true;
				return true;
			}
			return anyAttribute2;
		}
		/// <summary>
		/// Rebuilds this class's own Parameters and collects the submodules of each non-null
		/// module. The ACF and its parameter blocks are created only on the first call, while
		/// m_StrategyAcf is still null; later calls do not refill them.
		/// </summary>
		public override void InitializePrmData()
		{
			if (this.Parameters == null)
			{
				this.Parameters = new Dictionary<IConfigObject, ParameterDataBlockStruct>();
			}
			else
			{
				this.Parameters.Clear();
			}
			List<IConfigBase> submodules = new List<IConfigBase>();
			foreach (IConfigObject current in base.Modules)
			{
				bool hasModule = current != null;
				if (hasModule)
				{
					IConfigBase configObject = current.ConfigObject;
					IList<IConfigBase> submodulesInternal = this.GetSubmodulesInternal(configObject);
					bool hasSubmodules = submodulesInternal.Count != 0;
					if (hasSubmodules)
					{
						foreach (IConfigBase item in submodulesInternal)
						{
							submodules.Add(item);
						}
					}
				}
			}
			bool isStrategyAcfMissing = this.m_StrategyAcf == null;
			if (isStrategyAcfMissing)
			{
				// The "as" cast gives null if the registered ACF is of another type, and the next
				// line then throws.
				this.m_StrategyAcf = (this.interfaceSubmodule.AcfManager.GetAcfByName("AcfPnDeviceSdbStrategyWrapper") as AcfPnDeviceSdbStrategyWrapper);
				this.m_StrategyAcf.Parameters = new Dictionary<IConfigObject, ParameterDataBlockStruct>();
				foreach (IConfigBase current2 in submodules)
				{
					this.m_StrategyAcf.GetParamSlotBlock(current2);
				}
			}
		}
		/// <summary>
		/// Returns a serialized properties record only when both objects are non-null, the module
		/// supports combined PDEV objects (defaulting to false), and the submodule does too
		/// (defaulting to true when the attribute is missing). The subslot number falls back to -1,
		/// and only the interface submodule is marked as the access point. Every other case yields
		/// an empty array.
		/// </summary>
		public override byte[] GetSubmodulePropertiesSubslotData(object module, object submodule, long api)
		{
			IConfigObject configObject = (IConfigObject)module;
			IConfigObject configObject2 = (IConfigObject)submodule;
			if (((object)configObject != null) && ((object)configObject2 != null)
				&& configObject.AttributeAccess.GetAnyAttribute<bool>("PnIoPdevCombinedObjectSupported", new AttributeAccessCode(), false)
				&& configObject2.AttributeAccess.GetAnyAttribute<bool>("PnIoPdevCombinedObjectSupported", new AttributeAccessCode(), true))
			{
				return new SubmodulePropertiesSubslotStruct {
					SubslotNumber = configObject2.AttributeAccess.GetAnyAttribute<int>("PnSubslotNumber", new AttributeAccessCode(), -1),
					IsAccessPoint = (((object)configObject2).Equals(this.interfaceSubmodule) ? (byte)1 : (byte)0),
					CombinedObjectContainerGroupNumber = (byte)1
				}.ToByteArray;
			}
			return new byte[0];
		}
		/// <summary>
		/// True only when the interface supports combined PDEV objects and StartUpMode() returns 1.
		/// </summary>
		public override bool IsSubmodulePropertiesRequired()
		{
			AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
			bool anyAttribute = this.interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoPdevCombinedObjectSupported", attributeAccessCode, false);
			return anyAttribute && this.StartUpMode() == 1;
		}
	}
}
