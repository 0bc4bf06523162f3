using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Compile.Offsets;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess;
using Siemens.Welrator.Lang.BlockInterface.Online;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using MemberID = Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemberID;

namespace Siemens.Welrator.Lang.BlockInterface.Services
{

    /// <summary>
    /// Switch a DB or FB block tag from standard to optimized addressing or vica versa
    /// </summary>
    internal static class SwitchStandardOptimizedHelper
    {
        internal const OBInterfaceKind OptimizedOB = OBInterfaceKind.OBInterfaceKindOptimized;
        internal const OBInterfaceKind StandardOB = OBInterfaceKind.OBInterfaceKindStandard;
        internal const OBInterfaceKind NoneOB = OBInterfaceKind.OBInterfaceKindNone;
        #region Public Methods

        /// <summary>
        /// Performs the changes in the declaration for switching to symbolic access. Called inside a transaction. 
        /// </summary>
        /// <param name="decl">declaration which will be changed</param>
        public static void SwitchSymbolicAccess(IDeclaration decl)
        {
            IStorageManager storageManager = decl.StorageManager;
            IXmlPartRoot xmlPartRoot = storageManager.Root;
            // The refreshed symbolic-access flag decides the direction of the switch for shared
            // DBs, FBs and OBs.
            bool newSymbolicAccess = decl.RefreshSymbolicAccessOnly(true);
            switch (decl.BlockTypeFamily)
            {
                case BlockTypeFamily.Std:
                    SwitchIDBofDataType(decl);
                    break;
                case BlockTypeFamily.Public:
                    if (newSymbolicAccess)
                    {
                        SwitchSharedDbToSymbolicAccess(decl);
                    }
                    else
                    {
                        SwitchSharedDbToClassic(decl);
                    }
                    break;
                case BlockTypeFamily.Array:
                    throw new NotSupportedException("Changing the BlockAccess of an Array DB is not supported: " + decl);
                case BlockTypeFamily.Fun:
                    // Instance DBs of the Fun family return before the consistency checks and
                    // before the modified flag is set.
                    if (decl.IsInstanceDB)
                    {
                        return;
                    }
                    if (newSymbolicAccess)
                    {
                        SwitchFbToSymbolicAccess(decl);
                    }
                    else
                    {
                        SwitchFbToClassic(decl);
                    }
                    // After an FB switch, the root context and the offset storage must both agree
                    // with SymbolicAccessOnly; any mismatch is reported as an internal
                    // inconsistency.
                    if (xmlPartRoot.Has(InterfaceContext.MemberAsSymbol)
                        != decl.SymbolicAccessOnly)
                    {
                        throw new BlockInterfaceException(decl + ": internal SAO inconsistence: root context");
                    }
                    if (xmlPartRoot.OffsetStorage.Has(OffsetContext.MemberAsSymbol)
                        != decl.SymbolicAccessOnly)
                    {
                        throw new BlockInterfaceException(decl + ": internal SAO inconsistence: offset context");
                    }
                    break;
                case BlockTypeFamily.Org:
                    // Only organization blocks get the OB interface handling; other blocks of this
                    // family just get their offsets and timestamps refreshed.
                    if (decl.BlockType != BlockClass.Organization)
                    {
                        SwitchFc(decl);
                    }
                    else if (newSymbolicAccess)
                    {
                        SwitchObToSymbolicAccess(decl);
                    }
                    else
                    {
                        SwitchObToClassic(decl);
                    }
                    break;
            }

            // A DB's snapshot values depend on its structure, so the snapshot provider is told the
            // layout changed.
            if (decl.IsDB)
            {
                var snapshotProvider = (SnapshotDataProvider)storageManager.GetSnapshotValueProvider();
                snapshotProvider.OnStructureChanged();
            }

            // Keeps the root part reachable until the switch has finished.
            GC.KeepAlive(xmlPartRoot);
            decl.Set(InterfaceState.ModifiedInterface, true);
        }

        //---------------------------------------------------------------------

