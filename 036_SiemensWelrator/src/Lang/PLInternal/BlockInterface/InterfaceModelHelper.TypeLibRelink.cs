/*
 * Relinks the version roots ("parts") of block interfaces between type-library elements, clones
 * those roots into a project or target container, and works out which copy-version element a
 * library instance refers to and whether it is released. The public relink and copy entry points
 * take a root, enumerate its part collection through GetParts inside a using block, and then do
 * one of two things. They either assign a new or cloned root into a slot, or they move the
 * VersionElementToBlock and BlockToVersionElements links between blocks. When a slot changes, the
 * block's IBLBlockInterfaceInternal is told about the new sub-part at the same index so its cached
 * view stays in step. Dependency ids carry an index: 2000000000 + index + 1 addresses an external
 * root, and 2010000000 + index + 1 addresses a referenced block.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Siemens.Automation.CommonServices.Library.Model;
using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.Debug.Interfaces;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Libraries;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockHandling;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DotNet;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.PLInternal.BlockInterface;

/// <summary>
/// Interfaces-spezifische Hilfsmethoden für das Arbeiten mit dem Model für Blockschnittstellen.
/// </summary>
public static partial class InterfaceModelHelper
{
    /// <summary>
    /// Points the version root in libElement's interface that is linked to currentlyLinked at
    /// newLibElement instead. Parts are scanned from the highest index down, skipping null slots
    /// and InterfacePartData entries. The scan stops at the first part linked to currentlyLinked or
    /// already linked to newLibElement, so at most one part changes per call.
    /// </summary>
    public static void TryRelinkTypeLibToNewTarget(ICoreObject libElement, ICoreObject currentlyLinked, ICoreObject newLibElement)
    {
        if (libElement == null)
            throw new ArgumentNullException("libElement");
        if (currentlyLinked == null)
            throw new ArgumentNullException("currentlyLinked");
        if (newLibElement == null)
            throw new ArgumentNullException("newLibElement");

        // Nothing to do when old and new element are the same object, so the method returns before
        // any lookup or link change.
        if (currentlyLinked == newLibElement)
            return;

        // Dynamic data blocks are left as they are, and the method returns without touching their
        // parts.
        if (libElement.GetIECPLObject().Kind == BlockKind.DynamicDataBlock)
            return;

        ICoreObject target = libElement.GetTarget();
        ICoreObject rootPart = GetRootPart(libElement);
        using (ICoreObjectCollection parts = GetParts(rootPart))
        {
            for (int i = parts.Count - 1; i >= 0; --i)
            {
                ICoreObject part = parts[i];
                if (part == null || part.IsExactTypeOf(InterfacePartData.TypeId))
                    continue;

                // use the linked block; fallback: search the library element by name
                ICoreObject linkedBlock = part.GetLinkedBlock() ?? part.GetLibElementFromRoot(target);
                // Two cases follow. If the part is currentlyLinked's own root part, the slot is
                // replaced by a root belonging to newLibElement. Otherwise only the part's
                // VersionElementToBlock link is moved, and the part object stays in the slot.
                if (linkedBlock == currentlyLinked)
                {
                    ICoreObject partRootPart = linkedBlock.GetRootPart();
                    if (partRootPart != null && partRootPart == part)
                    {
                        // newLibElement's first BlockToVersionElements root is reused if it
                        // exists. Otherwise the current part is cloned into rootPart's parent
                        // container, and the clone is flagged with the
                        // TemporaryUpdateHelperTypeLib expando attribute.
                        ICoreObject partLibElement = newLibElement.GetFirstLinkedObject(BlockInterfaceBaseData.BlockToVersionElements);
                        if (partLibElement == null)
                        {
                            partLibElement = CloneTypeLibRootToProject(rootPart, part, newLibElement);
                            partLibElement.SetExpandoAttribute(TemporaryUpdateHelperTypeLib, true);
                        }

                        VerifyTargetsOfRoots(rootPart, partLibElement);
                        parts[i] = partLibElement;

                        // The interface caches sub-parts by index, so the refresh must use the
                        // same i that was assigned into parts; otherwise the cache would keep the
                        // replaced root.
                        IBLBlockInterfaceInternal ifaceInternal = GetBlockInterfaceInternal(libElement);
                        ifaceInternal.RefreshCachedSubPart(i, partLibElement);

                        return;
                    }
                    else
                    {
                        // Remove comes before add, so the part ends up linked to newLibElement
                        // only and not to both elements.
                        part.RemoveLink(InterfaceVersionRootData.VersionElementToBlock, currentlyLinked);
                        part.AddLink(InterfaceVersionRootData.VersionElementToBlock, newLibElement);
                        return;
                    }
                }
                else if (linkedBlock == newLibElement)
                {
                    // The matching part already points at the new element; the scan ends here
                    // without changes.
                    return;
                }
            }
        }
    }


    /// <summary>
    /// relink given type-lib-referenecs or: the typelib target of the current version root
    /// </summary>
    /// <param name="libElement"></param>
    /// <param name="dependencyRefId"></param>
    /// <param name="newDepLibElement"></param>
    public static void RelinkTypeLibSubElement(ICoreObject libElement, int dependencyRefId, ICoreObject newDepLibElement)
    {
        if (libElement == null)
            throw new ArgumentNullException("libElement");
        if (newDepLibElement == null)
            throw new ArgumentNullException("newDepLibElement");

        // The id range chooses the handler. Ids below 2000000000 are rejected. Ids from 2000000000
        // to 2009999999 go to the external-root handler, and ids of 2010000000 and above go to the
        // referenced-block handler. Example: 2000000003 selects external part index 2, and
        // 2010000001 selects referenced block index 0.
        if(dependencyRefId < 2000000000)
            throw new ArgumentOutOfRangeException("dependencyRefId");
        
        if (dependencyRefId < 2010000000)
        {
            RelinkExternalTypeLibElement(libElement, dependencyRefId, newDepLibElement);
        }
        else
        {
            RelinkReferencedTypeLibElement(libElement, dependencyRefId, newDepLibElement);
        }
    }

    /// <summary>
    /// Relinks the external version root at the decoded index to newDepLibElement. Depending on the
    /// case, it returns without change, replaces the slot with a clone, moves links in place, or
    /// throws NotSupportedException when its preconditions fail.
    /// </summary>
    private static void RelinkExternalTypeLibElement(ICoreObject libElement, int dependencyRefId, ICoreObject newDepLibElement)
    {
        ICoreObject rootPart = libElement.GetRootPart();
        using (ICoreObjectCollection parts = GetParts(rootPart))
        {
            // Example: id 2000000001 gives index 0. Id 2000000000 gives -1, which yields a null
            // part and the exception below, as does any index at or beyond parts.Count.
            int index = dependencyRefId - 2000000000 - 1;
            ICoreObject part = index < 0 || parts.Count <= index ? null : parts[index];

            // Only InterfaceVersionRootData roots may sit at an external index; any other object
            // there is treated as an error.
            if (part == null || !part.IsExactTypeOf(InterfaceVersionRootData.TypeId))
                throw new NotSupportedException("RelinkTypeLibToNewTarget of '" + libElement.GetName() + "': wrong external root");

            if (part.IsRootFromSysLib())
            {
                // syslib is measured using SIMATIC version.
                // We don't want to update it because the current SIMATIC version implies the version we want to have.
                // We might not want to update it even after an update of the SIMATIC manager. This setting might restrict 
                // us to a specific (older) firmware version which we don't want to change automatically.
                return;
            }

            ICoreObject depRoot = newDepLibElement.GetRootPart();
            // The slot already holds newDepLibElement's own root part, so there is nothing to
            // relink.
            if (part==depRoot)
                return;

            ICoreObject libRoot = newDepLibElement.GetLibraryRootPart();
            // The part is the library root of newDepLibElement. It is only swapped when it has no
            // target; otherwise the interface is just notified.
            if (part == libRoot)
            {
                IBLBlockInterfaceInternal ifaceInternal = null;

                // special case: the external root is not below a target
                if (part.GetTarget() == null)
                {
                    // The first root linked to newDepLibElement is reused only when its name
                    // equals the part's name. Otherwise the part is cloned into the part container
                    // of newDepLibElement's target, with targetChanged true so its sub-parts are
                    // copied as well.
                    ICoreObject partTypeLib = newDepLibElement.GetFirstLinkedObject(BlockInterfaceBaseData.BlockToVersionElements);
                    if (partTypeLib == null || partTypeLib.GetName() != part.GetName())
                    {
                        ICoreObject targetContainer = newDepLibElement.GetTarget().GetPartContainer();
                        partTypeLib = CloneTypeLibRootToProject(part, newDepLibElement, true, targetContainer);
                    }
                    ReplaceSubPart(rootPart, part, partTypeLib, true);
                    ifaceInternal = GetBlockInterfaceInternal(libElement);
                    ifaceInternal.RefreshCachedSubPart(index, partTypeLib);
                }

                // The interface is notified only when the library root's block name differs from
                // newDepLibElement's name. ifaceInternal is reused if the branch above already
                // fetched it.
                if (GetRootData(libRoot).BlockName != newDepLibElement.GetName())
                {
                    ifaceInternal = ifaceInternal ?? GetBlockInterfaceInternal(libElement);
                    ifaceInternal.RelinkedTypeLibSubElement(index, part.GetLinkedBlock(), newDepLibElement, false);
                }
                return;
            }

            // General case: the part belongs to some other block. The checks below must all pass
            // before anything changes.
            ICoreObject linked = part.GetLinkedBlock();
            if (linked != newDepLibElement)
            {
                // All three preconditions throw NotSupportedException. libElement and
                // newDepLibElement must share a target, and both the own root and the external
                // root must lie below a target.
                if (libElement.GetTarget() != newDepLibElement.GetTarget())
                    throw new NotSupportedException("RelinkTypeLibToNewTarget: '" + libElement.GetName() + "' has not same target as " + newDepLibElement.GetName());

                if (rootPart.GetTarget() == null)
                    throw new NotSupportedException("RelinkTypeLibToNewTarget of '" + libElement.GetName() + "': cannot link to " + newDepLibElement.GetName() +
                                                    " - own root is not below target");

                if (part.GetTarget() == null)
                    throw new NotSupportedException("RelinkTypeLibToNewTarget of '" + libElement.GetName() + "': cannot link to " + newDepLibElement.GetName() +
                                                    " - external root is not below target");

                IBLBlockInterfaceInternal blockInterface = GetBlockInterfaceInternal(libElement);
                // The part is copied rather than relinked in place in any of three cases: when the
                // linked block has no IsInstanceOf link, when the part has UsedByBlock links, or
                // when its UsedByVersions link count is not exactly one. In-place relinking
                // therefore only happens for a root used by exactly one version and by no block.
                if (linked.GetLinkedObject(CoreObject.IsInstanceOf)==null
                    || part.HasLinks(InterfaceVersionRootData.UsedByBlock)
                    || part.GetLinkCount(InterfaceVersionRootData.UsedByVersions)!=1
                )
                {
                    ICoreObject newRoot = part.GetParent().CopyObject(part);
                    // we do not copy the BlockToVersionElements link
                    newRoot.RemoveLinks(InterfaceVersionRootData.VersionElementToBlock);
                    // The copy keeps the part's other links but is pointed at newDepLibElement
                    // only. Passing null to RefreshCachedSubParts after the slot assignment
                    // refreshes the whole cache rather than one index.
                    newRoot.AddLink(InterfaceVersionRootData.VersionElementToBlock, newDepLibElement);

                    VerifyTargetsOfRoots(rootPart, newRoot);
                    parts[index] = newRoot;
                    blockInterface.RefreshCachedSubParts(null);

                    if (part.GetTarget() != null)
                    {
                        // existierenden RootPart wird beim ändern des statischen Ziels nicht mehr verwendet
                        ReleaseVersionElement(part);
                    }
                }
                else
                {
                    //relink this version element
                    linked.RemoveLink(BlockInterfaceBaseData.BlockToVersionElements, part);
                    // The same root object moves from the old block's BlockToVersionElements links
                    // to newDepLibElement's.
                    newDepLibElement.AddLink(BlockInterfaceBaseData.BlockToVersionElements, part);
                }


                // Both branches end with this notification, passing the old linked block and the
                // index; false marks it as an external-root relink, unlike the true used for
                // referenced blocks.
                blockInterface.RelinkedTypeLibSubElement(index, linked, newDepLibElement, false);
            }
        }
    }


    /// <summary>
    /// Replaces the referenced block at the decoded index with newDepLibElement. It requires a user
    /// root part and a shared target, and throws otherwise.
    /// </summary>
    private static void RelinkReferencedTypeLibElement(ICoreObject libElement, int dependencyRefId, ICoreObject newDepLibElement)
    {
        ICoreObject rootPart = GetUserRootPart(libElement);
        if (rootPart == null)
            throw new ArgumentException("missing local root", "libElement");

        using (ICoreObjectCollection dependencies = GetReferencedBlocks(rootPart))
        {
            // Example: id 2010000002 gives index 1. An index outside the collection yields null
            // and a NotSupportedException.
            int index = dependencyRefId - 2010000000 - 1;
            ICoreObject dependency = index < 0 || dependencies.Count <= index ? null : dependencies[index];
            if (dependency == null)
                throw new NotSupportedException("RelinkTypeLibToNewTarget of '" + libElement.GetName() + "': old dependency does not exist");
            if (dependency == newDepLibElement)
                return;

            if (libElement.GetTarget() != newDepLibElement.GetTarget())
                throw new NotSupportedException("RelinkTypeLibToNewTarget: '" + libElement.GetName() + "' has not same target as " +
                                                newDepLibElement.GetName());

            // The slot is overwritten first. The structure change version is then updated before
            // the interface is notified with flag true.
            dependencies[index] = newDepLibElement;

            IBLBlockInterfaceInternal iface = GetBlockInterfaceInternal(libElement);
            iface.UpdateStructureChangeVersion();
            iface.RelinkedTypeLibSubElement(index, dependency, newDepLibElement, true);
        }
    }

    /// <summary>
    /// Delegates to the block's interface after rejecting a null block. TRef blocks are skipped
    /// silently.
    /// </summary>
    public static void TryUpdateUserBlockToNewLibElement(ICoreObject block, ICoreObject currentlyLinked, ICoreObject newLibElement)
    {
        if (block == null) throw new ArgumentNullException("block");
        if (block.IsTRef)
            return;

        GetBlockInterfaceInternal(block).TryUpdateUserBlockToNewLibElement(currentlyLinked, newLibElement);
    }


    /// <summary>
    /// Sucht unterhalb eines root-Objekts der Schnittstelle eines Benutzer-Blocks nach einem Version-Element für eine
    /// Block der Typbibliothek, das auf einem gegebenen Target-Objekt verlinkt ist. <br/>
    /// Liefert ggf. null wenn kein passendes Element existiert.
    /// </summary>
    /// <param name="root">root-Objekt der Schnittstelle eines Benutzer-Blocks</param>
    /// <param name="target">zu verwendendes Target für die Version der Bibiliothek</param>
    private static ICoreObject GetTypeLibElementBelowTarget(ICoreObject root, ICoreObject target, ICoreObject typeLibBlock = null, bool findLatestFirst=false)
    {
        if (root == null) throw new ArgumentNullException("root");
        // Roots from the system library have no type-library element, so null is returned.
        if (root.IsRootFromSysLib())
            return null;

        if (typeLibBlock == null)
        {
            // Without an explicit block, the first library block using this root is taken. If it
            // is not inside the library environment, the search gives up.
            typeLibBlock = root.GetFirstLinkedObject(InterfaceVersionRootData.UsedByLibraryBlocks);
            if (!IecplUtilitiesFacade.Instance.IsInsideLibraryEnvironment(typeLibBlock))
                return null;
        }

        ICoreObject visiblePart = typeLibBlock.GetLinkedObject(CoreObject.VisiblePartInverse);
        if (visiblePart == null)
            return null;

        // GetTypeElement takes the parent of the object reached through VisiblePartInverse. Each
        // child of that parent is a version, and each instance of a version (IsTypeOf) is compared
        // with target.
        var parts = GetTypeElement(visiblePart).EnumerateLinkedObjects(CoreObject.Children);
        // Reversing makes the last child be checked first, and the first instance below target
        // wins in either order.
        if (findLatestFirst)
            parts = parts.Reverse();

        foreach (ICoreObject part in parts)
        {
            foreach (ICoreObject partPart in part.EnumerateLinkedObjects(CoreObject.IsTypeOf))
            {
                if (partPart.GetTarget() == target)
                    return partPart;
            }
        }

        return null;
    }


    /// <summary>
    /// Returns the library block that uses root and whose owner is target, scanning
    /// UsedByLibraryBlocks from the last link down. Null is returned when none qualifies.
    /// </summary>
    public static ICoreObject GetMatchingTypeLibElementBelowTarget(this ICoreObject root, ICoreObject target, ICoreObject copyVersionElement = null, bool returnTRef = true, bool inverseDependsOn = false)
    {
        if (root == null)
            throw new ArgumentNullException("root");

        ISplSwUnit targetUnit = ((ICoreExtensionServiceFacade)CoreExtensionFacade.Instance).GetUnitService<ISplSwUnit>(target);
        // When the target's unit is a non-default software unit, the owner compared with target is
        // the containing program unit. The block's own target is used as a fallback when no
        // program unit is found.
        bool insideMultiPlc = targetUnit != null && !((IUnit)targetUnit).IsDefaultUnit;

        // With returnTRef false, TRef objects are skipped during link enumeration; expired ref
        // changes are included either way.
        GetLinkedObjectsFlags flags = !returnTRef ? (GetLinkedObjectsFlags.WithExpiredRefChanges | GetLinkedObjectsFlags.SkipTRef) : GetLinkedObjectsFlags.WithExpiredRefChanges;

        using (ICoreObjectCollection typeLibBlocks = root.GetLinkedObjects(InterfaceVersionRootData.UsedByLibraryBlocks, flags))
        {
            for (int i = typeLibBlocks.Count - 1; i >= 0; --i)
            {
                ICoreObject typeLibBlock = typeLibBlocks[i];
                ICoreObject taOwner = null;

                if (insideMultiPlc)
                {
                    taOwner = UnitUtilities.GetContainingProgramUnit(typeLibBlock);
                }

                if (taOwner == null)
                    taOwner = typeLibBlock.GetTarget();

                if (taOwner == target)
                {
                    // Without copyVersionElement, a block qualifies if it has no user root part or
                    // no other version below target. With one, it qualifies if it has no
                    // copy-version element, depends on the given one (direction set by
                    // inverseDependsOn), or its copy-version element has no VisibleParts links.
                    if (copyVersionElement == null)
                    {
                        if (typeLibBlock.GetUserRootPart() == null || !HasAnotherVersionBelowTarget(typeLibBlock, target))
                            return typeLibBlock;
                    }
                    else
                    {
                        ICoreObject copyVersionElement2 = GetCopyVersionElement(typeLibBlock, true);
                        if (copyVersionElement2 == null || DependsOnCopyVersionElement(copyVersionElement, copyVersionElement2, inverseDependsOn)
                            || !copyVersionElement2.HasLinks(CodeBlockDataByCopyVersionObject.VisibleParts))
                            return typeLibBlock;
                    }
                }
            }
        }

        return null;
    }



    /// <summary>
    /// Returns true if a sibling version under the same type element, other than libElement's own
    /// copy-version element, has an instance below target. When target is null, libElement's own
    /// target is used. It returns false when libElement has no IsInstanceOf link.
    /// </summary>
    public static bool HasAnotherVersionBelowTarget(ICoreObject libElement, ICoreObject target = null)
    {
        ICoreObject copyVersionElement = GetCopyVersionElement(libElement, true);
        if (copyVersionElement == null)
            return false;

        foreach (ICoreObject version in GetTypeElement(copyVersionElement).EnumerateLinkedObjects(CoreObject.Children))
        {
            if (version != copyVersionElement)
            {
                foreach (ICoreObject test in version.EnumerateLinkedObjects(CoreObject.IsTypeOf))
                {
                    if (test.GetTarget() == (target ?? libElement.GetTarget()))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }



    /// <summary>
    /// The copy-version element is the IsInstanceOf link. With returnInWork it is returned as is.
    /// Otherwise a released element is returned; an unreleased one gives null when
    /// returnOnlyNotInWork is set, and its Previous link when it is not. A missing link always
    /// gives null.
    /// </summary>
    public static ICoreObject GetCopyVersionElement(this ICoreObject typeLibInstance, bool returnInWork = false, bool returnOnlyNotInWork = false)
    {
        if (typeLibInstance == null)
            throw new ArgumentNullException("typeLibInstance");

        ICoreObject copyVersionElement = typeLibInstance.GetLinkedObject(CoreObject.IsInstanceOf);
        if (copyVersionElement == null || returnInWork)
            return copyVersionElement;

        return IsCopyVersionElementInReleasedState(copyVersionElement)
            ? copyVersionElement
            : returnOnlyNotInWork ? null : copyVersionElement.GetLinkedObject(CodeBlockDataByCopyVersionObject.Previous);
    }



    /// <summary>
    /// Returns the IsInstanceOf element only when it is in released state, and null otherwise.
    /// </summary>
    public static ICoreObject GetReleasedCopyVersionElement(this ICoreObject typeLibInstance)
    {
        ICoreObject copyVersionElement = GetCopyVersionElement(typeLibInstance, true);
        if (copyVersionElement == null || !IsCopyVersionElementInReleasedState(copyVersionElement))
            return null;

        return copyVersionElement;
    }


    /// <summary>
    /// Released means no Previous link and at least one VisibleParts link. An element with a
    /// Previous link is never released, whatever its visible parts.
    /// </summary>
    public static bool IsCopyVersionElementInReleasedState(this ICoreObject copyVersionElement)
    {
        if (copyVersionElement == null)
            throw new ArgumentNullException("copyVersionElement");

        if (copyVersionElement.GetLinkedObject(ByCopyVersionObject.Previous) != null)
            return false;

        return copyVersionElement.HasLinks(ByCopyVersionObject.VisibleParts);
    }


    /// <summary>
    /// The type element is the parent of a copy-version element; its children are the versions.
    /// </summary>
    public static ICoreObject GetTypeElement(ICoreObject copyVersionElement)
    {
        if (copyVersionElement == null)
            throw new ArgumentNullException("copyVersionElement");
        return copyVersionElement.GetParent();
    }


    /// <summary>
    /// Does nothing without targetRoot. Otherwise library links are fixed first and a new GUID is
    /// created for the root afterwards, on the root whose parts may have just been replaced.
    /// </summary>
    public static void HandleBlockInterfaceVersion(ICoreObject sourceObject, ICoreObject targetObject, ICoreObject targetRoot = null)
    {
        if (sourceObject == null)
            throw new ArgumentNullException("sourceObject");
        if (targetObject == null)
            throw new ArgumentNullException("targetObject");
        if (targetRoot == null)
            return;

        CreateSymbolicLinksForTypeLibElements(sourceObject, targetObject, targetRoot);
        CreateNewGuidForRootOnCopy(targetObject, targetRoot);
    }

    /// <summary>
    /// For a copy into a different target outside the library environment, it looks at each
    /// owned-by-version part of targetRoot that lies below another target and has no library
    /// element for the new target. That part is replaced by a clone linked to a block of the same
    /// name under the new target, and the old part is released.
    /// </summary>
    private static void CreateSymbolicLinksForTypeLibElements(ICoreObject sourceObject, ICoreObject targetObject,
                                                              ICoreObject targetRoot)
    {
        if (sourceObject.IsInsideLibaryEnvironment())
            return;

        if (targetObject.IsInsideLibaryEnvironment())
            return;

        ICoreObject target = targetObject.GetTarget();
        if (sourceObject.GetTarget() == target)
            return;

        // The in-work copy-version element is passed to GetLibElementFromRoot below so that its
        // lookup for the new target can take the copied element's version into account.
        ICoreObject copyVersionElement = GetCopyVersionElement(targetObject, true);
        using (ICoreObjectCollection parts = GetParts(targetRoot))
        {
            for (int i = parts.Count - 1; i >= 0; --i)
            {
                ICoreObject part = parts[i];
                if (part == null || part.IsExactTypeOf(InterfacePartData.TypeId))
                    continue;
                if (part.GetTarget() == target)
                    // No need to check elements, which are already linked to the correct target
                    continue;
                if (!GetRootContext(part).Has(InterfaceContext.OwnedByVersion))
                    continue;
                if (part.GetLibElementFromRoot(target, true, copyVersionElement) != null)
                    continue;

                ICoreObject linked = part.GetLibElementFromRoot(sourceObject.GetTarget());
                if (linked == null)
                {
                    // With equal persistence a missing source element is an error. Otherwise the
                    // source root's part at the same index i is used, which assumes source and
                    // target roots list their parts in the same order.
                    if (sourceObject.Persistence == target.Persistence)
                        throw new NotSupportedException("Cannot find lib element for " + part.GetName());

                    // slow fallback: get the element from the source root
                    using (ICoreObjectCollection sourceParts = GetParts(GetUserRootPart(sourceObject)))
                    {
                        linked = sourceParts[i].GetLibElementFromRoot(sourceObject.GetTarget());
                    }
                }

                string name = linked.GetName();
                // A block with the source element's name and the part's block class is found or
                // created under the new target, and the part is cloned with targetChanged true so
                // its sub-parts follow.
                ICoreObject newLibElement = FindOrCreateLinkTarget(target, name, GetBlockClass(part), false);
                ICoreObject partLibElement = CloneTypeLibRootToProject(targetRoot, part, newLibElement, true);
                VerifyTargetsOfRoots(targetRoot, partLibElement);
                parts[i] = partLibElement;

                // Release the old version element, don't allow it to stick around.
                ReleaseVersionElement(part);
            }
        }
    }


    /// <summary>
    /// Inside a master copy, parts already below the new target keep their object. Those without a
    /// linked block or a library element in that target are linked, through BlockToVersionElements,
    /// to a block of the same name found or created under the target. No clone is made.
    /// </summary>
    public static void HandleTypeLibraryInsideMasterCopy(ICoreObject sourceObject, ICoreObject targetObject,
                                                         ICoreObject targetRoot)
    {
        ICoreObject target = targetObject.GetTarget();
        if (sourceObject.GetTarget() == target)
            return;

        using (ICoreObjectCollection parts = GetParts(targetRoot))
        {
            for (int i = parts.Count - 1; i >= 0; --i)
            {
                ICoreObject part = parts[i];
                if (part == null || part.IsExactTypeOf(InterfacePartData.TypeId))
                    continue;
                if (part.GetTarget() != target)
                    continue;
                if (!GetRootContext(part).Has(InterfaceContext.OwnedByVersion))
                    continue;

                ICoreObject partLibElement = part.GetLinkedBlock();
                if (partLibElement != null && partLibElement.GetTarget() == target)
                    // Everything is found and correct
                    continue;

                partLibElement = part.GetLibElementFromRoot(target);
                if (partLibElement != null)
                {
                    continue;
                }

                ICoreObject linked = part.GetLibElementFromRoot(sourceObject.GetTarget());
                if (linked == null)
                {
                    // Same index-based fallback into the source root's parts as above, used here
                    // without a persistence check.
                    using (ICoreObjectCollection sourceParts = GetParts(GetUserRootPart(sourceObject)))
                    {
                        linked = sourceParts[i].GetLibElementFromRoot(sourceObject.GetTarget());
                    }
                }

                string name = linked.GetName();
                ICoreObject newLibElement = FindOrCreateLinkTarget(target, name, GetBlockClass(part), false);
                newLibElement.AddLink(BlockInterfaceBaseData.BlockToVersionElements, part);
            }
        }
    }


    /// <summary>
    /// Clones externalRoot into the parent of root, which is the block interface container, and
    /// links the clone to newLibElement.
    /// </summary>
    public static ICoreObject CloneTypeLibRootToProject(this ICoreObject root, ICoreObject externalRoot, ICoreObject newLibElement, bool targetChanged = false)
    {
        if (root == null)
            throw new ArgumentNullException("root");
        if (externalRoot == null)
            throw new ArgumentNullException("externalRoot");
        if (newLibElement == null)
            throw new ArgumentNullException("newLibElement");

        ICoreObject container = root.GetParent(); // block interface container block
        return CloneTypeLibRootToProject(externalRoot, newLibElement, targetChanged, container);
    }


    private static ICoreObject CloneTypeLibRootToProject(ICoreObject externalRoot,
        ICoreObject newLibElement, bool targetChanged, ICoreObject container)
    {
        // The copy starts with the original's links. The three usage links are cleared next so the
        // clone is not shared with the original's blocks or library blocks before it is tied to
        // newLibElement.
        ICoreObject newExternalRoot = container.CopyObject(externalRoot);
        Trace.WriteLine(string.Format("|      clone typelib root part {0} to newId={1} for {2}",
                                      externalRoot.GetName(), newExternalRoot.Id,
                                      newLibElement.GetName()));

        newExternalRoot.RemoveLinks(InterfaceVersionRootData.UsedByBlock); // clear old links
        newExternalRoot.RemoveLinks(InterfaceVersionRootData.UsedByLibraryBlocks); // clear old links
        newExternalRoot.RemoveLinks(InterfaceVersionRootData.VersionElementToBlock); // clear old links

        // Link the new root part to the version element.
        SetBlockToVersionElementLink(newLibElement, newExternalRoot);

        // Only when the target changed are the clone's UsedParts rebuilt to mirror the original's
        // parts index by index.
        if (targetChanged)
            CloneSubParts(externalRoot, newExternalRoot);

        return newExternalRoot;
    }


    /// <summary>
    /// Returns the existing user root part when there is one, so repeated calls do not clone again.
    /// Otherwise the root part is cloned into the target's part container, linked as
    /// CurrentInterface, and recorded through UpdateSourceObjectId.
    /// </summary>
    public static ICoreObject CopyTypeLibRootToProject(ICoreObject targetObject, bool targetChanged = false)
    {
        ICoreObject userRootPart = targetObject.GetUserRootPart();
        if (userRootPart == null)
        {
            ICoreObject rootPart = targetObject.GetRootPart();
            ICoreObject targetContainer = targetObject.GetTarget().GetPartContainer();

            userRootPart = CloneTypeLibRootToProject(rootPart, targetObject, targetChanged, targetContainer);
            targetObject.AddLink(BlockInterfaceBaseData.CurrentInterface,
                userRootPart); // Link to current root, similar to user blocks.
            targetObject.UpdateSourceObjectId(userRootPart);
        }

        return userRootPart;
    }


    /// <summary>
    /// Makes newExternalRoot's UsedParts mirror externalRoot's by index. Non-null parts are written
    /// into existing slots or appended, and null slots are left empty.
    /// </summary>
    private static void CloneSubParts(ICoreObject externalRoot, ICoreObject newExternalRoot)
    {
        newExternalRoot.RemoveLinks(InterfaceVersionRootData.UsedParts);
        using (ICoreObjectCollection parts = GetParts(externalRoot))
        using (ICoreObjectCollection newParts = GetParts(newExternalRoot))
        {
            for (int i = 0; i < parts.Count; ++i)
            {
                ICoreObject part = parts[i];
                if (part == null)
                {
                    if (i >= newParts.Count)
                    {
                        // bring collection to same size as old one for consistency
                        newExternalRoot.AddLink(InterfaceVersionRootData.UsedParts, newExternalRoot);
                        newExternalRoot.RemoveLink(InterfaceVersionRootData.UsedParts, newExternalRoot);
                    }
                    continue;
                }

                // Slots that already exist are overwritten; beyond the current count the part is
                // appended as a new UsedParts link, which keeps index i aligned with the source.
                if (i < newParts.Count)
                    newParts[i] = part;
                else
                    newExternalRoot.AddLink(InterfaceVersionRootData.UsedParts, part);
            }

            // Any entries beyond the source count are cleared. Example: with 3 source parts and 5
            // new slots, indices 3 and 4 are set to null.
            if (newParts.Count <= parts.Count)
                return;
            for (int i = parts.Count; i < newParts.Count; ++i)
                newParts[i] = null;
        }
    }
}
