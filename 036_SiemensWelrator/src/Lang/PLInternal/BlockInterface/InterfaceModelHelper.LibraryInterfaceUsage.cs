/*
 * These helpers answer dependency questions about block interfaces and type library elements. They
 * find which blocks use a library interface, which library elements a block's interface depends
 * on, and which of those must be copied to a controller. Most queries follow links from an
 * interface version root (UsedByVersions, UsedByBlock, UsedByLibraryBlocks) and filter the results
 * by target, copy version element and version order. Results are produced lazily, so argument
 * checks inside iterator methods only throw when enumeration starts, while the non-iterator public
 * entry points throw at once. Removing library elements only marks containers by renaming them
 * with a prefix.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices.Library.DomainModel;
using Siemens.Automation.CommonServices.Library.Model;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Libraries;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInstModelHandling;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.PLRegEx;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.PLInternal.BlockInterface
{
    public static partial class InterfaceModelHelper
    {
        #region overrides for IBlockInterface

        /// <summary>
        /// This method is not an iterator, so the null check throws at call time. A root whose
        /// context carries none of the TypeLibrary_Mask flags has no library usages, so the result
        /// is empty without walking any links. Otherwise the work goes to the private overload with
        /// its remaining defaults.
        /// </summary>
        public static IEnumerable<ICoreObject> EnumerateBlocksWhereLibraryInterfaceIsUsed(this ICoreObject libElement, bool excludeIDBs = false)
        {
            if (libElement == null)
                throw new System.ArgumentNullException("libElement");

            var libElementRoot = GetRootPart(libElement);
            if (!HasAny(GetRootContext(libElementRoot), InterfaceContext.TypeLibrary_Mask))
                return System.Linq.Enumerable.Empty<ICoreObject>();

            return EnumerateBlocksWhereLibraryInterfaceIsUsed
                (libElement, libElementRoot, excludeIDBs);
        }

        /// <summary>
        /// Results come in three phases. First come the usages of the element's own root. Next come
        /// the usages of each of its version elements, where libElement is passed as null and
        /// includeAllTypeLibDependencies is not forwarded, so it stays false. Last come the
        /// referencing blocks. Nothing here removes duplicates across the phases.
        /// </summary>
        private static IEnumerable<ICoreObject> EnumerateBlocksWhereLibraryInterfaceIsUsed
                (ICoreObject         libElement,
                 ICoreObject         libElementRoot,
                 bool                excludeIDBs                   = false,
                 bool                includeAllTypeLibDependencies = false,
                 bool                ignoreTypeLibVersioning       = false)
        {
            if (libElementRoot == null)
                yield break;

            // The target and the copy version element, including one still in work, are computed
            // once and used by both link-walking phases.
            ICoreObject target = libElement.GetTarget();
            var copyVersionElement = libElement.GetCopyVersionElement(returnInWork: true);

            foreach (ICoreObject userObject in EnumerateBlocksWhereLibraryInterfaceIsUsed
                (libElementRoot, target, libElement, copyVersionElement, excludeIDBs, includeAllTypeLibDependencies, ignoreTypeLibVersioning))
                yield return userObject;

            foreach (var versionElement in libElement.EnumerateAllVersionElements())
            {
                foreach (ICoreObject userObject in EnumerateBlocksWhereLibraryInterfaceIsUsed
                    (versionElement, target, null, copyVersionElement, excludeIDBs, ignoreTypeLibVersioning: ignoreTypeLibVersioning))
                    yield return userObject;
            }

            foreach (var refRoot in libElement.EnumerateReferencingBlocks())
                yield return refRoot;
        }

        /// <summary>
        /// Each UsedByVersions link can resolve to a user block or to a library block. A link whose
        /// target is set but differs from target is skipped. A link with the right target and a
        /// UsedByBlock is judged as a user block and is never also treated as a library usage. A
        /// link with no target, or one with no UsedByBlock, falls through to the library branch.
        /// </summary>
        private static IEnumerable<ICoreObject> EnumerateBlocksWhereLibraryInterfaceIsUsed
                (ICoreObject         libElementRoot,
                 ICoreObject         target,
                 ICoreObject         libElement,
                 ICoreObject         copyVersionElement,
                 bool                excludeIDBs,
                 bool                includeAllTypeLibDependencies = false,
                 bool                ignoreTypeLibVersioning       = false)
        {
            foreach (var linkVersionRoot in libElementRoot.EnumerateLinkedObjects(InterfaceVersionRootData.UsedByVersions))
            {
                var userVersionRoot = linkVersionRoot.GetTarget();
                if (userVersionRoot != null)
                {
                    if (userVersionRoot != target)
                        continue;

                    ICoreObject userBlock = linkVersionRoot.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);
                    if (userBlock != null)
                    {
                        // IDB roots are dropped only when excludeIDBs is set. The user-block
                        // filter is only consulted for the blocks that are still candidates.
                        if ((excludeIDBs && linkVersionRoot.IsRootOfIDB()) ||
                            !ShouldReturnUserBlock(userBlock, target, libElement, libElementRoot, copyVersionElement, ignoreTypeLibVersioning))
                            continue;

                        yield return userBlock;
                        continue;
                    }
                }

                // With this flag, every library element linked to the version root under the same
                // target is returned, unfiltered. Without it, exactly one resolved element is
                // checked by ShouldReturnLibBlock.
                if (includeAllTypeLibDependencies)
                {
                    foreach (var typeLibByVersion in linkVersionRoot.EnumerateLinkedObjects(InterfaceVersionRootData.UsedByLibraryBlocks))
                    {
                        if (typeLibByVersion.GetTarget() == target)
                            yield return typeLibByVersion;
                    }
                }
                else
                {
                    // This resolves the one library element of this version root for target,
                    // taking copyVersionElement into account. The result may be null, which
                    // ShouldReturnLibBlock rejects.
                    ICoreObject blBlkSecond = GetLibElementFromRoot
                        (linkVersionRoot, target, false, copyVersionElement, true);

                    if (ShouldReturnLibBlock(blBlkSecond, linkVersionRoot, libElementRoot, target, libElement, copyVersionElement))
                    {
                        yield return blBlkSecond;
                    }
                }
            }
        }

        /// <summary>
        /// A user block tied to a released copy version element (not in work) is accepted in three
        /// cases: when no copy version element is being checked, when its element has no
        /// VisibleParts links, or when its state-independent dependencies contain
        /// copyVersionElement. A user block without such an element is accepted when libElement
        /// lies under the same target, or when the type library usage check passes.
        /// </summary>
        private static bool ShouldReturnUserBlock
            (ICoreObject      userBlock,
             ICoreObject      target,
             ICoreObject      libElement,
             ICoreObject      libElementRoot,
             ICoreObject      copyVersionElement,
             bool             ignoreTypeLibVersioning)
        {
            var blockLibByVersionElement = userBlock.GetCopyVersionElement(returnOnlyNotInWork: true);
            if (blockLibByVersionElement != null)
            {
                if (copyVersionElement == null)
                    return true;
                if (!blockLibByVersionElement.HasLinks(CodeBlockDataByCopyVersionObject.VisibleParts))
                    return true;
                return LibraryDependencyHelper.GetDependenciesIndependentOfState(blockLibByVersionElement)
                              .IndexOf(copyVersionElement) >= 0;
            }

            // In the version-element phase libElement is null. The first test then holds only when
            // target is also null.
            return (libElement?.GetTarget() == target) ||
                   IsUsingThisTypeLibElement(libElementRoot, copyVersionElement, target, ignoreTypeLibVersioning);
        }

        /// <summary>
        /// This returns false only when another library block under the same target uses
        /// libElementRoot through a different copy version element, and either no copy version
        /// element is given here or the given one is older. Example: the given element is version 1
        /// and the other is version 2, so CompareTo is below zero and the result is false. If the
        /// versions are swapped, the loop goes on and can end with true.
        /// </summary>
        private static bool IsUsingThisTypeLibElement
            (ICoreObject      libElementRoot,
             ICoreObject      copyVersionElement,
             ICoreObject      target,
             bool             ignoreTypeLibVersioning)
        {
            // With no copy version element and versioning ignored, any usage counts, so the scan
            // is skipped.
            if (copyVersionElement == null && ignoreTypeLibVersioning)
                return true;
            foreach (var referenceTypeElement in libElementRoot.EnumerateLinkedObjects(InterfaceVersionRootData.UsedByLibraryBlocks))
            {
                if (referenceTypeElement.GetTarget() == target)
                {
                    var containingCopyVersionElement = referenceTypeElement
                        .GetLinkedObject(CoreObject.IsInstanceOf);
                    if (containingCopyVersionElement != copyVersionElement)
                    {
                        // When copyVersionElement is null and ignoreTypeLibVersioning is false, a
                        // differing element of the same target means this usage does not count.
                        if (copyVersionElement == null)
                            return false;
                        VersionData currentElementVersion = copyVersionElement.GetAttributeSet<IVersionInfo>().Version;
                        VersionData checkElementVersion = containingCopyVersionElement.GetAttributeSet<IVersionInfo>().Version;

                        // Equal versions give zero and do not reject, so only a strictly newer
                        // competing element makes the usage not count.
                        if (currentElementVersion.CompareTo(checkElementVersion) < 0)
                            return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// This decides whether a resolved library usage is returned. A null usage is rejected. A
        /// usage with no IsInstanceOf link is always accepted. For a usage with a user root part,
        /// at least one external of that root must match the rule chosen below. If the root has no
        /// externals, All is true and the usage is rejected.
        /// </summary>
        private static bool ShouldReturnLibBlock
            (ICoreObject      usageInBlock,
             ICoreObject      parentRoot,
             ICoreObject      ownRoot, 
             ICoreObject      target,
             ICoreObject      libElement,
             ICoreObject      copyVersionElement)
        {
            if (usageInBlock == null)
                return false;

            var instance = usageInBlock.GetLinkedObject(CoreObject.IsInstanceOf);
            if (instance == null)
                return true;

            var rootSecond = usageInBlock.GetUserRootPart();
            if (rootSecond != null)
            {
                System.Func<ICoreObject, bool> externalsFunc;
                /* We have to distinguish whether we have the same library block instance.
                    * In that case we will encounter a cyclic dependence via the IDB if we consider it.
                    */
                if (copyVersionElement == null)
                {
                    // Without a copy version element, only usages whose user root is the parent
                    // version root count, and one of that root's externals must be ownRoot.
                    if (rootSecond != parentRoot)
                        return false;

                    externalsFunc = ext => ext != ownRoot;
                }
                else
                {
                    // An in-work copy version element needs an external that links to libElement
                    // under target. A released one is decided entirely by its recorded dependency
                    // on copyVersionElement.
                    if (IsCopyVersionElementInWork(instance))
                        externalsFunc = ext => GetLinkedBlock(ext, target) != libElement;
                    else
                        return DependsOnCopyVersionElement(instance, copyVersionElement);
                }

                if (rootSecond.EnumerateAllExternals()
                              .All(externalsFunc))
                    return false;
            }
            else if (copyVersionElement == null && usageInBlock.GetLibraryRootPart() != parentRoot)
                return false;

            return true;
        }

        /// <summary>
        /// This is an iterator, so the argument exceptions appear on the first MoveNext, not at
        /// call time. Each external of the element's current library interface is checked. A
        /// missing library element is copied into the controller's project library and not yielded.
        /// An element already present below the controller target is skipped. Any other element is
        /// yielded after its links are put in project-library-first order.
        /// </summary>
        public static IEnumerable<ICoreObject> EnumerateDependentLibElementsToCopyToPlc
            (ICoreObject libElementbelowTarget)
        {
            if (libElementbelowTarget == null)
                throw new System.ArgumentNullException("libElementbelowTarget");
            if (libElementbelowTarget.IsTypeOf(OnlineSWObjectData.FullName))
                throw new System.ArgumentException("no online objects are supported here!", "libElementbelowTarget");

            ICoreObject root = libElementbelowTarget.GetLinkedObject(BlockInterfaceBaseData.CurrentLibraryInterface);
            if (root == null)
                throw new System.ArgumentException("It is not a lib element: " + libElementbelowTarget.GetName(), "libElementbelowTarget");

            var plc = libElementbelowTarget.GetTargetInfo();
            if (plc?.ControllerTarget == null)
                throw new System.ArgumentException("The lib element must reside below a target: " + libElementbelowTarget.GetName(), "libElementbelowTarget");

            foreach (ICoreObject extDep in root.EnumerateAllExternals())
            {
                var extDepResortedLibElement = extDep.GetFirstLinkedObject(InterfaceVersionRootData.UsedByLibraryBlocks);
                bool elementIsMissing = extDepResortedLibElement == null;
                if (elementIsMissing)
                {
                    // If the copy produces no core object, enumeration stops with
                    // NotSupportedException. A successful copy leads to continue, so copied
                    // elements never appear in the results.
                    var copiedBlock = extDep.GetAttributeSet<IInterfaceLibraryData>().CopyLibElementToProject(plc);
                    extDepResortedLibElement = copiedBlock?.CoreObject;
                    if (extDepResortedLibElement == null)
                    {
                        throw new System.NotSupportedException("Lib element is missing in the project lib of " + extDep.GetName() + " below " + root.GetName());
                    }
                    continue;
                }
                else
                {
                    // Transient elements and elements without a target keep the current link
                    // order. Otherwise the link to the element with no target is moved to first
                    // place and used instead.
                    if (extDepResortedLibElement.GetTarget() != null && !extDepResortedLibElement.IsTransient)
                        extDepResortedLibElement = extDep.ResortLinksProjectLibFirst();

                    // An element that already resolves below the controller target needs no copy,
                    // so it is not yielded.
                    if (extDep.GetLibElementFromRoot(plc.ControllerTarget, false, null, false) != null)
                        continue;
                }

                yield return extDepResortedLibElement;
            }
        }

        /// <summary>
        /// This is an iterator as well, so the two argument checks throw on first enumeration. It
        /// does no target check, copying or filtering, and yields the first UsedByLibraryBlocks
        /// object of every external in order.
        /// </summary>
        public static IEnumerable<ICoreObject> EnumerateDependentLibElementsToCopyToPlcOnline
            (ICoreObject sourceLibElement)
        {
            if (sourceLibElement == null)
                throw new System.ArgumentNullException("sourceLibElement");

            ICoreObject root = sourceLibElement.GetLinkedObject(BlockInterfaceBaseData.CurrentLibraryInterface);
            if (root == null)
                throw new System.ArgumentException("It is not a lib element: " + sourceLibElement.GetName(), "sourceLibElement");

            // Do not resort links of type lib for online elements - the order will be actualized by OControl once we connect to
            // the PLC. Reordering the type lib would result in an inconsistent type lib where different elements have versions together that
            // are not together in the original type library.

            foreach (ICoreObject extDep in root.EnumerateAllExternals())
            {
                // note: GetFirstLinkedObject() may even pick the object from history version in work in case of that context
                yield return extDep.GetFirstLinkedObject(InterfaceVersionRootData.UsedByLibraryBlocks);
            }
        }
        #endregion

        #region overrides for IBlockContextProvider

        /// <summary>
        /// All three library contexts are processed in this order, each with the same container
        /// renaming.
        /// </summary>
        public static void OnRemoveAllLibraryElements(ICoreContext coreContext)
        {
            if (coreContext == null)
                throw new System.ArgumentNullException("coreContext");

            OnRemoveAllLibraryElements(coreContext, InterfaceContext.This_TypeLibrary);
            OnRemoveAllLibraryElements(coreContext, InterfaceContext.Referenced_TypeLibrary);
            OnRemoveAllLibraryElements(coreContext, InterfaceContext.IdbDefinition_Template);
        }

        /// <summary>
        /// Only containers that still hold interface parts are renamed. The prefix is prepended
        /// every time, so calling this twice on the same container adds it twice.
        /// </summary>
        private static void OnRemoveAllLibraryElements(ICoreContext coreContext, InterfaceContext blockType)
        {
            var container = coreContext.GetLibraryPartContainer(blockType);
            if (container.HasLinks(BlockInterfaceContainerBase.InterfaceParts))
            {
                // at this point the context must have been adopted already
                var atts = container.GetCoreAttributes();
                atts.Name = PrefixRemoveLibPartContainer + atts.Name;
            }
        }
        #endregion

        #region helper methods

        /// <summary>
        /// If the first link already has no target, it is returned and the order is left as it is.
        /// Otherwise the first element without a target is moved to index 0 and returned. If there
        /// is none, NotSupportedException propagates from the lookup. The collection is disposed
        /// when the method ends.
        /// </summary>
        private static ICoreObject ResortLinksProjectLibFirst(this ICoreObject root)
        {
            // In case of an ancient project, the order is still upside down
            using (var links = root.GetLinkedObjects(InterfaceVersionRootData.UsedByLibraryBlocks))
            {
                var link = links[0];
                if (link.GetTarget() == null)
                    return link;

                link = GetLibraryElementWithoutTarget(links);
                links.Remove(link);
                links.Insert(0, link);
                return link;
            }
        }

        /// <summary>
        /// This returns the first element in collection order whose target is null.
        /// </summary>
        private static ICoreObject GetLibraryElementWithoutTarget(ICoreObjectCollection libElements)
        {
            foreach (ICoreObject libElement in libElements)
            {
                if (libElement.GetTarget() == null)
                    return libElement;
            }
            // We may miss one dependency, because of an invalid type library.
            throw new System.NotSupportedException("Lib element not found in the project lib");
        }

        /// <summary>
        /// The result is null when the block is null, when no structural view is created, or when
        /// the view has no Base member. Otherwise it is the external block logic of the base
        /// member's type data.
        /// </summary>
        public static IIECPLObject GetBaseObject(this IIECPLObject block)
        {
            var baseMember = block?.BlockInterface.CreateStructuralView(ViewElements.All)?.Base;
            if (baseMember == null)
                return null;

            return baseMember.TypeData.GetExternalBlockLogic();
        }

        /// <summary>
        /// Each using block is reported once, for the first key that reached it. If the same block
        /// is reached again through another key, that key's XRef usages are not queried for it.
        /// Blocks without an internal interface model yield nothing.
        /// </summary>
        public static IEnumerable<XRefUsage> EnumerateBlocksWhereInterfaceIsUsedForXRef(this ICoreObject block)
        {
            if (block == null)
                throw new System.ArgumentNullException("block");

            var alreadyReturned = new PEHashSet<ICoreObject>();

            foreach (var usage in block.EnumerateBlocksWhereInterfaceIsUsedForXRef2())
            {
                ICoreObject userBlock = usage.Value;
                if (alreadyReturned.Add(userBlock))
                {
                    var interfaceModel = userBlock.GetBlockInterfaceInternal();
                    if (interfaceModel != null)
                        foreach (var xref in interfaceModel.GetXRefUsageOf(usage.Key))
                            yield return xref;
                }
            }
        }

        /// <summary>
        /// The same dedup as the XRef variant applies. Each distinct using block is mapped to its
        /// IECPL object, and blocks without one are left out. As an iterator, its argument checks
        /// throw on first enumeration.
        /// </summary>
        public static IEnumerable<IIECPLObject> EnumerateBlocksWhereInterfaceIsUsedInProject(this IBLBlockInterfaceInternal blockInterface)
        {
            if (blockInterface == null)
                throw new System.ArgumentNullException(nameof(blockInterface));

            ICoreObject block = blockInterface.BlockLogicObject?.CoreObject;
            if (block == null)
                throw new System.ArgumentException("Could not get BlockLogicObject from BlockInterface", nameof(blockInterface));

            var alreadyReturned = new PEHashSet<ICoreObject>();

            foreach (var usage in block.EnumerateBlocksWhereInterfaceIsUsedForXRef2())
            {
                ICoreObject userBlock = usage.Value;
                if (alreadyReturned.Add(userBlock))
                {
                    var userBlockLogic = userBlock.GetIECPLObject();
                    if (userBlockLogic != null)
                        yield return userBlockLogic;
                }
            }
        }

        /// <summary>
        /// Each pair holds the root or block whose usage is reported (key) and the using block
        /// (value). The pairs come from three sources, in order. First, valid user blocks of each
        /// version element, leaving out exact function block templates. Second, for blocks without
        /// a user root part, users of the library root part under the same target. Third, direct
        /// type library usages.
        /// </summary>
        private static IEnumerable<KeyValuePair<ICoreObject, ICoreObject>> EnumerateBlocksWhereInterfaceIsUsedForXRef2(this ICoreObject block)
        {
            foreach (var ownRoot in block.EnumerateAllVersionElements())
            {
                foreach (var linkVersionRoot in ownRoot.EnumerateLinkedObjects(InterfaceVersionRootData.UsedByVersions))
                {
                    var userBlock = linkVersionRoot.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);
                    if (userBlock != null && userBlock.IsValidObject() && !userBlock.IsExactTypeOf(FunctionBlockTemplateData.TypeId))
                    {
                        yield return Misc.MakePair(ownRoot, userBlock);
                    }
                }
            }

            ICoreObject target = block.GetTarget();
            if (block.GetUserRootPart() == null)
            {
                var ownRoot = block.GetLibraryRootPart();
                foreach (ICoreObject linkVersionRoot in ownRoot.EnumerateLinkedObjects(InterfaceVersionRootData.UsedByVersions))
                {
                    // When a version root has no UsedByBlock, the library element for the block's
                    // target is resolved instead. A pair is yielded only if that block sits under
                    // the same target.
                    ICoreObject blBlk = linkVersionRoot.GetLinkedObject(InterfaceVersionRootData.UsedByBlock) ?? linkVersionRoot.GetLibElementFromRoot(target, false);

                    if (blBlk?.GetTarget() == target)
                    {
                        yield return Misc.MakePair(ownRoot, blBlk);
                    }
                }
            }

            // information for external dependencies to type library
            foreach (var usageInBlock in block.EnumerateLinkedObjects(BlockInterfaceBaseData.TypeLibElementUsedByVersions))
            {
                // Every direct type library usage must share the block's target. A mismatch ends
                // enumeration with InvalidOperationException instead of being skipped.
                if (usageInBlock.GetTarget() != target)
                    throw new System.InvalidOperationException(string.Format("{0}{1}: referencing block '{2}{3}' is not below same target",
                                                                             block.GetName(), block.Id, usageInBlock.GetName(), usageInBlock.Id));

                yield return Misc.MakePair(block, usageInBlock);
            }
        }

        /// <summary>
        /// This method is not an iterator, so the null check throws at once. A block without an
        /// internal interface gives an empty sequence, not null.
        /// </summary>
        public static IEnumerable<XRefUsage> EnumerateBlocksUsedInBlockInterfaceForXRef(this ICoreObject block)
        {
            if (block == null)
                throw new System.ArgumentNullException("block");

            return block.GetBlockInterfaceInternal()?.EnumerateXRefUsages()
                   ?? System.Linq.Enumerable.Empty<XRefUsage>();
        }

        /// <summary>
        /// The list is built eagerly. For each version root using the block's library root part, at
        /// most one referencing library block is added: the first one that has VisiblePartInverse
        /// links. The break stops any further checks for that version root.
        /// </summary>
        public static List<ICoreObject> GetDependentsForLibraryBlock(this ICoreObject block)
        {
            if (block == null)
                throw new System.ArgumentNullException("block");

            var dependentsList = new List<ICoreObject>();
            var libRootPart = block.GetLibraryRootPart();
            foreach (var versionRoot in libRootPart.EnumerateLinkedObjects(InterfacePartData.UsedByVersions))
            {
                foreach (var referencingBlockVer in versionRoot.EnumerateLinkedObjects(InterfaceVersionRootData.UsedByLibraryBlocks))
                {
                    if (referencingBlockVer.HasLinks(ByCopyVersionObject.VisiblePartInverse))
                    {
                        dependentsList.Add(referencingBlockVer);
                        break;
                    }
                }
            }
            return dependentsList;
        }

        /// <summary>
        /// Each part of the root gets a reference id by position. Parts that directly link a block
        /// are returned as they are. Other parts are resolved through the software units of the
        /// target, and a part that cannot be resolved is returned with the context used for the
        /// search. Blocks referenced by type follow, with ids from a second range.
        /// </summary>
        public static IEnumerable<TypeLibElementDependency> EnumerateBlocksUsedInBlockInterfaceForTypeLib(this ICoreObject block)
        {
            if (block == null)
                throw new System.ArgumentNullException("block");

            ICoreObject target = null;
            ICoreObject copyVersionElement = null;
            var root = block.GetRootPart();
            using (var externals = root.GetParts())
            {
                int refId = 2000000000;
                foreach (var externalRoot in externals)
                {
                    // The counter is increased before the skip check, so skipped parts still use
                    // up an id. Example: if the first two parts are interface parts, the third
                    // part gets 2000000003.
                    ++refId;
                    if (externalRoot == null || externalRoot.IsExactTypeOf(InterfacePartData.TypeId))
                        continue;

                    var external = externalRoot.GetLinkedBlock();
                    if (external != null)
                    {
                        yield return new TypeLibElementDependency(refId, external);
                        continue;
                    }

                    // The lookup context is found lazily, once, on the first part that needs
                    // resolving. Inside a library environment it is the block's VisiblePartInverse
                    // object; otherwise it is the block's target.
                    if (target == null && copyVersionElement == null)
                    {
                        if (block.IsInsideLibaryEnvironment())
                            copyVersionElement = block.GetLinkedObject(CoreObject.VisiblePartInverse);
                        else
                            target = block.GetTarget();
                    }

                    // Under the block's own target, a part without a linked block breaks the link
                    // invariant. It ends enumeration with NotSupportedException.
                    if (target != null && target == externalRoot.GetTarget())
                    {
                        throw new System.NotSupportedException
                            ($"{externalRoot.GetName()} [{externalRoot.Id}] is missing the link VersionElement2Block");
                    }

                    var unitManager = CoreExtensionFacade.Instance.GetUnitService<ISplSwUnitManager>(target);
                    var swUnits = unitManager?.GetUnits();

                    if (swUnits != null)
                    {
                        foreach (var swUnit in swUnits)
                        {
                            // Software units are tried in order, and only the first match is
                            // reported for this part.
                            external = externalRoot.GetLibElementFromRoot(swUnit.CoreObject, true, copyVersionElement);
                            if (external != null)
                            {
                                yield return new TypeLibElementDependency(refId, external);
                                break;
                            }
                        }
                    }

                    // When no unit resolves the part, or there are no units, the unresolved root
                    // is returned together with the target and copy version element used in the
                    // search.
                    if (external == null)
                        yield return new TypeLibElementDependency(refId, externalRoot, target, copyVersionElement);
                }

                using (var externalsViaType = root.GetReferencedBlocks())
                {
                    // With no blocks referenced by type, enumeration ends here, after all part
                    // dependencies have been yielded.
                    if (externalsViaType.Count <= 0)
                        yield break;

                    if (root.GetTarget() != null) // if not a ctx elem, the root ID has been completely adopted
                    {
                        // Since the root target is null in shared env, IDBs or lib FBDs, the IDs are not computed. 
                        // Hence they are added so as to differentiatie the dependents and to fix PLIN-54325.
                        int refIdExternalViaType = 2010000000;
                        foreach (var extDepViaType in externalsViaType)
                        {
                            // As above, null entries still use up an id. The first referenced
                            // block gets 2010000001.
                            ++refIdExternalViaType;
                            if (extDepViaType != null)
                            {
                                yield return new TypeLibElementDependency(refIdExternalViaType, extDepViaType);
                            }
                        }
                    }
                    else
                    {
                        // Without a root target, the type library dependencies come from the
                        // block's internal interface instead of the referenced blocks.
                        var blockInterface = block.GetBlockInterfaceInternal();
                        foreach (var tlBlockDependency in blockInterface.EnumerateReferencedBlocksInTypeLibrary())
                        {
                            yield return tlBlockDependency;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