        /// <summary>
        /// When an OB is copied, check the version of the OB and switch to other interface type if needed.
        /// </summary>
        /// <param name="dest">destination DB</param>
        /// <param name="sourceObject">source object which was copied. It may can null if the dest DB is newly created. </param>
        public static void OnCopyOB(IDeclaration dest, ICoreObject sourceObject = null)
        {
            // show log message if the version between source DB and destination DB are different. 
            AdaptModelVersionOfOB(dest);

            // Classic CPU doesn't support optimized OB
            if (dest.PLC.IsClassicPLC)
            {
                return;
            }
            // if support byte bool
            if (sourceObject == null && dest.Features.SupportsByteBool)
            {
                // set not blockinprog for is in command
                dest.RootPart.VersionData.Context &= ~InterfaceContext.BlockInProgram;
            }

            // check OB interface type which was deployed
            var ob = GetOBData(dest);
            OBInterfaceKind interfaceKind = ob.OBInterfaceKind;

            // A standard OB is never switched on copy.
            if (interfaceKind == OBInterfaceKind.OBInterfaceKindStandard)
            {
                return;
            }

            PlcScope targetScope = dest.BlockLogicObject.PLC.VersionInfo.PlcScope;
            PlcScope? sourceScopeValue = sourceObject?.GetTargetInfo()?.PlcScope;
            PlcScope sourceScope = sourceScopeValue.GetValueOrDefault();
            // These two scope values are treated as an unknown source, so no switch happens; a
            // null source or target info gives the default scope value.
            bool sourceScopeUnknown = sourceScope == PlcScope.TC_HG_AsyncNotSupported
                || sourceScope == PlcScope.OB_BI_NotPossible;

            // Only a copy between controllers of different scope can need a different OB interface
            // type.
            if (!sourceScopeUnknown && targetScope != sourceScope)
            {
                // check if the OB version of the destination PLC supports optimized OB type.
                var obTypeData = ((IPlusCodeBlock)dest.BlockLogicObject).OBData?.OBType;
                if (obTypeData == null)
                {
                    return;
                }
                var obInterfaceTypes = obTypeData.OBInterfaceTypes;

                // check if it has optimized interface type for the destination PLC and the target CPU supports it.
                bool isImproved = obInterfaceTypes.Any(intType => intType.typename.Equals(OptimizedOB.ToString(),
                    StringComparison.OrdinalIgnoreCase));

                // if supports Optimized OB and the source OB has no special interface type, switch to optimized OB. 
                if (isImproved && interfaceKind == OBInterfaceKind.OBInterfaceKindNone)
                {
                    UpdateOptimizedOBInterface(dest, true);
                    return;
                }

                // if unsupported by the target device and the source OB is optimized type, switch back
                if (!isImproved && interfaceKind == OBInterfaceKind.OBInterfaceKindOptimized)
                {
                    UpdateOptimizedOBInterface(dest, false);
                }
            }
        }

        #endregion

        //-------------------------------------------------------------------
        #region Private Methods

        /// <summary>
        /// Sets the model version of the OB to the project version. 
        /// </summary>
        /// <param name="decl"></param>
        private static void AdaptModelVersionOfOB(IDeclaration decl)
        {
            decl.RootPart.VersionData.Version = ModelHelper.GetProjectVersion(decl.BlockLogicObject);
        }

        private static void SwitchIDBofDataType(IDeclaration decl)
        {
            // Create the child MC here already:
            // 1. The child MC might set a line to remanent, meaning we might have to switch the area
            // 2. We need the member XML stuff; typically it is no problem and loaded early, but if the DB
            //    was not yet accessed, loading the node lazy may involver CPU comm for reading the block.
            //    Better do it early than late, avoiding side effects.
            decl.StorageManager.GetChildMemberContext().UpdateFixedRemanence();

            // Refresh the symbolic flag in MC, and refresh start offsets.
            var memberContextShadow = decl.StorageManager.Root.MemberContext as MemberContextShadow;
            memberContextShadow?.RefreshSymbolicAccess(decl);

            // Refresh symbolic attributes
            UpdateAttributesRelatedToMemberAddressing(decl);

            // Update attrib
            SetOwnSymbolicAccessFlag(decl, true);
            decl.UpdateTimeStamps(DeclarationChanges.GlobalRemanenceIdbOfType, Section.None, null, checkDirtyParts: false);
        }

        //---------------------------------------------------------------------

