using System;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.PartContainer
{
	/// <summary>
	/// Relinks system-library interface roots to the matching root in the current or upgraded
	/// container, copying a newer root from the system library during project conversion.
	/// </summary>
	internal class SystemLibraryRootPartHandling : ISystemLibraryRootPartHandling
	{
		#region Constructors

		internal SystemLibraryRootPartHandling(ICoreObject partContainer, IPartConsistencyLogger consistencyLogger, bool repair,
											   bool isLibraryContainer,
											   ICheckAndRepairPartContainerServiceProvider checkAndRepairPartContainerServiceProvider)
		{
			PartContainer = partContainer ?? throw new ArgumentNullException(nameof(partContainer));
			Logger = consistencyLogger ?? throw new ArgumentNullException(nameof(consistencyLogger));
			m_CheckAndRepairPartContainerServiceProvider = checkAndRepairPartContainerServiceProvider ?? throw new ArgumentNullException(nameof(checkAndRepairPartContainerServiceProvider));
			this.Repair = repair;
			this.IsLibraryContainer = isLibraryContainer;
			// Library containers track block usage through UsedByLibraryBlocks, other containers
			// through UsedByBlock; every link check below uses the relation chosen here.
			BlockRelation = IsLibraryContainer ? InterfaceVersionRootData.UsedByLibraryBlocks : InterfaceVersionRootData.UsedByBlock;
		}

		#endregion Constructors

		#region Properties - Runtime

		private ICoreObject PartContainer { get; }

		private IPartConsistencyLogger Logger { get; }

		private bool Repair { get; }

		private bool IsLibraryContainer { get; }

		private RelationId BlockRelation { get; }

		private ICoreObjectExtensionWrapper CoreObjectExtensionWrapper =>
			m_CoreObjectExtensionWrapper ?? (m_CoreObjectExtensionWrapper = m_CheckAndRepairPartContainerServiceProvider.GetCoreObjectExtensionWrapper());

		private ILibraryObjectWrapper LibraryObjectWrapper =>
			m_LibraryObjectWrapper ?? (m_LibraryObjectWrapper = m_CheckAndRepairPartContainerServiceProvider.GetLibraryObjectWrapper());

		private IInterfaceObjectWrapper InterfaceObjectWrapper =>
			m_InterfaceObjectWrapper ?? (m_InterfaceObjectWrapper = m_CheckAndRepairPartContainerServiceProvider.GetInterfaceObjectWrapper());

		private ICoreObjectExtensionWrapper m_CoreObjectExtensionWrapper;
		private ILibraryObjectWrapper m_LibraryObjectWrapper;
		private IInterfaceObjectWrapper m_InterfaceObjectWrapper;

		private PEDictionary<string, ICoreObject> m_SystemLibraryParts;
		private readonly ICheckAndRepairPartContainerServiceProvider m_CheckAndRepairPartContainerServiceProvider;

		#endregion Properties - Runtime

		#region ISystemLibraryRootPartHandling methods - Runtime

		public bool TryReplaceWithNewSystemLibRootPart(ICoreObject interfacePart)
		{
			var rootContext = InterfaceObjectWrapper.GetRootContext(interfacePart);
			// A replacement is attempted only when repairing, the root's interface is resolved,
			// and no block in this container still links to the part.
			if (!Repair ||
				!rootContext.Has(InterfaceContext.ResolvedInterface) ||
				CoreObjectExtensionWrapper.HasLinks(interfacePart, BlockRelation))
			{
				return false;
			}

			var existingOrCopyNewerRootPartPath = GetExistingOrCopyNewerRootPartFromSysLibrary(interfacePart);
			if (existingOrCopyNewerRootPartPath == null)
			{
				return false;
			}

			// The relink happens before the flag copy, so the target already carries the links
			// when its SiemensFlag is set.
			LibraryObjectWrapper.RelinkSystemLibraryRoot(interfacePart, existingOrCopyNewerRootPartPath);
			var libData = LibraryObjectWrapper.GetInterfaceLibraryDataAttributeSet(interfacePart);
			// The SiemensFlag is propagated to the replacement only if the old part had it; an
			// existing flag on the replacement is never cleared.
			if (libData.Flags.Has(InterfaceLibraryFlag.SiemensFlag))
			{
				var libdata = LibraryObjectWrapper.GetInterfaceLibraryDataAttributeSet(existingOrCopyNewerRootPartPath);
				var flags = libdata.Flags;
				if (!flags.Has(InterfaceLibraryFlag.SiemensFlag))
				{
					libdata.Flags = flags | InterfaceLibraryFlag.SiemensFlag;
				}
			}
			return true;
		}

		public ICoreObject TryReplaceAndGetDuplicatedLibRootPart(PEDictionary<string, ICoreObject> existingElements, ICoreObject rootPart)
		{
			var name = CoreObjectExtensionWrapper.GetName(rootPart);
			ICoreObject existingPart;
			// The first root seen under a name becomes the reference entry and nothing is
			// returned; a later root with the same name counts as a duplicate.
			if (!existingElements.TryGetValue(name, out existingPart))
			{
				existingElements.Add(name, rootPart);
				return null;
			}

			var duplicate = rootPart;
			var tRefLib = LibraryObjectWrapper.GetLibElementFromRoot(duplicate);
			// If the new root's library reference has no target, the new root takes over the
			// dictionary slot and the previously stored part becomes the duplicate that is
			// returned.
			if (tRefLib != null && tRefLib.GetTarget() == null)
			{
				existingElements[name] = duplicate;
				Misc.Swap(ref duplicate, ref existingPart);
			}
			// The duplicate is logged even without repair, so the report lists it whether or not
			// anything is changed.
			Logger.LogDuplicateLibPartInContainer(duplicate, Repair);
			if (Repair)
			{
				LibraryObjectWrapper.RelinkSystemLibraryRoot(duplicate, existingPart);
				// Library blocks using the duplicate are moved to the kept part, so their
				// CurrentLibraryInterface link no longer points at the duplicate.
				foreach (var root in CoreObjectExtensionWrapper.EnumerateLinkedObjects(duplicate, InterfaceVersionRootData.UsedByLibraryBlocks))
				{
					root.RemoveLinks(BlockInterfaceBaseData.CurrentLibraryInterface);
					root.AddLink(BlockInterfaceBaseData.CurrentLibraryInterface, existingPart);
				}
			}

			return duplicate;
		}

		/// <summary>
		/// This method returns a existing InterfaceRootPart or the root of a newer version of the interface.
		///
		/// InterfaceRootPart belongs to type interface:
		/// Family: '29a17c5b-34ce-4337-9fbe-c26214ecc7f1', GUID: 'b0a91f49-c238-4bbe-838c-7939682bcb2c'
		/// Cardinality: [1, inf]
		/// </summary>
		/// <param name="oldLibRoot">The interface root part of the interface which should be checked.</param>
		/// <returns>The interface root part which fits to the oldLibRoot.</returns>
		private ICoreObject GetExistingOrCopyNewerRootPartFromSysLibrary(ICoreObject oldLibRoot)
		{
			// The name-keyed cache is built once per instance; later copies are added to it, so
			// repeated calls reuse earlier results.
			if (m_SystemLibraryParts == null)
			{
				// Create new dictionary with all interface root parts of the PlcLibrary Container.
				// The dictionary is later used as cache variable in order save performance.
				m_SystemLibraryParts = RetrieveNewLibParts();
			}

			var oldLibRootName = CoreObjectExtensionWrapper.GetName(oldLibRoot);
			if (m_SystemLibraryParts.TryGetValue(oldLibRootName, out var newLibRoot))
			{
				return newLibRoot;
			}

			// Outside project conversion, a name missing from the cache yields null and nothing is
			// copied.
			if (!BlockInterfaceContext.IsProjectConvertActive)
			{
				return null;
			}

			newLibRoot = TryCopyNewerRootPartFromSysLibrary(oldLibRoot, m_SystemLibraryParts);
			return newLibRoot;
		}

		/// <summary>
		/// This method returns all root parts except for the root part with the same name as the current part container.
		///
		/// InterfaceRootPart belongs to type interface:
		/// Family: '29a17c5b-34ce-4337-9fbe-c26214ecc7f1', GUID: 'b0a91f49-c238-4bbe-838c-7939682bcb2c'
		/// Cardinality: [1, inf]
		/// </summary>
		/// <returns>The interface root part of the global interface which should be checked.</returns>
		private PEDictionary<string, ICoreObject> RetrieveNewLibParts()
		{
			var result = new PEDictionary<string, ICoreObject>();

			var currentPartContainerName = CoreObjectExtensionWrapper.GetName(PartContainer);
			// Determine parts from PlcLibrary removed container for the upgrade case, where containing
			// outdated library because of global PartContainer version upgrade.
			if (!currentPartContainerName.StartsWith("removed "))
			{
				return result;
			}
			// The prefix is stripped to find the sibling container, for example "removed X"
			// becomes "X".
			currentPartContainerName = currentPartContainerName.Replace("removed ", null);
			var lParent = PartContainer.GetParent();
			foreach (var child in CoreObjectExtensionWrapper.EnumerateLinkedObjects(lParent, CoreObject.Children))
			{
				if (currentPartContainerName == CoreObjectExtensionWrapper.GetName(child))
				{
					IObjectTypeInfo interfaceRootFamily = child.Context.Meta.GetObjectType(InterfaceVersionRootData.TypeId);
					var newSysLibRoots = CoreObjectExtensionWrapper.EnumerateLinkedObjects(child,
																						   CoreObject.Children,
																						   interfaceRootFamily);
					foreach (var newSysLibRoot in newSysLibRoots)
					{
						// Only roots still used by library blocks are offered as replacements.
						if (CoreObjectExtensionWrapper.HasLinks(newSysLibRoot, InterfaceVersionRootData.UsedByLibraryBlocks))
						{
							// Add throws if two candidate roots share a name.
							result.Add(newSysLibRoot.GetName(), newSysLibRoot);
						}
					}
					// Treat new interface version for IEC_TIMER and IEC_LTIMER as compatible interface version
					// until the new sys lib part container is finally available.
					RemapLibRootPartAutomatically(result, "_BIVE:IEC_TIMER/1.0.6/b68d17d6-3fcc-4468-818a-b36d847990bb", "_BIVE:IEC_TIMER/1.0.5/b68d17d6-3fcc-4468-818a-b36d847990bb");
					RemapLibRootPartAutomatically(result, "_BIVE:IEC_LTIMER/1.0.6/c4420422-016b-47dc-9a3c-4209d05399cd", "_BIVE:IEC_LTIMER/1.0.5/c4420422-016b-47dc-9a3c-4209d05399cd");
					// Only the first sibling with the matching name is scanned.
					break;
				}
			}

			return result;
		}

		private static void RemapLibRootPartAutomatically(PEDictionary<string, ICoreObject> result, string newName, string oldName)
		{
			// If the newer root exists, it is also registered under the older name, so parts named
			// after the older version resolve to it; an existing entry of that name is replaced.
			if (result.TryGetValue(newName, out ICoreObject timer3037LibRootNew))
			{
				result[oldName] = timer3037LibRootNew;
			}
		}

		/// <summary>
		/// This method returns an existing or copies a new root part from the sys library in order to replace the
		/// old root part.
		///
		/// InterfacePart may belong to type:
		/// Family: '8b44b703-02a2-4d54-97d4-467175da98f4', GUID: '3cfa9e65-c719-44ff-8ec0-c5d5a1ee19fd'
		/// Cardinality: [0, 1]
		/// </summary>
		/// <param name="oldLibRoot">The interface root part of the interface which should be checked.</param>
		/// <param name="systemLibraryParts">All systemLibry parts which are present in the sys lib part container.</param>
		/// <returns>The interface root part which fits to the oldLibRoot or null, if no interface root part was found.</returns>
		private ICoreObject TryCopyNewerRootPartFromSysLibrary(ICoreObject oldLibRoot, PEDictionary<string, ICoreObject> systemLibraryParts)
		{
			var libraryService = LibraryObjectWrapper.GetPlcLibraryServiceInternalUpgrade(PartContainer);
			var oldLibData = LibraryObjectWrapper.GetInterfaceLibraryDataAttributeSet(oldLibRoot);

			ICoreObject newLibRoot = libraryService.GetInterfaceRootPartForSysLibUpgrade(PartContainer.Persistence,
									oldLibData.PartName,
									oldLibData.VersionId);
			// A missing upgrade root aborts with NotSupportedException carrying the part's name
			// and id.
			if (newLibRoot == null && oldLibRoot != null)
			{
				var message = "Missing LibraryPart " + oldLibRoot.GetName() + " [" + oldLibRoot.Id + "]";
				throw new NotSupportedException(message);
			}

			// Replace only parts with different PayLoadCRC (=!Version)
			var newLibData = LibraryObjectWrapper.GetInterfaceLibraryDataAttributeSet(newLibRoot);
			var currentContainerOrRemovedContainer = FindContainerAndGetTheNonRemovedContainerWhereNewSysLibRootMustBeCopiedTo();
			// Nothing is copied when the target is this container itself and both the version
			// prefix and the payload CRC match, meaning the part is already current.
			if (PartContainer.Equals(currentContainerOrRemovedContainer) &&
				GetVersion(newLibData) == GetVersion(oldLibData) &&
				CoreObjectExtensionWrapper.GetPayloadCRC(oldLibRoot) == CoreObjectExtensionWrapper.GetPayloadCRC(newLibRoot))
			{
				return null;
			}

			// If sys lib root obj having the same name as oldCoreObj exists in the current PartContainer,
			// no new sys lib obj must be imported => use existing one.
			var newLibRootName = CoreObjectExtensionWrapper.GetName(newLibRoot);
			// A root already present under the new name is reused rather than copied a second
			// time.
			if (systemLibraryParts.TryGetValue(newLibRootName, out var existingSysLibPart))
			{
				return existingSysLibPart;
			}

			// Import new library object to container.
			var newLibRootCopy = CoreObjectExtensionWrapper.CopyObject(currentContainerOrRemovedContainer, newLibRoot);
			if (newLibRootCopy != null)
			{
				// Store copied newLibRootCopy cause interface & library code of old block link to newLibRoot
				// - needed for later repair activities of the interface & libcode parts.
				// Key is name of oldLibRoot, cause global component iteration works via name-based
				// comparing - copied newLibRootCopy has a different name with '_'
				var oldLibRootName = CoreObjectExtensionWrapper.GetName(oldLibRoot);
				// Keyed by the old root's name, because the copy gets a different name and later
				// lookups compare names; also by the source's name, so other old roots upgrading to
				// the same source reuse this copy.
				m_SystemLibraryParts.Add(oldLibRootName, newLibRootCopy);
				m_SystemLibraryParts[newLibRootName] = newLibRootCopy;

				using (var parts = CoreObjectExtensionWrapper.GetParts(newLibRootCopy))
				{
					int i = parts.Count;
					// Walks backwards while assigning parts[i] in place, swapping each copied
					// sub-part for a cached part that has the same name.
					while (--i >= 0)
					{
						var part = parts[i];
						// Replace the parts of the libCopy, since they use the naming schemes which
						// are not valid for the user project.
						// AssignObjectName would existing names for the copied naming
						// But cause of copy update the miss matches would only be kept, because
						// oldLibSysLib has a newer version and a existing container version is used, instead
						// of the newer varian.
						// Therefore the correct parts would not be used later on easily.
						if (part != null && m_SystemLibraryParts.TryGetValue(CoreObjectExtensionWrapper.GetName(part), out var otherPart))
						{
							parts[i] = otherPart;
						}
					}
				}
			}

			return newLibRootCopy;
		}

		private ICoreObject FindContainerAndGetTheNonRemovedContainerWhereNewSysLibRootMustBeCopiedTo()
		{
			var currentPartContainerName = CoreObjectExtensionWrapper.GetName(PartContainer);
			var result = PartContainer;
			// This uses Contains while RetrieveNewLibParts uses StartsWith, so a name with
			// "removed " in the middle still triggers the sibling search here.
			if (currentPartContainerName.Contains("removed "))
			{
				var name = currentPartContainerName.Replace("removed ", null);
				var lParent = PartContainer.GetParent();
				foreach (var child in CoreObjectExtensionWrapper.EnumerateLinkedObjects(lParent, CoreObject.Children))
				{
					if (name == CoreObjectExtensionWrapper.GetName(child))
					{
						// Falls back to PartContainer itself when no sibling has the stripped
						// name.
						result = child;
						break;
					}
				}
			}

			return result;
		}

		private static string GetVersion(IInterfaceLibraryData libraryData)
		{
			// Only the text before the first ';' is compared, for example "1.0.5;abc" gives
			// "1.0.5"; a string without ';' is returned whole.
			return libraryData.Version.Split(new[] { ';' })[0];
		}

		#endregion ISystemLibraryRootPartHandling methods - Runtime
	}
}
