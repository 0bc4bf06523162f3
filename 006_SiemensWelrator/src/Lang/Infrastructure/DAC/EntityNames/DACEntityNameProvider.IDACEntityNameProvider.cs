/*
 * Answers questions about the single core object given to the constructor: whether it sits in a
 * library, a master copy, a versioned library type, or an online, offline or reference project,
 * and which names or version to show for it. Most queries start at the stored object, step to its
 * parent, environment, target or a linked object, and test the type of what they find.
 * GetVersionObject is shared by the version name, version string and adapter lookups, and
 * GetPropertyContainer is the one path through which every property adapter is obtained. The three
 * injected references are set once in the constructor and never reassigned, so calls can come in
 * any order.
 */
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices.Library.Model;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Lang.Infrastructure.DACPrivate.EntityNames;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Libraries;
using Siemens.Welrator.Lang.Model.ProgUnit;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using DeviceData = Siemens.Welrator.HwConfiguration.Model.DeviceData;

namespace Siemens.Welrator.Lang.Infrastructure.DAC.EntityNames {
	internal class DACEntityNameProvider : IDACEntityNameProvider, IDacCoreObjectValidator {
		#region Attributes

		/// <summary>
		/// The object every query is about; the constructor guarantees it is not null.
		/// </summary>
		private readonly ICoreObject m_CoreObject;
		private readonly IIecplFacade m_IecplFacade;
		private readonly ICoreExtensionFacade m_CoreExtensionFacade;

		/// <summary>
		/// Indexer keys into a property container: the name key serves the block, PLC and unit name
		/// adapters, the version key only the version adapter.
		/// </summary>
		private const string c_NamePropertyAdapter = "Siemens.Automation.ObjectFrame.ICoreAttributes.Name";
		private const string c_VersionPropertyAdapter = "Siemens.Automation.CommonServices.Library.AdapterExtender.Edit";
		#endregion

		#region Constructor

		/// <summary>
		/// Checks the three required arguments in order and throws ArgumentNullException for the
		/// first one that is missing.
		/// </summary>
		public DACEntityNameProvider(ICoreObject coreObject, IIecplFacade iecplFacade,
			ICoreExtensionFacade coreExtensionFacade, EventHandler objectChangedCallBack = null) {
			if (coreObject == null) {
				throw new ArgumentNullException("coreObject");
			}
			this.m_CoreObject = coreObject;

			if (iecplFacade == null) {
				throw new ArgumentNullException("iecplFacade");
			}
			this.m_IecplFacade = iecplFacade;

			if (coreExtensionFacade == null) {
				throw new ArgumentNullException("coreExtensionFacade");
			}
			this.m_CoreExtensionFacade = coreExtensionFacade;

			var serviceProvider = m_CoreObject as IServiceProvider;
			if (serviceProvider != null) {
				var propertyContainer = serviceProvider.GetService<IPropertyContainer>();
			}
		}
		#endregion

		#region IDACEntityNameProvider Members
		/// <summary>
		/// For a PART block the caption block is the parent's IECPL object; for any other block
		/// class it is the object's own.
		/// </summary>
		public IIECPLObject GetShortCaptionRelevantBlock(BlockClass blockType) {
			ICoreObject coreObject = blockType == BlockClass.PART ? m_CoreObject.GetParent() : m_CoreObject;
			return m_IecplFacade.GetIECPLObject(coreObject);
		}

		/// <summary>
		/// Returns the environment's name only when the environment lists this object among its
		/// ByCopyVersionObject visible parts; with no environment, or when the object is not
		/// listed, the result is null.
		/// </summary>
		public string GetNameOfMasterCopyDataIfExists() {
			string getNameOfMasterCopyDataIfExists = null;
			var environment = this.m_CoreObject.GetEnvironment();
			if (environment == null) {
				return null;
			}
			using (ICoreObjectCollection coreObjectCollection = environment.GetLinkedObjects(ByCopyVersionObject.VisibleParts)) {
				if (coreObjectCollection.Contains(this.m_CoreObject.Id)) {
					getNameOfMasterCopyDataIfExists = environment.GetAttributeSet<ICoreAttributes>()?.Name;
				}
			}
			return getNameOfMasterCopyDataIfExists;
		}

		public string GetNameOfUnitMasterCopy() {
			return GetNameOfSpecificMasterCopy(typeof(UnitData));
		}