        private static void SwitchSharedDbToSymbolicAccess(IDeclaration decl)
        {
            // Refresh offsets, symbolic lock, timestamps & Reset symbolic SW index
            TouchOffsets(decl, DeclarationChanges.InterfaceModified, Section.Static);

            using (decl.Transaction())
            {
                // Remanence check
                if (decl.IsDbRetained() && !decl.IsFailsafe)
                {
                    IXmlPartRoot xmlPartRoot = decl.RootPart;
                    // Get the part holding the top level lines of the block
                    IXmlStructuralPartBase rootStructPart;
                    if (xmlPartRoot is XmlDBPart)
                    {
                        rootStructPart = xmlPartRoot;
                    }
                    else
                    {
                        // For a non-DB root part, the top-level lines sit below the first line of
                        // the root.
                        rootStructPart = xmlPartRoot.LineCollection[0].ChildrenPart;
                    }

                    foreach (XmlPartLine line in rootStructPart.LineCollection)
                    {
                        line.SetRemanence(ParameterArea.Retain);
                    }
                }

                // Clean EN and reset SW index
                // resetting the sw index is necessary to avoid that the old sw index is still
                // used, for example for an array DB, which contains a struct with a bool member:
                // switch from classic to optimized will keep the sw index of the struct for the bool mem (array element member)
                ResetExtensionMemory(decl);

                ExtensionMemoryManager emManager
                    = decl.StorageManager.GetExtensionMemoryManager(false);
                // The manager is not created here; the sizes are zeroed only when one already
                // exists, and the retain size only when retain is enabled.
                if (emManager != null)
                {
                    emManager.VolatileSize = 0;
                    if (emManager.RetainEnabled)
                    {
                        emManager.RetainSize = 0;
                    }
                }
            }
        }


        private static void SwitchSharedDbToClassic(IDeclaration decl)
        {
            // Similarly to SwitchSharedDbToSymbolicAccess, but the other way around.

            // Refresh offsets, symbolic lock, timestamps & Reset symbolic SW index
            TouchOffsets(decl, DeclarationChanges.InterfaceModified, Section.Static);
            // Base offsets are reset again after TouchOffsets, which already reset them once.
            OffsetCalculatorFactory.Instance.ResetBaseOffsets(decl, false);

            using (decl.Transaction())
            {
                // At first, set all the top level lines according to the children. 
                // This step is needed for switching from symbolic access to standard access
                IXmlStructuralPartBase structPart = decl.ChildrenPart;
                if( structPart is XmlBlockPart )
                    structPart = decl.Lines[0].ChildrenPart;
                // The DB counts as retained only if it has members and none of its top-level lines
                // was already NonRetain; an empty DB ends up not retained.
                bool hasRet = structPart.TotalMemberCount != 0;
                foreach (XmlPartLine line in structPart.LineCollection)
                {
                    if (line.StoredRemanence == ParameterArea.NonRetain)
                    {
                        hasRet = false;
                    }
                    else
                    {
                        // Retained lines are all set to NonRetain, while the DB-wide retain flag
                        // records whether all of them had been retained.
                        line.SetRemanence(ParameterArea.NonRetain);
                    }

                    // convert first sw-index, complete sw index branch will be removed in ResetExtensionMemory below anyway
                    if (line.Has(MemberFlags.HasSWIndex)) ExtensionMemoryOffsetCalculator.RemoveFlagRecursively(line);
                }
                Utilities.SetDbRetainFlag(decl, hasRet);

                // Clean EN and reset SW index
                ResetExtensionMemory(decl);

                // decl.ModificationCounter not incremented
                RaiseGlobalRemanenceChange(decl);
            }
        }

        private static void SwitchFbToSymbolicAccess(IDeclaration decl)
        {
            using (decl.Transaction())
            {
                // Refresh offsets, symbolic lock, timestamps & Reset symbolic SW index
                TouchOffsets(decl, DeclarationChanges.Structural, Section.Input);

                foreach (ILine line in decl.Lines)
                {
                    // In symbolic access the standard offsets of the top-level lines no longer
                    // apply, so they are zeroed.
                    line.StandardOffset = 0;
                }

                // Clean EN and reset SW index
                ResetExtensionMemory(decl);

                // decl.ModificationCounter not incremented
                RaiseGlobalRemanenceChange(decl);
            }
        }

        private static void SwitchFbToClassic(IDeclaration decl)
        {
            using (decl.Transaction())
            {
                // Clean EN, if any
                ResetExtensionMemory(decl);

                // Refresh offsets, symbolic lock, timestamps & Reset symbolic SW index
                TouchOffsets(decl, DeclarationChanges.Structural, Section.Input);

                foreach (ILine line in decl.Lines)
                {
                    // Temp members are skipped, so they keep their remanence and SW-index flags.
                    if (line.Section == Section.Temp)
                    {
                        continue;
                    }
                    foreach (XmlPartLine memberLine in line.Lines)
                    {
                        if (memberLine.StoredRemanence != ParameterArea.NonRetain)
                        {
                            memberLine.SetRemanence(ParameterArea.NonRetain);
                        }
                        if (memberLine.Has(MemberFlags.HasSWIndex))
                        {
                            ExtensionMemoryOffsetCalculator.RemoveFlagRecursively(memberLine);
                        }
                    }
                }

                // decl.ModificationCounter not incremented
                RaiseGlobalRemanenceChange(decl);
            }
        }


