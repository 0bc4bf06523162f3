/*
 * Helpers for matching and patching library blocks against a controller program: finding an
 * already-imported copy of a project library type, finding a version in the target, checking
 * whether a library block fits a requested kind, number and target context, resolving the IDB part
 * of an instruction, and renumbering FC and FB calls in a block's binary. MatchesImportInformation
 * relies on GetPartFromIECPLInstructionForIDB for FC and FB blocks. PatchCall relies on GetCallees
 * and RetrieveFreeNumber to find colliding calls and move them to unused numbers. PatchCall keeps
 * its state across calls in a dictionary the caller passes in, keyed by library code block.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Toolbox.Tia;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices.Library.Model;
using DatablockType = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{

    internal static class PlcLibUtils
    {
        /// <summary>
        /// Hands the check on to the IecplUtilitiesFacade singleton; LibraryTypeAlreadyExists uses
        /// the result to choose between a database query and following links.
        /// </summary>
        public static bool IsScopeNotOffline(ICoreObject scope)
        {
            return IecplUtilitiesFacade.Instance.IsScopeNotOffline(scope);
        }

        /// <summary>
        /// The project library type of a library type, handed on to PLCLibraryUtilities (the
        /// library service's files name both classes PlcLibUtils).
        /// </summary>
        public static ICoreObject GetProjectLibraryType(ICoreContext context, ICoreObject libraryType) => PLCLibraryUtilities.GetProjectLibraryType(context, libraryType);

        /// <summary>The system block folder name of a library part, handed on to PLCLibraryUtilities.</summary>
        public static string GetSystemBlockFolderName(ICoreObject libraryPart) => PLCLibraryUtilities.GetSystemBlockFolderName(libraryPart);

        /// <summary>
        /// Returns a block reachable from scope that already derives from projectLibraryType, or
        /// null when none is found; projectLibraryType is null-checked before scope.
        /// </summary>
        public static ICoreObject LibraryTypeAlreadyExists(ICoreObject scope, ICoreObject projectLibraryType)
        {
            if (projectLibraryType == null)
            {
                throw new ArgumentNullException("projectLibraryType");
            }

            if (scope == null)
            {
                throw new ArgumentNullException("scope");
            }

            // When the scope is not offline the target database is queried; otherwise the
            // DerivesTo links of the library type are walked.
            if (IsScopeNotOffline(scope))
            {
                TypeId typeId = projectLibraryType.GetObjectType().Id;
                // Only instructions and library types are searched by query; any other type id
                // falls through to return null.
                if (typeId == IECPLInstructionData.TypeId || typeId == IECPLLibraryTypeData.TypeId)
                {
                    ICoreObject databaseTarget = scope.GetTarget();

                    // The query starts from objects of the target's type and follows their
                    // InverseTarget links to candidate blocks; the instruction branch looks at
                    // proxy blocks and their interface Version, the other branch at user types, FB
                    // templates and system data types and their VersionId.
                    string query = "USING Siemens.Automation.ObjectFrame  USING Siemens.Simatic.Lang.Model.Blocks USING Siemens.Simatic.Lang.Model.Idents USING Siemens.Simatic.Lang.Model.Structures USING Siemens.Simatic.Lang.Model.OOP USING Siemens.Automation.DomainModel SELECT block.OBJECTS FROM OBJECTS (DERIVED(" + databaseTarget.GetObjectType().FullName;
                    if (typeId == IECPLInstructionData.TypeId)
                    {
                        query += ")) ta, ta->InverseTarget<IECPLInstructionProxyData> block WHERE block.IGenericInterfaceData.Version";
                    }
                    else
                    {
                        query += ")) ta, ta->InverseTarget<UserTypeData,FunctionBlockTemplateData,SystemDatatypeData> block WHERE block.ICoreTypeObjectAttributes.VersionId";
                    }

                    var typeObjectAttributes = projectLibraryType.GetAttributeSet<ICoreTypeObjectAttributes>();
                    // Both branches compare against the VersionId of the library type, written as
                    // a Guid literal in braces.
                    query += " = Guid({" + typeObjectAttributes.VersionId.ToString() + "})";
                    // Only the first hit is returned; with no hit FirstOrDefault gives null.
                    ICoreObject projectLibraryBlock = databaseTarget.RunQuery(query).FirstOrDefault();
                    return projectLibraryBlock;
                }


            }
            else if (projectLibraryType.GetLinkedObjects(IECPLLibraryTargetData.DerivesTo) is var linkedObjects) //back link the where used
            {
                // The link collection is disposed when the loop ends or returns early.
                using (linkedObjects)
                {
                    foreach (ICoreObject projectLibraryBlock in linkedObjects)
                    {
                        // A derived block counts only when its containing program unit equals the
                        // scope; blocks derived into other program units are skipped.
                        if (Equals(projectLibraryBlock.GetContainingProgramUnit(), scope))
                        {
                            return projectLibraryBlock;
                        }
                    }
                }
            }

            return null;
        }


        /// <summary>
        /// Looks up the version with the same Guid through the library browser DLC loaded from the
        /// controller target's working context; the return value and out value are the browser's.
        /// </summary>
        public static bool TryGetCorrespondingVersionInTargetPersistence(IVersionObject versionObject, ICoreObject controllerTarget, out IVersionObject versionInTarget)
        {
            if (versionObject == null)
            {
                throw new ArgumentNullException("versionObject");
            }

            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }

            IWorkingContext workingContext = controllerTarget.GetWorkingContext();
            ILibraryBrowser browser = (ILibraryBrowser)workingContext.DlcManager.Load("Siemens.Automation.CommonServices.Library.LibraryBrowserDlc");
            Guid versionGuid = versionObject.Guid;
            return browser.TryGetVersionByGuid(versionGuid, out versionInTarget);
        }


        /// <summary>
        /// Extension that tells whether libraryBlock fits an import request: its block number must
        /// equal number and its object type must fit datablockType, and FC and FB blocks must also
        /// match block type and target group and have a resolvable IDB part. Any other
        /// datablockType gives false.
        /// </summary>
        public static bool MatchesImportInformation(this ICoreObject libraryBlock, DatablockType datablockType, int number, string targetContext, ICoreObject controllerTarget, VELVOTROLibraryService libraryService)
        {
            IGeneralBlockSourceData generalBlockSourceData = libraryBlock.TryGetAttributeSet<IGeneralBlockSourceData>();
            // Blocks without general block source data fail at once, before the object type is
            // looked at.
            if (generalBlockSourceData == null || generalBlockSourceData.Number != number)
            {
                return false;
            }

            IObjectTypeInfo objectType = libraryBlock.GetObjectType();
            switch (datablockType)
            {
                // The three data type kinds only need the object type check; passing it breaks out
                // to return true.
                case DatablockType.Udt:
                    if (!objectType.IsTypeOf(UserTypeData.FullName))
                    {
                        return false;
                    }

                    break;
                case DatablockType.FB_Template:
                    if (!objectType.IsTypeOf(FunctionBlockTemplateData.FullName))
                    {
                        return false;
                    }

                    break;
                case DatablockType.SysDT:
                    if (!objectType.IsTypeOf(SystemDatatypeData.FullName))
                    {
                        return false;
                    }

                    break;
                // FC and FB share the code block check and then split on the block type stored in
                // the source data.
                case DatablockType.Global_FC:
                case DatablockType.Global_FB:
                    if (!objectType.IsTypeOf(CodeBlockData.FullName))
                    {
                        return false;
                    }

                    if (datablockType == DatablockType.Global_FC)
                    {
                        if (generalBlockSourceData.BlockType != BlockType.Fc)
                        {
                            return false;
                        }
                    }
                    else if (generalBlockSourceData.BlockType != BlockType.Fb)
                    {
                        return false;
                    }

                    // targetContext is turned into a target group that must equal the block's own
                    // group, so a block of another group is rejected even when number and type
                    // fit.
                    if (generalBlockSourceData.TargetGroup != TargetContextUtilities.TargetContextToTargetGroup(targetContext))
                    {
                        return false;
                    }

                    // The instruction is reached through the VisiblePartInverse link; if the block
                    // has none, the null link makes the next call throw ArgumentNullException.
                    ICoreObject partFromIECPLInstruction = libraryBlock.GetLinkedObject(IECPLInstructionData.VisiblePartInverse);
                    // The match holds only when a part for this block can be resolved in the
                    // controller target.
                    return GetPartFromIECPLInstructionForIDB(libraryService, partFromIECPLInstruction, libraryBlock, controllerTarget) != null;
                default:
                    return false;
            }

            return true;
        }


        /// <summary>
        /// Returns the part of instruction named by instructionPart's OriginalPartName in
        /// controllerTarget, or null; all four arguments must be non-null. When the direct lookup
        /// finds nothing, only FB parts get a second try through version dependencies.
        /// </summary>
        public static ICoreObject GetPartFromIECPLInstructionForIDB(VELVOTROLibraryService libraryService, ICoreObject instruction, ICoreObject instructionPart, ICoreObject controllerTarget)
        {
            if (libraryService == null)
            {
                throw new ArgumentNullException("libraryService");
            }

            if (instruction == null)
            {
                throw new ArgumentNullException("instruction");
            }

            if (instructionPart == null)
            {
                throw new ArgumentNullException("instructionPart");
            }

            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }

            IGeneralBlockSourceData partAttributes = instructionPart.GetAttributeSet<IGeneralBlockSourceData>();
            ICoreObject partFromIECPLInstruction = libraryService.GetPartFromIECPLInstruction(instruction, partAttributes.OriginalPartName, controllerTarget);
            if (partFromIECPLInstruction == null)
            {
                if (partAttributes.BlockType == BlockType.Fb)
                {
                    // The source FB is found by block class and number in the target; its
                    // TypeObjectId names the type that the wanted version must depend on.
                    VELVOTROLibraryElement srcPlcLibraryElement = libraryService.FindPlcLibraryElement(partAttributes.BlockType.ToBlockClass(), partAttributes.Number, controllerTarget);

                    if (srcPlcLibraryElement == null)
                    {
                        return null;
                    }

                    var sourceTypeAttributes = srcPlcLibraryElement.CoreObject.GetAttributeSet<ICoreTypeObjectAttributes>();
                    Guid typeObjectIdOfIdbInstance = sourceTypeAttributes.TypeObjectId;
                    var currentTypeAttributes = instruction.GetAttributeSet<ICoreTypeObjectAttributes>();
                    Guid currentVersionId = currentTypeAttributes.VersionId;

                    // A version missing from the target yields no element, and the method then
                    // returns null.
                    VELVOTROLibraryElement plcTypeInstanceDb = libraryService.FindPlcTypeByVersionGuid(currentVersionId, controllerTarget);
                    if (plcTypeInstanceDb == null)
                    {
                        return null;
                    }

                    ICoreObject referenceToSourceVersion = null;
                    // Scans the DependsOnInverse links of the target's type that has the
                    // instruction's VersionId and takes the first whose TypeObjectId equals the
                    // source FB's; the collection is disposed after the scan.
                    using (ICoreObjectCollection coll = plcTypeInstanceDb.CoreObject.GetLinkedObjects(CoreLibraryType.DependsOnInverse))
                    {
                        foreach (ICoreObject depOn in coll)
                        {
                            var depTypeAttributes = depOn.GetAttributeSet<ICoreTypeObjectAttributes>();
                            if (depTypeAttributes.TypeObjectId == typeObjectIdOfIdbInstance)
                            {
                                referenceToSourceVersion = depOn;
                                break;
                            }
                        }
                    }

                    // Without a matching dependency no part can be resolved.
                    if (referenceToSourceVersion == null)
                    {
                        return null;
                    }

                    // The dependency is mapped to its project library type and the part is looked
                    // up again by the same OriginalPartName; that second result may still be null.
                    ICoreObject projectLibraryType = PLCLibraryUtilities.GetProjectLibraryType(controllerTarget.Context, referenceToSourceVersion);
                    partFromIECPLInstruction = libraryService.GetPartFromIECPLInstruction(projectLibraryType, partAttributes.OriginalPartName, controllerTarget);
                }
                else
                {
                    // Parts of any block type other than FB get no fallback.
                    return null;
                }
            }

            return partFromIECPLInstruction;
        }


        /// <summary>
        /// True for the three data type classes Udt, SysDT and FB_Template; every other class, code
        /// blocks included, gives false.
        /// </summary>
        public static bool IsDatatype(BlockClass type)
        {
            switch (type)
            {
                case BlockClass.Udt:
                case BlockClass.SysDT:
                case BlockClass.FB_Template:
                    return true;
                default:
                    return false;
            }
        }


        /// <summary>
        /// Adds each FB and FC number called by the binary to the matching list, once per number;
        /// callees of other classes are ignored, and the lists are appended to, not cleared.
        /// </summary>
        private static void GetCallees(ICallPatcher callPatcher, List<ushort> calledFc, List<ushort> calledFb)
        {
            IList<BlockInfo> calledBlocks = callPatcher.GetCalledBlocks();
            foreach (BlockInfo blockInfo in calledBlocks)
            {
                if (blockInfo.BlockType == BlockClass.Fb && !calledFb.Contains(blockInfo.BlockNumber))
                {
                    calledFb.Add(blockInfo.BlockNumber);
                }

                if (blockInfo.BlockType == BlockClass.Fc && !calledFc.Contains(blockInfo.BlockNumber))
                {
                    calledFc.Add(blockInfo.BlockNumber);
                }
            }
        }


        /// <summary>
        /// Returns one more than the highest number among the called numbers, the new numbers of
        /// updates and postponed updates of operandType, and fromNum, or 0 when all are empty.
        /// Example: called {3, 7}, an update of this type to 9 and fromNum {2} give 10. Updates of
        /// other types are ignored, and a highest value of 65535 wraps the ushort to 0.
        /// </summary>
        private static ushort RetrieveFreeNumber(List<ushort> calledFx, TypeClass operandType, List<CallUpdateInfo> callUpdateInfos, List<CallUpdateInfo> postphonedCallUpdateInfos, List<ushort> fromNum)
        {
            ushort resultNum = 0;
            foreach (ushort calledFxNum in calledFx)
            {
                if (calledFxNum >= resultNum)
                {
                    resultNum = calledFxNum;
                    resultNum++;
                }
            }
            foreach (CallUpdateInfo callUpdateInfo in callUpdateInfos)
            {
                if (callUpdateInfo.CalleeBlockType == operandType && callUpdateInfo.NewCalleeNumber >= resultNum)
                {
                    resultNum = callUpdateInfo.NewCalleeNumber;
                    resultNum++;
                }
            }
            foreach (CallUpdateInfo postCallUpdateInfo in postphonedCallUpdateInfos)
            {
                if (postCallUpdateInfo.CalleeBlockType == operandType && postCallUpdateInfo.NewCalleeNumber >= resultNum)
                {
                    resultNum = postCallUpdateInfo.NewCalleeNumber;
                    resultNum++;
                }
            }
            foreach (ushort fromNumEntity in fromNum)
            {
                if (fromNumEntity >= resultNum)
                {
                    resultNum = fromNumEntity;
                    resultNum++;
                }
            }
            return resultNum;
        }


        /// <summary>
        /// Applies each call update to the binary behind callPatcher and returns the updates
        /// postponed because their new number was already called. patchedBlocksFxFromNumHt records
        /// per library code block and callee type which old numbers were handled, so later calls
        /// for the same block skip them. An empty update list returns an empty list without reading
        /// the binary.
        /// </summary>
        internal static List<CallUpdateInfo> PatchCall(ICallPatcher callPatcher, List<CallUpdateInfo> callUpdateInfos, bool postphonePossible, IDictionary<ICoreObject, IDictionary<TypeClass, List<ushort>>> patchedBlocksFxFromNumHt, ICoreObject libraryCodeBlock)
        {
            List<CallUpdateInfo> postphonedCallUpdateInfos = new List<CallUpdateInfo>();
            if (callUpdateInfos.Count > 0)
            {
                PEDictionary<TypeClass, List<ushort>> fcfbOperands = new PEDictionary<TypeClass, List<ushort>>();
                fcfbOperands.Add(TypeClass.Fb, new List<ushort>());
                fcfbOperands.Add(TypeClass.Fc, new List<ushort>());
                // The called numbers are read once before any patch, so every check below compares
                // against the binary as it was at the start.
                GetCallees(callPatcher, fcfbOperands[TypeClass.Fc], fcfbOperands[TypeClass.Fb]);

                foreach (CallUpdateInfo callUpdateInfo in callUpdateInfos)
                {
                    IDictionary<TypeClass, List<ushort>> fcfbFromNumHt;
                    List<ushort> fcfbFromNumList;
                    // Records the old number under this block and callee type, creating the inner
                    // dictionary or list on first use.
                    if (patchedBlocksFxFromNumHt.TryGetValue(libraryCodeBlock, out fcfbFromNumHt))
                    {
                        if (fcfbFromNumHt.TryGetValue(callUpdateInfo.CalleeBlockType, out fcfbFromNumList))
                        {
                            // An old number already recorded for this block and type was handled
                            // before and is skipped.
                            if (fcfbFromNumList.Contains(callUpdateInfo.OldCalleeNumber))
                            {
                                continue;
                            }

                            fcfbFromNumList.Add(callUpdateInfo.OldCalleeNumber);
                        }
                        else
                        {
                            fcfbFromNumList = new List<ushort> { callUpdateInfo.OldCalleeNumber };
                            fcfbFromNumHt.Add(callUpdateInfo.CalleeBlockType, fcfbFromNumList);
                        }
                    }
                    else
                    {
                        fcfbFromNumHt = new PEDictionary<TypeClass, List<ushort>>();
                        fcfbFromNumList = new List<ushort> { callUpdateInfo.OldCalleeNumber };
                        fcfbFromNumHt.Add(callUpdateInfo.CalleeBlockType, fcfbFromNumList);
                        patchedBlocksFxFromNumHt.Add(libraryCodeBlock, fcfbFromNumHt);
                    }

                    // A new number that the binary already calls would merge two distinct calls
                    // into one.
                    if (fcfbOperands[callUpdateInfo.CalleeBlockType].Contains(callUpdateInfo.NewCalleeNumber))
                    {
                        if (postphonePossible)
                        {
                            // With postponing allowed, the old number must be called in the
                            // binary, or a BlockLogicException is thrown.
                            if (!fcfbOperands[callUpdateInfo.CalleeBlockType].Contains(callUpdateInfo.OldCalleeNumber))
                            {
                                throw new BlockLogicException("Call to block type '" + callUpdateInfo.CalleeBlockType.ToString() + " and number '" + callUpdateInfo.OldCalleeNumber.ToString() + " not present in binrary. Patch not possible!");
                            }
                            else
                            {
                                // The call is first moved to a free number and an update from that
                                // number to the wanted one is returned for a later pass. Example:
                                // called Fc {5, 8} and update Fc 5 to 8 with no other entries give
                                // free number 9, so the binary gets 5 to 9 and 9 to 8 is
                                // postponed.
                                ushort newNumberForPostphonedCallUpdateInfo = RetrieveFreeNumber(fcfbOperands[callUpdateInfo.CalleeBlockType], callUpdateInfo.CalleeBlockType, callUpdateInfos, postphonedCallUpdateInfos, fcfbFromNumList);
                                CallUpdateInfo postphonedCallUpdateInfo = new CallUpdateInfo(callUpdateInfo.CalleeBlockType, newNumberForPostphonedCallUpdateInfo, callUpdateInfo.NewCalleeNumber);
                                postphonedCallUpdateInfos.Add(postphonedCallUpdateInfo);
                                callPatcher.PatchCall(new CallUpdateInfo(callUpdateInfo.CalleeBlockType, callUpdateInfo.OldCalleeNumber, newNumberForPostphonedCallUpdateInfo));
                                continue;
                            }
                        }
                        else
                        {
                            // Without postponing, the update is refused when both old and new
                            // numbers are called; when only the new one is, the update is still
                            // applied below.
                            if (fcfbOperands[callUpdateInfo.CalleeBlockType].Contains(callUpdateInfo.OldCalleeNumber))
                            {
                                throw new BlockLogicException("Call to block type '" + callUpdateInfo.CalleeBlockType.ToString() + " and number '" + callUpdateInfo.NewCalleeNumber.ToString() + " already present in binrary. Patch not possible!");
                            }
                        }
                    }

                    // Updates that reach this point are applied directly.
                    callPatcher.PatchCall(callUpdateInfo);
                }
            }
            return postphonedCallUpdateInfos;
        }
    }
}
