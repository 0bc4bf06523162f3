/*
 * Collects the system-constant rows shown for a device, a module or a CPU by walking the hardware
 * object graph: elements, children, interface submodules, virtual slaves and virtual modules.
 * SupportSystemConstantsWithoutTags, read from the first controller target, picks one of two
 * modes. In row mode, rows are built straight from core objects by CreateSystemTagFromCoreObject,
 * which names them through ResolveName. In tag mode, hardware identifiers are collected and
 * resolved to existing constant tags by query in DisplayReleventSystemTags, and DisplaySystemTags
 * turns those tags into rows. The controller targets and the PISD service are resolved lazily and
 * then cached for the lifetime of the instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Meta;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.View;

using DeviceItemData = Siemens.Welrator.HwConfiguration.Model.DeviceItemData;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.SystemTagGrid.Controller
{
	internal class TagControllerUtils
	{
		/// <summary>
		/// The object the instance was built for. The controller targets, the working context and
		/// IsSinamicsModule all come from it, not from the objects later passed to the methods.
		/// </summary>
		private ICoreObject m_CoreObject;

		/// <summary>
		/// Set once in the constructor. Every L-address lookup and the PisdService resolution go
		/// through it.
		/// </summary>
		internal IWorkingContext m_WorkingContext;

		/// <summary>
		/// Stays null until ControllerTargets is first read and is then never refreshed.
		/// </summary>
		private ICoreObject[] m_ControllerTargets;

		private IPisdServiceInternal m_PisdService;

		/// <summary>
		/// Computed on first access and cached, so later changes to the controller targets of
		/// m_CoreObject are not seen. Callers mostly use FirstOrDefault, which yields null when the
		/// array is empty.
		/// </summary>
		private ICoreObject[] ControllerTargets => m_ControllerTargets ?? (m_ControllerTargets = TagUtility.GetControllerTargets(m_CoreObject, CoreObjectExtensions.LoadHwcnBasicsFacadeDlc(m_CoreObject), true));

		public IPisdServiceInternal PisdService
		{
			get
			{
				// Resolved on first use only; GetLAddresses is the only reader here and calls it
				// only when there is more than one controller target.
				if (m_PisdService == null)
				{
					m_PisdService = m_WorkingContext.DlcResolver.Get<IPisdServiceInternal>();
				}
				return m_PisdService;
			}
		}

		/// <summary>
		/// Not cached: it is evaluated on every read against the first controller target, which is
		/// null when there are none. This flag selects row mode (true) or tag mode (false)
		/// throughout the class.
		/// </summary>
		internal bool SupportSystemConstantsWithoutTags => TagUtility.SupportsSystemContantsWithoutTags(ControllerTargets.FirstOrDefault());

		/// <summary>
		/// Refers to the constructor object, so in AddSystemTagsForAllSubmodules it forces the
		/// constant-tag path for every submodule when that object matches.
		/// </summary>
		private bool IsSinamicsModule => IsSinamicsObject(m_CoreObject);

		internal TagControllerUtils(ICoreObject coreObject)
		{
			m_CoreObject = coreObject;
			m_WorkingContext = TagUtility.GetWorkingContextFromCoreObject(m_CoreObject);
		}

		/// <summary>
		/// Acts only when the parent of the module is an interface submodule; for any other parent
		/// nothing is added.
		/// </summary>
		internal void AddHwIdsOfNonCpuNodes(ICoreObject module, ICollection<SystemTagBrowsables> systemTagRowItems)
		{
			ICoreObject nodeInterface = module.GetParent();
			if (DeviceItemType.IsInterfaceSubmodule(nodeInterface))
			{
				GetTagsFromInterfaceSubmoduleNew(nodeInterface, systemTagRowItems);
			}
		}

		/// <summary>
		/// Adds one row per element of the interface, then one row for the interface itself, so the
		/// interface row follows its children. A null element collection returns with nothing
		/// added. Items for which CreateSystemTagFromCoreObject returns null are skipped. When
		/// systemTagRowItems is null, the rows are still built but discarded.
		/// </summary>
		internal void GetTagsFromInterfaceSubmoduleNew(ICoreObject nodeInterface, ICollection<SystemTagBrowsables> systemTagRowItems = null)
		{
			using (ICoreObjectCollection coreObjectCollection = nodeInterface.GetLinkedObjects(HWObjectData.Elements))
			{
				if (coreObjectCollection == null)
				{
					return;
				}
				foreach (ICoreObject item in coreObjectCollection)
				{
					SystemTagBrowsables systemTag = CreateSystemTagFromCoreObject(item);
					if (systemTag != null && systemTagRowItems != null)
					{
						systemTagRowItems.Add(systemTag);
					}
				}
				SystemTagBrowsables systemTagFromCoreObject = CreateSystemTagFromCoreObject(nodeInterface);
				if (systemTagFromCoreObject != null)
				{
					systemTagRowItems?.Add(systemTagFromCoreObject);
				}
			}
		}

		internal List<SystemTagBrowsables> GetSystemTagsForDevice(ICoreObject device)
		{
			// Rows of the device itself come first, so in the deduplication below they win over
			// identical rows from its modules.
			List<SystemTagBrowsables> tags = new List<SystemTagBrowsables>();
			tags.AddRange(RetrieveNonCpuSystemTags(device));
			foreach (ICoreObject module in device.GetModulesOfDevice())
			{
				// CPU modules take the CPU path with Pip tags and auto-created submodules; every
				// other module goes through the generic non-CPU path.
				tags.AddRange(DeviceItemType.IsCpu(module) ? RetrieveCpuSystemTags(module) : RetrieveNonCpuSystemTags(module));
			}
			// Removes duplicates on the triple (HwIdentifier, TagName, UserBy) and keeps the first
			// occurrence. For example, if the device and one of its modules both yield "Dev~Head"
			// with address "257" and the same user, only the device row stays.
			return (from x in tags.GroupBy((SystemTagBrowsables tag) => (tag.HwIdentifier, tag.TagName, tag.UserBy))
				select x.FirstOrDefault()).ToList();
		}

		/// <summary>
		/// Returns null instead of an empty collection, so callers must test for null. A non-null
		/// result is owned by the caller and must be disposed; an empty result is disposed here
		/// before null is returned.
		/// </summary>
		internal ICoreObjectCollection GetPipTags(ICoreObject controllerTarget)
		{
			IQueryExpression query = CreatePipConstantTagsQuery();
			ICoreObjectCollection result = controllerTarget.Context.GetCoreObjectCollection(query, new ICoreObject[1] { controllerTarget });
			if (result == null || result.Count == 0)
			{
				result?.Dispose();
				return null;
			}
			return result;
		}

		/// <summary>
		/// Builds a query for constant tags that belong to a controller target and whose display
		/// type name is 'Pip'. It throws when core persistence cannot be obtained.
		/// </summary>
		private IQueryExpression CreatePipConstantTagsQuery()
		{
			ICorePersistence corePersistence = GetCorePersistence();
			if (corePersistence == null)
			{
				throw new InvalidOperationException();
			}
			return corePersistence.CreateQuery("USING Siemens.Automation.DomainModel SELECT item.OBJECTS FROM OBJECTS(DERIVED(Siemens.Welrator.HwConfiguration.Model.ConfigControllerTargetData))->SWObjectsBelongingToMe<Siemens.Automation.DomainModel.WelratorConstantTagData> item  WHERE item.Siemens.Automation.DomainServices.CommonTypeSystem.IStructureItem.DisplayTypeName = 'Pip'");
		}

		private ICorePersistence GetCorePersistence()
		{
			// Returns null when there is no working context or when the loaded DLC does not
			// implement ICorePersistence; the query builders turn that null into
			// InvalidOperationException.
			return ((!(TagUtility.GetWorkingContextFromCoreObject(m_CoreObject)?.DlcManager.Load("Siemens.Automation.ObjectFrame.CorePersistence") is ICorePersistence corePersistence)) ? null : corePersistence);
		}

		internal ICollection<SystemTagBrowsables> RetrieveCpuSystemTags(ICoreObject cpu)
		{
			// A CPU without a container link yields an empty list before any query runs.
			if (cpu.GetLinkedObject(BaseDeviceItemData.Container) == null)
			{
				return new List<SystemTagBrowsables>();
			}
			ICoreObject controller = ControllerTargets.FirstOrDefault();
			List<IBLTag> tags = new List<IBLTag>();
			// GetPipTags may return null, which the using block tolerates. The tags are read into
			// a list inside the block, before the collection is disposed.
			using (ICoreObjectCollection pipTagsCol = GetPipTags(controller))
			{
				if (pipTagsCol != null && pipTagsCol.Count > 0)
				{
					tags = SystemTagHelper.GetBlTagListFromCoreObjectCollection(pipTagsCol);
				}
			}
			// This list is also filled by AddSystemConstantsOfCpuNodes, so it must exist before
			// that call and be consumed only afterwards, by HwId.CreateMany below.
			IList<long> hwIdentifierList = SystemTagHelper.GetAutoCreatedSubmodulesHardwareIds(cpu);
			AddSystemConstantsOfCpuNodes(cpu, tags, hwIdentifierList);
			ICollection<SystemTagBrowsables> virtualItems = new List<SystemTagBrowsables>();
			// In tag mode, virtual slave tags are appended to tags, and virtualItems collects only
			// the rows those helpers add. In row mode, the rows of the CPU come entirely from the
			// non-CPU path instead.
			if (!SupportSystemConstantsWithoutTags)
			{
				AddSystemConstantsOfVirtualSlaves(cpu, tags, virtualItems);
			}
			else
			{
				virtualItems = RetrieveNonCpuSystemTags(cpu);
			}
			IEnumerable<IBLTag> enumerable = ((ITagsProvider)new ProcessEventTagsProvider()).GetSystemTags(cpu);
			if (enumerable != null)
			{
				tags.AddRange(enumerable);
			}
			// Every collected identifier is bound to the first controller target. The resolved
			// tags become rows, and the virtual rows are appended after them without
			// deduplication.
			ICollection<SystemTagBrowsables> items = DisplayReleventSystemTags(HwId.CreateMany(hwIdentifierList, controller), tags);
			foreach (SystemTagBrowsables virtualSystemTag in virtualItems)
			{
				items.Add(virtualSystemTag);
			}
			return items;
		}

		private void AddSystemConstantsOfVirtualSlaves(ICoreObject cpu, List<IBLTag> blTags, ICollection<SystemTagBrowsables> systemTagRowItems)
		{
			using ICoreObjectCollection allModulesCol = cpu.GetInterfaceSubmodules();
			if (allModulesCol == null)
			{
				return;
			}
			foreach (ICoreObject coreObject in allModulesCol)
			{
				blTags.AddRange(GetVirtualTagsFromInterfaceSubmodule(coreObject));
				ICoreObject parent = coreObject.GetIOControllerFromIODevice()?.GetParent();
				ICoreObject checkCpu = parent;
				if (parent != null && TagUtility.SupportsSystemContantsWithoutTags(checkCpu))
				{
					AddVirtualSubmoduleSystemTags(blTags, systemTagRowItems, coreObject, null, VirtualSlavePositionNumbers.RemoteVirtualSlave);
				}
			}
		}

		/// <summary>
		/// Returns the registered device items of the first address manager of type
		/// VirtualAddressManager, or null when none exists. The returned collection comes from a
		/// separate GetLinkedObjects call, so disposing the station collection does not affect it,
		/// and the caller must dispose it.
		/// </summary>
		private ICoreObjectCollection GetVirtualAddressManagerFromStation(ICoreObject station)
		{
			using ICoreObjectCollection linkedObjects = station.GetLinkedObjects(ConfigDeviceData.AddressManagers);
			foreach (ICoreObject item in linkedObjects)
			{
				if (item.GetAddressManagerType() == AddressManagerTypes.VirtualAddressManager)
				{
					return item.GetLinkedObjects(DeviceItemBaseData.InRelations.RegisteredDeviceItems);
				}
			}
			return null;
		}

		internal void AddSystemConstantsOfVirtualAddressManager(ICoreObject station, ICollection<SystemTagBrowsables> systemTagRowItems)
		{
			using ICoreObjectCollection systemCol = GetVirtualAddressManagerFromStation(station);
			// A missing or empty registration collection adds nothing.
			if (systemCol == null || systemCol.Count <= 0)
			{
				return;
			}
			foreach (ICoreObject coreObject in from x in systemCol.ToArray()
				where x != null
				select x)
			{
				SystemTagBrowsables systemTag = CreateSystemTagFromCoreObject(coreObject);
				// Skips a row whose TagName already exists in the target collection, including
				// rows added earlier in this same loop, so the first object with a given name
				// wins.
				if (systemTag != null && !systemTagRowItems.Select((SystemTagBrowsables x) => x.TagName).Contains(systemTag.TagName))
				{
					systemTagRowItems?.Add(systemTag);
				}
			}
		}

		/// <summary>
		/// Chooses virtual tags from the PN operating mode, which reads as 0 when the attribute is
		/// missing. When the read succeeds and the mode is in use, the remote and local virtual
		/// slave tags are added for an IDevice, for a combined controller-and-device interface that
		/// IsSystemHmi accepts, or for a PN/PN coupler. Direct data exchange tags are added when
		/// IsSender or IsReceiver is set.
		/// </summary>
		private List<IBLTag> GetVirtualTagsFromInterfaceSubmodule(ICoreObject subCoreObject)
		{
			AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
			List<IBLTag> blTags = new List<IBLTag>();
			ILeanConfigObject leanConfigObject = TagUtility.GetLeanConfigObjectFromCoreObject(subCoreObject);
			PnIoOperatingMode pnIoOperatingMode = (PnIoOperatingMode)(int)leanConfigObject.AttributeAccess.GetAnyAttribute("PnIoOperatingMode", attributeAccessCode.GetNew(), 0u);
			if (attributeAccessCode.IsOkay && pnIoOperatingMode != PnIoOperatingMode.OperatingModeNotUsed)
			{
				if ((TagUtility.IsSystemHmi(subCoreObject) && pnIoOperatingMode == PnIoOperatingMode.IControllerAndIDevice) || pnIoOperatingMode == PnIoOperatingMode.IDevice || TagUtility.IsSystemPnPnCoupler(subCoreObject))
				{
					blTags.AddRange(GetVirtualSlaveTags(subCoreObject, VirtualSlavePositionNumbers.RemoteVirtualSlave));
					blTags.AddRange(GetVirtualSlaveTags(subCoreObject, VirtualSlavePositionNumbers.LocalVirtualSlave));
				}
				if (ExistsDirectDataExchange(subCoreObject.GetConfigObject()))
				{
					ITagsProvider virtualDxDeviceSystemTagsProvider = new VirtualDxDeviceTagsProvider();
					blTags.AddRange(virtualDxDeviceSystemTagsProvider.GetSystemTags(subCoreObject));
				}
			}
			else if (leanConfigObject.GetDPMasterMode() != DpMasterMode.DpV2)
			{
				blTags.AddRange(GetVirtualSlaveTags(subCoreObject, VirtualSlavePositionNumbers.RemoteVirtualSlave));
				blTags.AddRange(GetVirtualSlaveTags(subCoreObject, VirtualSlavePositionNumbers.LocalVirtualSlave));
			}
			return blTags;
		}

		/// <summary>
		/// Only elements that are interface submodules, or that report HSync support, are
		/// inspected. Their own elements then feed hwIdentifierList or blTags through
		/// AddSystemConstantOfSubCoreObject.
		/// </summary>
		private void AddSystemConstantsOfCpuNodes(ICoreObject cpu, List<IBLTag> blTags, ICollection<long> hwIdentifierList)
		{
			using ICoreObjectCollection coreObjectCollection = cpu.GetLinkedObjects(HWObjectData.Elements);
			IHwcnBasicsFacade facade = CoreObjectExtensions.LoadHwcnBasicsFacadeDlc(cpu);
			foreach (ICoreObject coreObject in coreObjectCollection)
			{
				if (DeviceItemType.IsInterfaceSubmodule(coreObject) || coreObject.IsHSyncSupported())
				{
					bool isIdevice = IsIdevice(coreObject, facade);
					using ICoreObjectCollection coreObjectCollection2 = coreObject.GetLinkedObjects(HWObjectData.Elements);
					if (coreObjectCollection2 != null)
					{
						AddSystemConstantOfSubCoreObject(blTags, hwIdentifierList, coreObjectCollection2, isIdevice);
					}
				}
			}
		}

		/// <summary>
		/// For an IDevice interface, an element with linked constant tags contributes those tags
		/// and no identifier. Every other element contributes its L-address to hwIdentifierList.
		/// For example, on an IDevice an element without constant tags still adds its L-address,
		/// and on a non-IDevice no element is checked for tags.
		/// </summary>
		internal void AddSystemConstantOfSubCoreObject(List<IBLTag> blTags, ICollection<long> hwIdentifierList, ICoreObjectCollection subCoreObjects, bool isIdevice)
		{
			foreach (ICoreObject item in subCoreObjects)
			{
				if (isIdevice)
				{
					using ICoreObjectCollection coreObjectCollection = item.GetLinkedObjects(DeviceItemBaseData.ConstantTags);
					if (coreObjectCollection != null && coreObjectCollection.Count > 0)
					{
						blTags.AddRange(SystemTagHelper.GetBlTagListFromCoreObjectCollection(coreObjectCollection));
						continue;
					}
				}
				hwIdentifierList.Add(SystemTagHelper.GetLAddress(item, m_WorkingContext));
			}
		}

		/// <summary>
		/// True only for a PN interface submodule whose PnPdevParametrizationDecentral attribute is
		/// read successfully and is greater than zero. Any other interface type, a failed read, or
		/// a value of 0 gives false.
		/// </summary>
		internal bool IsIdevice(ICoreObject interfaceSubmodule, IHwcnBasicsFacade facade)
		{
			if (interfaceSubmodule.IsPnInterfaceSubmodule(facade.HwcnMetaService))
			{
				ILeanConfigObject leanConfigObject = TagUtility.GetLeanConfigObjectFromCoreObject(interfaceSubmodule);
				AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
				if (leanConfigObject.AttributeAccess.GetAnyAttribute("PnPdevParametrizationDecentral", attributeAccessCode, 0u) > 0 && attributeAccessCode.IsOkay)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Collects the remote virtual slave tags of the parent of each IO device of the
		/// controller. An empty list comes back when there is no controller or its device list is
		/// null. When the grandparent of the controller supports constants without tags, rows for
		/// those parents are also added to systemTagRowItems.
		/// </summary>
		private IEnumerable<IBLTag> GetVirtualSlavesFromIoController(ICoreObject interfaceSubmodule, ICollection<SystemTagBrowsables> systemTagRowItems)
		{
			ICoreObject ioController = interfaceSubmodule.GetIOController();
			if (ioController == null)
			{
				return new List<IBLTag>();
			}
			List<ICoreObject> ioDevices = ioController.GetIoDevicesOfIoController();
			if (ioDevices == null)
			{
				return new List<IBLTag>();
			}
			List<IBLTag> virtualSlaveTags = new List<IBLTag>();
			foreach (ICoreObject ioDevice in ioDevices)
			{
				ICoreObject parent = ioDevice.GetParent();
				virtualSlaveTags.AddRange(GetVirtualSlaveTags(parent, VirtualSlavePositionNumbers.RemoteVirtualSlave));
			}
			if (TagUtility.SupportsSystemContantsWithoutTags(ioController?.GetParent()?.GetParent()))
			{
				foreach (ICoreObject item in ioDevices)
				{
					ICoreObject submodule = item.GetParent();
					AddVirtualSubmoduleSystemTags(virtualSlaveTags, systemTagRowItems, submodule, null, VirtualSlavePositionNumbers.RemoteVirtualSlave);
				}
			}
			return virtualSlaveTags;
		}

		/// <summary>
		/// Unlike the IO-controller variant, this treats the interface itself as the controller and
		/// reads the remote virtual slaves of each device object directly, not of its parent.
		/// </summary>
		private IList<IBLTag> GetVirtualSlavesFromMasterSystem(ICoreObject interfaceSubmodule)
		{
			List<IBLTag> tags = new List<IBLTag>();
			List<ICoreObject> ioDevices = interfaceSubmodule.GetIoDevicesOfIoController();
			if (ioDevices == null)
			{
				return tags;
			}
			foreach (ICoreObject virtualSlaveTag in ioDevices)
			{
				tags.AddRange(GetVirtualSlaveTags(virtualSlaveTag, VirtualSlavePositionNumbers.RemoteVirtualSlave));
			}
			return tags;
		}

		internal ICollection<SystemTagBrowsables> RetrieveNonCpuSystemTags(ICoreObject module)
		{
			// A module in an unplugged area yields an empty list before any branch runs.
			Subtype subtype = Subtype.Get(module);
			if (SystemTagHelper.IsUnPluggedArea(module, subtype))
			{
				return new List<SystemTagBrowsables>();
			}
			ICoreObject ioController = ControllerTargets.FirstOrDefault();
			List<HwId> hardwareIdentifierDataList = new List<HwId>();
			List<IBLTag> blTags = new List<IBLTag>();
			List<SystemTagBrowsables> systemTagRowItems = new List<SystemTagBrowsables>();
			// The branches are tested in order and only the first match runs: ASi subnet, node,
			// master system, ASi master, ASi slave, ASi multi-slave, then the general case.
			if (TagUtility.IsAsiSubnet(module))
			{
				hardwareIdentifierDataList.AddRange(HwId.CreateMany(SystemTagHelper.GetHardwareIdentifiersForAsiSubnet(module), ioController));
			}
			else if (module.IsTypeOf(NodeData.FullName))
			{
				if (SupportSystemConstantsWithoutTags)
				{
					AddHwIdsOfNonCpuNodes(module, hardwareIdentifierDataList, blTags, systemTagRowItems);
				}
				else
				{
					AddHwIdsOfNonCpuNodes(module, hardwareIdentifierDataList, blTags);
				}
			}
			else if (SystemTagHelper.IsMasterSystem(subtype))
			{
				hardwareIdentifierDataList.AddRange(GetLAddresses(module));
			}
			else if (subtype.SystemASiMaster)
			{
				// When the subtype text of the first controller target contains this marker, a row
				// is built for each child of the master; otherwise the constant tags of the master
				// are used.
				if (Subtype.Get(ioController).ToString().Contains("PNDriver"))
				{
					using ICoreObjectCollection children = module.GetLinkedObjects(DeviceItemData.Children);
					foreach (ICoreObject element2 in children)
					{
						// CreateSystemTagFromCoreObject can return null, and such a child adds no
						// row.
						SystemTagBrowsables systemTag = CreateSystemTagFromCoreObject(element2);
						if (systemTag != null)
						{
							systemTagRowItems.Add(systemTag);
						}
					}
				}
				else
				{
					blTags.AddRange(SystemTagHelper.GetAsiMasterConstantTags(module));
				}
			}
			else if (subtype.SystemASiSlave)
			{
				IList<ICoreObject> nodes = module.GetNodes(4);
				// When GetNodes(4) yields more than one node, the multi-slave lookup is used; with
				// one node or none, the compact-slave lookup is used. A null result adds no
				// identifiers.
				IEnumerable<long> hardwareIdentifiersFromSlaves = ((nodes != null && nodes.Count > 1) ? SystemTagHelper.GetHwIdentifiersFromMultiAsiSlave(module) : SystemTagHelper.GetHwIdentifiersFromAsiCompactSlave(module));
				if (hardwareIdentifiersFromSlaves != null)
				{
					hardwareIdentifierDataList.AddRange(HwId.CreateMany(hardwareIdentifiersFromSlaves, ioController));
				}
			}
			else if (subtype.SystemASiMultiSlave)
			{
				IEnumerable<long> hardwareIdentifiersFromSlaves2 = SystemTagHelper.GetHwIdentifiersFromMultiAsiSlave(module);
				if (hardwareIdentifiersFromSlaves2 != null)
				{
					hardwareIdentifierDataList.AddRange(HwId.CreateMany(hardwareIdentifiersFromSlaves2, ioController));
				}
			}
			else
			{
				// Objects accepted by IsSystemHmi, and ports of objects accepted by
				// IsSinamicsObject, contribute their linked constant tags. Other objects
				// contribute L-addresses, except objects accepted by IsSinamicsObject and PN/PN
				// couplers, which contribute neither. Every object in this branch then passes
				// through AddNonCpuGeneralSystemTags and the process-event provider.
				if (TagUtility.IsSystemHmi(module) || (IsSinamicsObject(module) && DeviceItemType.IsPort(module)))
				{
					RetrieveTagsUsingConstantTagRelation(blTags, module);
				}
				else if (!IsSinamicsObject(module) && !TagUtility.IsSystemPnPnCoupler(module))
				{
					hardwareIdentifierDataList.AddRange(GetLAddresses(module));
				}
				AddNonCpuGeneralSystemTags(module, systemTagRowItems, hardwareIdentifierDataList, blTags);
				ITagsProvider provider = new ProcessEventTagsProvider();
				blTags.AddRange(provider.GetSystemTags(module));
			}
			if (SupportSystemConstantsWithoutTags)
			{
				// In row mode, identifiers collected along the way are discarded and rows whose
				// address text is "0" are dropped.
				systemTagRowItems.RemoveAll((SystemTagBrowsables hwId) => hwId.HwIdentifier.Equals("0"));
				return systemTagRowItems;
			}
			// In tag mode, identifier 0 is removed here; DisplayReleventSystemTags also drops -1.
			hardwareIdentifierDataList.RemoveAll((HwId hwId) => hwId.Id == 0);
			return DisplayReleventSystemTags(hardwareIdentifierDataList, blTags);
		}

		internal IEnumerable<HwId> GetLAddresses(ICoreObject item)
		{
			List<HwId> lAddresses = new List<HwId>();
			// With more than one controller target and an item of a PISD-capable IO device, one
			// HwId is produced per target from its scoped address, and targets that report -1 are
			// skipped. For example, with two targets whose scoped addresses are 260 and -1, only
			// (260, first target) is returned.
			if (ControllerTargets.Length > 1 && PisdService.BelongsToPisdCapableIoDevice(item))
			{
				ICoreObject[] controllerTargets = ControllerTargets;
				for (int i = 0; i < controllerTargets.Length; i++)
				{
					ICoreObject controllerTarget = controllerTargets[i];
					long laddress = SystemTagHelper.GetLAddressScoped(item, controllerTarget, m_WorkingContext);
					if (laddress != -1)
					{
						lAddresses.Add(HwId.Create(laddress, controllerTarget));
					}
				}
			}
			else
			{
				// Otherwise there is at most one HwId, bound to the first target. It is omitted
				// when there is no target or the address is -1.
				ICoreObject controllerTarget2 = ControllerTargets.FirstOrDefault();
				long laddress2 = SystemTagHelper.GetLAddress(item, m_WorkingContext);
				if (controllerTarget2 != null && laddress2 != -1)
				{
					lAddresses.Add(HwId.Create(laddress2, controllerTarget2));
				}
			}
			return lAddresses;
		}

		/// <summary>
		/// Returns 0 when the LAddressGetAddress call fails or returns null. Convert.ToUInt16
		/// throws OverflowException for a value outside 0 to 65535.
		/// </summary>
		internal long GetLAddress(IConfigObject configObject)
		{
			long lAdress = 0L;
			IMethodData method = configObject.ConfigObject.HwcnBasicsFacade.CreateMethodData();
			method.Name = "LAddressGetAddress";
			if (configObject.BaseActions.CallMethod(method) && method.ReturnValue != null)
			{
				lAdress = Convert.ToUInt16(method.ReturnValue, CultureInfo.InvariantCulture);
			}
			return lAdress;
		}

		internal void AddNonCpuGeneralSystemTags(ICoreObject module, ICollection<SystemTagBrowsables> items, List<HwId> hwIdentifierList, List<IBLTag> tags)
		{
			// Non-device modules: in row mode, a row for the module plus a row walk of its
			// submodules. In tag mode, interface submodules that are not head modules go through
			// the interface path and everything else through the submodule walk; PN/PN couplers
			// also add their constant tags.
			if (!module.IsTypeOf(ConfigDeviceData.FullName))
			{
				if (SupportSystemConstantsWithoutTags)
				{
					SystemTagBrowsables systemTag = CreateSystemTagFromCoreObject(module);
					if (systemTag != null)
					{
						items.Add(systemTag);
					}
					AddSubModuleSystemTags(module, hwIdentifierList, tags, items);
				}
				else
				{
					if (DeviceItemType.Get(module).InterfaceSubmodule && !DeviceItemType.Get(module).Headmodule)
					{
						GetTagsFromInterfaceSubmodule(hwIdentifierList, tags, module);
					}
					else
					{
						AddSubModuleSystemTags(module, hwIdentifierList, tags);
					}
					if (TagUtility.IsSystemPnPnCoupler(module))
					{
						RetrieveTagsUsingConstantTagRelation(tags, module);
					}
				}
			}
			else if (SupportSystemConstantsWithoutTags)
			{
				SystemTagBrowsables systemTag2 = CreateSystemTagFromCoreObject(module);
				if (systemTag2 != null)
				{
					items.Add(systemTag2);
				}
			}
			else
			{
				AddSystemTagsForDevice(module, tags);
			}
		}

		internal SystemTagBrowsables CreateSystemTagFromCoreObject(ICoreObject coreObject)
		{
			// Returns null when ResolveName marks the object as not relevant, which only happens
			// for a local virtual slave of a slave whose operating-mode type attribute is 2.
			if (!ResolveName(coreObject, out var tagName, out var tagType, out var tagUsedBy, out var lastmodifiedby))
			{
				return null;
			}
			long laddress = 0L;
			// For a virtual slave, the address is the first element of the array returned by
			// LAddressGetAddressesEx. It stays 0 when the call fails or returns no non-empty long
			// array.
			if (DeviceItemType.Get(coreObject).VirtualSlave)
			{
				IConfigObject configObject2 = CoreObjectExtensions.GetConfigObject(coreObject);
				IMethodData method = configObject2.ConfigObject.HwcnBasicsFacade.CreateMethodData();
				if (method != null)
				{
					method.Name = "LAddressGetAddressesEx";
					if (configObject2.BaseActions.CallMethod(method))
					{
						if (method.ReturnValue is long[] { Length: >0 } tValues)
						{
							laddress = tValues[0];
						}
					}
				}
			}
			else
			{
				// For other objects, an additional address from an ACF takes priority; 0 means
				// there is none, and the ordinary L-address is used instead.
				laddress = GetAdditionalAddressIfAny(coreObject);
				if (laddress == 0L)
				{
					laddress = SystemTagHelper.GetLAddress(coreObject, m_WorkingContext);
				}
			}
			SystemTagBrowsables systemTagBrowsables = new SystemTagBrowsables(tagName, tagType, laddress.ToString(CultureInfo.InvariantCulture), tagUsedBy, string.Empty, null);
			// tagUsedBy is filled only in tag mode for interface submodules (see ResolveName), so
			// TagOwner is set only in that case. Rows built here carry an empty comment and no
			// IBLTag.
			if (!string.IsNullOrEmpty(tagUsedBy))
			{
				systemTagBrowsables.TagOwner = ResolveUsedBy(coreObject);
			}
			return systemTagBrowsables;
		}

		/// <summary>
		/// Names the row after the parent module plus "~Head" and takes its address from the Laddr
		/// attribute, which defaults to 0 when the attribute is missing.
		/// </summary>
		internal SystemTagBrowsables CreateSystemTagForProfinetDriverHead(ICoreObject coreObject)
		{
			long laddress = CoreObjectExtensions.GetConfigObject(coreObject).AttributeAccess.GetAnyAttribute("Laddr", new AttributeAccessCode(), 0);
			ICoreObject modulekoko = coreObject.GetParent();
			return new SystemTagBrowsables($"{GetCoreObjectName(modulekoko)}~Head", "Hw_Submodule", laddress.ToString(CultureInfo.InvariantCulture), string.Empty, string.Empty, null);
		}

		/// <summary>
		/// Without an IO controller, the owner is the parent of the object. Otherwise it is the
		/// controller's Target link, falling back to its Container link.
		/// </summary>
		private ICoreObject ResolveUsedBy(ICoreObject coreObject)
		{
			ICoreObject ioController = coreObject.GetIOControllerFromIODevice();
			if (ioController == null)
			{
				return coreObject.GetParent();
			}
			return ioController.GetLinkedObject(TargetData.Target) ?? ioController.GetLinkedObject(TargetData.Container);
		}

		/// <summary>
		/// Builds the tag name as a prefix plus suffixes chosen by item type. The prefix defaults
		/// to "Local" and is usually the head-module name, kept unadapted. Suffixes are adapted
		/// names, with spaces turned into underscores. For example, head module "Dev 1" and
		/// interface "X1 Port" give "Dev 1~X1_Port" with type "Hw_Interface". The return value is
		/// false only for a local virtual slave whose slave has operating-mode type attribute 2.
		/// </summary>
		private bool ResolveName(ICoreObject coreObject, out string tagName, out string tagType, out string tagUsedBy, out string lastmodifiedby)
		{
			bool isDriveConfiguration = SystemTagHelper.IsPnDriveConfiguration(coreObject, ControllerTargets.FirstOrDefault());
			bool isSubmoduleRelevant = true;
			tagName = "Local";
			tagType = "Hw_Submodule";
			tagUsedBy = string.Empty;
			lastmodifiedby = string.Empty;
			object result = string.Empty;
			CoreAttributeAccess.GetAttribute(coreObject, "Name", "Siemens.Automation.ObjectFrame.ICoreAttributes", out result);
			if (result != null)
			{
				lastmodifiedby = (string)result;
			}
			DeviceItemType deviceItemType = DeviceItemType.Get(coreObject);
			int iotype = CoreObjectExtensions.GetConfigObject(coreObject).AttributeAccess.GetAnyAttribute("IoType", new AttributeAccessCode(), 0);
			string gsdid = CoreObjectExtensions.GetConfigObject(coreObject).AttributeAccess.GetAnyAttribute("GsdId", new AttributeAccessCode(), "");
			// A non-zero type value means the object is a device item. In drive configurations
			// some items take their prefix from themselves, a parent or a module; the rest use
			// their head module when one exists.
			if (deviceItemType.GetValue() != 0)
			{
				if (isDriveConfiguration && deviceItemType.Module && deviceItemType.Headmodule)
				{
					tagName = GetCoreObjectName(coreObject);
				}
				else if (isDriveConfiguration && deviceItemType.SubSubmodule && deviceItemType.Port)
				{
					ICoreObject packagingSubModule = coreObject.GetParent().GetModule();
					tagName = GetCoreObjectName(packagingSubModule);
				}
				else if (isDriveConfiguration && deviceItemType.InterfaceSubmodule && deviceItemType.Submodule && !deviceItemType.Master)
				{
					ICoreObject ioObject = coreObject.GetParent();
					tagName = GetCoreObjectName(ioObject);
				}
				else
				{
					ICoreObject headModule = coreObject.GetHeadmodule();
					if (headModule != null)
					{
						tagName = GetCoreObjectName(headModule);
					}
				}
			}
			else if (coreObject.GetObjectType().IsTypeOf(BaseDeviceData.FullName))
			{
				List<ICoreObject> moduleHeadModules = coreObject.GetModulesOfDevice().Where(DeviceItemType.IsHeadmodule).ToList();
				if (moduleHeadModules.Count == 1)
				{
					tagName = GetCoreObjectName(moduleHeadModules.First());
				}
			}
			int positionNo = coreObject.GetPositionNumber();
			// This chain is tested in order and the first match decides the suffix and type, so
			// reordering it changes the names produced.
			if (deviceItemType.Module && deviceItemType.Headmodule)
			{
				tagName += "~Proxy";
			}
			else if (deviceItemType.Submodule && deviceItemType.InterfaceSubmodule)
			{
				tagName = tagName + "~" + GetAdaptedCoreObjectName(coreObject);
				tagType = "Hw_Interface";
				if (!SupportSystemConstantsWithoutTags)
				{
					tagUsedBy = ResolveUsedByName(coreObject);
				}
			}
			else if ((deviceItemType.SubSubmodule || deviceItemType.Submodule) && deviceItemType.Port)
			{
				ICoreObject portInterface = coreObject.GetInterfaceOfPort();
				tagName = tagName + "~" + GetAdaptedCoreObjectName(portInterface) + "~" + GetAdaptedCoreObjectName(coreObject);
				tagType = "Hw_Interface";
			}
			else if (deviceItemType.Submodule && positionNo == 0 && ((iotype != 1 && iotype != 2 && iotype != 3) || !gsdid.Contains("VSM")))
			{
				ICoreObject parent2 = coreObject.GetParent();
				if (isDriveConfiguration)
				{
					tagName = GetCoreObjectName(parent2);
				}
				// A parent module whose own L-address is 0 contributes its adapted name; any other
				// parent gives the "~Head" suffix.
				if (parent2 != null && DeviceItemType.Get(parent2).Module && SystemTagHelper.GetLAddress(parent2, m_WorkingContext) == 0L)
				{
					tagName = tagName + "~" + GetAdaptedCoreObjectName(parent2);
				}
				else
				{
					tagName += "~Head";
				}
			}
			else if (deviceItemType.Submodule)
			{
				if (deviceItemType.Virtual)
				{
					// For a virtual submodule, a remote one is prefixed with the name of its
					// interface's parent instead of the head-module prefix. The interface name and
					// the submodule name follow.
					bool isRemoteCoupledIODevice = IsRemoteVirtualSubModule(coreObject);
					ICoreObject interfaceNameObject = GetInterfaceFromVirtualSubmodule(coreObject);
					tagName = (isRemoteCoupledIODevice ? GetAdaptedCoreObjectName(interfaceNameObject.GetParent()) : tagName) + "~" + GetAdaptedCoreObjectName(interfaceNameObject) + "~" + GetAdaptedCoreObjectName(coreObject);
				}
				else
				{
					tagName = tagName + "~" + GetAdaptedCoreObjectName(coreObject);
				}
			}
			else if (deviceItemType.VirtualSlave)
			{
				bool isRemote = IsRemoteVirtualSubModule(coreObject);
				ICoreObject slave = coreObject.GetParent();
				ICoreObject moduleOfSlave = slave.GetParent();
				// A local virtual slave whose slave has type attribute PnIoOperatingMode equal to
				// 2 (also the default used when the attribute is absent) is marked not relevant.
				// CreateSystemTagFromCoreObject then returns null for it.
				if (AttributeUtilities.GetTypeAttribute<uint>(CoreObjectExtensions.LoadHwcnBasicsFacadeDlc(coreObject).HwcnMetaService, slave, "PnIoOperatingMode", 2u) == 2u && !isRemote)
				{
					isSubmoduleRelevant = false;
				}
				tagName = (isRemote ? GetAdaptedCoreObjectName(moduleOfSlave) : tagName) + "~" + GetAdaptedCoreObjectName(slave) + "~IODevice";
				tagType = "Hw_Device";
			}
			else if (coreObject.IsTypeOf(ConfigDeviceData.FullName))
			{
				tagName += "~IODevice";
				tagType = "Hw_Device";
			}
			else if (deviceItemType.Module)
			{
				tagName = tagName + "~" + GetAdaptedCoreObjectName(coreObject);
			}
			return isSubmoduleRelevant;
		}

		/// <summary>
		/// Climbs recursively through parents until it reaches a virtual slave, and reports whether
		/// that slave's position number is RemoteVirtualSlave.
		/// </summary>
		internal bool IsRemoteVirtualSubModule(ICoreObject coreObject)
		{
			if (!DeviceItemType.Get(coreObject).VirtualSlave)
			{
				coreObject = coreObject.GetParent();
				return IsRemoteVirtualSubModule(coreObject);
			}
			VirtualSlavePositionNumbers positionNumber = (VirtualSlavePositionNumbers)((IDeviceItemData)coreObject.GetAttributeSet(typeof(IDeviceItemData))).PositionNumber;
			return positionNumber == VirtualSlavePositionNumbers.RemoteVirtualSlave;
		}

		/// <summary>
		/// Returns empty unless the object is an interface submodule whose operating mode is read
		/// successfully. Modes above IController name the controller's target, its container, or
		/// the parent when there is no controller. Other modes name the parent.
		/// </summary>
		private string ResolveUsedByName(ICoreObject coreObject)
		{
			string usedByName = string.Empty;
			AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
			if (DeviceItemType.Get(coreObject).InterfaceSubmodule)
			{
				ILeanConfigObject leanConfigObject = TagUtility.GetLeanConfigObjectFromCoreObject(coreObject);
				PnIoOperatingMode pnIoOperatingMode = (PnIoOperatingMode)(int)leanConfigObject.AttributeAccess.GetAnyAttribute("PnIoOperatingMode", attributeAccessCode, 0u);
				if (attributeAccessCode.IsOkay)
				{
					if (pnIoOperatingMode > PnIoOperatingMode.IController)
					{
						ICoreObject ioController = coreObject.GetIOControllerFromIODevice();
						ICoreObject targetObject = (ioController == null) ? coreObject.GetParent() : (ioController.GetLinkedObject(TargetData.Target) ?? ioController.GetLinkedObject(TargetData.Container));
						usedByName = GetCoreObjectName(targetObject);
					}
					else
					{
						usedByName = GetCoreObjectName(coreObject.GetParent());
					}
				}
			}
			return usedByName;
		}

		/// <summary>
		/// For example, "Port 1" becomes "Port_1". Only spaces are replaced.
		/// </summary>
		internal string GetAdaptedCoreObjectName(ICoreObject coreObject)
		{
			return GetCoreObjectName(coreObject).Replace(" ", "_");
		}

		internal string GetCoreObjectName(ICoreObject coreObject)
		{
			// A non-zero status from GetAttribute yields an empty string rather than an exception.
			if (CoreAttributeAccess.GetAttribute(coreObject, "Name", "Siemens.Automation.ObjectFrame.ICoreAttributes", out var attributeValue) != 0)
			{
				return string.Empty;
			}
			return attributeValue.ToString();
		}

		/// <summary>
		/// Tag-mode overload: it gathers identifiers and tags but builds no rows.
		/// </summary>
		private void AddHwIdsOfNonCpuNodes(ICoreObject module, List<HwId> hwIdentifierList, List<IBLTag> tags)
		{
			ICoreObject nodeInterface = module.GetParent();
			if (DeviceItemType.IsInterfaceSubmodule(nodeInterface))
			{
				GetTagsFromInterfaceSubmodule(hwIdentifierList, tags, nodeInterface);
			}
		}

		/// <summary>
		/// Row-mode overload: it also forwards systemTagRowItems so that rows are created for the
		/// interface and its elements.
		/// </summary>
		internal void AddHwIdsOfNonCpuNodes(ICoreObject module, List<HwId> hwIdentifierList, List<IBLTag> tags, ICollection<SystemTagBrowsables> systemTagRowItems)
		{
			ICoreObject nodeInterface = module.GetParent();
			if (DeviceItemType.IsInterfaceSubmodule(nodeInterface))
			{
				GetTagsFromInterfaceSubmodule(hwIdentifierList, tags, nodeInterface, systemTagRowItems);
			}
		}

		internal void GetTagsFromInterfaceSubmodule(List<HwId> hwIdentifierList, List<IBLTag> tags, ICoreObject nodeInterface, ICollection<SystemTagBrowsables> systemTagRowItems = null)
		{
			// A null element collection returns with nothing added.
			using (ICoreObjectCollection coreObjectCollection = nodeInterface.GetLinkedObjects(HWObjectData.Elements))
			{
				if (coreObjectCollection == null)
				{
					return;
				}
				// For an interface accepted by IsSinamicsObject: a head module adds nothing, and
				// any other interface adds its submodule walk and its own constant tags, without
				// building rows.
				if (IsSinamicsObject(nodeInterface))
				{
					if (DeviceItemType.IsHeadmodule(nodeInterface))
					{
						return;
					}
					AddSubModuleSystemTags(nodeInterface, hwIdentifierList, tags);
					RetrieveTagsUsingConstantTagRelation(tags, nodeInterface);
					return;
				}
				// Each element adds a row (when rows are collected) and its linked constant tags.
				// The interface then adds its own row, its constant tags and its virtual tags, so
				// the interface row follows its elements.
				foreach (ICoreObject item in coreObjectCollection)
				{
					SystemTagBrowsables systemTag = CreateSystemTagFromCoreObject(item);
					if (systemTag != null && systemTagRowItems != null)
					{
						systemTagRowItems.Add(systemTag);
					}
					RetrieveTagsUsingConstantTagRelation(tags, item);
				}
				SystemTagBrowsables systemTagFromCoreObject = CreateSystemTagFromCoreObject(nodeInterface);
				if (systemTagFromCoreObject != null && systemTagRowItems != null)
				{
					systemTagRowItems.Add(systemTagFromCoreObject);
				}
				RetrieveTagsUsingConstantTagRelation(tags, nodeInterface);
				tags.AddRange(GetVirtualTagsFromInterfaceSubmodule(nodeInterface));
			}
		}

		/// <summary>
		/// Returns 0 when no ACF implements IAdditionalLAddressAccess;
		/// CreateSystemTagFromCoreObject reads 0 as no additional address.
		/// </summary>
		private long GetAdditionalAddressIfAny(ICoreObject coreObject)
		{
			IConfigBase myConfigBase = CoreObjectExtensions.GetConfigObject(coreObject);
			IAdditionalLAddressAccess additionalAddressAccess = ((IConfigObject)myConfigBase).AcfManager.GetSingleAcfByInterface(typeof(IAdditionalLAddressAccess)) as IAdditionalLAddressAccess;
			if (additionalAddressAccess != null)
			{
				return additionalAddressAccess.GetAddress(myConfigBase);
			}
			return 0L;
		}

		internal void RetrieveTagsUsingConstantTagRelation(List<IBLTag> tags, ICoreObject coreObject)
		{
			// Objects that do not support the constant-tags relation are skipped before the
			// relation is read.
			if (!TagUtility.IsSupportedRelation(coreObject, DeviceItemBaseData.ConstantTags))
			{
				return;
			}
			using ICoreObjectCollection linkedConstantCol = coreObject.GetLinkedObjects(DeviceItemBaseData.ConstantTags);
			if (linkedConstantCol != null && linkedConstantCol.Count > 0)
			{
				tags.AddRange(SystemTagHelper.GetBlTagListFromCoreObjectCollection(linkedConstantCol));
			}
		}

		private void AddSystemTagsForDevice(ICoreObject device, List<IBLTag> tags)
		{
			// Only objects accepted by IsSinamicsObject contribute here; any other device adds no
			// tags.
			if (!IsSinamicsObject(device))
			{
				return;
			}
			IConfigBaseData configBaseAttr = (IConfigBaseData)device.GetAttributeSet(typeof(IConfigBaseData));
			IWorkingContext workingContext = ((IDlc)device.Context).WorkingContext;
			IHwcnMetaService metaServiceDlc = (IHwcnMetaService)workingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Meta.HwcnMetaService", true);
			DlcVersion ctov = NameVersion.CreateVersionFromString(configBaseAttr.ConfigObjectTypeVersion);
			// Only major, minor and build of the stored type version are kept for the type-info
			// lookup.
			DlcVersion exactversion = new DlcVersion(ctov.Major, ctov.Minor, ctov.Build);
			IConfigObjectTypeInfo configObjectTypeInfo = metaServiceDlc.GetConfigObjectTypeInfo(configBaseAttr.ConfigObjectTypeName, exactversion);
			// The meta service is unloaded right after the lookup, before the null check, so it is
			// released on both paths.
			workingContext.DlcManager.Unload((IDlc)metaServiceDlc);
			if (configObjectTypeInfo == null)
			{
				return;
			}
			string tagProviderMethodName;
			bool hasProviderMethodName = configObjectTypeInfo.GetTypeAttributeAsString("SystemConstantServiceName", out tagProviderMethodName);
			// The SystemConstantServiceName type attribute names a DLC. When it loads as an
			// IConstantTagProvider, its additional constant tags for the device are appended;
			// otherwise nothing is added.
			if (hasProviderMethodName && !string.IsNullOrEmpty(tagProviderMethodName) && workingContext.DlcManager.Load(tagProviderMethodName) is IConstantTagProvider userDefinedTags)
			{
				tags.AddRange(userDefinedTags.GetAdditionalConstantTags(device));
			}
		}

		/// <summary>
		/// True only when the object is non-null, is an interface submodule, and the parent
		/// attributes have a subtype containing the GSD PN interface text.
		/// </summary>
		internal bool IsGsdInterfaceSubModule(ICoreAttributes addressObjectParentAttr, ICoreObject addressObjectWithCommonFlag)
		{
			if (addressObjectWithCommonFlag == null)
			{
				return false;
			}
			if (DeviceItemType.Get(addressObjectWithCommonFlag).InterfaceSubmodule && addressObjectParentAttr.Subtype.Contains("GSD.IM.PN.Interface"))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Walks the union of children and elements depth-first. Non-interface items go through
		/// AddSystemTagsForAllSubmodules, which calls back into this method for their own subtree.
		/// </summary>
		private void AddSubModuleSystemTags(ICoreObject module, List<HwId> hwIdentifierList, List<IBLTag> tags, ICollection<SystemTagBrowsables> systemTagRowItems = null)
		{
			IList<ICoreObject> allModulesCol = TagUtility.GetLinkedObjectsUnion(module, HWObjectData.Children, HWObjectData.Elements);
			if (allModulesCol.Count == 0)
			{
				return;
			}
			// A single access code is reused, and GetNew is called on it for each read.
			AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
			foreach (ICoreObject subCoreObject in allModulesCol)
			{
				if (!DeviceItemType.Get(subCoreObject).InterfaceSubmodule)
				{
					AddSystemTagsForAllSubmodules(hwIdentifierList, tags, systemTagRowItems, subCoreObject);
					continue;
				}
				ILeanConfigObject leanConfigObject = TagUtility.GetLeanConfigObjectFromCoreObject(subCoreObject);
				PnIoOperatingMode pnIoOperatingMode = (PnIoOperatingMode)(int)leanConfigObject.AttributeAccess.GetAnyAttribute("PnIoOperatingMode", attributeAccessCode.GetNew(), 0u);
				List<HwId> tempHwIdentifierList = new List<HwId>();
				// Interfaces whose PN mode is in use take the PN path; in row mode their local and
				// then remote virtual submodule rows follow. All other interfaces are treated as
				// DP masters.
				if (attributeAccessCode.IsOkay && pnIoOperatingMode != PnIoOperatingMode.OperatingModeNotUsed)
				{
					GetTagsFromPNModules(tags, pnIoOperatingMode, subCoreObject, systemTagRowItems);
					if (SupportSystemConstantsWithoutTags)
					{
						AddVirtualSubmoduleSystemTags(tags, systemTagRowItems, subCoreObject, tempHwIdentifierList, VirtualSlavePositionNumbers.LocalVirtualSlave);
						AddVirtualSubmoduleSystemTags(tags, systemTagRowItems, subCoreObject, tempHwIdentifierList, VirtualSlavePositionNumbers.RemoteVirtualSlave);
					}
				}
				else
				{
					DpMasterMode dpMasterMode = leanConfigObject.GetDPMasterMode();
					GetTagsFromDPMaster(tags, dpMasterMode, subCoreObject);
				}
				// Identifiers gathered for an interface reach the caller's list only in tag mode;
				// in row mode tempHwIdentifierList is not merged.
				if (SupportSystemConstantsWithoutTags)
				{
					GetTagsFromInterfaceSubmodule(tempHwIdentifierList, tags, subCoreObject, systemTagRowItems);
					continue;
				}
				GetTagsFromInterfaceSubmodule(tempHwIdentifierList, tags, subCoreObject);
				hwIdentifierList.AddRange(tempHwIdentifierList);
			}
		}

		/// <summary>
		/// Only virtual IDevices that are virtual slaves at the requested position are used. Each
		/// one is handled as an interface, and so is each of its virtual submodules.
		/// </summary>
		internal void AddVirtualSubmoduleSystemTags(List<IBLTag> tags, ICollection<SystemTagBrowsables> systemTagRowItems, ICoreObject subCoreObject, List<HwId> tempHwIdentifierList, VirtualSlavePositionNumbers positionNumber)
		{
			foreach (ICoreObject virtualSubmodule in subCoreObject.GetVirtualIDevices())
			{
				if (!DeviceItemType.IsVirtualSlave(virtualSubmodule) || ((IDeviceItemData)virtualSubmodule.GetAttributeSet(typeof(IDeviceItemData))).PositionNumber != (int)positionNumber)
				{
					continue;
				}
				GetTagsFromInterfaceSubmodule(tempHwIdentifierList, tags, virtualSubmodule, systemTagRowItems);
				foreach (ICoreObject virtualGsdModule in virtualSubmodule.GetVirtualSubmodules())
				{
					GetTagsFromInterfaceSubmodule(tempHwIdentifierList, tags, virtualGsdModule, systemTagRowItems);
				}
			}
		}

		internal void GetTagsFromDPMaster(List<IBLTag> tags, DpMasterMode dpMasterMode, ICoreObject subCoreObject)
		{
			// In DpV2 mode, the remote virtual slave tags of the devices of the master system are
			// used; in other modes, the local virtual slave tags of the interface.
			tags.AddRange((dpMasterMode == DpMasterMode.DpV2) ? GetVirtualSlavesFromMasterSystem(subCoreObject) : GetVirtualSlaveTags(subCoreObject, VirtualSlavePositionNumbers.LocalVirtualSlave));
		}

		internal void GetTagsFromPNModules(List<IBLTag> tags, PnIoOperatingMode pnOperatingModeDevice, ICoreObject subCoreObject, ICollection<SystemTagBrowsables> systemTagRowItems)
		{
			// IController adds the remote virtual slave tags of its devices, which may also add
			// rows; IDevice adds the local ones. Other modes add nothing.
			if (pnOperatingModeDevice == PnIoOperatingMode.IController)
			{
				tags.AddRange(GetVirtualSlavesFromIoController(subCoreObject, systemTagRowItems));
			}
			if (pnOperatingModeDevice == PnIoOperatingMode.IDevice)
			{
				tags.AddRange(GetVirtualSlaveTags(subCoreObject, VirtualSlavePositionNumbers.LocalVirtualSlave));
			}
		}

		internal void AddSystemTagsForAllSubmodules(List<HwId> hwIdentifierList, List<IBLTag> tags, ICollection<SystemTagBrowsables> systemTagRowItems, ICoreObject subCoreObject)
		{
			// Row mode needs a non-null row collection; with a null collection, the tag-mode
			// branch runs even when the flag is set.
			if (SupportSystemConstantsWithoutTags && systemTagRowItems != null)
			{
				// A virtual slave at position number 0 is skipped together with its whole subtree.
				if (DeviceItemType.IsVirtualSlave(subCoreObject) && ((IDeviceItemData)subCoreObject.GetAttributeSet(typeof(IDeviceItemData))).PositionNumber == 0)
				{
					return;
				}
				ICoreObject deviceOfModule = subCoreObject.GetDevice();
				SystemTagBrowsables systemTag;
				// A drive-configuration submodule in a PN/PN coupler device gets the "~Head" row
				// built from its parent name and Laddr, instead of the general naming.
				if (TagUtility.IsSystemPnPnCoupler(deviceOfModule) && SystemTagHelper.IsPnDriveConfiguration(subCoreObject, ControllerTargets.FirstOrDefault()))
				{
					systemTag = CreateSystemTagForProfinetDriverHead(subCoreObject);
				}
				else
				{
					systemTag = CreateSystemTagFromCoreObject(subCoreObject);
				}
				if (systemTag != null)
				{
					systemTagRowItems.Add(systemTag);
				}
				AddSubModuleSystemTags(subCoreObject, hwIdentifierList, tags, systemTagRowItems);
			}
			else
			{
				ICoreObject parent = subCoreObject.GetDevice();
				// These objects contribute linked constant tags instead of L-addresses, and their
				// subtree is still walked.
				if (IsSinamicsModule || IsSinamicsObject(subCoreObject) || (parent != null && IsSinamicsObject(parent)) || TagUtility.IsSystemHmi(subCoreObject) || TagUtility.IsSystemPnPnCoupler(parent))
				{
					RetrieveTagsUsingConstantTagRelation(tags, subCoreObject);
				}
				else
				{
					hwIdentifierList.AddRange(GetLAddresses(subCoreObject));
				}
				AddSubModuleSystemTags(subCoreObject, hwIdentifierList, tags);
			}
		}

		/// <summary>
		/// Only virtual slaves at the requested position count. Each one adds its own constant tags
		/// and those of its virtual modules; an empty or missing relation gives an empty list.
		/// </summary>
		private IList<IBLTag> GetVirtualSlaveTags(ICoreObject coreObject, VirtualSlavePositionNumbers positionNumber)
		{
			List<IBLTag> blTags = new List<IBLTag>();
			using ICoreObjectCollection virtualSlaveCol = coreObject.GetLinkedObjects(DeviceItemData.VirtualSlave);
			if (virtualSlaveCol == null || virtualSlaveCol.Count == 0)
			{
				return blTags;
			}
			foreach (ICoreObject virtualItem in virtualSlaveCol)
			{
				if (!DeviceItemType.IsVirtualSlave(virtualItem) || ((IDeviceItemData)virtualItem.GetAttributeSet(typeof(IDeviceItemData))).PositionNumber != (int)positionNumber)
				{
					continue;
				}
				using (ICoreObjectCollection linkedVSCol = virtualItem.GetLinkedObjects(DeviceItemBaseData.ConstantTags))
				{
					if (linkedVSCol != null && linkedVSCol.Count > 0)
					{
						blTags.AddRange(SystemTagHelper.GetBlTagListFromCoreObjectCollection(linkedVSCol));
					}
				}
				blTags.AddRange(RetrieveVirtualModulesSystemTags(coreObject, virtualItem));
			}
			return blTags;
		}

		/// <summary>
		/// Climbs through parents while the Virtual flag is set and returns the first non-virtual
		/// object; a non-virtual argument is returned unchanged.
		/// </summary>
		private ICoreObject GetInterfaceFromVirtualSubmodule(ICoreObject virtualSubmodule)
		{
			if (DeviceItemType.Get(virtualSubmodule).Virtual)
			{
				virtualSubmodule = GetInterfaceFromVirtualSubmodule(virtualSubmodule.GetParent());
			}
			return virtualSubmodule;
		}

		/// <summary>
		/// For each virtual module, adds its constant tags. When GetNodes(coreObject, 3) returns
		/// nodes, it also adds the constant tags of the module's children. That node check depends
		/// only on coreObject, so it gives the same answer for every module.
		/// </summary>
		private IEnumerable<IBLTag> RetrieveVirtualModulesSystemTags(ICoreObject coreObject, ICoreObject slave)
		{
			List<IBLTag> blTags = new List<IBLTag>();
			ICoreObject[] modules = slave.GetVirtualModules();
			if (modules == null || modules.Count() == 0)
			{
				return blTags;
			}
			IHwcnBasicsFacade facadeHWCN = CoreObjectExtensions.LoadHwcnBasicsFacadeDlc(coreObject);
			foreach (ICoreObject isDeviceModule in modules)
			{
				using (ICoreObjectCollection linkedVSCol = isDeviceModule.GetLinkedObjects(DeviceItemBaseData.ConstantTags))
				{
					if (linkedVSCol != null && linkedVSCol.Count > 0)
					{
						blTags.AddRange(SystemTagHelper.GetBlTagListFromCoreObjectCollection(linkedVSCol));
					}
				}
				IHwcnCoreObjectCollection targetNodeCollection = facadeHWCN.GetNodes(coreObject, 3);
				if (targetNodeCollection == null || targetNodeCollection.Count <= 0)
				{
					continue;
				}
				using ICoreObjectCollection moduleChildCol = isDeviceModule.GetLinkedObjects(DeviceItemData.Children);
				foreach (object child in moduleChildCol)
				{
					using ICoreObjectCollection linkedVSCol2 = ((ICoreObject)child).GetLinkedObjects(DeviceItemBaseData.ConstantTags);
					if (linkedVSCol2 != null && linkedVSCol2.Count > 0)
					{
						blTags.AddRange(SystemTagHelper.GetBlTagListFromCoreObjectCollection(linkedVSCol2));
					}
				}
			}
			return blTags;
		}

		/// <summary>
		/// True when either subtype flag is set.
		/// </summary>
		internal bool IsSinamicsObject(ICoreObject hardwareModule)
		{
			Subtype subType = Subtype.Get(hardwareModule);
			return subType.SystemSinamics || subType.SystemAcxSinamics;
		}

		/// <summary>
		/// A null interface, or one with neither IsSender nor IsReceiver set, gives false.
		/// </summary>
		public static bool ExistsDirectDataExchange(IConfigBase interfaceSubmodule)
		{
			if (interfaceSubmodule != null)
			{
				bool sender = ((IConfigObject)interfaceSubmodule).AttributeAccess.GetAnyAttribute("IsSender", new AttributeAccessCode(), defaultValue: false);
				bool receiver = ((IConfigObject)interfaceSubmodule).AttributeAccess.GetAnyAttribute("IsReceiver", new AttributeAccessCode(), defaultValue: false);
				if (sender || receiver)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns an empty list when there is no controller target. Tags resolved from identifiers
		/// are added to the caller's blTags collection itself, so that collection grows as a side
		/// effect.
		/// </summary>
		internal ICollection<SystemTagBrowsables> DisplayReleventSystemTags(IEnumerable<HwId> hwIdentifiers, ICollection<IBLTag> blTags)
		{
			if (!Enumerable.Any(ControllerTargets))
			{
				return new List<SystemTagBrowsables>();
			}
			// Drops the -1 and 0 identifiers and removes duplicates as defined by HwId equality.
			// For example, the inputs 260, 0, 260 and -1 leave a single 260.
			List<HwId> validHardwareIdentifiers = hwIdentifiers.Where((HwId a) => a.Id != -1 && a.Id != 0).Distinct().ToList();
			foreach (HwId validHardwareIdentifier in validHardwareIdentifiers)
			{
				IBLTag derivedTag = GetTagFromHardwareId(validHardwareIdentifier);
				if (derivedTag != null)
				{
					blTags.Add(derivedTag);
				}
			}
			if (validHardwareIdentifiers.Count >= 0)
			{
				return DisplaySystemTags(blTags);
			}
			return new List<SystemTagBrowsables>();
		}

		/// <summary>
		/// Returns the first system-defined tag among the query results, or null when there is no
		/// controller, no result, or no system-defined match.
		/// </summary>
		private IBLTag BLTagsHwIdentifierQueryExecution(ICoreObject controller, long hwId)
		{
			if (controller == null)
			{
				return null;
			}
			IQueryExpression query = CreateHardwareIdentifierQuery(hwId.ToString(CultureInfo.InvariantCulture));
			using ICoreObjectCollection resultCol = controller.Context.GetCoreObjectCollection(query, new ICoreObject[1] { controller });
			if (resultCol == null || resultCol.Count == 0)
			{
				return null;
			}
			if (resultCol.Count > 0)
			{
				foreach (ICoreObject coreobj in resultCol)
				{
					IBLTag blTag = SystemTagHelper.GetBlTag(coreobj);
					if (blTag != null && blTag.IsSystemDefined)
					{
						return blTag;
					}
				}
			}
			return null;
		}

		private IBLTag GetTagFromHardwareId(HwId hwId)
		{
			// In row mode no identifier is resolved to a tag, so DisplayReleventSystemTags shows
			// only the tags already passed in.
			if (SupportSystemConstantsWithoutTags)
			{
				return null;
			}
			ICoreObject controllerTarget = hwId.Controller;
			// For the second CPU of an H-system, the query runs against the leading redundant
			// partner instead.
			if (TagUtility.IsSecondCpuOfHSystem(controllerTarget))
			{
				controllerTarget = SetControllerTargetToLeadingRedundantPartner(controllerTarget);
			}
			return BLTagsHwIdentifierQueryExecution(controllerTarget, hwId.Id);
		}

		private ICoreObject SetControllerTargetToLeadingRedundantPartner(ICoreObject controllerTarget)
		{
			return controllerTarget.GetLinkedObject(DeviceItemBaseData.LeadingRedundantPartner);
		}

		private IQueryExpression CreateHardwareIdentifierQuery(string hwId)
		{
			// Matches tags below controller targets whose default value text equals the identifier
			// formatted with the invariant culture. For example, id 260 is compared as '260'.
			string sqlString = "USING Siemens.Automation.DomainModel SELECT item.OBJECTS FROM OBJECTS(DERIVED(Siemens.Welrator.HwConfiguration.Model.ConfigControllerTargetData))->SWObjectsBelongingToMe<Siemens.Automation.DomainModel.WelratorConstantTagData> item  WHERE item.Siemens.Automation.DomainServices.CommonTypeSystem.IDefaultStrategyData.DefaultValue = '" + hwId + "'";
			ICorePersistence corePersistence = GetCorePersistence();
			if (corePersistence == null)
			{
				throw new InvalidOperationException();
			}
			return corePersistence.CreateQuery(sqlString);
		}

		/// <summary>
		/// Null tags are skipped. The user name comes from the name of the tag's BelongsTo link and
		/// is empty when that name cannot be read.
		/// </summary>
		private ICollection<SystemTagBrowsables> DisplaySystemTags(ICollection<IBLTag> constantTags)
		{
			ICollection<SystemTagBrowsables> tagsRowItems = new List<SystemTagBrowsables>();
			foreach (IBLTag tag in constantTags)
			{
				if (tag != null)
				{
					string tagUsedBy = GetCoreObjectName(((IBusinessLogicObject)tag).CoreObject.GetLinkedObject("BelongsTo"));
					SystemTagBrowsables systemTag = new SystemTagBrowsables(tag.Name, tag.DataTypeName, tag.Value, tagUsedBy, tag.Comment, tag);
					tagsRowItems.Add(systemTag);
				}
			}
			// Duplicates are removed on (UserBy, TagName, HwIdentifier), keeping the first. The
			// key order differs from GetSystemTagsForDevice, but it is the same set of fields.
			tagsRowItems = (from x in tagsRowItems.GroupBy((SystemTagBrowsables a) => (a.UserBy, a.TagName, a.HwIdentifier))
				select x.First()).ToList();
			return tagsRowItems;
		}
	}
}