        private static void SwitchFc(IDeclaration decl)
        {
            TouchOffsets(decl, DeclarationChanges.Structural, Section.Input);
        }

        /// <summary>
        /// standard OB -> optimized OB
        /// </summary>
        private static void SwitchObToSymbolicAccess(IDeclaration decl)
        {
            var ob = GetOBData(decl);
            if (ob == null || ob.OBInterfaceKind == OBInterfaceKind.OBInterfaceKindOptimized)
            {
                return;
            }

            bool wasStandardOb = ob.OBInterfaceKind == OBInterfaceKind.OBInterfaceKindStandard;
            ob.SetOBInterfaceType(OBInterfaceKind.OBInterfaceKindOptimized);
            // If the first section is already Input, the optimized sections exist and only the
            // interface type had to change.
            if (decl.Lines[0].Section == Section.Input)
            {
                return;
            }

            // 0. Count the leading temp members which hold the start information
            int sectionTimeUsed = 0;

            XmlSectionPart sectionPart = (XmlSectionPart)decl.Lines[0].ChildrenPart;

            // Only a standard OB holds start information in its leading temp members; an OB of
            // kind None keeps its temp section untouched, so the count stays zero.
            if (wasStandardOb && sectionPart.TotalMemberCount != 0)
            {
                // Offsets are computed per line by the calculator, so StandardOffset is only valid
                // after HandleLine; the root calculator is reset afterwards so the temporary
                // layout does not leak into later offset calculation.
                var tempCalculator = new TempSectionOffsetCalculator(sectionPart);
                tempCalculator.Prepare();
                foreach (ILine ioLine in sectionPart.LineCollection)
                {
                    tempCalculator.HandleLine(ioLine);
                    // The temp offsets are in bits, so 20 * 8 is the 20-byte start-information
                    // area; counting stops at the first member starting at or beyond it.
                    if (ioLine.StandardOffset >= 20 * 8)
                    {
                        break;
                    }
                    // A member that starts inside the 20 bytes but runs past them is not counted
                    // as start information. For example, a 32-bit member at bit offset 144 ends at
                    // bit 176, beyond 160, so counting stops there.
                    if (ioLine.StandardOffset + (long)(ioLine.TypeData.BitSize) > 20 * 8)
                    {
                        break;
                    }
                    sectionTimeUsed++;
                }
                tempCalculator.ResetRootCalculator();
            }

            TouchOffsets(decl, DeclarationChanges.Structural, Section.Input);

            List<KeyValuePair<MemberID, MemberID>> membersToRename = null;
            using (decl.Transaction())
            {
                // 1. Remove the start information members from the temp section
                var varView = decl.CreateStructuralView(ViewElements.AnyWithComment);
                IMember section = varView.Children.GetBySection(Section.Temp);
                // Deletes the first temp member as many times as counted, since each deletion
                // moves the next member to the front.
                for (int i = 0; i < sectionTimeUsed; i++)
                {
                    section.FirstOrDefault()?.Delete();
                }

                // 2. Create the optimized sections and copy the members of the library OB
                IIECPLObject idbObject = GetLibOB(decl, OBInterfaceKind.OBInterfaceKindOptimized);
                if (idbObject == null)
                {
                    return;
                }

                var sourceDecl = (IDeclaration)idbObject.BlockInterface;
                // A library declaration with a single member holds nothing beyond its root, so no
                // sections are copied.
                if (sourceDecl.RootPart.TotalMemberCount == 1)
                {
                    // empty optimized block, nothing to copy
                    return;
                }

                membersToRename = CreateAndCopyOptimizedOBSections(decl, (MemberStructuralView)varView, sourceDecl);
            }

            // Renaming runs in its own transaction after the copy transaction has closed, so the
            // copied members already exist when they are looked up by ID.
            RenameMembers(decl, membersToRename);
        }

