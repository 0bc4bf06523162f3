/*
 * Finds or creates a replacement root part for system-library interface roots in a library part
 * container, and resolves roots that share a name. TryReplaceWithNewSystemLibRootPart looks the
 * old root's name up in a cache that RetrieveNewLibParts fills once, from the sibling container
 * whose name is this container's name without the "removed " prefix. On a miss, and only while
 * project conversion is active, a newer root is copied in from the IEC library and added to that
 * cache. TryReplaceAndGetDuplicatedLibRootPart keeps one root per name in a dictionary owned by
 * the caller and returns the other root for deletion. Relinking, copying and flag updates happen
 * only when Repair is set.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.Common;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Automation.Basics.Collections.Generic;
using static Siemens.Welrator.Lang.Toolbox.Misc;
using Siemens.Welrator.PlcLanguages.PLInternal;


namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.PartContainer
{
    internal class SystemLibraryRootPartHandling :
        ISystemLibraryRootPartHandling
    {
        #region Members
        /// <summary>
        /// Each wrapper field is filled on first use of its property from the service provider and
        /// then reused by this instance.
        /// </summary>
        private ICoreObjectExtensionWrapper m_CoreObjectExtensionWrapper;
        private ILibraryObjectWrapper m_LibraryObjectWrapper;
        private IInterfaceObjectWrapper m_InterfaceObjectWrapper;
        /// <summary>
        /// Cache from root name to replacement root, filled by RetrieveNewLibParts on the first
        /// replacement attempt and extended by every successful copy, so later roots with the same
        /// name reuse one replacement.
        /// </summary>
        private PEDictionary<string, ICoreObject> m_SystemLibraryParts;
        private readonly ICheckAndRepairPartContainerServiceProvider m_CheckAndRepairPartContainerServiceProvider;
        #endregion Members

        #region Properties

        private ICoreObject PartContainer { get; }
        private IPartConsistencyLogger Logger { get; }
        private bool Repair { get; }
        private bool IsLibraryContainer { get; }
        /// <summary>
        /// Relation through which a root counts as still used: links from library blocks for a
        /// library container, from a block otherwise.
        /// </summary>
        private RelationId BlockRelation { get; }

        private ICoreObjectExtensionWrapper CoreObjectExtensionWrapper =>
            m_CoreObjectExtensionWrapper ?? (m_CoreObjectExtensionWrapper =
                    m_CheckAndRepairPartContainerServiceProvider.GetCoreObjectExtensionWrapper());

        private ILibraryObjectWrapper LibraryObjectWrapper =>
            m_LibraryObjectWrapper ?? (m_LibraryObjectWrapper =
                    m_CheckAndRepairPartContainerServiceProvider.GetLibraryObjectWrapper());

        private IInterfaceObjectWrapper InterfaceObjectWrapper =>
            m_InterfaceObjectWrapper ?? (m_InterfaceObjectWrapper = m_CheckAndRepairPartContainerServiceProvider.GetInterfaceObjectWrapper());

        #endregion Properties

        #region Construction

        internal SystemLibraryRootPartHandling(
            ICoreObject partContainer, IPartConsistencyLogger consistencyLogger, bool repair, bool isLibraryContainer,
            ICheckAndRepairPartContainerServiceProvider checkAndRepairPartContainerServiceProvider)
        {
            PartContainer = partContainer ?? throw new System.ArgumentNullException(nameof(partContainer));
            Logger = consistencyLogger ?? throw new System.ArgumentNullException(nameof(consistencyLogger));
            m_CheckAndRepairPartContainerServiceProvider = checkAndRepairPartContainerServiceProvider ??
                    throw new System.ArgumentNullException(nameof(checkAndRepairPartContainerServiceProvider));
            Repair = repair;
            IsLibraryContainer = isLibraryContainer;
            // The relation is fixed here from the container kind, so
            // TryReplaceWithNewSystemLibRootPart always tests the same link type for every part.
            BlockRelation = IsLibraryContainer ? InterfaceVersionRootData.UsedByLibraryBlocks : InterfaceVersionRootData.UsedByBlock;
        }

        #endregion Construction

        #region Public methods

        public bool TryReplaceWithNewSystemLibRootPart(ICoreObject interfacePart)
        {
            InterfaceContext interfaceContext = InterfaceObjectWrapper.GetRootContext(interfacePart);
            // Replacement is attempted only when repairing, when the root's context carries
            // SystemLibraryUsage and when nothing links the root through BlockRelation; a root
            // that is still in use is never swapped, and false tells the caller to go on checking
            // it normally.
            if (!Repair || !InterfaceModelHelper.Has(interfaceContext, InterfaceContext.SystemLibraryUsage) ||
                    this.CoreObjectExtensionWrapper.HasLinks(interfacePart, BlockRelation))
            {
                return false;
            }

            // A null result means there is neither a cached replacement nor an allowed copy
            // (conversion inactive, or an identical version and CRC), so the old root stays.
            ICoreObject newInterfaceRootPart = GetExistingOrCopyNewerRootPartFromSysLibrary(interfacePart);
            if (newInterfaceRootPart == null)
            {
                return false;
            }

            // References to the old root are moved to the new one before its flags are read, so
            // the caller can then queue the old root for deletion.
            LibraryObjectWrapper.RelinkSystemLibraryRoot(interfacePart, newInterfaceRootPart);

            IInterfaceLibraryData libraryData = LibraryObjectWrapper.GetInterfaceLibraryDataAttributeSet(interfacePart);
            // The SystemLibraryRoot flag is carried over from the old root to the new one, and it
            // is written only when the new root lacks it.
            if (InterfaceModelHelper.Has(libraryData.Flags, InterfaceLibraryFlag.SystemLibraryRoot))
            {
                IInterfaceLibraryData newLibraryData = LibraryObjectWrapper.GetInterfaceLibraryDataAttributeSet(newInterfaceRootPart);

                InterfaceLibraryFlag newFlags = newLibraryData.Flags;
                if (!InterfaceModelHelper.Has(newFlags, InterfaceLibraryFlag.SystemLibraryRoot))
                {
                    newLibraryData.Flags = newFlags | InterfaceLibraryFlag.SystemLibraryRoot;
                }
            }
            return true;
        }

        public ICoreObject TryReplaceAndGetDuplicatedLibRootPart(
            PEDictionary<string, ICoreObject> existingElements, ICoreObject rootPart)
        {
            string name = this.CoreObjectExtensionWrapper.GetName(rootPart);
            // The first root seen with a name is registered and null is returned, so the caller
            // deletes nothing for it; only a later root with the same name yields a part to
            // delete.
            if (!existingElements.TryGetValue(name, out ICoreObject duplicatedRootPart))
            {
                existingElements.Add(name, rootPart);
                return null;
            }

            // By default the current root is the one returned for deletion and the earlier
            // registered root is kept.
            ICoreObject existingRootPart = rootPart;
            ICoreObject existingRootPartLibElement = this.LibraryObjectWrapper.GetLibElementFromRoot(
                existingRootPart, null, false, null, false);

            // If the current root has a library element whose GetTarget returns null, the current
            // root takes over the dictionary entry and the swap makes the earlier root the one
            // relinked and returned for deletion.
            if (existingRootPartLibElement != null && existingRootPartLibElement.GetTarget() == null)
            {
                existingElements[name] = existingRootPart;
                Swap(ref existingRootPart, ref duplicatedRootPart);
            }

            // The duplicate is logged whether or not Repair is set; the flag is passed on so the
            // log can tell check from repair.
            Logger.LogDuplicateLibPartInContainer(existingRootPart, Repair);
            if (Repair)
            {
                LibraryObjectWrapper.RelinkSystemLibraryRoot(existingRootPart, duplicatedRootPart);
                // Every library-block interface container that uses the discarded root has all its
                // CurrentLibraryInterface links removed and one link to the kept root added in
                // their place.
                foreach (ICoreObject blockLibraryInterfaceContainer in this.CoreObjectExtensionWrapper.EnumerateLinkedObjects(existingRootPart, InterfaceVersionRootData.UsedByLibraryBlocks))
                {
                    blockLibraryInterfaceContainer.RemoveLinks(BlockInterfaceBaseData.CurrentLibraryInterface);
                    blockLibraryInterfaceContainer.AddLink(BlockInterfaceBaseData.CurrentLibraryInterface, duplicatedRootPart);
                }
            }

            return existingRootPart;
        }
        #endregion Public methods

        #region Private methods

        private ICoreObject GetExistingOrCopyNewerRootPartFromSysLibrary(ICoreObject oldLibRoot)
        {
            // The cache is built only on the first call, so the sibling container is searched once
            // per instance.
            if (m_SystemLibraryParts == null)
            {
                m_SystemLibraryParts = RetrieveNewLibParts();
            }

            string name = this.CoreObjectExtensionWrapper.GetName(oldLibRoot);
            // A cache hit is returned even while project conversion is inactive, because it only
            // reuses a root that already exists.
            if (m_SystemLibraryParts.TryGetValue(name, out ICoreObject newRootOfLibraryPart))
            {
                return newRootOfLibraryPart;
            }

            //  copies is allowed only if the interface-root is from System-Library and if project conversion is active
            if (!BlockInterfaceContext.IsProjectConvertActive)
            {
                return null;
            }

            newRootOfLibraryPart = TryCopyNewerRootPartFromSysLibrary(oldLibRoot, m_SystemLibraryParts);
            return newRootOfLibraryPart;
        }

        /// <summary>
        /// Returns an empty dictionary when the container name does not start with "removed " or
        /// when no sibling has the stripped name; later lookups then miss and fall through to the
        /// copy path.
        /// </summary>
        private PEDictionary<string, ICoreObject> RetrieveNewLibParts()
        {
            PEDictionary<string, ICoreObject> result = new PEDictionary<string, ICoreObject>();

            string containerName = this.CoreObjectExtensionWrapper.GetName(PartContainer);
            if (!containerName.StartsWith("removed "))
            {
                return result;
            }

            // Strips every occurrence of the prefix, for example "removed MyLib" becomes "MyLib",
            // which is the name of the sibling container to search.
            containerName = containerName.Replace("removed ", null);

            ICoreObject containerParent = PartContainer.GetParent();
            foreach (ICoreObject child in this.CoreObjectExtensionWrapper.EnumerateLinkedObjects(
                containerParent, CoreObject.Children))
            {
                if (containerName == this.CoreObjectExtensionWrapper.GetName(child))
                {
                    // Children are filtered to interface version roots only, so other child types
                    // never enter the cache.
                    IObjectTypeInfo typeInfoRoot = child.Context.Meta.GetObjectType(InterfaceVersionRootData.TypeId);
                    foreach (ICoreObject rootPart in this.CoreObjectExtensionWrapper.EnumerateLinkedObjects(
                        child, CoreObject.Children, new IObjectTypeInfo[] { typeInfoRoot }))
                    {
                        // Roots that no library block uses are skipped, so only roots in active
                        // use can serve as replacements.
                        if (!this.CoreObjectExtensionWrapper.HasLinks(rootPart, InterfaceVersionRootData.UsedByLibraryBlocks))
                        {
                            continue;
                        }

                        result.Add(rootPart.GetName(), rootPart);
                    }

                    // For each of the two fixed name pairs, the root found under the first name is
                    // also registered under the second name, so roots still carrying the second
                    // name resolve to it.
                    RemapAutomaticalLibRootPart(result, "_BIVE:IEC_TIMER/1.0.6/b68d17d6-3fcc-4468-818a-b36d847990bb",
                        "_BIVE:IEC_TIMER/1.0.5/b68d17d6-3fcc-4468-818a-b36d847990bb");
                    RemapAutomaticalLibRootPart(result, "_BIVE:IEC_LTIMER/1.0.6/c4420422-016b-47dc-9a3c-4209d05399cd",
                        "_BIVE:IEC_LTIMER/1.0.5/c4420422-016b-47dc-9a3c-4209d05399cd");
                    // Only the first sibling with a matching name is read.
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Adds oldName as an alias of newName's root; an existing oldName entry is replaced.
        /// </summary>
        private static void RemapAutomaticalLibRootPart(PEDictionary<string, ICoreObject> result, string newName, string oldName)
        {
            // Nothing is added when the first name is not in the dictionary.
            if (result.TryGetValue(newName, out ICoreObject rootPart))
            {
                result[oldName] = rootPart;
            }
        }

        private ICoreObject TryCopyNewerRootPartFromSysLibrary(
            ICoreObject oldLibRoot, PEDictionary<string, ICoreObject> systemLibraryParts)
        {
            //If the last root is from System-Library it will be copied from the IEC-library to the destination library
            VELVOTROLibraryServiceInternalUpgrade plcLibraryServiceInternalUpgrade =
                this.LibraryObjectWrapper.GetPLCLibraryServiceInternalUpgrade(this.PartContainer);

            IInterfaceLibraryData oldLibraryData = LibraryObjectWrapper.GetInterfaceLibraryDataAttributeSet(oldLibRoot);

            ICoreObject iecLibraryRootInterfacePart = plcLibraryServiceInternalUpgrade.GetInterfaceRootPartForSysLibUpgrade(
                    this.PartContainer.Persistence, oldLibraryData.PartName, oldLibraryData.VersionId);
            // When the upgrade service finds no IEC-library root for the old root's part name and
            // version, the attempt is aborted with a NotSupportedException that names the root and
            // its Id.
            if (iecLibraryRootInterfacePart == null && oldLibRoot != null)
            {
                string exceptionMessage = "Missing LibraryPart " + oldLibRoot.GetName() + " [" + oldLibRoot.Id + "]";
                throw new System.NotSupportedException(exceptionMessage);
            }

            IInterfaceLibraryData iecLibraryData = LibraryObjectWrapper.GetInterfaceLibraryDataAttributeSet(iecLibraryRootInterfacePart);
            // No copy is made when the version text before the first ';' and the payload CRC both
            // match the old root, because the IEC root brings nothing new; null then leaves the
            // old root in place.
            if (GetVersion(iecLibraryData) == GetVersion(oldLibraryData) &&
                    this.CoreObjectExtensionWrapper.GetPayloadCRC(oldLibRoot) == this.CoreObjectExtensionWrapper.GetPayloadCRC(iecLibraryRootInterfacePart))
            {
                return null;
            }

            string interfaceLibraryRootPartName = this.CoreObjectExtensionWrapper.GetName(iecLibraryRootInterfacePart);
            // An IEC root that was already copied for another old root is found under its own name
            // and reused instead of being copied again.
            if (systemLibraryParts.TryGetValue(interfaceLibraryRootPartName, out ICoreObject newRootOfLibraryPart))
            {
                return newRootOfLibraryPart;
            }

            // The copy goes into the sibling container without the "removed " prefix, or into this
            // container when there is no such sibling.
            ICoreObject parent = FindContainerAndGetTheNonRemovedContainerWhereNewSysLibRootMustBeCopiedTo();

            //Copy the new root from the IEC library to the destination library
            newRootOfLibraryPart = this.CoreObjectExtensionWrapper.CopyObject(parent, iecLibraryRootInterfacePart);

            // When CopyObject returns null, the cache is left unchanged and null is passed back,
            // so no replacement happens.
            if (newRootOfLibraryPart != null)
            {
                //Add the copied Interface-root as new library part to the library part list
                string oldInterfaceLibraryRootPartName = this.CoreObjectExtensionWrapper.GetName(oldLibRoot);
                // Registered under the old root's name and the source name, so later roots with
                // either name reuse this copy instead of copying again.
                m_SystemLibraryParts.Add(oldInterfaceLibraryRootPartName, newRootOfLibraryPart);
                m_SystemLibraryParts[interfaceLibraryRootPartName] = newRootOfLibraryPart;

                // Search for children and replace if exist a new one in System-Library-part-list
                using (ICoreObjectCollection copiedContainerCollection = this.CoreObjectExtensionWrapper.GetParts(
                        newRootOfLibraryPart))
                {
                    // Walks the copied root's parts from the last index down to 0 and replaces
                    // each part whose name is in the cache with the cached root, so the copy
                    // points at roots already present in the destination rather than at their
                    // IEC-library originals.
                    int actualCount = copiedContainerCollection.Count;
                    while (--actualCount >= 0)
                    {
                        ICoreObject linkedTo = copiedContainerCollection[actualCount];
                        if (linkedTo != null && m_SystemLibraryParts.TryGetValue(this.CoreObjectExtensionWrapper.GetName(linkedTo),
                                out ICoreObject newLinkedTo))
                        {
                            copiedContainerCollection[actualCount] = newLinkedTo;
                        }
                    }
                }
            }

            return newRootOfLibraryPart;
        }

        /// <summary>
        /// Returns this container when its name has no "removed " in it; otherwise returns the
        /// sibling whose name is the name with that text removed, and falls back to this container
        /// when no sibling matches.
        /// </summary>
        private ICoreObject FindContainerAndGetTheNonRemovedContainerWhereNewSysLibRootMustBeCopiedTo()
        {
            string containerName = this.CoreObjectExtensionWrapper.GetName(PartContainer);
            ICoreObject parent = PartContainer;

            if (!containerName.Contains("removed "))
            {
                return parent;
            }

            string oldContainerName = containerName.Replace("removed ", null);
            ICoreObject containerParent = PartContainer.GetParent();
            foreach (ICoreObject currentContainer in this.CoreObjectExtensionWrapper.EnumerateLinkedObjects(containerParent, CoreObject.Children))
            {
                if (oldContainerName == this.CoreObjectExtensionWrapper.GetName(currentContainer))
                {
                    parent = currentContainer;
                    break;
                }
            }

            return parent;
        }

        /// <summary>
        /// Takes the text before the first ';', for example "1.0.6;abc" gives "1.0.6"; a version
        /// without ';' is returned whole.
        /// </summary>
        private static string GetVersion(IInterfaceLibraryData libraryData)
        {
            return libraryData.Version.Split(';')[0];
        }

        #endregion private methods
    }
}
