/*
 * Renumbers library-derived code blocks in a controller's program and keeps calls and stored
 * number records in step with the change. PerformRenumberingInPnv is the entry point: it finds the
 * project library part behind a block and reads the node that GetLibraryPartRoot and
 * GetLibraryPartNode return, whose OriginalNumber and ActualNumber attributes describe an earlier
 * renumbering. Depending on how the new number compares with those values, it restores the
 * original number, does nothing, or records a new number through PreRenumeratePart, which stores
 * the node and calls RenumerationPatchOfAlreadyCopiedParts. RenumerationPatchOfCopiedPart works
 * the other way: it collects the stored renumberings of a block's callees and patches that block's
 * calls in two passes. The owner-lookup helpers find which library type holds a part, copy it into
 * the project and add a DependsOn link, while the number helpers read allowed ranges, reserved
 * numbers and address usage from target information.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ProjectManager;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Model.Platform;
using Siemens.Welrator.Lang.Platform.Interfaces;
using Siemens.Welrator.Lang.Qualifiers;
using Siemens.Welrator.Lang.Symbols.Internal.NamedValues;
using Siemens.Welrator.Lang.SwTarget.Internal;
using Siemens.Welrator.PlcLanguages.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.Library.SystemLibrary.Impl;
using Siemens.Welrator.PlcLanguages.NamedValueTypes.Impl;
using Siemens.Welrator.PlcLanguages.Platform.Impl;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.AccessViaTarget;
using Siemens.Welrator.Lang.Model.Symbols.Interface;
using Siemens.Welrator.Lang.Symbols.Internal;
using Siemens.Welrator.PlcLanguages.BlockLibraryLogic.Impl;
using Siemens.Welrator.PlcLanguages.BlockLogic.Interfaces;
using Siemens.Welrator.PlcLanguages.Library.SystemLibrary.Interfaces;
using Siemens.Welrator.PlcLanguages.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.ObjectFrame.Access.Type;
using Siemens.Automation.Utilities;
using Siemens.Welrator.Hwcn.Itf;
using Siemens.Welrator.PlcLanguages.Validation;
using Siemens.Welrator.PlcLanguages.Base.Errors;
using Siemens.Welrator.Lang.Library.SystemLibrary.Interfaces;
using Siemens.Automation.UserProjectManagement.BL;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
using DatablockType = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    internal sealed partial class PLCLibraryService : Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DlcBase,
        VELVOTROLibraryServicePrivate,
        Siemens.Welrator.PlcLanguages.PLInternal.VELVOTROLibraryServiceInternal,
        Siemens.Welrator.PlcLanguages.BlockLogic.VELVOTROLibraryService,
        Siemens.Welrator.PlcLanguages.PLInternal.VELVOTROLibraryServiceInternalUpgrade,
        Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObjectFactory,
        Siemens.Automation.ObjectFrame.BusinessLogic.IDeletingHook,
        Siemens.Automation.ObjectFrame.BusinessLogic.ICoreHook,
        Siemens.Automation.ObjectFrame.BusinessLogic.IDeleteHook
    {
        /// <summary>
        /// Collects a CallUpdateInfo for each FC or FB callee of libraryCodeBlock that has a stored
        /// renumbering for controllerTarget, then patches the calls inside libraryCodeBlock. It
        /// follows IsDerivedFrom twice to reach the library object, then its DependsOn callees,
        /// then each callee's DerivesTo instruction proxies bound to this target, and finally those
        /// proxies' DerivesTo code blocks. patchedBlocksFxFromNumHt is passed through to
        /// PlcLibUtils.PatchCall, so it accumulates across calls that share it.
        /// </summary>
        private void RenumerationPatchOfCopiedPart(ICoreObject libraryCodeBlock, ICoreObject controllerTarget,
            List<ICoreObject> copiedParts,
            IDictionary<ICoreObject, IDictionary<TypeClass, List<UInt16>>> patchedBlocksFxFromNumHt)
        {
            // One entry is added per matching callee block that has a stored part node; if none
            // match, the list stays empty and is still handed to PatchCall.
            var callUpdateInfos = new List<CallUpdateInfo>();
            // The block's own IsDerivedFrom link gives the proxy; the next hop gives the library
            // object whose DependsOn links list the callees.
            var pseudoCall = libraryCodeBlock.GetLinkedObject(CoreLibraryType.IsDerivedFrom);
            var realLibraryObject =
                pseudoCall.GetLinkedObject(CoreLibraryType.IsDerivedFrom); // reduce from Proxy to DF-Library-Code-Block
            using (var collection = realLibraryObject.GetLinkedObjects(CoreLibraryType.DependsOn,
                       GetLinkedObjectsFlags.NoDerived))
            {
                foreach (var pseudoCallee in collection)
                {
                    // The callee's VersionId keys the renumbering storage for this target; a null
                    // root means nothing was recorded for that version, so the callee is skipped.
                    var proxyAttributeSet = pseudoCallee.GetAttributeSet<ICoreTypeObjectAttributes>();
                    var versionGuid =
                        GetLibraryPartRoot(controllerTarget, proxyAttributeSet.VersionId.ToString());
                    if (versionGuid != null)
                    {
                        using (var collection2 = pseudoCallee.GetLinkedObjects(CoreLibraryType.DerivesTo,
                                   GetLinkedObjectsFlags.NoDerived))
                        {
                            foreach (var proxy2 in collection2)
                            {
                                // Only instruction proxies whose Target link is this controller
                                // are followed; proxies of other controllers are ignored.
                                if (proxy2.IsTypeOf(IECPLInstructionProxyData.FullName))
                                {
                                    var callee = proxy2.GetLinkedObject(CoreLibraryType.Target);
                                    if (callee == controllerTarget)
                                    {
                                        using (var collection3 = proxy2.GetLinkedObjects(CoreLibraryType.DerivesTo,
                                                   GetLinkedObjectsFlags.NoDerived))
                                        {
                                            foreach (var callee2 in collection3)
                                            {
                                                // Only code blocks count, and blocks listed in
                                                // copiedParts are excluded from the lookup.
                                                if (callee2.IsTypeOf(CodeBlockData.FullName) &&
                                                    !copiedParts.Contains(callee2))
                                                {
                                                    var calleeBlockType = callee2.GetBlockType();
                                                    // Other block classes produce no entry, even if a
                                                    // node exists for their part name.
                                                    if (calleeBlockType == BlockClass.FC ||
                                                        calleeBlockType == BlockClass.FB)
                                                    {
                                                        var partName = callee2.GetLibraryPartName();
                                                        var partElement =
                                                            GetLibraryPartNode(versionGuid, partName);
                                                        if (partElement != null)
                                                        {
                                                            // Both numbers are stored as text; UInt16.Parse
                                                            // throws a FormatException for text that is not a
                                                            // number and an OverflowException for values above
                                                            // 65535.
                                                            var originalNumber =
                                                                UInt16.Parse(partElement.GetAttribute("OriginalNumber"));
                                                            var actualNumber = UInt16.Parse(
                                                                partElement.GetAttribute("ActualNumber"));
                                                            var blockType = partElement.GetAttribute("BlockType");
                                                            // The match is exact and case-sensitive, so only
                                                            // "FB" or "FC" is accepted; any other value,
                                                            // including an empty one, raises a
                                                            // BlockLogicException naming the part.
                                                            var type =
                                                                blockType switch
                                                                {
                                                                    "FB" => BlockClass.FB,
                                                                    "FC" => BlockClass.FC,
                                                                    _ => throw new Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicException("Blocktype:" +
                                                                        blockType +
                                                                        " in renumeration storage  for Partname:" +
                                                                        partName + " is invalid!")
                                                                };
                                                            // For example, a node with OriginalNumber 5,
                                                            // ActualNumber 12 and BlockType FC yields the entry
                                                            // (FC, 5, 12).
                                                            callUpdateInfos.Add(new CallUpdateInfo(
                                                                type, originalNumber, actualNumber));
                                                        }
                                                    }
                                                }
                                            }

                                            continue;
                                        }
                                    }
                                }
                            }

                            continue;
                        }
                    }
                }
            }

            // The entries that the first PatchCall (flag true) returns are passed to a second
            // PatchCall with the flag false. Both passes use the same patcher and the same
            // patchedBlocksFxFromNumHt.
            var patcher = CreateCallPatcher(libraryCodeBlock);
            var notFoundCallUpdateInfos = PlcLibUtils.PatchCall(patcher, callUpdateInfos, true, patchedBlocksFxFromNumHt,
                libraryCodeBlock);
            PlcLibUtils.PatchCall(patcher, notFoundCallUpdateInfos, false, patchedBlocksFxFromNumHt,
                libraryCodeBlock);
        }

        /// <summary>
        /// Adds a DependsOn link from one instruction proxy to another, but only when they are
        /// different objects and the link does not already exist. This prevents self-links and
        /// duplicate links. GetLibraryTargetBlockOwnerProxy calls it after copying an owner into
        /// the project.
        /// </summary>
        private static void SetDependsOnLink(
            ICoreObject projectLibraryTargetProxy, ICoreObject neededProjectLibraryTargetProxy)
        {
            if (projectLibraryTargetProxy == neededProjectLibraryTargetProxy)
            {
                return;
            }

            // A linear scan over the existing non-derived DependsOn links; the scan stops at the
            // first match.
            var existsAlreadyOnLink = false;
            using (var collection = projectLibraryTargetProxy
                       .GetLinkedObjects(IECPLInstructionProxyData.DependsOn,
                           GetLinkedObjectsFlags.NoDerived))
            {
                foreach (var dependency in
                         collection)
                {
                    if (dependency == neededProjectLibraryTargetProxy)
                    {
                        existsAlreadyOnLink = true;
                        break;
                    }
                }
            }

            if (!existsAlreadyOnLink)
            {
                projectLibraryTargetProxy.AddLink(IECPLInstructionProxyData.DependsOn,
                    neededProjectLibraryTargetProxy);
            }
        }

        /// <summary>
        /// Returns the library type that holds a non-TRef code block whose OriginalPartName equals
        /// originalPartName, ignoring case, or null if none does. Instruction proxies are searched
        /// through their IECPL DependsOn links and DerivesTo parts; any other element is searched
        /// through CoreLibraryType.DependsOn and VisibleParts. When a match is found, the owner and
        /// part are registered with m_LibraryContentService.AddRefObjectToHash before the method
        /// returns.
        /// </summary>
        private ICoreObject GetLibraryTargetBlockOwnerProxyIncludingDependOn(ICoreObject projSysLibElement,
            string originalPartName)
        {
            ICoreObject libPartOwner = null;
            RelationId dependsOnRelation;
            RelationId partRelation;
            if (projSysLibElement.IsTypeOf(IECPLInstructionProxyData.FullName))
            {
                dependsOnRelation = IECPLInstructionProxyData.DependsOn;
                partRelation = LibraryTypeData.DerivesTo;
            }
            else
            {
                dependsOnRelation = CoreLibraryType.DependsOn;
                partRelation = LibraryTypeData.VisibleParts;
            }

            using (var collection = projSysLibElement.GetLinkedObjects(dependsOnRelation,
                       GetLinkedObjectsFlags.NoDerived))
            {
                // Putting the element itself at index 0 searches its own parts first, so a part it
                // holds wins over a same-named part in a dependency.
                collection.Insert(0, projSysLibElement);
                foreach (var libraryType in collection)
                {
                    // TRef library types are skipped entirely, and TRef parts are skipped at the
                    // next level.
                    if (!libraryType.IsTRef)
                    {
                        using (var parts = libraryType.GetLinkedObjects(partRelation,
                                   GetLinkedObjectsFlags.NoDerived))
                        {
                            for (var j = 0; j < parts.Count; j++)
                            {
                                if (!parts[j].IsTRef && parts[j].IsTypeOf(CodeBlockData.FullName))
                                {
                                    var gsd = parts[j].GetAttributeSet<IGeneralBlockSourceData>();
                                    if (originalPartName.Equals(gsd.OriginalPartName,
                                            StringComparison.OrdinalIgnoreCase))
                                    {
                                        libPartOwner = libraryType;
                                        m_LibraryContentService.AddRefObjectToHash(libPartOwner,
                                            originalPartName,
                                            parts[j]);
                                        // This break only leaves the parts loop; the null check
                                        // below then leaves the loop over library types, so the
                                        // first owner found is kept.
                                        break;
                                    }
                                }
                            }
                        }

                        if (libPartOwner != null)
                        {
                            break;
                        }
                    }
                }
            }

            return libPartOwner;
        }

        /// <summary>
        /// Resolves the project library element that corresponds to a target proxy, then finds
        /// which library type owns the named part. If the element owns the part itself, the proxy
        /// passed in is returned. Otherwise the owning type is copied into the project (passing
        /// undertakeVersion through), a DependsOn link from the proxy to the copy is added, and the
        /// copy is returned.
        /// </summary>
        private ICoreObject GetLibraryTargetBlockOwnerProxy(ICoreObject controllerTarget,
            ICoreObject projectLibraryTargetProxy, string originalPartName,
            bool undertakeVersion)
        {
            ICoreObject projLibElement;
            // Outside offline scope the element is looked up in the Project namespace by "VGUID:"
            // plus the proxy's Version, and a failed lookup returns null. Offline, the proxy's
            // IsDerivedFrom link is used directly.
            if (IsScopeNotOffline(controllerTarget))
            {
                // first find projectlibraryversion based on target
                var gid = projectLibraryTargetProxy.GetAttributeSet<IGenericInterfaceData>();
                projLibElement = FindLibElementInternal("VGUID:" + gid.Version,
                    controllerTarget, LibraryElementNamespace.Project);
                if (projLibElement == null)
                {
                    return null;
                }
            }
            else
            {
                projLibElement = projectLibraryTargetProxy.GetLinkedObject(CoreLibraryType.IsDerivedFrom);
            }

            var libraryPartOwner =
                GetLibraryTargetBlockOwnerProxyIncludingDependOn(projLibElement, originalPartName.ToUpperInvariant());
            // Unlike the failed lookup above, which returns null, a missing owner is an error
            // here.
            if (libraryPartOwner == null)
            {
                throw new Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicException("Owner of part '" + originalPartName +
                                                                "' not found in library!");
            }

            if (libraryPartOwner == projLibElement)
            {
                return projectLibraryTargetProxy;
            }

            var copiedLibraryOwner = CopyLibraryObjectToProjectInternal(libraryPartOwner, controllerTarget,
                undertakeVersion);
            SetDependsOnLink(projectLibraryTargetProxy, copiedLibraryOwner);
            return copiedLibraryOwner;
        }

        /// <summary>
        /// Records newNum for a library part in the renumbering storage, keyed by the parent's
        /// VersionId and the part name, with the part's current Number as the original. It then
        /// patches the parts already copied for the target. numInBinary equal to Int32.MaxValue
        /// means "use the part's own Number as the old number". For example, with Number 10 and
        /// newNum 20, the sentinel patches 10→20, while numInBinary 15 patches 15→20.
        /// </summary>
        private void PreRenumeratePart(ICoreObject libraryPart, int newNum, ICoreObject controllerTarget,
            int numInBinary,
            IDictionary<ICoreObject, IDictionary<TypeClass, List<UInt16>>> patchedBlocksFxFromNumHt)
        {
            var gsd = libraryPart.GetAttributeSet<IGeneralBlockSourceData>();
            var versionId = libraryPart.GetParent().GetAttributeSet<ICoreTypeObjectAttributes>().VersionId;
            StoreLibraryPartNode(controllerTarget, versionId.ToString(),
                PLCLibraryUtilities.GetLibraryPartName(libraryPart),
                gsd.BlockType.ToBlockClass(), gsd.Number, newNum);
            RenumerationPatchOfAlreadyCopiedParts(libraryPart.GetParent(), gsd.BlockType.ToBlockClass(),
                numInBinary == Int32.MaxValue ? gsd.Number : numInBinary,
                newNum, controllerTarget, false, patchedBlocksFxFromNumHt);
        }

        #region Implementation of VELVOTROLibraryServiceInternal

        /// <summary>
        /// Applies a new number to a library-derived block in a controller's program. It returns
        /// false only when the block has no IsDerivedFrom link; every other path either returns
        /// true or throws. It throws for a null block, for an offline instruction that has lost its
        /// library link, for a part that is missing from the project library, and for SFC or SFB
        /// blocks.
        /// </summary>
        bool
            VELVOTROLibraryServiceInternal.PerformRenumberingInPnv(ICodeBlock blockInPnv, int newNum)
        {
            if (blockInPnv == null)
            {
                throw new ArgumentNullException(nameof(blockInPnv));
            }

            var blockInPnvCO = blockInPnv.CoreObject;
            var pseudoCall = blockInPnvCO.GetLinkedObject(CodeBlockData.IsDerivedFrom);
            // A block without an IsDerivedFrom link is not derived from a library, so nothing is
            // renumbered.
            if (pseudoCall == null)
            {
                return false;
            }

            var originalPartName = PLCLibraryUtilities.GetLibraryPartName(blockInPnvCO);
            var libraryCodeBlock = pseudoCall.GetLinkedObject(CoreLibraryType.IsDerivedFrom);
            if (libraryCodeBlock == null)
            {
                // Only offline a lost link is an error; online the call succeeds without changing
                // anything.
                if (blockInPnv.PLC.IsOffline)
                {
                    throw new Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicException(
                        "Renumber part in PNV, but the instruction of the part: '" + originalPartName +
                        "' has lost the link to project library!");
                }

                return true;
            }


            ICoreObject projectLibraryCodeBlock = null;
            // Finds the project library code block with the same part name, ignoring case, among
            // the library block's visible parts.
            using (var collection = libraryCodeBlock.GetLinkedObjects(LibraryTypeData.VisibleParts,
                       GetLinkedObjectsFlags.NoDerived))
            {
                foreach (var libraryBlock in collection)
                {
                    if (libraryBlock.IsTypeOf(CodeBlockData.FullName) && originalPartName.Equals(
                            PLCLibraryUtilities.GetLibraryPartName(libraryBlock),
                            StringComparison.OrdinalIgnoreCase))
                    {
                        projectLibraryCodeBlock = libraryBlock;
                        break;
                    }
                }
            }

            if (projectLibraryCodeBlock == null)
            {
                throw new Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicException("Renumber part in PNV, but the part '" +
                                                                originalPartName + "' was not found in project library!");
            }

            var controllerTarget = blockInPnv.ControllerTarget;
            var versionGuidSet = projectLibraryCodeBlock.GetParent()
                .GetAttributeSet<ICoreTypeObjectAttributes>();
            var versionGuid =
                GetLibraryPartRoot(controllerTarget, versionGuidSet.VersionId.ToString());
            // A stored node means this part was already renumbered for this target and library
            // version, so the decision uses its stored numbers.
            if (versionGuid != null && GetLibraryPartNode(versionGuid, originalPartName) != null)
            {
                var partElement =
                    GetLibraryPartNode(versionGuid, originalPartName);
                var originalNum =
                    Int32.Parse(partElement.GetAttribute("OriginalNumber"));
                var actualNum = Int32.Parse(
                    partElement.GetAttribute("ActualNumber"));
                // Going back to the original number patches already-copied parts from the actual
                // number to the original and deletes the node. For example, original 5, actual 12
                // and new 5 patches 12→5 and removes the record.
                if (newNum == originalNum)
                {
                    // regeneration of actual number to original
                    var bsd =
                        projectLibraryCodeBlock.GetAttributeSet<IGeneralBlockSourceData>();
                    var patchedBlocksFxFromNumHt =
                        new Dictionary<ICoreObject, IDictionary<TypeClass, List<UInt16>>>();
                    RenumerationPatchOfAlreadyCopiedParts(
                        projectLibraryCodeBlock.GetParent(),
                        bsd.BlockType.ToBlockClass(),
                        actualNum,
                        newNum,
                        controllerTarget, false, patchedBlocksFxFromNumHt);
                    DeleteLibraryPartNode(controllerTarget,
                        versionGuidSet.VersionId.ToString(),
                        originalPartName);
                }
                else if (actualNum == newNum)
                {
                    return true;
                }
                else
                {
                    // actual in use and differen from original
                    var patchedBlocksFxFromNumHt =
                        new Dictionary<ICoreObject, IDictionary<TypeClass, List<UInt16>>>();
                    // A two-step change: the first step undoes the current renumbering
                    // (actual→original, with the flag true) and returns postponed call updates, of
                    // which at most one is allowed. For example, with original 5, actual 12 and
                    // new 20, the first step patches 12→5 and the second step stores and patches
                    // toward 20.
                    var postponedCallUpdates = RenumerationPatchOfAlreadyCopiedParts(
                        projectLibraryCodeBlock.GetParent(),
                        projectLibraryCodeBlock.GetAttributeSet<IGeneralBlockSourceData>()
                            .BlockType.ToBlockClass(),
                        actualNum, originalNum, controllerTarget, true, patchedBlocksFxFromNumHt);
                    if (postponedCallUpdates.Count > 1)
                    {
                        throw new Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicException(
                            "Unexcepted number of postphoned call updates!");
                    }

                    // A fresh dictionary makes sure the second step does not see the blocks
                    // recorded during the first step.
                    patchedBlocksFxFromNumHt =
                        new Dictionary<ICoreObject, IDictionary<TypeClass, List<UInt16>>>();
                    // A single postponed update supplies the old number to patch from; without
                    // one, Int32.MaxValue makes PreRenumeratePart use the part's own Number.
                    PreRenumeratePart(projectLibraryCodeBlock,
                        newNum, controllerTarget,
                        postponedCallUpdates.Count == 1 ? postponedCallUpdates[0].OldCalleeNumber : Int32.MaxValue,
                        patchedBlocksFxFromNumHt);
                }
            }
            else
            {
                // There is no stored node, so the block's own current number decides whether
                // anything changes.
                var ebaBsd = blockInPnvCO.GetAttributeSet<IGeneralBlockSourceData>();
                if (ebaBsd.Number == newNum)
                {
                    return true;
                }

                var ebaType = ebaBsd.BlockType.ToBlockClass();
                // System blocks keep fixed numbers, so a renumbering request for them is rejected
                // rather than ignored.
                if (ebaType == BlockClass.SFC || ebaType == BlockClass.SFB)
                {
                    throw new Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicException("Renumber part in PNV, but the part: '" +
                                                                    originalPartName +
                                                                    "' is an SFx, which can not be renumbered!");
                }

                var patchedBlocksFxFromNumHt =
                    new Dictionary<ICoreObject, IDictionary<TypeClass, List<UInt16>>>();
                // This is the first renumbering of the part, so the Int32.MaxValue sentinel makes
                // the library part's Number the old number to patch from.
                PreRenumeratePart(projectLibraryCodeBlock, newNum, controllerTarget,
                    Int32.MaxValue,
                    patchedBlocksFxFromNumHt);
            }

            return true;
        }

        bool VELVOTROLibraryServiceInternal.MatchesImportInformation(ICoreObject libraryBlock, DatablockType datablockType,
            int number,
            string targetContext, ICoreObject controllerTarget)
        {
            // Delegates to PlcLibUtils and passes this service along, so the helper can call back
            // into it.
            return PlcLibUtils.MatchesImportInformation(libraryBlock, datablockType, number,
                targetContext, controllerTarget, this);
        }

        ICoreObject VELVOTROLibraryServiceInternal.LibraryTypeAlreadyExists(ICoreObject scope,
            ICoreObject projectLibraryType)
        {
            // Delegates the existence check for a library type in the given scope to PlcLibUtils.
            return PlcLibUtils.LibraryTypeAlreadyExists(scope, projectLibraryType);
        }

        ICodeBlock VELVOTROLibraryServiceInternal.CopyOrganisationblock(
            ICoreObject parentFolder, ICoreObject libraryOB,
            ProgrammingLanguage language, UInt32 pip, NameObjectCollection initialValues)
        {
            // Delegates copying the library organisation block into parentFolder, with the given
            // language, process image and initial values.
            return OrganisationBlockCreationUtil.CopyOrganisationblock(parentFolder, libraryOB, language, pip,
                initialValues);
        }

        ICoreObject VELVOTROLibraryServiceInternal.GetSystemLibraryInstructionDependencies(
            ICoreObject projSysLibElement, string originalPartName)
        {
            // Exposes the owner lookup through the interface; it returns null when neither the
            // element nor any of its dependencies holds the part.
            return GetLibraryTargetBlockOwnerProxyIncludingDependOn(projSysLibElement, originalPartName);
        }

        #endregion

        #region Private

        // required for renumeration
        private static bool CheckIfNumberIsReserved(BlockClass dosType, int number,
            ICoreObject controllerTarget)
        {
            // A number counts as reserved only when the target's edit attributes implement
            // IMDDPlusServiceEdit and the number is in the FC or FB exclude list. For every other
            // block class, or for other edit attributes, the result is false.
            var isReserved = false;
            var mdd = IecplUtilities.GetTargetInfo(controllerTarget)
                .MDD;
            if (mdd.EditAttributes is IMDDPlusServiceEdit editAttributes)
            {
                // For block classes other than FC and FB this list stays empty, so the membership
                // test below always fails.
                var dic = new List<Int32>();
                if (dosType == BlockClass.FC)
                {
                    dic = editAttributes.ExcludeRangesForAutoNumberOfFCs;
                }
                else if (dosType == BlockClass.FB)
                {
                    dic = editAttributes.ExcludeRangesForAutoNumberOfFBs;
                }

                // A plain membership test: the number must appear in the list itself.
                if (dic.Contains(number))
                {
                    isReserved = true;
                }
            }

            return isReserved;
        }

        // used for renumeration of block, which was not copied into current context 
        private static int TryToReuseCurrentNumber(string originalPartName, ICoreObject controllerTarget)
        {
            // Searches code blocks and user types of any block class in the controller's program
            // for the part name. It returns the Number of the first match that has block source
            // data, or -1 when there is none.
            var projObjs = PLCLibraryUtilities.FindLibraryTypeInPlcProgramm(originalPartName, controllerTarget,
                BlockClass.None, "CodeBlockData, UserTypeData");
            foreach (var codeBlock in projObjs)
            {
                var attr = codeBlock.TryGetAttributeSet<IGeneralBlockSourceData>();
                if (attr != null)
                {
                    return attr.Number;
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns true when any block at the given address is not the same library type: one
        /// without an IsDerivedFrom link, one with a different part name, or one whose type object
        /// id differs from typeGuid. Returns false when the address is empty or every block there
        /// matches, so the number can be treated as free for this part.
        /// </summary>
        private static bool CheckIfNumberIsAlreadyUsed(ICoreObject blockParent,
            BlockClass dosType, int number,
            ICoreObject libraryPart, string typeGuid)
        {
            var blockService = blockParent.GetCommonService<IBlockService>();
            var blocks = blockService.FindBlockByAddress(blockParent,
                dosType, number);
            if (blocks != null && blocks.Length != 0)
            {
                // Both sides are upper-cased before the comparison below, so the type ids are
                // compared without regard to case.
                typeGuid = typeGuid.ToUpperInvariant();
                foreach (var block in blocks)
                {
                    var pseudoCall =
                        block.GetLinkedObject(CoreLibraryType.IsDerivedFrom);
                    if (pseudoCall == null) //for overloadingOb
                    {
                        return true;
                    }

                    if (libraryPart.GetLibraryPartName() != block.GetLibraryPartName())
                    {
                        return true;
                    }

                    ICoreObject zsd;
                    // For a UDT the linked object itself carries the type attributes; for other
                    // block classes one more IsDerivedFrom hop is needed to reach them.
                    if (BlockClass.UDT == dosType)
                    {
                        zsd = pseudoCall;
                    }
                    else
                    {
                        zsd = pseudoCall.GetLinkedObject(
                            CoreLibraryType.IsDerivedFrom);
                    }

                    var vsd =
                        zsd.GetAttributeSet<ICoreTypeObjectAttributes>();
                    if (typeGuid != vsd.TypeObjectId.ToString().ToUpperInvariant())
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private void GetAvailableNumbersForTarget(ICoreObject controllerTarget, BlockClass dosType,
            out int minNum,
            out int maxNum,
            out IDictionary<int, Guid> plcFxNumHtTypeGuidHt)
        {
            // The PLC info is fetched by the target's library PLC family before branching, so it
            // is queried even for block classes whose map is not taken from it.
            var plcInfoContainer =
                m_LibraryContentService.LibraryVersionService.LCSResourceManager.GetPlcInfo(
                    controllerTarget.GetLibraryPLCFamily());
            // FB and FC ranges come from the target's edit attributes, each paired with that
            // family's map from number to type Guid.
            if (dosType == BlockClass.FB)
            {
                var mdd = IecplUtilities.GetTargetInfo(controllerTarget)
                    .MDD;
                minNum = mdd.EditAttributes.FBRange.MinValue;
                maxNum = mdd.EditAttributes.FBRange.MaxValue;
                plcFxNumHtTypeGuidHt = plcInfoContainer.FBNumHtTypeGuidHt;
            }
            else if (dosType == BlockClass.FC)
            {
                var mdd = IecplUtilities.GetTargetInfo(controllerTarget)
                    .MDD;
                minNum = mdd.EditAttributes.FCRange.MinValue;
                maxNum = mdd.EditAttributes.FCRange.MaxValue;
                plcFxNumHtTypeGuidHt = plcInfoContainer.FCNumHtTypeGuidHt;
            }
            else if (dosType == BlockClass.UDT)
            {
                // UDT numbers are not read from the target; the full 1 to 65535 range is used
                // together with the family's UDT map.
                minNum = 1;
                maxNum = 65535;
                plcFxNumHtTypeGuidHt = plcInfoContainer.UDTNumHtTypeGuidHt;
            }
            else
            {
                // for global data blocks
                minNum = 1;
                maxNum = 65535;
                plcFxNumHtTypeGuidHt = new PEDictionary<int, Guid>(); // avoid special clone implementation
            }
        }

        #endregion
    }
}