        /// <summary>
        /// optimzied ob -> standard ob
        /// </summary>
        private static void SwitchObToClassic(IDeclaration decl)
        {
            // Unlike GetOBData callers elsewhere, ob is dereferenced without a null check, so the
            // block is expected to be an OB with OB data.
            var ob = (decl.BlockLogicObject as IPlusCodeBlock)?.OBData as IPlusOBDataInternal;
            if (ob.OBInterfaceKind == OBInterfaceKind.OBInterfaceKindStandard)
            {
                // An OB that is already standard only needs offsets and timestamps refreshed when
                // it has offsets and the root still carries the symbolic-member context.
                if (decl.HasOffsets
                    && decl.RootPart.Has(InterfaceContext.MemberAsSymbol)) // otherwise no SW indexes have to be removed
                {
                    decl.StorageManager.UpdateTimeStamps(Timestamps.MemberModified);
                    TouchOffsets(decl, DeclarationChanges.Structural, Section.Input);
                }
                return;
            }
            ob.SetOBInterfaceType(OBInterfaceKind.OBInterfaceKindStandard);

            TouchOffsets(decl, DeclarationChanges.Structural, Section.Input);

            List<KeyValuePair<MemberID, MemberID>> membersToRename = null;
            using (decl.Transaction())
            {
                // 1 Remove the optimzied section.
                RemoveOptimizedOBSections(decl);

                IIECPLObject idbObject = GetLibOB(decl, OBInterfaceKind.OBInterfaceKindStandard);
                if (idbObject != null)
                {
                    var sourceView = idbObject.BlockInterface.CreateStructuralView(ViewElements.AnyWithComment);
                    var destView = decl.CreateStructuralView(ViewElements.AnyWithComment);
                    // Only the temp section of the standard library OB is copied; the optimized
                    // sections were removed just before.
                    membersToRename = CopySection(sourceView, destView, Section.Temp);
                }
            }

            RenameMembers(decl, membersToRename);
        }

        /// <summary>
        /// switches the OB interface to the optimized type or back to the type without optimized sections
        /// </summary>
        private static void UpdateOptimizedOBInterface(IDeclaration decl, bool toImproved)
        {
            var ob = GetOBData(decl);
            ob.SetOBInterfaceType(toImproved ? OBInterfaceKind.OBInterfaceKindOptimized
                                                : OBInterfaceKind.OBInterfaceKindNone);

            TouchOffsets(decl, DeclarationChanges.Structural, Section.Input);

            List<KeyValuePair<MemberID, MemberID>> membersToRename = null;
            using (decl.Transaction())
            {
                // 1 Remove the optimzied section.
                RemoveOptimizedOBSections(decl);

                IIECPLObject idbObject = GetLibOB(decl, toImproved ? OBInterfaceKind.OBInterfaceKindOptimized
                                                                    : OBInterfaceKind.OBInterfaceKindNone);
                if (idbObject == null)
                {
                    // Unlike the symbolic switch, a missing library OB here raises an exception.
                    throw new BlockInterfaceException("Could not get the OB from lib!!!");
                }

                var sourceView = idbObject.BlockInterface.CreateStructuralView(ViewElements.AnyWithComment);
                var destView = decl.CreateStructuralView(ViewElements.AnyWithComment);
                membersToRename = CopySection(sourceView, destView, Section.Temp);

                if (toImproved)
                {
                    // 2 create the optimized sections [Input], [Output] and [InOut] and copy them
                    var improvedOBSectionsToRename =
                        CreateAndCopyOptimizedOBSections(decl, (MemberStructuralView)destView,
                            Utilities.GetDeclaration(sourceView));
                    // Rename pairs from the temp copy and from the optimized sections are merged
                    // into one list; either part may be null.
                    if (improvedOBSectionsToRename != null)
                    {
                        if (membersToRename == null)
                        {
                            membersToRename = improvedOBSectionsToRename;
                        }
                        else
                        {
                            membersToRename.AddRange(improvedOBSectionsToRename);
                        }
                    }
                }
            }
            RenameMembers(decl, membersToRename);
        }

        private static IPlusOBDataInternal GetOBData(IDeclaration decl)
        {
            var ob = (decl.BlockLogicObject as IPlusCodeBlock)?.OBData as IPlusOBDataInternal;
            return ob;
        }

