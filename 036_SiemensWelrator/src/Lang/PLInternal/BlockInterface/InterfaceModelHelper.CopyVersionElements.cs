/*
 * Resolves and maintains the links between block interface roots and the library version elements
 * they come from. One group of helpers picks which dependency root matches an external root, gives
 * a type library element its own copy of a library root or re-points it to another one, and
 * renames roots after their owning block. Another group reads and writes dependency links, version
 * numbers and version GUIDs; the GUIDs are pushed from a root to every library block that uses it.
 * XRefUsage is an immutable cross-reference record. TypeLibraryReleaseCheck first walks the
 * external roots of a block's user root to collect changed dependents, then logs feedback based on
 * what it found.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.Model;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.PLInternal.BlockInterface
{
    public static partial class InterfaceModelHelper
    {
        /// <summary>
        /// Tries matches from strict to loose and returns the first hit in dictionary enumeration
        /// order: same StructureModified timestamp, then same BlockName, then a value whose first
        /// visible part has a CustomerTypePartName expando equal to the block name, then a lone
        /// candidate of the same block type. For example, if no timestamp matches but the second
        /// key's root data has BlockName equal to the external's, the second key is returned.
        /// Returns null when nothing matches. The keys are what get returned; the values are only
        /// read in the third pass.
        /// </summary>
        private static ICoreObject DeterminateRelatedCopyVersionElement(ICoreObject externalRoot, PEDictionary<ICoreObject, ICoreObject> depRoots)
        {
            // The external root's data is read once; its timestamp, name and context feed all four
            // passes.
            IInterfaceVersionData interfaceVersionData = GetRootData(externalRoot);
            DateTime structModified = interfaceVersionData.StructureModified;
            foreach (KeyValuePair<ICoreObject, ICoreObject> keyValuePair in depRoots)
            {
                if (GetRootData(keyValuePair.Key).StructureModified == structModified)
                {
                    return keyValuePair.Key;
                }
            }
            string blockName = interfaceVersionData.BlockName;
            foreach (KeyValuePair<ICoreObject, ICoreObject> keyValuePair2 in depRoots)
            {
                if (GetRootData(keyValuePair2.Key).BlockName == blockName)
                {
                    return keyValuePair2.Key;
                }
            }
            foreach (KeyValuePair<ICoreObject, ICoreObject> keyValuePair3 in depRoots)
            {
                if (keyValuePair3.Value.GetFirstLinkedObject(ByCopyVersionObject.VisibleParts, new TypeId[0]).GetIECPLExpandoData<string>("CustomerTypePartName", null) == blockName)
                {
                    return keyValuePair3.Key;
                }
            }
            // A guess by block type is made only when there is exactly one candidate; with zero or
            // several, the method returns null. The candidate's type comes from its root context
            // and the external's type from its stored Context.
            if (depRoots.Count == 1)
            {
                KeyValuePair<ICoreObject, ICoreObject> keyValuePair4 = depRoots.First<KeyValuePair<ICoreObject, ICoreObject>>();
                if (GetBlockType(GetRootContext(keyValuePair4.Key)) == GetBlockType(interfaceVersionData.Context))
                {
                    return keyValuePair4.Key;
                }
            }
            return null;
        }

        /// <summary>
        /// Two parts count as equal in payload when their interface part data report the same
        /// PayloadCRC; nothing else about the parts is compared.
        /// </summary>
        private static bool HasSamePayloadCRC(this ICoreObject part1, ICoreObject part2)
        {
            return part1.GetAttributeSet<IInterfacePartData>().PayloadCRC == part2.GetAttributeSet<IInterfacePartData>().PayloadCRC;
        }

        /// <summary>
        /// Gives targetObject a private copy of its library root. The copy is created under the
        /// same parent as the original, the CurrentLibraryInterface link is moved to it, and the
        /// old root's parts are carried over by index. Its referenced-blocks list is then grown to
        /// the source size, and the copy is renamed after the owner's parent.
        /// </summary>
        private static void DuplicateRootOfTypeLibElement(ICoreObject targetObject)
        {
            // The owner is found through the inverse visible-part link; without an owner there is
            // nothing to duplicate.
            ICoreObject firstLinkedObject = targetObject.GetFirstLinkedObject(CoreObject.VisiblePartInverse, new TypeId[0]);
            if (firstLinkedObject == null)
            {
                return;
            }
            // Elements owned by a library master copy keep the shared root untouched.
            if (firstLinkedObject.IsTypeOf(LibraryMasterCopyData.FullName))
            {
                return;
            }
            ICoreObject libraryRootPart = GetLibraryRootPart(targetObject);
            if (libraryRootPart == null)
            {
                return;
            }
            // The link is swapped only after the copy exists, so targetObject always points at a
            // valid root.
            ICoreObject coreObject = libraryRootPart.GetParent().CopyObject(libraryRootPart);
            targetObject.RemoveLink(BlockInterfaceBaseData.CurrentLibraryInterface, libraryRootPart);
            targetObject.AddLink(BlockInterfaceBaseData.CurrentLibraryInterface, coreObject);
            using (ICoreObjectCollection previousParts = GetParts(libraryRootPart))
            {
                using (ICoreObjectCollection parts = GetParts(coreObject))
                {
                    // Writes parts[i] for every index of previousParts, so the copy's collection
                    // must have at least that many slots. Null entries are skipped, which leaves
                    // whatever the copy already holds at those positions.
                    for (int i = 0; i < previousParts.Count; i++)
                    {
                        if (previousParts[i] != null)
                        {
                            parts[i] = previousParts[i];
                        }
                    }
                }
            }
            ResizeReferencedBlocksCollection(libraryRootPart, coreObject, targetObject);
            // The owner's parent provides both the version element name (built with true and no
            // GUID) and the BlockName stored in the root data.
            RenameVersionRootToBlock(coreObject, firstLinkedObject.GetParent());
        }

        /// <summary>
        /// Does nothing when the source collection is null or empty. Otherwise the target's Count
        /// is re-read on every pass. Each pass adds and then removes a UsedTypeLibElements link to
        /// targetObject, and the loop ends only once the target holds at least as many referenced
        /// blocks as the source.
        /// </summary>
        private static void ResizeReferencedBlocksCollection(ICoreObject sourceRoot, ICoreObject targetRoot, ICoreObject targetObject)
        {
            using (ICoreObjectCollection referencedBlocks = GetReferencedBlocks(sourceRoot))
            {
                using (ICoreObjectCollection referencedBlocks2 = GetReferencedBlocks(targetRoot))
                {
                    if (referencedBlocks != null)
                    {
                        int count = referencedBlocks.Count;
                        if (count != 0)
                        {
                            while (referencedBlocks2.Count < count)
                            {
                                targetRoot.AddLink(InterfaceVersionRootData.UsedTypeLibElements, targetObject);
                                targetRoot.RemoveLink(InterfaceVersionRootData.UsedTypeLibElements, targetObject);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes targetObject share sourceObject's library root instead of its own, using the same
        /// owner and master-copy guards as DuplicateRootOfTypeLibElement.
        /// </summary>
        private static void AdaptVersionElementLinks(ICoreObject sourceObject, ICoreObject targetObject)
        {
            ICoreObject firstLinkedObject = targetObject.GetFirstLinkedObject(CoreObject.VisiblePartInverse, new TypeId[0]);
            if (firstLinkedObject == null)
            {
                return;
            }
            if (firstLinkedObject.IsTypeOf(LibraryMasterCopyData.FullName))
            {
                return;
            }
            ICoreObject libraryRootPart = GetLibraryRootPart(sourceObject);
            ICoreObject libraryRootPart2 = GetLibraryRootPart(targetObject);
            // If both already use the same root, or neither has one, the links are left as they
            // are.
            if (libraryRootPart == libraryRootPart2)
            {
                return;
            }
            targetObject.RemoveLink(BlockInterfaceBaseData.CurrentLibraryInterface, libraryRootPart2);
            targetObject.AddLink(BlockInterfaceBaseData.CurrentLibraryInterface, libraryRootPart);
            // The old root is passed to ReleaseVersionElement only after targetObject's link to it
            // has been removed.
            ReleaseVersionElement(libraryRootPart2);
        }

        /// <summary>
        /// The stored BlockName is the provider's plain name; DeterminateRelatedCopyVersionElement
        /// compares against it in its second pass.
        /// </summary>
        private static void RenameVersionRootToBlock(ICoreObject versionRoot, ICoreObject nameProvider)
        {
            versionRoot.SetName(MakeVersionElementName(nameProvider, true, null));
            GetRootData(versionRoot).BlockName = nameProvider.GetName();
        }

        /// <summary>
        /// Reports whether an element lists usedCopyVersionElement among its dependencies, whatever
        /// their state. A null used element returns false before the null check on
        /// copyVersionElement, so two nulls return false without throwing. With inverseDependsOn
        /// the two arguments are swapped first, so the question becomes whether the used element
        /// depends on copyVersionElement.
        /// </summary>
        public static bool DependsOnCopyVersionElement(this ICoreObject copyVersionElement, ICoreObject usedCopyVersionElement, bool inverseDependsOn = false)
        {
            if (usedCopyVersionElement == null)
            {
                return false;
            }
            if (copyVersionElement == null)
            {
                throw new ArgumentNullException("copyVersionElement");
            }
            if (inverseDependsOn)
            {
                Siemens.Welrator.Lang.Toolbox.Misc.Swap<ICoreObject>(ref copyVersionElement, ref usedCopyVersionElement);
            }
            return copyVersionElement.GetDependenciesIndependentOfState().IndexOf(usedCopyVersionElement) >= 0;
        }

        /// <summary>
        /// True only when the element's library object state is IN_WORK; any other state returns
        /// false, and a null element throws.
        /// </summary>
        public static bool IsCopyVersionElementInWork(this ICoreObject copyVersionElement)
        {
            if (copyVersionElement == null)
            {
                throw new ArgumentNullException("copyVersionElement");
            }
            return copyVersionElement.GetAttributeSet<ICoreLibObjectAttributes>().State == CoreLibObjectState.IN_WORK;
        }

        /// <summary>
        /// With depCopyVersionElements passed as null, the list is filled once from iecplObject's
        /// dependencies and handed back through ref, so later calls with the same variable reuse
        /// it. An empty list accepts any non-null external. Example: iecplObject depends on A and B
        /// and the external resolves to B, so the call returns true and the caller's list now holds
        /// A and B.
        /// </summary>
        public static bool VerifyTypeLibElement(ICoreObject externalObject, ICoreObject iecplObject, ref List<ICoreObject> depCopyVersionElements)
        {
            if (externalObject == null)
            {
                return false;
            }
            if (depCopyVersionElements == null)
            {
                depCopyVersionElements = GetDepVersionElements(iecplObject);
            }
            if (depCopyVersionElements.Count == 0)
            {
                return true;
            }
            ICoreObject copyVersionElement = GetCopyVersionElement(externalObject, false, true);
            return depCopyVersionElements.Contains(copyVersionElement);
        }

        /// <summary>
        /// Throws on a null instance but returns an empty list when it has no copy version element.
        /// ToList makes a separate list that VerifyTypeLibElement can hand to its caller.
        /// </summary>
        private static List<ICoreObject> GetDepVersionElements(ICoreObject typeLibInstance)
        {
            if (typeLibInstance == null)
            {
                throw new ArgumentNullException("typeLibInstance");
            }
            ICoreObject copyVersionElement = GetCopyVersionElement(typeLibInstance, false, true);
            if (copyVersionElement == null)
            {
                return new List<ICoreObject>();
            }
            return copyVersionElement.GetDependenciesIndependentOfState().ToList<ICoreObject>();
        }

        /// <summary>
        /// Uses HasDependenciesForUpgrade, not the state-independent dependency list that
        /// DependsOnCopyVersionElement searches, so the two can disagree.
        /// </summary>
        public static bool HasDependsOnLinks(this ICoreObject copyVersionElement)
        {
            if (copyVersionElement == null)
            {
                throw new ArgumentNullException("copyVersionElement");
            }
            return copyVersionElement.HasDependenciesForUpgrade();
        }

        /// <summary>
        /// There is no null check here; arguments go straight to AddDependency.
        /// </summary>
        public static void SetDependsOnCopyVersionElement(this ICoreObject copyVersionElement, ICoreObject usedCopyVersionElement)
        {
            copyVersionElement.AddDependency(usedCopyVersionElement);
        }

        /// <summary>
        /// Points the project instance at the library interface of the version object's first
        /// visible part. If the instance already has a user root, that root keeps its data: bit 128
        /// is ORed into its Context and it takes the library root's user type version GUID.
        /// Otherwise the library root is copied into the project and the block interface, if
        /// present, refreshes its cached sub-parts.
        /// </summary>
        public static void RelinkTypeLibRootToInstance(ICoreObject projectInstance, ICoreObject versionObject)
        {
            if (projectInstance == null)
            {
                throw new ArgumentNullException("projectInstance");
            }
            if (versionObject == null)
            {
                throw new ArgumentNullException("versionObject");
            }
            ICoreObject firstLinkedObject = versionObject.GetFirstLinkedObject(ByCopyVersionObject.VisibleParts, new TypeId[0]);
            ICoreObject linkedObject = firstLinkedObject.GetLinkedObject(BlockInterfaceBaseData.CurrentLibraryInterface);
            projectInstance.AddLink(BlockInterfaceBaseData.CurrentLibraryInterface, linkedObject);
            ICoreObject userRootPart = GetUserRootPart(projectInstance);
            if (userRootPart != null)
            {
                int context = (int)GetRootData(userRootPart).Context;
                // The OR keeps every other context bit; for example, a context of 3 becomes 131,
                // and a context that already has bit 128 set stays the same.
                GetRootData(userRootPart).Context = (InterfaceContext)(context | 128);
                Guid userTypeVersionGuid = GetUserTypeVersionGuid(linkedObject);
                SetUserTypeVersionGuid(userRootPart, userTypeVersionGuid);
                return;
            }
            userRootPart = CopyTypeLibRootToProject(projectInstance, false);
            GetBlockInterfaceInternal(projectInstance)?.RefreshCachedSubParts(userRootPart);
        }

        /// <summary>
        /// Builds a display string. A block source returns only its name; anything else gives its
        /// type element's name plus " V" and the version, after first moving to the owner through
        /// the inverse visible-part link if there is one. Example: type element "Valve" at version
        /// 1.2.0 gives "Valve V1.2.0". A null version leaves just "Valve V", because concatenation
        /// treats null as empty.
        /// </summary>
        public static string GetInfo(ICoreObject copyVersionElementOrBlock)
        {
            if (copyVersionElementOrBlock == null)
            {
                throw new ArgumentNullException("copyVersionElementOrBlock");
            }
            if (copyVersionElementOrBlock.IsTypeOf(GeneralBlockSourceData.FullName))
            {
                return copyVersionElementOrBlock.GetName();
            }
            ICoreObject linkedObject = copyVersionElementOrBlock.GetLinkedObject(CoreObject.VisiblePartInverse);
            if (linkedObject != null)
            {
                copyVersionElementOrBlock = linkedObject;
            }
            ICoreObject typeElement = GetTypeElement(copyVersionElementOrBlock);
            return typeElement.GetName() + " V" + GetVersionFromCopyVersionElement(copyVersionElementOrBlock)?.ToString();
        }

        /// <summary>
        /// Null input gives Guid.Empty here, while GetGuidFromVersionElement throws on null for the
        /// same attribute.
        /// </summary>
        public static Guid GetVersionGuidFromCopyVersionElement(ICoreObject copyVersionElement)
        {
            if (copyVersionElement == null)
            {
                return Guid.Empty;
            }
            return copyVersionElement.GetAttributeSet<IVersionInfo>().VersionGuid;
        }

        /// <summary>
        /// Only Major, Minor and Build are carried over, so the result is a three-part Version; for
        /// example, stored parts 2, 1 and 5 give 2.1.5.
        /// </summary>
        public static Version GetVersionFromCopyVersionElement(ICoreObject copyVersionElement)
        {
            if (copyVersionElement == null)
            {
                return null;
            }
            VersionData version = copyVersionElement.GetAttributeSet<IVersionInfo>().Version;
            return new Version(version.Major, version.Minor, version.Build);
        }

        public static Version GetTypeLibVersion(ICoreObject block)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }
            // The IsInstanceOf link takes priority and the inverse visible-part owner is the
            // fallback; if both are missing, the result is null.
            ICoreObject copyVersionElement = block.GetLinkedObject(CoreObject.IsInstanceOf) ?? block.GetLinkedObject(CoreObject.VisiblePartInverse);
            return GetVersionFromCopyVersionElement(copyVersionElement);
        }

        /// <summary>
        /// The first VisibleParts link is the implementation part that other helpers here treat as
        /// the element's block.
        /// </summary>
        public static ICoreObject GetFirstImplementationPart(ICoreObject copyVersionElement)
        {
            if (copyVersionElement == null)
            {
                throw new ArgumentNullException("copyVersionElement");
            }
            return copyVersionElement.GetFirstLinkedObject(ByCopyVersionObject.VisibleParts, new TypeId[0]);
        }

        public static bool IsByCopyVersionObject(this ICoreObject coreObject)
        {
            return coreObject != null && coreObject.IsTypeOf(ByCopyVersionObject.FullName);
        }

        public static Guid GetGuidFromVersionElement(ICoreObject copyVersionElement)
        {
            if (copyVersionElement == null)
            {
                throw new ArgumentNullException("copyVersionElement");
            }
            return copyVersionElement.GetAttributeSet<IVersionInfo>().VersionGuid;
        }

        /// <summary>
        /// A null element or a missing library root makes this overload return without effect.
        /// Otherwise it uses the first implementation part as the block and updates all sub-parts,
        /// not only those used once.
        /// </summary>
        public static void UpdateVersionGuid(ICoreObject copyVersionElement, string newGuid = null)
        {
            if (copyVersionElement == null)
            {
                return;
            }
            ICoreObject firstImplementationPart = GetFirstImplementationPart(copyVersionElement);
            ICoreObject libraryRootPart = GetLibraryRootPart(firstImplementationPart);
            if (libraryRootPart == null)
            {
                return;
            }
            UpdateVersionGuid(copyVersionElement, firstImplementationPart, libraryRootPart, newGuid, false);
        }

        /// <summary>
        /// The GUID and its string form come from the same source: the stored version GUID when
        /// newGuid is null, otherwise newGuid parsed by the Guid constructor, which throws on a
        /// malformed string. The name built from the element's parent is applied to the root and
        /// its own sub-parts, and only then is the GUID stored and propagated.
        /// </summary>
        public static void UpdateVersionGuid(this ICoreObject copyVersionElement, ICoreObject block, ICoreObject root, string newGuid = null, bool updateOnlyOnceUsedParts = false)
        {
            if (copyVersionElement == null)
            {
                throw new ArgumentNullException("copyVersionElement");
            }
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }
            if (root == null)
            {
                throw new ArgumentNullException("root");
            }
            Guid guid;
            if (newGuid == null)
            {
                guid = GetGuidFromVersionElement(copyVersionElement);
                newGuid = guid.ToString();
            }
            else
            {
                guid = new Guid(newGuid);
            }
            string name = MakeVersionElementName(copyVersionElement.GetParent(), true, newGuid);
            root.SetName(name);
            UpdateOwnSubPartNames(root, name, updateOnlyOnceUsedParts);
            SetUserTypeVersionGuid(root, guid);
        }

        /// <summary>
        /// Writes the GUID expando on the root and then on the user root of every library block
        /// linked through UsedByLibraryBlocks. Blocks without a user root are skipped, not treated
        /// as errors.
        /// </summary>
        public static void SetUserTypeVersionGuid(ICoreObject root, Guid newVersionGuid)
        {
            root.SetExpandoAttribute(s_UserTypeVersionGuid, newVersionGuid);
            foreach (ICoreObject coreObject in root.EnumerateLinkedObjects(InterfaceVersionRootData.UsedByLibraryBlocks, false))
            {
                ICoreObject userRootPart = GetUserRootPart(coreObject);
                if (userRootPart == null)
                {
                    continue;
                }
                userRootPart.SetExpandoAttribute(s_UserTypeVersionGuid, newVersionGuid);
            }
        }

        /// <summary>
        /// Reads the same expando that SetUserTypeVersionGuid writes.
        /// </summary>
        public static Guid GetUserTypeVersionGuid(ICoreObject root)
        {
            return root.GetExpandoAttribute<Guid>(s_UserTypeVersionGuid);
        }

        /// <summary>
        /// Immutable record of one cross-reference: which block, which member and how it is
        /// accessed. Only the referenced block is required.
        /// </summary>
        public struct XRefUsage
        {
            [DebuggerHidden]
            public ICoreObject ReferencedBlock
            {
                get
                {
                    return this.m_ReferencedBlock;
                }
            }

            /// <summary>
            /// Resolved on every access from the stored block rather than cached.
            /// </summary>
            public IIECPLObject ReferencedBL
            {
                get
                {
                    return IecplUtilities.GetIECPLObject(this.m_ReferencedBlock);
                }
            }

            [DebuggerHidden]
            public string MemberName
            {
                get
                {
                    // A null member name is shown as a single space; IsHiddenMember treats that
                    // same null as hidden.
                    return this.m_MemberName ?? " ";
                }
            }

            [DebuggerHidden]
            public MemberID MemberID
            {
                get
                {
                    return this.m_MemberID;
                }
            }

            [DebuggerHidden]
            public Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind AccessKind
            {
                get
                {
                    return this.m_AccessKind;
                }
            }

            /// <summary>
            /// Derived from the MemberID hash, so two usages with equal member IDs report the same
            /// UID.
            /// </summary>
            public int UID
            {
                get
                {
                    return this.m_MemberID.GetHashCode();
                }
            }

            public bool IsHiddenMember
            {
                get
                {
                    return this.m_MemberName == null;
                }
            }

            public XRefUsage(ICoreObject referencedBlock, string memberName, MemberID memberID, Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind accessKind)
            {
                if (referencedBlock == null)
                {
                    throw new ArgumentNullException("referencedBlock");
                }
                this.m_ReferencedBlock = referencedBlock;
                this.m_MemberName = memberName;
                this.m_MemberID = memberID;
                this.m_AccessKind = accessKind;
            }

            private readonly ICoreObject m_ReferencedBlock;

            private readonly string m_MemberName;

            private readonly MemberID m_MemberID;

            private readonly Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind m_AccessKind;
        }

        /// <summary>
        /// Plain result holder for a release check: whether release is allowed and which message,
        /// with what parameters, to show.
        /// </summary>
        public struct TypeLibraryReleaseCheckResult
        {
            public bool CanBeReleased { get; set; }
            public string MessageId { get; set; }
            public string MessageParams { get; set; }
        }

        public sealed partial class TypeLibraryReleaseCheck
        {
            /// <summary>
            /// Chooses between the constants message pair and the structural message pair in
            /// GetMessageIds.
            /// </summary>
            private bool HasChangedInternals { get; set; }

            /// <summary>
            /// Both arguments are required. The two dictionaries start empty and collect state
            /// across calls, so the results depend on what earlier checks on the same instance
            /// recorded.
            /// </summary>
            public TypeLibraryReleaseCheck(ICoreObject block, IFeedbackService feedbackService)
            {
                this.m_Block = block ?? throw new ArgumentNullException("block");
                this.m_FeedbackService = feedbackService ?? throw new ArgumentNullException("feedbackService");
                this.m_VisitedRoots = new PEDictionary<ICoreObject, bool>();
                this.m_ChangedRoots = new PEDictionary<ICoreObject, IDictionary<string, KeyValuePair<string, string>>>();
            }

            /// <summary>
            /// Returns true straight away if the block is already released, has no user root, or
            /// has the same structure timestamp as its library root. Otherwise each external root
            /// not seen before is classified. Roots without a target, roots used by an unreleased
            /// block, and roots whose timestamp matches their library root are stored as false in
            /// m_VisitedRoots. Roots that differ go to DetermineChangedDependencies. The result is
            /// true only if m_ChangedRoots is still empty.
            /// </summary>
            public bool CanReleaseTypeLibraryElement()
            {
                if (IsReleasedTypeLibElement(this.m_Block))
                {
                    return true;
                }
                ICoreObject userRootPart = InterfaceModelHelper.GetUserRootPart(this.m_Block);
                if (userRootPart == null)
                {
                    return true;
                }
                ICoreObject libraryRootPart = InterfaceModelHelper.GetLibraryRootPart(this.m_Block);
                if (libraryRootPart != null && IecplUtilities.GetIECPLObject(this.m_Block).TimeStamps.StructureModified == InterfaceModelHelper.GetRootData(libraryRootPart).StructureModified)
                {
                    return true;
                }
                foreach (ICoreObject coreObject in InterfaceModelHelper.EnumerateAllExternals(userRootPart))
                {
                    if (!this.m_VisitedRoots.ContainsKey(coreObject))
                    {
                        if (coreObject.GetTarget() == null)
                        {
                            this.m_VisitedRoots.Add(coreObject, false);
                        }
                        else
                        {
                            ICoreObject linkedObject = coreObject.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);
                            if (linkedObject == null)
                            {
                                // A root that has a target but no UsedByBlock link stops the check
                                // with NotSupportedException instead of being skipped.
                                throw new NotSupportedException("missing link to block on local root " + coreObject.GetName());
                            }
                            if (!IsReleasedTypeLibElement(linkedObject))
                            {
                                this.m_VisitedRoots.Add(coreObject, false);
                            }
                            else
                            {
                                ICoreObject libraryRootPart2 = InterfaceModelHelper.GetLibraryRootPart(linkedObject);
                                if (libraryRootPart2 == null)
                                {
                                    throw new NotSupportedException("missing lib root on block " + linkedObject.GetName());
                                }
                                // The timestamps are equal, so this dependency is unchanged since
                                // its library version and is recorded as visited.
                                if (InterfaceModelHelper.GetRootData(coreObject).StructureModified == InterfaceModelHelper.GetRootData(libraryRootPart2).StructureModified)
                                {
                                    this.m_VisitedRoots.Add(coreObject, false);
                                }
                                else
                                {
                                    // Roots sent here are not added to m_VisitedRoots in this
                                    // method.
                                    this.DetermineChangedDependencies(coreObject, libraryRootPart2);
                                }
                            }
                        }
                    }
                }
                return this.m_ChangedRoots.Count == 0;
            }

            /// <summary>
            /// Logs the summary messages, then one entry per changed root under the dependents
            /// message. The summary pair is chosen by whether internals changed, and each entry can
            /// navigate to the using block. It also compares the PLC scope once with the target
            /// family of the previous version, whether or not any roots changed.
            /// </summary>
            public void LogFeedbackMesssages()
            {
                // Item1 goes to a cell and Item2 to the logging table, both with the block name
                // and GetMessageParams as parameters.
                ValueTuple<string, string> messageIds = this.GetMessageIds();
                string name = this.m_Block.GetName();
                string messageParams = this.GetMessageParams();
                MessageCellParameters parameters = new MessageCellParameters(null, new object[]
                {
                    name,
                    messageParams
                });
                this.LogFeedbackMessage(messageIds.Item1, DisplayStrategy.Cell, parameters, null);
                this.LogFeedbackMessage(messageIds.Item2, DisplayStrategy.LoggingTable, parameters, null);
                // The cell returned here becomes the parent logger for the per-root entries below.
                IMessageCell logger = this.LogFeedbackMessage("BL_LIBRARY_UTC_BI_STRUCTURALCHANGES_DEPENDENTS", DisplayStrategy.Cell, new MessageCellParameters(null, new object[]
                {
                    name
                }), null);
                IStandardLocationNavigatorFactory standardLocationNavigatorFactory = this.m_Block.GetCommonService<Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities.ILocationNavigatorFactoryProvider>().CreateStandardLocationNavigatorFactory();
                foreach (KeyValuePair<ICoreObject, IDictionary<string, KeyValuePair<string, string>>> keyValuePair in this.m_ChangedRoots)
                {
                    // Each changed root is traced to its using block, whose name fills the message
                    // and whose navigator lets the entry jump to it.
                    IIECPLObject iecplobject = IecplUtilities.GetIECPLObject(keyValuePair.Key.GetLinkedObject(InterfaceVersionRootData.UsedByBlock));
                    this.LogFeedbackMessage("BL_LIBRARY_UTC_BI_STRUCTURALCHANGES_CHANGEDBLOCK", DisplayStrategy.Cell, new MessageCellParameters(standardLocationNavigatorFactory.Create(iecplobject), new object[]
                    {
                        iecplobject.Name
                    }), logger);
                }
                {
                    string plcScopeAsString = IecplUtilities.GetIECPLObject(this.m_Block).PLC.VersionInfo.PlcScopeAsString;
                    IVersionObject versionObject;
                    // The PLC scope comparison runs only when the block's version object can be
                    // read; the target family comes from the previous version's visible part.
                    if (IecplUtilities.GetIECPLObject(this.m_Block).CoreObject.AccessService<IInstanceObject>().TryGetVersion(out versionObject))
                    {
                        string targetFamily = IecplLibraryTypeHelper.GetVisiblePartFromVersionObject(versionObject.GetPrevious()).GetIECPLExpandoData<string>("TargetFamily", null);
                        if (!plcScopeAsString.Equals(targetFamily))
                        {
                            this.LogFeedbackMessage("BL_LIBRARY_DIFFERENT_PLC_RELEASE_ERROR", DisplayStrategy.Cell, new MessageCellParameters(null, new object[]
                            {
                                this.m_Block.GetName(),
                                targetFamily,
                                plcScopeAsString
                            }), null);
                        }
                    }
                }
            }

            private ValueTuple<string, string> GetMessageIds()
            {
                if (!this.HasChangedInternals)
                {
                    return new ValueTuple<string, string>("BL_LIBRARY_UTC_BI_STRUCTURALCHANGES_CONSTANTS", "BL_LIBRARY_UTC_BI_STRUCTURALCHANGES_CONSTANTS_DIALOG_BOX");
                }
                return new ValueTuple<string, string>("BL_LIBRARY_UTC_BI_STRUCTURALCHANGES", "BL_LIBRARY_UTC_BI_STRUCTURALCHANGES_DIALOG_BOX");
            }

            /// <summary>
            /// These constants hold the same message IDs that the methods above pass as literals.
            /// </summary>
            private const string MessageIdStructuralChangesDialogBox = "BL_LIBRARY_UTC_BI_STRUCTURALCHANGES_DIALOG_BOX";

            private const string MessageIdConstantChangesDialogBox = "BL_LIBRARY_UTC_BI_STRUCTURALCHANGES_CONSTANTS_DIALOG_BOX";

            private const string MessageIdStructuralChanges = "BL_LIBRARY_UTC_BI_STRUCTURALCHANGES";

            private const string MessageIdConstantChanges = "BL_LIBRARY_UTC_BI_STRUCTURALCHANGES_CONSTANTS";

            private const string MessageIdDependentChanges = "BL_LIBRARY_UTC_BI_STRUCTURALCHANGES_DEPENDENTS";

            private const string MessageIdChangedBlock = "BL_LIBRARY_UTC_BI_STRUCTURALCHANGES_CHANGEDBLOCK";

            private const string MessageIdDifferentPlcRelease = "BL_LIBRARY_DIFFERENT_PLC_RELEASE_ERROR";

            private readonly ICoreObject m_Block;

            private readonly IFeedbackService m_FeedbackService;

            /// <summary>
            /// Holds roots already classified, so a second walk skips them; the value stored in
            /// this file is always false.
            /// </summary>
            private readonly IDictionary<ICoreObject, bool> m_VisitedRoots;

            /// <summary>
            /// Keyed by changed root; the logging in this file reads only the keys, and
            /// CanReleaseTypeLibraryElement only its Count.
            /// </summary>
            private readonly IDictionary<ICoreObject, IDictionary<string, KeyValuePair<string, string>>> m_ChangedRoots;
        }
    }
}