		public string GetNameOfPlcMasterCopy() {
			return GetNameOfSpecificMasterCopy(typeof(DeviceData));
		}

		public bool IsVersionedBlockInLib() {
			var versionObject = GetVersionObject();
			return versionObject != null;
		}

		/// <summary>
		/// Tests the environment stored in the object's core attributes, not the one returned by
		/// GetEnvironment.
		/// </summary>
		public bool IsMasterCopyInLib() {
			return IsMasterCopyData(this.m_CoreObject.GetAttributeSet<ICoreAttributes>().Environment);
		}

		public string GetNameOfVersionObject() {
			string getNameOfVersionObject = null;
			var versionObject = GetVersionObject();
			if (versionObject != null) {
				// The shown name is that of the version object's parent, not of the version object
				// itself; a null at either step yields null.
				getNameOfVersionObject = versionObject.GetParent()?.GetAttributeSet<ICoreAttributes>()?.Name;
			}
			return getNameOfVersionObject;

		}

		public bool IsLibraryScope() {
			return m_IecplFacade.IsScopeLibrary(m_CoreObject);

		}

		public bool IsOfflineProject() {
			// Offline means project scope, not a reference project and not flagged as not offline;
			// for example a reference project in project scope gives false.
			if (m_IecplFacade.IsScopeProject(m_CoreObject)) {
				if (IsReferenceProject()) {
					return false;
				}
				if (m_IecplFacade.IsScopeNotOffline(m_CoreObject)) {
					return false;
				}
				return true;
			}
			return false;
		}

		public bool IsOnlineProject() {
			// Mirrors IsOfflineProject on the not-offline branch, so outside project scope both
			// methods return false.
			if (m_IecplFacade.IsScopeProject(m_CoreObject)) {
				if (IsReferenceProject()) {
					return false;
				}
				if (m_IecplFacade.IsScopeNotOffline(m_CoreObject)) {
					return true;
				}
			}
			return false;
		}

		public bool IsReferenceProject() {
			// An object the extension facade reports as invalid counts as not being from a
			// reference project, without asking ProjectStateHelper.
			if (!m_CoreExtensionFacade.IsValidObject(m_CoreObject)) {
				return false;
			}
			return ProjectStateHelper.IsFromReferenceProject(m_CoreObject);
		}

		public string GetNameOfGlobalLibraryRoot() {
			// The global library root is looked up by the key "Library" in the context's root
			// objects.
			var globalLibraryRoot = m_CoreObject?.Context?.RootObjects["Library"];
			return globalLibraryRoot.GetCoreAttributes()?.Name;

		}

		public bool HasLibraryRoot() {
			var globalLibraryRoot = m_CoreObject?.Context?.RootObjects["Library"];
			return globalLibraryRoot != null;
		}

		public bool IsInProjectLib() {
			var globalLibraryRoot = m_CoreObject.Context?.RootObjects["Library"];
			// True only when the root's ICoreLibAttributes report ProjectLibrary; a missing root
			// or attribute set gives false.
			return IsProjectLib(globalLibraryRoot);

		}

		public bool HasDeviceData() {
			var masterCopyData = this.m_CoreObject.GetParent();
			// Climbs the ancestors until one is LibraryMasterCopyData or the chain runs out.
			while (masterCopyData != null && !masterCopyData.IsTypeOf(typeof(LibraryMasterCopyData))) {
				masterCopyData = masterCopyData.GetParent();
			}

			if (masterCopyData != null) {
				using (var visibleParts = masterCopyData.GetLinkedObjects(CoreLibraryObject.VisibleParts.Id)) {
					// Only the first visible part decides: DeviceData gives true, any other type
					// false; no parts or no master copy gives false.
					foreach (ICoreObject visiblePart in visibleParts) {
						if (!visiblePart.IsTypeOf(typeof(DeviceData))) {
							return false;
						}
						return true;
					}
				}
			}
			return false;
		}

		public string GetVersion() {
			var versionObject = this.GetVersionObject();
			if (versionObject != null) {
				var versionData = versionObject.GetAttributeSet<IVersionInfo>().Version;
				// Formats only Major, Minor and Build, so version 1.2.3 becomes "1.2.3" and no
				// revision is shown.
				return new Version(versionData.Major, versionData.Minor, versionData.Build).ToString();
			}
			return null;
		}