        public static void UpdateIDB(IStorageManager storageManager, bool symbolicAccess)
        {
            IDeclaration decl = storageManager.Declaration;
            // Non-block logic objects are left unchanged.
            if(!(decl.BlockLogicObject is IBlock iDbObject))
            {
                return;
            }

            // The BlockLogicObject have to be changed before the declaration is loaded, because
            // the DB member context is build depends on the symbolic or classic access attribute of the BlockLogicObject
            iDbObject.SetBlockAttribute(BlockAttribute.SymbolicAccess, symbolicAccess);

            // must be called during loading to refresh SAO correcty
            decl.RefreshSymbolicAccessOnly(true);

            // Update WA memory size if necessary
            storageManager.GetExtensionMemoryManager(create: false)?.ReloadFromStorage(fromDisk: false);
        }

        /// <summary>
        /// Return the lib object for the specified type name.
        /// </summary>
        /// <param name="typeName">the name of the type for which we should find the specified object(Must be a OB block).</param>
        /// <returns>Return the object for the specified type name and the object type. return null if  not found.</returns>
        private static IIECPLObject GetLibOB(IDeclaration decl, OBInterfaceKind typeName)
        {
            var ob = GetOBData(decl);
            var obType = ob?.OBType;
            var obTypes = obType?.OBInterfaceTypes ?? new List<OBInterfaceType>();
            // The library number for the requested kind comes from the OB type's interface list;
            // -1 means the kind is not offered, and a missing OB type gives an empty list.
            int obNo = GetObNo(obTypes, typeName.ToString());
            if (obNo < 0)
            {
                return null;
            }

            var libService = decl.GetService<VELVOTROLibraryService>();
            var retObj = libService.FindBlock(BlockClass.Organization, obNo, decl.Target);
            return retObj.GetIECPLObject();
        }

        private static int GetObNo(IEnumerable<OBInterfaceType> obTypes, string typeName)
        {
            foreach (OBInterfaceType currentType in obTypes)
            {
                // Unlike the copy check, this comparison is case-sensitive.
                if (currentType.typename == typeName)
                {
                    return currentType.librarynumber;
                }
            }
            return -1;
        }

        /// <summary>
        /// Remove all the optimized OB sections - in/out/inout -- if any.
        /// </summary>
        /// <param name="decl">The OB declaration.</param>
        private static void RemoveOptimizedOBSections(IDeclaration decl)
        {
            var part = (XmlBlockPart)decl.RootPart;

            part.RemoveSection(Section.Input);
            part.RemoveSection(Section.Output);
            part.RemoveSection(Section.InOut);
        }

        /// <summary>
        /// Create the optimized sections [Input] [Output] [InOut] in dest OB, and copy the optimized Section from sourceDecl. 
        /// </summary>
        /// <param name="dest">The dest OB.</param>
        /// <param name="destView">The structural view of the dest OB.</param>
        /// <param name="sourceDecl">The improved OB declaration. These opt sections will be copied.</param>
        /// <returns> the member id pair which needed to be renamed after copy the sections. </returns>
        private static List<KeyValuePair<MemberID, MemberID>> CreateAndCopyOptimizedOBSections(
            IDeclaration dest,
            MemberStructuralView destView,
            IDeclaration sourceDecl)
        {
            IMemberStructuralView optView =
                sourceDecl.CreateStructuralView(ViewElements.AnyWithComment);

            List<KeyValuePair<MemberID, MemberID>> retVal = null;

            // copy the input section
            if (sourceDecl.GetSection(Section.Input) != null)
            {
                // The position argument fixes the section order as Input, Output, InOut at the
                // head of the block.
                retVal = CreateAndCopySection(dest, destView, optView, Section.Input, 0);
            }
            // output section
            if (sourceDecl.GetSection(Section.Output) != null)
            {
                var outputRenameMembers = CreateAndCopySection(dest, destView, optView, Section.Output, 1);

                if (outputRenameMembers != null)
                {
                    if (retVal == null)
                    {
                        retVal = outputRenameMembers;
                    }
                    else
                    {
                        retVal.AddRange(outputRenameMembers);
                    }
                }
            }
            // inout section
            if (sourceDecl.GetSection(Section.InOut) != null)
            {
                var inOutRenameMembers = CreateAndCopySection(dest, destView, optView, Section.InOut, 2);

                if (inOutRenameMembers != null)
                {
                    if (retVal == null)
                    {
                        retVal = inOutRenameMembers;
                    }
                    else
                    {
                        retVal.AddRange(inOutRenameMembers);
                    }
                }
            }
            return retVal;
        }

