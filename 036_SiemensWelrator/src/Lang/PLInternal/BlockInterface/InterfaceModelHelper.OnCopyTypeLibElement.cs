using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Siemens.Welrator.Lang.PLInternal.BlockInterface
{
    using Automation.Basics.Collections.Generic;
    using Automation.CommonServices.Library;
    using Automation.CommonServices.Library.Model;
    using Automation.CommonServices.Library.Reproduction;
    using Automation.CommonServices.Reproduction;
    using Automation.DomainServices.FolderService;
    using Automation.ObjectFrame;
    using Automation.ObjectFrame.Activity;
    using Automation.ObjectFrame.Container;
    using Automation.ObjectFrame.Extensions;
    using Automation.ObjectFrame.Filter;
    using Automation.ObjectFrame.Meta;
    using Automation.ObjectFrame.NameService;
    using Automation.Validation;
    using Model.Blocks;
    using Model.Errors;
    using Model.Expressions;
    using Model.Idents;
    using Model.Libraries;
    using Model.OOP;
    using Model.Structures;
    using Model.Types;
    using PlcLanguages.BlockLogic;
    using PlcLanguages.Utilities;
    using PlcLanguages.Utilities.Toolbox;
    using Welrator.Lang.Toolbox;
    using Toolbox.ExtensionClasses;
    using Types.DOLExternal.TypeSystem;
    using BlockClass = Types.DOLExternal.TypeSystem.BlockClass;

    /// <summary>
    /// Helper methods that are usefull in the context of block interface.
    /// </summary>
    public static partial class InterfaceModelHelper
    {
        /// <summary>
        /// Finds or creates link target.
        /// </summary>
        public static ICoreObject FindOrCreateLinkTarget(this ICoreObject target, string name, BlockClass blockClass, bool forOpenness = false)
        {
            // first try to find an existing UDT with the given name
            var nameService = target.GetCommonService<INameService>();
            var context = target.Context;
            var meta = context.Meta;

            // encoding of udts is different in V13
            IObjectTypeInfo[] types = forOpenness
                ? new[] { meta.GetObjectType(CodeBlockData.TypeId), meta.GetObjectType(UserTypeData.TypeId) }
                : new[] { meta.GetObjectType(blockClass.ToTypeId()) };

            var nameAttribute = meta.GetAttributeSet(typeof(ICoreAttributes).FullName).Attributes["Name"];
            var lookupResult = nameService.Lookup(context, target, nameAttribute, name, types);
            // Only the first lookup hit is used. With forOpenness both code blocks and UDTs are
            // searched, so when a code block and a UDT share the name, the one the name service
            // returns first wins.
            var found = lookupResult.Length == 0 ? null : lookupResult[0];
            if (found != null)
            {
                return found;
            }

            // if not found: must be a fallback UDT
            return CreateLinkTarget(target, context, name, blockClass);
        }

        /// <summary>
        /// Creates link target.
        /// </summary>
        public static ICoreObject CreateLinkTarget(ICoreObject target, ICoreContext context, string name, BlockClass blockClass)
        {
            var linkTargetType = context.Meta.GetObjectType(blockClass.ToTypeId());
            // The placeholder goes into the folder that the folder service picks for the link
            // target's type, not into target itself.
            var appropriateFolder = target.GetCommonService<IFolderService>().GetAppropriateFolder(target, linkTargetType.FullName, true, true);
            return context.CreateTextualReference(name, appropriateFolder, linkTargetType, blockClass.ToString());
        }

        [SuppressMessage("StyleCopPlus.StyleCopPlusRules", "SP2101:MethodMustNotUseHungarianNotation", Justification = "Reviewed. Suppression is OK here.")]
        static TypeId ToTypeId(this BlockClass blockClass)
        {
            switch (blockClass)
            {
                case BlockClass.Type:
                    return UserTypeData.TypeId;
                case BlockClass.DataBlock:
                    return DataBlockData.TypeId;
                case BlockClass.CodeBlock:
                    return CodeBlockData.TypeId;
                case BlockClass.Class:
                    return ClassData.TypeId;
                default:
                    // Only Type, DataBlock, CodeBlock and Class have a type id. Any other
                    // BlockClass, such as Interface, ends up here.
                    throw new ArgumentOutOfRangeException("blockClass", blockClass, null);
            }
        }

        /// <summary>
        /// Event hander for changes in copy version element links.
        /// </summary>
        /// <param name="sourceTarget">The goal of the link.</param>
        /// <param name="sourceObject">The source object with a copy version element link.</param>
        /// <param name="targetObject">The target objectn with a copy version element link.</param>
        /// <remarks>
        /// <para>
        /// Location of root parts of block copy types
        /// </para>
        ///     1.Root parts of a copy type are located in a folder CopyObjectRootFolder, which is the child of the software unit.<br/>
        ///     2.Root parts of a copy type are copied from library to disk or from another pr. lib to the software unit <br/>
        ///      2.0 | SwUnit                        |                   | SwUnit                    | <br/>
        ///      2.1 | --> Code block (V2.2.1.0)     |                   | --> Code block (V2.2.1.1) | <br/>
        ///      2.2 | |   --> VersionIface#0        |                   | |   --> VersionIface#3    | <br/>
        ///      2.3 |                               |                   | |   --> VersionIface#4    | <br/>
        ///      2.4 | SwLib                         |  Undo Delete V3.0 | |   --> VersionIface#5    | <br/>
        ///      2.5 | --> Code block (V3.0)         |  -->              | |   --> VersionIface#2    | <br/>
        ///      2.6 |   --> VersionIface#0          |                   | |   --> VersionIface#1    | <br/>
        ///      2.7 |   --> VersionIface#1          |                   | |   --> VersionIface#8    | <br/>
        ///      2.8 |   --> VersionIface#2          |                   | |   --> VersionIface#3    | <br/>
        ///      2.9 |   --> VersionIface#3          |                   | |   --> VersionIface#(9)  | <br/>
        ///     2.10 |   --> VersionIface#4          |                   | |   --> VersionIface#(10) | <br/>
        ///           
        ///     2.11 | SwUnit                        |                   | SwUnit                    | <br/>
        ///     2.12 | --> Code block (V3.0)         |                   | --> Code block (V3.0)     | <br/>
        ///     2.13 |   --> VersionIface#(9)        |                   | |   --> VersionIface#4    | <br/>
        ///     2.14 |   --> VersionIface#(10)       |                   | |   --> VersionIface#3    | <br/>
        ///     2.15 | SwLib                         |  Undo Delete V3.0 | |   --> VersionIface#2    | <br/>
        ///     2.16 | --> Code block (V3.0)         |  -->              | |   --> VersionIface#1    | <br/>
        ///     2.17 |   --> VersionIface#(9)        |                   | |   --> VersionIface#0    | <br/>
        ///     2.18 |   --> VersionIface#(10)       |                   | |   --> VersionIface#9    | <br/>
        ///     2.19 |   --> VersionIface#5          |                   | |   --> VersionIface#10   | <br/>
        ///     2.20 |   --> VersionIface#6          |                   | |   --> VersionIface#5    | <br/>
        ///     2.21 |                               |                   | |   --> VersionIface#6    | <br/>
        ///          
        /// Fixing of Links after Copy
        ///  OnCopyTypeLibElement is called for root Code block V3.0 (2.12, 2.16) after the copy process. <br/>
        ///  There could exist previous project libraries (only project libaries = project artefact in archives folder) which has the same version as the copied element  
        ///  (existing in V13 and V14) and which contains for each root interface part a new element (in V12/13|14). Hence previous links must be adapted.
        /// <para>
        /// Is project lib:
        ///     * type lib has sub folder
        ///     * only one copy version lib element
        ///     * during copy the root element is also duplicated, if the source element has more than one 'used by library block'
        /// </para>
        /// </remarks>
        public static void OnCopyTypeLibElement(ICoreObject sourceTarget, ICoreObject sourceObject, ICoreObject targetObject)
        {
            if (sourceTarget == null)
            {
                throw new ArgumentNullException("sourceTarget");
            }

            if (sourceObject == null)
            {
                throw new ArgumentNullException("sourceObject");
            }

            if (targetObject == null)
            {
                throw new ArgumentNullException("targetObject");
            }

            // The source target is checked before the target object. When both are in a library
            // environment, the type library branch wins and AdaptVersionElementLinks is not
            // called.
            if (IecplUtilities.IsInsideLibaryEnvironment(sourceTarget))
            {
                //  sourceTarget in typelib focus
                if (sourceObject.Persistence == targetObject.Persistence)
                {
                    // Source and target share one persistence, meaning a copy inside the same
                    // store, so the root is only duplicated.
                    DuplicateRootOfTypeLibElement(targetObject);
                }
                else if (!AdaptExternalRoots(sourceObject, targetObject))
                {
                    // This runs only when AdaptExternalRoots returns false, either because the
                    // payload CRCs differ or because a rename is impossible. The root is then
                    // copied again from the source.
                    CopySourceRootAgain(sourceObject, targetObject);
                }
            }
            else if (IecplUtilities.IsInsideLibaryEnvironment(targetObject))
            {
                //  targetObject in typelib focus
                AdaptVersionElementLinks(sourceObject, targetObject);
            }
        }

        static bool AdaptExternalRoots(ICoreObject sourceObject, ICoreObject targetObject)
        {
            var targetLibElement = targetObject.GetFirstLinkedObject(CoreObject.VisiblePartInverse);
            if (targetLibElement == null)
            {
                // This can happen in case that two iecpl blocks are copied at once.
                // No postprocessing for things like lib dependency container needed here
                return true;
            }

            // Every element except graph interface can do it on its own
            // exit if d1 does not exist
            var trgRoot = GetLibraryRootPart(targetObject);
            if (trgRoot == null)
            {
                return true;
            }

            // exit if d1 and d2 have different payload CRCs
            var srcRoot = GetLibraryRootPart(sourceObject);
            if (!HasSamePayloadCRC(trgRoot, srcRoot))
            {
                return false;
            }

            // The target root must be renamed whenever it is used by no library block or by more
            // than one, so any count other than exactly one.
            var needsRootRenaming = trgRoot.GetLinkCount(InterfaceVersionRootData.UsedByLibraryBlocks) != 1;

            ICoreObjectCollection srcParts = null;
            ICoreObject sourceLibElement = null;
            var parts = GetParts(trgRoot);
            using (parts)
            {
                // Check which elements reuse element d2 and c), if there is an element at same position relink it to d2
                var i = parts.Count;
                // The loop walks backwards and writes parts[i] in place. Source and target parts
                // are matched by position, so srcParts[i] must refer to the same slot as parts[i].
                while (--i >= 0)
                {
                    var subPart = parts[i];
                    if (subPart == null
                        || !CoreExtensions.IsExactTypeOf(subPart, InterfaceVersionRootData.TypeId)
                        || IsRootFromSysLib(subPart))
                    {
                        continue;
                    }

                    if (!needsRootRenaming && subPart.HasLinks(InterfaceVersionRootData.UsedByLibraryBlocks))
                    {
                        continue;
                    }

                    // The source parts are fetched lazily, only once some part actually needs
                    // relinking. This is why srcParts can still be null at the end.
                    if (srcParts == null)
                    {
                        sourceLibElement = sourceObject.GetFirstLinkedObject(CoreObject.VisiblePartInverse);
                        srcParts = GetParts(srcRoot);
                    }

                    var newSubPart = srcParts[i];
                    if (needsRootRenaming)
                    {
                        if (newSubPart == null
                            || subPart.GetName() != newSubPart.GetName()
                            || !HasSamePayloadCRC(subPart, newSubPart))
                        {
                            // rename not possible
                            srcParts.Dispose();
                            return false;
                        }

                        if (subPart.HasLinks(InterfaceVersionRootData.UsedByLibraryBlocks))
                        {
                            //  there is a source type lib element, which has already a copied root part
                            continue;
                        }
                    }

                    var existingRoot = GetExistingRootPart(sourceLibElement, targetLibElement, newSubPart);
                    // The target already points at the matching root, so nothing is relinked or
                    // released.
                    if (existingRoot == subPart)
                    {
                        continue;
                    }

                    if (existingRoot == null)
                    {
                        throw new NotSupportedException("corresponding RootPart for " + newSubPart.GetName() + " not found on target side");
                    }

                    Trace.WriteLine("|  Update type lib " + GetInfo(sourceLibElement) + ": replace sub root " + parts[i].GetName() + " by " + existingRoot.GetName());
                    VerifyTargetsOfRoots(trgRoot, existingRoot);
                    // The existing root replaces the old sub root at the same index. The old sub
                    // root is released further down, only after it has been unlinked here.
                    parts[i] = existingRoot;
                    if (targetObject.IsInProjectLibrary())
                    {
                        Trace.WriteLine(string.Format("|      renaming target root {0} [{1}] to {2}", existingRoot.GetName(), existingRoot.Id, newSubPart.GetName()));
                        // In a project library the reused root takes over the source part's name.
                        // This keeps the names on both sides equal.
                        existingRoot.SetName(newSubPart.GetName());
                    }

                    ReleaseVersionElement(subPart);
                }
            }

            if (srcParts != null)
            {
                srcParts.Dispose();
            }

            return true;
        }

        static ICoreObject GetExistingRootPart(ICoreObject sourceLibElement, ICoreObject targetLibElement, ICoreObject sourceExtRoot)
        {
            var sourceDependencies = LibraryDependencyHelper.GetDependenciesIndependentOfState(sourceLibElement).ToArray();
            var targetDependencies = LibraryDependencyHelper.GetDependenciesIndependentOfState(targetLibElement).ToArray();

            foreach (var externalCopyVersionElement in sourceExtRoot.EnumerateLinkedObjects(InterfaceVersionRootData.UsedByLibraryBlocks))
            {
                var someRootPart = externalCopyVersionElement.GetFirstLinkedObject(CoreObject.VisiblePartInverse);
                if (!DependsOnCopyVersionElement(sourceLibElement, someRootPart, false))
                {
                    continue;
                }

                // Source and target dependency lists are assumed to line up by position. The
                // version guid check below confirms the match, and a failed check falls back to a
                // search by guid.
                var relatedLibElement = targetDependencies[sourceDependencies.IndexOf(someRootPart)];
                var guid = GetGuidFromVersionElement(someRootPart);
                if (GetGuidFromVersionElement(relatedLibElement) != guid)
                {
                    // this may happen in IE13 where there exists tia_version links to versions not existing on disk
                    relatedLibElement = null;
                    foreach (var d in targetDependencies)
                    {
                        if (GetGuidFromVersionElement(d) == guid)
                        {
                            relatedLibElement = d;
                            break;
                        }
                    }

                    if (relatedLibElement == null)
                    {
                        // this may happen in IE14 where TIA graphs are stored for each version
                        throw new NotSupportedException(sourceExtRoot.GetName() + ": cannot find related target type lib element " + GetInfo(someRootPart));
                    }
                }

                // The first external user that the source library element depends on decides the
                // result. Any later users are not looked at.
                return GetRootPart(relatedLibElement.GetFirstLinkedObject(ByCopyVersionObject.VisibleParts));
            }

            return null;
        }

        static void CopySourceRootAgain(ICoreObject sourceObject, ICoreObject targetObject)
        {
            var d1 = GetLibraryRootPart(targetObject);
            var d2 = GetLibraryRootPart(sourceObject);

            var libNeedsRootRenaming = targetObject.IsInProjectLibrary();
            if (libNeedsRootRenaming)
            {
                var corea = d1.GetCoreAttributes();
                var name = corea.Name;
                // Only the last path segment is replaced with a fresh guid. For example
                // "Lib/Types/Root" becomes "Lib/Types/<guid>". With no '/', i is -1 and the whole
                // name is replaced. This gives d1 a unique name before the copy of d2 is created
                // in the same parent.
                var i = name.LastIndexOf('/');
                corea.Name = name.Substring(0, i + 1) + Guid.NewGuid();
            }

            using (var d2Parts = GetParts(d2))
            {
                var d1Parent = d1.GetParent();

                // replace d1 by a copy of d2
                var newRoot = d1Parent.CopyObject(d2);
                // The target switches its current library interface from d1 to the new copy. d1
                // itself stays in place so that its users can be moved over afterwards.
                targetObject.RemoveLink(BlockInterfaceBaseData.CurrentLibraryInterface, d1);
                targetObject.AddLink(BlockInterfaceBaseData.CurrentLibraryInterface, newRoot);
                var v = targetObject.GetLinkedObject(CoreObject.VisiblePartInverse);
                Trace.WriteLine(string.Format("|  Update type lib {0}: copied root part {1} [{2}] again", GetInfo(v), newRoot.GetName(), newRoot.Id));

                List<KeyValuePair<string, ICoreObject>> unlinkedParts = null;
                using (var newRootSubParts = GetParts(newRoot))
                using (var d1Parts = GetParts(d1))
                {
                    // adapt the new root part: reconnect former subparts
                    var i = d2Parts.Count;
                    // This walks backwards over d2's parts. Slot i of the new root is filled from
                    // d1 or from a dependency, keeping the same position as in d2.
                    while (--i >= 0)
                    {
                        var srcSubPart = d2Parts[i];
                        if (srcSubPart == null)
                        {
                            continue;
                        }

                        // if d2Parts[i] is an interface part:
                        // exit if d2Parts[i] has no parent and if non-compatible part with same name, then compatible part of d1 at same index.
                        if (CoreExtensions.IsExactTypeOf(srcSubPart, InterfacePartData.TypeId))
                        {
                            // if no other usage, then check if there is an unresolved item in the previous root for ungrouped and compatible part or for grouped and non-compatible part with same name
                            var d1Part = DeterminateSubPart(srcSubPart, d1Parts, i, d1, ref unlinkedParts);
                            VerifyTargetsOfRoots(newRoot, d1Part);
                            newRootSubParts[i] = d1Part;
                        }
                        else
                        {
                            // d1 may have fewer parts than d2. Slots past its end cannot be reused
                            // and fall through to the dependency search.
                            if (i < d1Parts.Count)
                            {
                                var oldSubPart = d1Parts[i];
                                // A null old sub part compares as a null name, so it is only
                                // reused when the source name is null too.
                                if (srcSubPart.GetName() == (oldSubPart != null ? oldSubPart.GetName() : null))
                                {
                                    Trace.WriteLine(string.Format("|    reuse below new root: external root at {0}: {1}", i, oldSubPart.GetName()));
                                    VerifyTargetsOfRoots(newRoot, oldSubPart);
                                    newRootSubParts[i] = oldSubPart;
                                    continue;
                                }
                            }

                            // determine d7 as the related copyVersionElement of the graph root or of a user of the graph root (e.g., FCs where the calls of the FBs must be replaced
                            var d3 = sourceObject.GetLinkedObject(CoreObject.VisiblePartInverse);
                            var d7Candidates = LibraryDependencyHelper.GetDependenciesIndependentOfState(d3).ToArray();
                            var found = false;
                            var j = d7Candidates.Count();
                            while (--j >= 0)
                            {
                                var d7Candidate = d7Candidates[j];
                                if (IsBlockOrUdtCopyVersionElement(d7Candidate) &&
                                    GetLibraryRootPart(d7Candidate.GetFirstLinkedObject(ByCopyVersionObject.VisibleParts)) == srcSubPart)
                                {
                                    var d7Candidate_g = d7Candidate.GetAttributeSet<IVersionInfo>().VersionGuid;

                                    var d4List = LibraryDependencyHelper.GetDependenciesIndependentOfState(v).ToArray();
                                    foreach (var d4 in d4List)
                                    {
                                        if (d4.GetAttributeSet<IVersionInfo>().VersionGuid == d7Candidate_g)
                                        {
                                            var d6 = d4.GetFirstLinkedObject(ByCopyVersionObject.VisibleParts);
                                            newRootSubParts[i] = GetLibraryRootPart(d6);
                                            VerifyTargetsOfRoots(newRoot, newRootSubParts[i]);
                                            Trace.WriteLine(string.Format("|    use below new root: external root at {0}: {1}", i, newRootSubParts[i].GetName()));
                                            found = true;
                                            break;
                                        }
                                    }

                                    // The search stops at the first candidate whose root is
                                    // srcSubPart, even if no guid match was found for it. In that
                                    // case found stays false.
                                    break;
                                }
                            }

                            if (!found)
                            {
                                // A non-interface sub part that could be matched neither by name
                                // nor through a dependency aborts the whole copy.
                                throw new InvalidOperationException();
                            }
                        }
                    }
                }

                // Users are moved from d1 to the new root only after all of the new root's sub
                // parts are wired. The validation then runs on d1, which at that point is the old
                // root.
                AdaptUsersOfLibElement(v, d1, newRoot);
                ValidateTypeLibElementsUsingRoot(d1);
            }

            // Now fix graphs
            AdaptExternalRoots(sourceObject, targetObject);
        }

        static ICoreObject DeterminateSubPart(ICoreObject srcSubPart, ICoreObjectCollection prevTargetSubParts, int i, ICoreObject targetRoot, ref List<KeyValuePair<string, ICoreObject>> unlinkedParts)
        {
            var targetSubPart = prevTargetSubParts[i];

            // For a created part, the replacement is looked up among the container's interface
            // parts that no version uses.
            if (targetSubPart.IsCreated)
            {
                if (unlinkedParts == null)
                {
                    unlinkedParts = GetUnlinkedParts(targetRoot.GetParent());
                }

                // is v13.1 require that corresponding root parts have same index (grouped and ungrouped both)
                //  V12 must/V13.1 should allow that corresponding root parts have different index if one of them is grouped
                var partName = targetSubPart.GetName();
                // The name is cut after its last '#', for example "VersionIface#3" becomes
                // "VersionIface#". If there is no '#', the prefix is empty and every unlinked part
                // matches.
                var pos = partName.LastIndexOf('#');
                partName = partName.Substring(0, pos + 1);
                var unlinkedPartsStartingWithSameName = unlinkedParts.Where(x => x.Key.StartsWith(partName, StringComparison.Ordinal)).ToList();

                // No candidate means the stale part is unlinked from the root. Exactly one
                // candidate takes the slot. More than one candidate is ambiguous and throws.
                switch (unlinkedPartsStartingWithSameName.Count)
                {
                    case 0:
                        // trg: root_0:{intA_0, intPart_1, intB_2}, intA_0 and intB_2 are ungrouped, intPart_1 is grouped
                        Trace.WriteLine(string.Format("|    repair old root {0}: remove part at {1}: was {2}", targetRoot.GetName(), i, targetSubPart.GetName()));
                        targetRoot.RemoveLink(InterfaceVersionRootData.UsedParts, targetSubPart);
                        break;
                    case 1:
                        // while IE13.1 detail of part is/are required to know why a yet unlinked subpart starts with same name
                        // for later deattach fix: IFVERSIONINFO(InterfaceVersionRootData.UsedParts).VersionGuid == SUBINTERFACEPARTINFO(InterfaceGroupData.UsedParts).VersionGuid
                        Trace.WriteLine(string.Format("|    repair old root {0}: use at {1}: {2} instead of {3}", targetRoot.GetName(), i, unlinkedPartsStartingWithSameName[0].Key, targetSubPart.GetName()));
                        prevTargetSubParts[i] = unlinkedPartsStartingWithSameName[0].Value;
                        break;
                    default:
                        throw new NotSupportedException();
                }
            }
            else if (!HasSamePayloadCRC(srcSubPart, targetSubPart))
            {
                // When the payload CRC differs, the source part is copied next to the target root.
                // The "_1" suffix keeps its name apart from the existing part.
                targetSubPart = targetRoot.GetParent().CopyObject(srcSubPart);
                var name = targetSubPart.GetName();
                targetSubPart.SetName(name + "_1");
            }

            return targetSubPart;
        }

        static List<KeyValuePair<string, ICoreObject>> GetUnlinkedParts(ICoreObject container)
        {
            // Check which root parts are not linked:
            //     2.9:  1	----> InterfaceVersionRootData("SystemFunctionBlock
            //     2.10: 2	----> InterfaceVersionRootData("ManualType:vat_LIST_S5_TIMER
            //     2.13: 1	----> InterfaceVersionRootData("BlockVersionChange
            var queryString = "USING Siemens.Automation.ObjectFrame "
                              + " USING Siemens.Welrator.Lang.Model.Blocks USING Siemens.Welrator.Lang.Model.Idents"
                              + " USING Siemens.Welrator.Lang.Model.Structures USING Siemens.Welrator.Lang.Model.OOP"
                              + " SELECT part.ICoreAttributes.Name, part.ID"
                              + " FROM OBJECTS(" + container.GetObjectType().Name + ") container, container->Children<InterfacePartData> part"
                              + " WHERE ISTYPEOF(part, InterfacePartData, false) "
                              + " AND NOT HASLINKS(part, UsedByVersions)";
            var context = container.Context;
            var query = context.CreateQuery(queryString);
            // The reader is streamed, so every row is read into the list before the reader is
            // disposed.
            using (var reader = context.ExecuteValueQuery(query, new[] { container }, GenericAccessMode.FullAccess, ReaderBehavior.Streamed))
            {
                var result = new List<KeyValuePair<string, ICoreObject>>(8);
                while (reader.Read())
                {
                    var name = (string)reader[0];
                    var objId = (ObjectId)reader[1];
                    var part = context.LookupInstance(objId);
                    result.Add(Misc.MakePair(name, part));
                }

                return result;
            }
        }

        static void AdaptUsersOfLibElement(ICoreObject depCopyVersionElement, ICoreObject prevRoot, ICoreObject newRoot)
        {
            // there is an element previously linked with d1: link it also to d2
            var fst = true;
            var skipped = false;
            foreach (var versionElement in prevRoot.EnumerateLinkedObjects(InterfaceVersionRootData.UsedByVersions))
            {
                foreach (var subPart in versionElement.EnumerateLinkedObjects(InterfaceVersionRootData.UsedByLibraryBlocks))
                {
                    // Versions without a visible parent are skipped, so only library elements that
                    // are already attached get relinked.
                    var lib = subPart.GetLinkedObject(CoreObject.VisiblePartInverse);
                    if (lib == null)
                    {
                        // happens when copying project lib snapshots to a software unit 
                        // (the lib dependency container is linked with versionElements only, before OnCopyTypeLibElement is called once per versionElement)
                        continue;
                    }

                    // Only library elements that depend on the given copy version element are
                    // moved to the new root. Any others keep their link to prevRoot.
                    var dependsOnDeletedCopyVersionElement = DependsOnCopyVersionElement(lib, depCopyVersionElement, false);
                    if (!dependsOnDeletedCopyVersionElement)
                    {
                        // when reverting deletions the already created elements ave to be skipped
                        skipped = true;
                        continue;
                    }

                    // avoid too much Trace information
                    if (fst)
                    {
                        fst = false;
                        Trace.WriteLine(string.Format("|    adapting users to copied root of {0} [{1}]", prevRoot.GetName(), prevRoot.Id));
                    }

                    var v2 = versionElement;
                    if (skipped)
                    {
                        skipped = false;
                    }

                    VerifyTargetsOfRoots(v2, newRoot);
                    using (var subParts = GetParts(v2))
                    {
                        // The old root is swapped in place, so the version keeps its part order.
                        var j = subParts.IndexOf(prevRoot);
                        subParts[j] = newRoot;
                    }
                }
            }
        }

        /// <summary>
        /// Post process after fixing a version root part (update of all users, remove extra links)
        /// </summary>
        static void ValidateTypeLibElementsUsingRoot(ICoreObject targetRoot)
        {
            // Post process: search for related code blocks and correct itfVersionLinks
            foreach (var versionElement in targetRoot.EnumerateLinkedObjects(InterfaceVersionRootData.UsedByLibraryBlocks))
            {
                var libElement = versionElement.GetLinkedObject(CoreObject.VisiblePartInverse);
                if (libElement == null)
                {
                    continue;
                }

                // ignore all ungrouped block and udts: hence ungrouped root interface elements are the first in the parts-list
                var dependenciesV14 = new PEDictionary<ICoreObject, ICoreObject>();
                foreach (var u2 in LibraryDependencyHelper.GetDependenciesIndependentOfState(libElement))
                {
                    if (!IsBlockOrUdtCopyVersionElement(u2))
                    {
                        continue;
                    }

                    // all external alternative graph elements are valid
                    var srcRoot = u2.GetFirstLinkedObject(ByCopyVersionObject.VisibleParts);
                    // Interface blocks are skipped, so their roots never appear in the map.
                    if (srcRoot == null || srcRoot.GetBlockType() == BlockClass.Interface)
                    {
                        continue;
                    }

                    var u4 = GetLibraryRootPart(srcRoot);

                    if (u4 != null)
                    {
                        dependenciesV14.Add(u4, u2);
                    }
                }

                using (var parts = GetParts(targetRoot))
                {
                    var partsToRemove = new List<ICoreObject>();
                    foreach (var subPart in parts)
                    {
                        if (subPart == null || CoreExtensions.IsExactTypeOf(subPart, InterfacePartData.TypeId))
                        {
                            continue;
                        }

                        // Remove both tests and consumes an entry. A second part with the same
                        // root therefore no longer matches and is queued for removal.
                        if (!dependenciesV14.Remove(subPart))
                        {
                            if (!IsRootFromSysLib(subPart))
                            {
                                //  subPart is not in dependenciesV14, hence subPart has no copy version element linked or it is not needed
                                partsToRemove.Add(subPart);   // not removable from list at this point
                            }
                        }
                    }

                    // subPart can have no valid version object because e.g. type library is deleted from local project library and then undo is pressed (Modular line case IT7)
                    foreach (var subPart in partsToRemove)
                    {
                        var versionObject = DeterminateRelatedCopyVersionElement(subPart, dependenciesV14);
                        if (versionObject == null)
                        {
                            // If no related copy version element is found, the part is unlinked
                            // from the root. Otherwise the element takes the part's slot.
                            targetRoot.RemoveLink(InterfaceVersionRootData.UsedParts, subPart);
                        }
                        else
                        {
                            dependenciesV14.Remove(versionObject);
                            var index = parts.IndexOf(subPart);
                            parts[index] = versionObject;
                        }
                    }
                }

                // Only the first version element that has a visible parent is processed. Once the
                // root is fixed, it is the same for all of its users.
                break;
            }
        }

        /// <summary>
        /// Determines whether the specified copyVersionElement is block or udt.
        /// View also: <see cref="CoreExtensions.IsExactTypeOf"/> with similar handling of null.
        /// </summary>
        public static bool IsBlockOrUdtCopyVersionElement(ICoreObject copyVersionElement)
        {
            if (copyVersionElement == null)
            {
                return false;
            }

            var objectType = copyVersionElement.GetObjectType();
            // Only code block and UDT copy version objects count. Exact type ids are compared, so
            // derived types do not match.
            return objectType.Id == CodeBlockDataByCopyVersionObject.TypeId || objectType.Id == UserTypeDataByCopyVersionObject.TypeId;
        }
    }
}