		public bool IsTypeAndTypeIsInWork() {
			var blockData = m_IecplFacade.GetIECPLObject(m_CoreObject);
			// Compares the library type state of the object's IECPL object with InWork.
			return blockData.LibraryTypeState == CoreLibObjectState.InWork;
		}

		#endregion

		#region Private Members

		/// <summary>
		/// Indicates if the given core object is of the type "CodeBlockDataByCopyVersionObject" or of the type "UserTypeDataByCopyVersionObject".
		/// </summary>
		/// <param name="coreObject">Specifies the given core object.</param>
		/// <returns>TRUE if the "CodeBlockDataByCopyVersionObject" or "UserTypeDataByCopyVersionObject" are present, otherwise FALSE.</returns>
		private bool IsVersionObject(ICoreObject coreObject) {
			return coreObject != null &&
				   (coreObject.IsTypeOf(typeof(CodeBlockDataByCopyVersionObject)) || coreObject.IsTypeOf(typeof(UserTypeDataByCopyVersionObject)));
		}

		/// <summary>
		/// Indicates if the given core object is of the type "LibraryMasterCopyData".
		/// </summary>
		/// <param name="coreObject">Specifies the given core object</param>
		/// <returns>TRUE if "LibraryMasterCopyData" is present, otherwise FALSE.</returns>
		private bool IsMasterCopyData(ICoreObject coreObject) {
			return coreObject != null && coreObject.IsTypeOf(typeof(LibraryMasterCopyData));
		}

		/// <summary>
		/// Retrieves the CoreObject of the type "CodeBlockDataByCopyVersionObject" or "UserTypeDataByCopyVersionObject" out of the given
		/// CoreObject (external or environment). If "this.m_CoreObject" is of the type "CodeBlockDataByCopyVersionObject" or
		/// "UserTypeDataByCopyVersionObject" or if its environment is then it returns the core object and if not it returns null. 
		/// </summary>
		/// <returns>CodeBlockDataByCopyVersionObject / UserTypeDataByCopyVersionObject / null</returns>
		private ICoreObject GetVersionObject() {
			// The object itself takes precedence over its environment when both could be version
			// objects.
			if (IsVersionObject(m_CoreObject)) {
				return m_CoreObject;
			}
			var environment = this.m_CoreObject.GetEnvironment();
			if (IsVersionObject(environment)) {
				return environment;
			}
			return null;
		}

		/// <summary>
		/// Recieves the VersionObject of the instance out of the local reference in the instance. 
		/// </summary>
		/// <returns>CodeBlockDataByCopyVersionObject / UserTypeDataByCopyVersionObject / null</returns>
		private ICoreObject GetVersionObjectOfInstance() {
			// Instances reach their version object through the CodeBlockData.IsInstanceOf link; a
			// linked object of any other type is treated as absent.
			var versionObject = m_CoreObject.GetLinkedObject(CodeBlockData.IsInstanceOf);
			if (IsVersionObject(versionObject)) {
				return versionObject;
			}
			return null;
		}

		private static bool IsProjectLib(ICoreObject libraryRootObject) {
			bool isProjectLib = false;
			var coreLibAttributes = libraryRootObject?.GetAttributeSet(typeof(ICoreLibAttributes), false) as ICoreLibAttributes;
			if (coreLibAttributes?.LibraryType == CoreLibraryRootType.ProjectLibrary) {
				isProjectLib = true;
			}
			return isProjectLib;
		}

		/// <summary>
		/// The method determines a property container for the version entity.
		/// </summary>
		public IPropertyContainer GetPropertyContainerForVersionElement() {
			ICoreObject versionObject;
			// Library objects use their own or their environment's version object, everything else
			// uses the instance link.
			if (IsLibraryScope()) {
				versionObject = GetVersionObject();
			} else {
				versionObject = GetVersionObjectOfInstance();
			}
			return GetPropertyContainer(versionObject);
		}