        private static List<KeyValuePair<MemberID, MemberID>> CreateAndCopySection(IDeclaration dest,
            MemberStructuralView destView, IMemberStructuralView sourceView, Section section, int position)
        {
            XmlBlockPart part = (XmlBlockPart)dest.RootPart;
            var line = part.AddSection(section, position);

            List<KeyValuePair<MemberID, MemberID>> retVal;
            // Copying into the new section needs the read-only lock of the destination lifted.
            using (dest.UnlockReadonly())
            {
                retVal = CopySection(sourceView, destView, section);
            }

            SectionMember newMember = new SectionMember(destView, line);
            // Listeners learn of the new section only after its members are copied.
            dest.EventBroker.RaiseAddedEvent(dest.MemberID, newMember, EventCause.CreationCauseGui);
            return retVal;
        }

        private static List<KeyValuePair<MemberID, MemberID>> CopySection(IMemberStructuralView sourceView,
            IMemberStructuralView destView, Section section)
        {
            // The library view is only read here, so versioning checks are disabled for it.
            sourceView.DisableVersioningChecks = true;
            sourceView.SwitchViewElements(ViewElements.NameTag, true);

            IMember srcScope = sourceView.Children.GetBySection(section);
            // A library OB without members in this section yields null, and callers treat null as
            // nothing to rename.
            if (srcScope.ChildrenCount == 0)
            {
                //optimzied block has no default section -> nothing to copy
                return null;
            }

            IMember destScope = destView.Children.GetBySection(section);
            List<KeyValuePair<MemberID, MemberID>> retVal = null;

            // Name tagging is switched off while inserting and switched back on at the end.
            destView.SwitchViewElements(ViewElements.NameTag, false);
            int i = 0;
            foreach (IMember libChild in srcScope)
            {
                var member = destScope.Children.Insert(i++, new CreationParameters(libChild.Name, libChild.TypeName)
                {
                    CommentText = libChild.Comment,
                    IsUserReadOnly = libChild.IsUserReadOnly,
                    IsUserDeletable = libChild.IsUserDeletable,
                });

                // The inserted member got a different name because the destination already held a
                // member named like the library one; the pair is stored so RenameMembers can swap
                // the names back afterwards.
                if (member.Name != libChild.Name)
                {
                    if (retVal == null)
                    {
                        retVal = new List<KeyValuePair<MemberID, MemberID>>(4);
                    }

                    var destChild = destView.Children[libChild.Name];
                    retVal.Add(new KeyValuePair<MemberID, MemberID>(member.MemberID, destChild.MemberID));
                }
            }
            destView.SwitchViewElements(ViewElements.NameTag, true);
            return retVal;
        }

        /// <summary>
        /// changes the name of the given pairs.  
        /// </summary>
        /// <param name="decl">the opt OB.</param>
        /// <param name="membersToRename">a list of key, value pair is used to rename the members within the block.</param>
        private static void RenameMembers(IDeclaration decl,
            List<KeyValuePair<MemberID,MemberID>> membersToRename)
        {
            if (membersToRename == null ||
                membersToRename.Count == 0)
            {
                return;
            }

            using (decl.Transaction())
            {
                var declView = decl.CreateStructuralView(
                    ViewElements.DefaultInterfaceView | ViewElements.Comment);
                foreach (var renamedPair in membersToRename)
                {
                    var memberToRename = declView.Find(renamedPair.Key);
                    var memberWithName = declView.Find(renamedPair.Value);

                    string newName = memberWithName.Name;
                    string curName = memberToRename.Name;
                    // A temporary name is set first so the two members never hold the same name at
                    // once; swapping names directly would collide with the existing member.
                    memberToRename.Name = "<<<$$$$temporary$$$$>>";
                    memberWithName.Name = curName;
                    memberToRename.Name = newName;
                }
            }
        }

        /// <summary>
        /// This method is called, when an interface is changed/saved.
        /// 
        /// a) Refresh offsets and validate the SW index.   
        /// b) set the timestamps
        /// </summary>
        /// <param name="decl"></param>
        /// <param name="changes"></param>
        /// <param name="section"></param>
        private static void TouchOffsets(IDeclaration decl,
                                         DeclarationChanges changes,
                                         Section section)
        {
            // The symbolic-member context is set before the timestamps and offsets are refreshed,
            // so they see the new addressing mode; its own event is suppressed because an
            // offsets-changed event is raised at the end.
            SetOwnSymbolicAccessFlag(decl, raiseEvent: false);
            UpdateAttributesRelatedToMemberAddressing(decl);
            decl.UpdateTimeStamps(changes, section, null, checkDirtyParts: false);
            OffsetCalculatorFactory.Instance.ResetBaseOffsets(decl, false);
            decl.EventBroker.RaiseOffsetsChangedEvent(EventCause.DeltaUpdate);
        }