		/// <summary>
		/// Gets the property container of the given core object.
		/// </summary>
		/// <returns>A read only property container or null.</returns>
		private IPropertyContainer GetPropertyContainer(ICoreObject coreObject) {
			// Returns null when the object is null, is not an IServiceProvider or provides no
			// container; otherwise the container is wrapped in ReadOnlyPropertyContainer before it
			// is handed out.
			if (coreObject != null) {
				var serviceProvider = coreObject as IServiceProvider;
				if (serviceProvider != null) {
					var propertyContainer = serviceProvider.GetService<IPropertyContainer>();
					if (propertyContainer != null) {
						return new ReadOnlyPropertyContainer(propertyContainer);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// The method determines a property adapter for the block entity.
		/// </summary>
		public IPropertyAdapter GetProperyAdapterForBlockNameProperty() {
			IPropertyContainer container;
			// Priority order: a versioned block binds to the version object's parent (the same
			// object GetNameOfVersionObject names), a master copy to its environment, anything
			// else to the object itself.
			if (IsVersionedBlockInLib()) {
				container = GetPropertyContainer(GetVersionObject()?.GetParent());
			} else {
				if (IsMasterCopyInLib()) {
					container = GetPropertyContainer(m_CoreObject.GetEnvironment());
				} else {
					container = GetPropertyContainer(m_CoreObject);
				}
			}

			if (container != null) {
				return container[c_NamePropertyAdapter];
			}
			return null;
		}


		/// <summary>
		/// The method determines a property adapter for the PLC entity.
		/// </summary>
		public IPropertyAdapter GetPropertyAdapterForPLCName() {
			if (IsOfflineProject()) {
				IPropertyContainer container;
				// Only offline projects provide a PLC name adapter. Without a target container
				// there is no name to bind to.
				var deviceObject = m_CoreObject.GetTarget();
				container = GetPropertyContainer(deviceObject);
				if (container == null) {
					return null;
				}
				return container[c_NamePropertyAdapter];
			}
			return null;
		}



		/// <summary>
		/// The method determines a property adapter for the version entity.
		/// </summary>
		public IPropertyAdapter GetPropertyAdapterForVersionProperty() {
			IPropertyContainer container = GetPropertyContainerForVersionElement();
			if (container != null) {
				return container[c_VersionPropertyAdapter];
			}
			return null;
		}

		/// <summary>
		/// The method determines a property adapter for the unit entity.
		/// </summary>
		public IPropertyAdapter GetPropertyAdapterForUnitName() {
			// Both the target and the base unit data must exist; the adapter is built from the
			// base unit data's container.
			if (IsOfflineProject()) {
				var target = m_CoreObject.GetTarget();
				var baseUnitData = m_CoreExtensionFacade.GetBaseUnitData(m_CoreObject);
				if (target == null || baseUnitData == null) {
					return null;
				}
				// When the target is the base unit data itself, no unit name adapter is returned.
				if (!target.Equals(baseUnitData)) {
					var targetContainer = GetPropertyContainer(baseUnitData);
					if (targetContainer == null) {
						return null;
					}
					return targetContainer[c_NamePropertyAdapter];
				}
			}
			return null;
		}
		#endregion

		#region Master Copy
		/// <summary>
		/// Needs library scope, an environment that is a master copy, and exactly one visible part
		/// of the requested type; for example a master copy holding one DeviceData part yields its
		/// name from GetNameOfPlcMasterCopy but null from GetNameOfUnitMasterCopy.
		/// </summary>
		private string GetNameOfSpecificMasterCopy(Type type) {
			if (!IsLibraryScope()) {
				return null;
			}
			var masterCopy = GetMasterCopyData();
			var visiblePart = GetVisiblePartOfType(masterCopy, type);
			if (visiblePart == null) {
				return null;
			}
			if (masterCopy == null) {
				return null;
			}
			return masterCopy.GetCoreAttributes().Name;
		}

		/// <summary>
		/// Unlike the other environment lookups, a missing environment throws
		/// InvalidOperationException instead of returning null; a non-master-copy environment
		/// returns null.
		/// </summary>
		private ICoreObject GetMasterCopyData() {
			var environment = this.m_CoreObject.GetEnvironment();
			if (environment == null) {
				throw new InvalidOperationException("The CoreObject does not have an environment object! No chance to check whether the object is within a master copy.");
			}
			if (!environment.IsTypeOf(typeof(LibraryMasterCopyData))) {
				return null;
			}
			return environment;
		}

		private ICoreObject GetVisiblePartOfType(ICoreObject masterCopy, Type type) {
			if (masterCopy == null) {
				return null;
			}
			using (var visibleParts = masterCopy.GetLinkedObjects(CoreLibraryObject.VisibleParts.Id)) {
				// Zero visible parts or more than one both give null, so only a single-part master
				// copy is matched.
				if (visibleParts.Count != 1) {
					return null;
				}
				var visiblePart = visibleParts[0];
				return visiblePart.IsTypeOf(type) ? visiblePart : null;
			}
		}
		#endregion
	}
}