        private static void SetOwnSymbolicAccessFlag(IDeclaration decl, bool raiseEvent)
        {
            IInterfaceVersionData versionData;
            IStorageManager manager = decl.StorageManager;
            if (decl.IsInstanceDB)
            {
                // Instance DBs keep their version data on the real root object; other blocks first
                // get a free version element before their root version data is written.
                versionData = manager.RealRootObject.GetRootData();
            }
            else
            {
                VersionElementWorkflowHandler.Instance.GetFreeVersionElement(manager, null, false);
                versionData = manager.Root.VersionData;
            }
            versionData.SetContext(InterfaceContext.MemberAsSymbol, decl.TypeData.IsSymbolicAccessBlock);
            if (raiseEvent)
            {
                decl.EventBroker.RaiseOffsetsChangedEvent(EventCause.DeltaUpdate);
            }
        }

        public static void UpdateAttributesRelatedToMemberAddressing(IDeclaration decl)
        {
            var parts = decl.StorageManager.AllParts;
            // With no loaded parts only the fixed remanence of the member context is refreshed.
            if (parts.Count == 0)
            {
                // Refresh fixed remanence of member context
                decl.GetChildMemberContext().UpdateFixedRemanence();
                return;
            }

            decl.RootPart.LoadSubParts(false);

            // Several parts can share one member context; the set ensures each context updates its
            // fixed remanence only once.
            var handledContext = new HashSet<MemberContext>();
            foreach (IXmlPartBase part in parts)
            {
                var structPart = part as XmlStructuralPartBase;
                if (structPart != null)
                {
                    UpdateContextInOffsetStorage(structPart);

                    MemberContext memberContext = structPart.MemberContext;
                    // Contexts whose declaration is no longer alive are skipped for remanence and
                    // byte-bool updates.
                    if (memberContext != null && memberContext.Declaration.IsAlive)
                    {
                        UpdateFixedRemanenceInMemberContext(handledContext, memberContext);

                        // Update bytebool
                        UpdateByteBool(decl, part);
                    }
                }
            }
        }

        private static void UpdateContextInOffsetStorage(XmlStructuralPartBase structPart)
        {
            structPart.RefreshOffsetStorage();
        }

        private static void UpdateFixedRemanenceInMemberContext(HashSet<MemberContext> handledContext,
            MemberContext memberContext)
        {
            if (!handledContext.Contains(memberContext))
            {
                handledContext.Add(memberContext);
                memberContext.UpdateFixedRemanence();
            }
        }

        private static void UpdateByteBool(IDeclaration decl, IXmlPartBase part)
        {
            var structPart = part as XmlStructuralPartBase;
            MemberContext ctx = structPart?.MemberContext;
            if (ctx == null)
            {
                return;
            }

            bool byteBool = decl.Features.SupportsByteBool;
            // Byte bool is updated only on targets that support it, for non-empty parts outside
            // library types, and never on the block part itself.
            if (byteBool
                && (structPart.TotalMemberCount != 0)
                && !ctx.InsideLibraryType
                && !(part is XmlBlockPart)
                )
            {
                foreach (XmlPartLine linePart in structPart.LineCollection)
                {
                    linePart.UpdateByteBool();
                }
            }
        }

        private static void RaiseGlobalRemanenceChange(IDeclaration decl)
        {
            decl.EventBroker.RaiseChangedEvent(MemberID.Root,
                MemberProperty.Remanence, EventCause.CreationCauseGui);
        }
        private static void ResetExtensionMemory(IDeclaration decl)
        {
            bool isSymbolic = decl.SymbolicAccessOnly;
            ExtensionMemoryManager emManager
                = decl.StorageManager.GetExtensionMemoryManager(create: true);
            // When no manager exists, a symbolic block initializes its extension memory from the
            // root part instead; a classic block needs nothing.
            if(emManager != null)
            {
                emManager.Reset(isSymbolic);
            }
            else if (isSymbolic)
            {
                // possibly no member relevant for an extension memory exists (yet/anymore)
                decl.RootPart.InitExtensionMemory( decl );
            }
        }

        #endregion
    }
}
