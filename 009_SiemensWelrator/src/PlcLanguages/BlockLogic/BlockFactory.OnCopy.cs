/*
 * Adapts a block that has just been copied, pasted, moved or created as a type instance so that it
 * fits the PLC family and environment it landed in. The static OnCopy helpers each take the source
 * object, the new target object and the destination PLC info. They rewrite the load type, target
 * group, download timestamps, loadable binaries, interface offsets, OB events, PIP and OB constant
 * tags of the copy. Several helpers delete a linked loadable binary whose type does not match the
 * destination family, mark all compile artifacts as needed, and pass that outcome to
 * BlockUtil.ResetBlockInterfaceOffsets, so binary removal must come before the offset reset.
 * OnCanCopy gates copies only by unit rules, and OnMove re-adds event links kept in m_EventObject
 * under the moved object's id and then drops that entry.
 */
using static Siemens.Automation.CommonServices.Library.LogicObjectExtensions;
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.DomainModel;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.BusinessLogic;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Welrator.Lang.Blocks.DOL.OB;
    using Siemens.Welrator.Lang.Blocks.DOLExternal;
    using Siemens.Welrator.Lang.Library.SystemLibrary.DOL;
    using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.AccessViaTarget;
    using Siemens.Welrator.Lang.Make;
    using Siemens.Welrator.Lang.MemberInformation;
    using Siemens.Welrator.Lang.Model;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.Model.Structures;
    using Siemens.Welrator.Lang.PLInterface;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface;
    using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprints;
    using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;
    using Siemens.Welrator.PlcLanguages.BlockLogic.LocalizedSymbolics;
    using Siemens.Welrator.PlcLanguages.Fingerprints;
    using Siemens.Welrator.PlcLanguages.LibraryTypes;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using System.Collections.Generic;
    using System.Linq;

    using System;

    using Action = Siemens.Automation.ObjectFrame.Meta.Action;

    /// <summary>
    /// This class implements the hooks for copy&amp;paste, move and typeinstance
    /// </summary>
    internal partial class BlockFactory :
        IBlockLookupLegacy,
        IBlockEventsLegacy,
        IObjectChangedHook,
        ICoreHook,
        IDeletingHook,
        IDeleteHook,
        ICommandTarget,
        IBusinessLogicObjectFactory,
        IDlc,
        IBlockServiceInternal,
        IBlockService,
        IBlockFactoryLegacy,
        ICopyHook,
        ICanCopyHook,
        IMoveHook,
        ICanMoveHook,
        ICheckRepairHook,
        IIecplObjectReleaseState
    {
        /// <summary>
        /// Sets the target family attribute of the copied object
        /// </summary>
        private static void OnCopyAddTargetFamilyAttribute(ICoreObject sourceObject, ICoreObject targetObject, VELVOTROInfo targetPLC)
        {
            // Library objects keep whatever TargetFamily they already carry; the attribute is only
            // written for objects inside a project.
            if (IecplUtilities.IsInsideLibaryEnvironment(targetObject))
            {
                return; //  nothing to do if object is in library
            }

            IGenericAttributeSet attributeSet = targetObject.GetIECPLExpandoData();
            object attrValue = attributeSet.GetAttribute("TargetFamily");
            // attrTargetPLC starts as the destination PLC and may be replaced by the source's PLC
            // below; whichever it ends as decides the stored family.
            VELVOTROInfo attrTargetPLC = targetPLC;

            // An existing TargetFamily is overwritten only on user data types; any other block
            // that already has the attribute keeps its value and the method returns without
            // writing.
            if (null != attrValue)
            {
                if (!targetObject.IsTypeOf(UserTypeData.FullName))
                {
                    return;
                }
            }
            else
            {
                // use original PLC to determine target
                if (!IecplUtilities.IsInsideLibaryEnvironment(sourceObject))
                {
                    // With no attribute yet and a project source, the family is taken from the
                    // source's software target, not the destination; a library source falls back
                    // to targetPLC.
                    attrTargetPLC = GetSwTarget(sourceObject);
                }
            }

            // The attribute stores the PlcScope in its string form, so a UDT pasted into a Plus
            // PLC with an old value gets the Plus scope string written over it.
            PlcScope thePlcScope = attrTargetPLC.PlcScope;
            attributeSet.SetAttribute("TargetFamily", thePlcScope.AsString());
        }

        /// <summary>
        /// Flips the load type and target group of a copied block to the destination family and,
        /// for OBs, repairs the linked events; block types outside the listed classes are left
        /// untouched.
        /// </summary>
        private static void OnCopyDoBlockAdaptation(
            ICoreObject sourceObject,
            IGeneralBlockSourceData targetBlockSourceData,
            VELVOTROInfo targetPLC)
        {
            var targetObject = targetBlockSourceData.CoreObject;
            var thisBlockClass = targetBlockSourceData.BlockType;
            // Logic blocks, functions and data blocks share one rule, while organization blocks
            // get their own branch further down.
            if (thisBlockClass == BlockClass.LogicBlock.ToBlockType()
                || thisBlockClass == BlockClass.Function.ToBlockType()
                || thisBlockClass == BlockClass.DataBlock.ToBlockType())
            {
                var loadTypeAttribute = targetObject.GetAttributeSet<ILoadObject>();

                // The comparisons ignore case, so a stored "plusblock" also converts; any load
                // type other than the two named values is left as it is.
                if (targetPLC.IsClassicPLC)
                {
                    // load type PLUSBLOCK -> S7BLOCK
                    if (loadTypeAttribute.LoadType.Equals("PLUSBLOCK", StringComparison.OrdinalIgnoreCase))
                    {
                        loadTypeAttribute.LoadType = "S7BLOCK";
                    }

                    // TargetGroup PLUS_LIB -> PLUS
                    if (targetBlockSourceData.TargetGroup == Siemens.Welrator.Lang.Model.Blocks.TargetGroup.PlusLib)
                    {
                        targetBlockSourceData.TargetGroup = Siemens.Welrator.Lang.Model.Blocks.TargetGroup.Plus;
                        // The instance-update flag on the block's target is raised only when the
                        // target group actually changed, so dependent instances get refreshed just
                        // in that case.
                        targetObject.GetTarget().SetNeedsInstanceUpdate(true);
                    }
                }
                else
                {
                    // load type S7BLOCK -> PLUSBLOCK
                    if (loadTypeAttribute.LoadType.Equals("S7BLOCK", StringComparison.OrdinalIgnoreCase))
                    {
                        loadTypeAttribute.LoadType = "PLUSBLOCK";
                    }

                    // TargetGroup PLUS -> PLUS_LIB
                    if (targetBlockSourceData.TargetGroup == Siemens.Welrator.Lang.Model.Blocks.TargetGroup.Plus)
                    {
                        targetBlockSourceData.TargetGroup = Siemens.Welrator.Lang.Model.Blocks.TargetGroup.PlusLib;
                        targetObject.GetTarget().SetNeedsInstanceUpdate(true);
                    }
                }
            }
            else if (thisBlockClass == BlockClass.OrganizationBlocks.ToBlockType())
            {
                // A classic destination needs no OB adaptation, so the method returns before any
                // event handling.
                if (targetPLC.IsClassicPLC)
                {
                    // nothing to do
                    return;
                }

                // Only a Plus-scoped destination whose copy is not already PlusLib is converted by
                // AdaptPlusFromClassicOB.
                if (targetBlockSourceData.TargetGroup != TargetGroup.PlusLib && targetPLC.PlcScope == PlcScope.PlusPLC)
                {
                    // adapt new OB to Plus
                    AdaptPlusFromClassicOB(targetBlockSourceData);
                }

                // Possibly the event is missing
                // if: Copy an OB from a V1.0 target
                // Copy an OB from a V1.0 Errorhandling OB, but is No errorhandling OB !
                // Copy an OB from a XR4 target
                VELVOTROInfo sourceSwTarget = GetSwTarget(sourceObject); // This is null, if it is in library
                // Event repair runs when the source has no software target (null) or is itself a
                // Plus PLC; a classic source skips this block entirely.
                if (sourceSwTarget == null || sourceSwTarget.IsPlusPLC)
                {
                    var obManager = new OBInfoManager(targetObject.GetWorkingContext());
                    ICoreObjectCollection blkEvent = obManager.GetEvents(targetObject);
                    // With no linked event, a handler event is created and the OB interface
                    // attributes are refreshed from the same manager before anything reads them
                    // again.
                    if (blkEvent.Count == 0)
                    {
                        obManager.AddEventHandler(targetObject);

                        // Update information in OB Variable Interface
                        OrganisationBlockCreationUtil.SetAttributesOfOrganisationblock(targetObject.GetIECPLObject() as IPlusCodeBlock, obManager);

                        // Only when source and destination share one PlcScope does the first new
                        // event inherit LastModified from the first source event, and both
                        // collections must hold at least one event for that copy.
                        if (sourceSwTarget != null && sourceSwTarget.PlcScope == targetPLC.PlcScope)
                        {
                            // Events are read again because AddEventHandler changed the set that
                            // was fetched before it.
                            blkEvent = obManager.GetEvents(targetObject);
                            var srcEvents = obManager.GetEvents(sourceObject);
                            if (srcEvents.Count >= 1 && blkEvent.Count >= 1)
                            {
                                var srcAttribute = srcEvents[0].GetAttributeSet<IOrganizationBlockEventDataAttributes>();
                                blkEvent[0].GetAttributeSet<IOrganizationBlockEventDataAttributes>().LastModified = srcAttribute.LastModified;
                            }
                        }
                    }
                    else
                    {
                        // Mark Event as new (Download-Time null) if it was already existent
                        foreach (ICoreObject tmp in blkEvent)
                        {
                            // Null entries in the event collection are skipped; each remaining
                            // event gets a download time of tick 0 in UTC.
                            if (tmp != null)
                            {
                                tmp.SetEventDownloadTime(new DateTime(0L, DateTimeKind.Utc));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adapts a copied user data type: family-dependent load type, target group and binaries,
        /// then number, protection and interface offsets, and finally the generic copy hook.
        /// </summary>
        private static void OnCopyUserTypeData(
            Action action,
            ICoreObject sourceObject,
            ICoreObject targetObject,
            VELVOTROInfo targetPLC,
            ICopyContext copyContext)
        {
            var blkAttribute = targetObject.GetAttributeSet<IGeneralBlockSourceData>();
            bool binariesAreDeleted = false;
            var loadTypeAttribute = targetObject.GetAttributeSet<ILoadObject>();
            // A Plus destination gets load type PLUSBLOCK, group PlusLib, a last-download time of
            // tick 0 and the MDD-related adaptations done in OnCopyAdaptUdtForMddRelevantChanges.
            if (targetPLC.IsPlusPLC)
            {
                loadTypeAttribute.LoadType = "PLUSBLOCK";
                blkAttribute.TargetGroup = Siemens.Welrator.Lang.Model.Blocks.TargetGroup.PlusLib;
                targetObject.GetIECPLObject().TimeStamps.LastDownload = new DateTime(0L, DateTimeKind.Utc);
                OnCopyAdaptUdtForMddRelevantChanges(sourceObject, targetObject);
            }
            else // target is class XR PLC
            {
                // Any other destination gets an empty load type and group Plus, and its loadable
                // binary is checked below.
                loadTypeAttribute.LoadType = string.Empty;
                blkAttribute.TargetGroup = Siemens.Welrator.Lang.Model.Blocks.TargetGroup.Plus;

                // remove possibly existing Plus Type
                var loadable = targetObject.GetFirstLinkedObject(Parent4LoadableBinaryData.LoadableBinaries);
                // Only the first linked loadable binary is inspected; when none is linked,
                // binariesAreDeleted stays false.
                if (loadable != null)
                {
                    // An exact LoadablePlusDataTypeData binary is deleted and all compile
                    // artifacts are marked as needed; any other binary type stays, with only its
                    // download time cleared.
                    if (loadable.IsExactTypeOf(LoadablePlusDataTypeData.TypeId))
                    {
                        loadable.Delete();
                        blkAttribute.CompileArtifacts = CompileNeededFor.All;

                        // binary is removed
                        binariesAreDeleted = true;
                    }
                    else
                    {
                        loadable.GetAttributeSet<IGeneralBlockResultData>().DownloadTime = DateTimeExtensions.Empty;
                    }
                }
            }

            int sourceNumber = sourceObject.GetAttributeSet<IGeneralBlockSourceData>().Number;
            int targetNumber = blkAttribute.Number;
            // When the copy received a different number and neither side is linked as the visible
            // part of a library type, the interface-recalc timestamp is set to the default
            // DateTime and the make-block flag is cleared.
            if (sourceNumber != targetNumber &&
                !sourceObject.HasLinks(IECPLLibraryTypeData.VisiblePartInverse) &&
                !targetObject.HasLinks(IECPLLibraryTypeData.VisiblePartInverse))
            {
                var iecplObject = targetObject.GetIECPLObject();
                iecplObject.TimeStamps.Set(TimestampType.RecalcInterfaceMade, new System.DateTime());
                iecplObject.BuildInfo.SetMakeBlock(false);
            }

            // Local block protection is reset on copy
            ICoreAttributes coreAttribute = targetObject.GetCoreAttributes();
            // Only active know-how protection is reset; other protection modes are carried over,
            // and Protection and IsKnowHowProtected are cleared together so they agree.
            if (coreAttribute.Protection == ProtectionMode.KnowHowProtectionActive)
            {
                coreAttribute.Protection = ProtectionMode.NoProtectionActive;
                coreAttribute.IsKnowHowProtected = false;
            }

            // The offset reset runs after the binary check so that it is told whether this copy
            // lost its binary; ExecuteCopyHook then runs last, on the fully adapted object.
            BlockUtil.ResetBlockInterfaceOffsets(sourceObject, targetObject,
                BlockClass.ProgUnit, binariesAreDeleted);
            ExecuteCopyHook(action, sourceObject, targetObject, copyContext);
        }

        /// <summary>
        /// Handles a copied data block: drops a loadable binary of the wrong family, resets its
        /// download time and offsets, and syncs the root tag.
        /// </summary>
        private static void OnCopyDatablockData(
            ICoreObject sourceObject,
            ICoreObject targetObject,
            VELVOTROInfo targetPLC)
        {
            bool binariesAreDeleted = false; // Remove LoadablePlusData and set Compile Artifacts

            using (ICoreObjectCollection linkedSet = targetObject.GetLinkedObjects(Parent4LoadableBinaryData.LoadableBinaries, GetLinkedObjectsFlags.DoNotIncludeDeleted))
            {
                // Acts only when exactly one non-null, non-deleted loadable binary is linked; zero
                // or several binaries are left alone.
                if (null != linkedSet && linkedSet.Count == 1 && null != linkedSet[0])
                {
                    // A classic destination drops a LoadablePlusData binary and any other
                    // destination drops LoadableSWObjectS7Data; for example, a DB pasted into a
                    // classic PLC that carries LoadablePlusData loses it and gets CompileArtifacts
                    // set to All.
                    binariesAreDeleted = targetPLC.IsClassicPLC ? linkedSet[0].IsTypeOf(LoadablePlusData.FullName) : linkedSet[0].IsTypeOf(LoadableSWObjectS7Data.FullName);

                    if (binariesAreDeleted)
                    {
                        linkedSet[0].Delete();
                        targetObject.GetAttributeSet<IGeneralBlockSourceData>().CompileArtifacts = CompileNeededFor.All;
                    }
                }
            }

            // The cast requires the target's IECPL object to be an IDataBlock; anything else
            // throws InvalidCastException here.
            IDataBlock blk = (IDataBlock) targetObject.GetIECPLObject();
            blk.TimeStamps.LastDownload = new DateTime(0L, DateTimeKind.Utc);

            // Offsets are reset before the root tag is synchronized with the instance data, so the
            // sync sees the reset interface.
            BlockUtil.ResetBlockInterfaceOffsets(sourceObject, targetObject, BlockClass.DataBlock, binariesAreDeleted);

            // Synchronize root tag with instance data
            InstanceDBUtil.SynchronizeRootTag(blk);
        }

        /// <summary>
        /// Sets up PIP and event data for a copied OB, using the OB type of the source or of the
        /// target, depending on where each one lives.
        /// </summary>
        private static void HandlePipAndEventOnCopyCodeBlockData(
            ICoreObject sourceObject,
            ICoreObject targetObject,
            ICopyContext copyContext)
        {
            ICoreObject obTypeSource;
            // A project source with a known OB type is used for the lookup, otherwise the target;
            // a library source falls back to the target only when the target is outside the
            // library, and both inside the library means nothing to do.
            if (!IecplUtilities.IsInsideLibaryEnvironment(sourceObject))
            {
                var tagetObtype = OBEventUtil.GetOBType(sourceObject.GetIECPLObject());
                if (null != tagetObtype)
                {
                    obTypeSource = sourceObject;
                }
                else
                {
                    obTypeSource = targetObject;
                }
            }
            else if (!IecplUtilities.IsInsideLibaryEnvironment(targetObject))
            {
                obTypeSource = targetObject;
            }
            else
            {
                return;
            }

            var obType = OBEventUtil.GetOBType(obTypeSource.GetIECPLObject());
            // Without an OB type, or when the target was already deleted during the copy, there is
            // nothing to adapt.
            if (null == obType || targetObject.IsDeleted)
            {
                return;
            }

            var action = copyContext.Action;
            // Any action other than TypeInstance is handled as a plain copy.
            if (action != Action.TypeInstance) // copy
            {
                IPlusCodeBlock plc = (IPlusCodeBlock) targetObject.GetIECPLObject();
                var obData = plc.OBData;

                // Synchronize PIP, special PIPs
                if (obData.PIP != obType.PipDefault)
                {
                    // RecalcPIPMade is stamped with the current time only when the PIP actually
                    // differs from the OB type default, so an unchanged PIP leaves the timestamp
                    // alone.
                    plc.TimeStamps.Set(TimestampType.RecalcPIPMade, DateTimeExtensions.EnhancedUtcNow);
                    obData.PIP = obType.PipDefault;
                }

                // Initialize attribute SyncCycleObAllowedPIP with default value
                if (obData.Kind == OBKind.SyncCycleOb)
                {
                    // A synchronous-cycle OB gets SyncCycleObAllowedPIP set to a blob built from
                    // the single-entry list {65535u}, replacing whatever value was copied.
                    var value = OBEventUtilities.InitializeBinaryBlobFromPipList(new List<uint> { 65535u });
                    plc.SetExpandoBlockAttribute("SyncCycleObAllowedPIP", value);
                }
            }
            else // type instance
            {
                // For type instances, each event handled by the source is looked up by id in the
                // target's context; only those found there and typed HwProcessEvent are linked, so
                // unmatched events are dropped.
                var links = ControllerEventHandlerData.HandledEvent;
                using (ICoreObjectCollection linkedSet = sourceObject.GetLinkedObjects(links, GetLinkedObjectsFlags.DoNotIncludeDeleted))
                {
                    foreach (ICoreObject coreObj in linkedSet)
                    {
                        ICoreObject ctx = targetObject.Context.LookupInstance(coreObj.Id);
                        if (ctx != null &&
                            ctx.IsTypeOf(Siemens.Welrator.HwConfiguration.Model.HwProcessEvent.FullName))
                        {
                            targetObject.AddLink(links, ctx);
                        }
                    }

                    return;
                }
            }
        }

        /// <summary>
        /// Entry point for copied code blocks: OB event and PIP handling, binary removal, offset
        /// reset, OB constant copy and, where needed, event adaptation between families.
        /// </summary>
        private static void OnCopyCodeBlockData(
            ICoreObject sourceObject,
            ICoreObject targetObject,
            VELVOTROInfo targetPLC,
            ICopyContext copyContext)
        {
            BlockClass blockType = IEPCLExtensions.GetBlockType(targetObject);
            // Instance blocks return before anything else runs, including the fingerprint
            // invalidation.
            if (blockType == BlockClass.Instance ||
                blockType == BlockClass.FCInstance)
            {
                return; // nothing to do for instances;
            }

            // Every other copied code block gets its VersionControlInterface fingerprint
            // invalidated.
            targetObject.InvalidateFingerprint(FingerprintId.VersionControlInterface);

            VELVOTROInfo sourcePlc = GetSwTarget(sourceObject); // This is null, if it is in library
            bool binariesAreDeleted;
            if (sourcePlc != null)
            {
                bool targetIsPlus = targetPLC.IsPlusPLC;

                // Copy OBxx handling
                if (blockType == BlockClass.OrganizationBlocks)
                {
                    // PIP and event handling runs for OBs only when either the source or the
                    // destination is a Plus PLC.
                    if (targetIsPlus || sourcePlc.IsPlusPLC)
                    {
                        HandlePipAndEventOnCopyCodeBlockData(sourceObject, targetObject, copyContext);
                    }
                }

                // Copying from a classic to a Plus target sets the RecountSymbolInformation
                // expando on the copy.
                if (targetIsPlus &&
                    sourcePlc.IsClassicPLC)
                {
                    // Copy OBIs from classic to plus target: ReCount Symbol information, becauseInstance operand deletion on XR PLCs
                    targetObject.SetIECPLExpandoData("RecountSymbolInformation", true);
                }
            }
            else // source is in library
            {
                // A source without a software target counts as a library source, and its OBs go
                // through InterfaceModelHelper.OnCopyObFromLib instead.
                if (blockType == BlockClass.OrganizationBlocks)
                {
                    InterfaceModelHelper.OnCopyObFromLib(targetObject);
                }
            }

            // Delete binaries if existing
            binariesAreDeleted = RemoveBinaries(targetObject, targetPLC);
            // RemoveBinaries runs first so its result can feed the offset reset; the OB constant
            // is copied after both.
            BlockUtil.ResetBlockInterfaceOffsets(sourceObject, targetObject, blockType, binariesAreDeleted);
            CopyOBConstant(sourceObject, targetObject);

            IIECPLObject targetIECPLObject = targetObject.GetIECPLObject();
            // Events are adapted when there is no IECPL object or when
            // SystemKnowHowProtectedBlockCanBeRecompiled reports false;
            // ResetEventIfCopyBetweenFamilies itself returns early unless the object is an
            // IPlusCodeBlock.
            if (targetIECPLObject == null ||
                SystemKnowHowProtectedBlockCanBeRecompiled(targetIECPLObject) == false)
            {
                ResetEventIfCopyBetweenFamilies(sourceObject, targetObject);
            }
        }

        /// <summary>
        /// Same family rule as for data blocks: a binary of the wrong family is deleted with
        /// CompileArtifacts set to All, while a matching one stays with an empty download time;
        /// returns true only when a binary was deleted.
        /// </summary>
        private static bool RemoveBinaries(ICoreObject targetObject, VELVOTROInfo targetPLC)
        {
            using (ICoreObjectCollection linkedSet = targetObject.GetLinkedObjects(Parent4LoadableBinaryData.LoadableBinaries, GetLinkedObjectsFlags.DoNotIncludeDeleted))
            {
                bool binariesAreDeleted = false;
                if (linkedSet.Count == 1 && null != linkedSet[0])
                {
                    binariesAreDeleted = targetPLC.IsClassicPLC ? linkedSet[0].IsTypeOf(LoadablePlusData.FullName) : linkedSet[0].IsTypeOf(LoadableSWObjectS7Data.FullName);

                    if (binariesAreDeleted)
                    {
                        linkedSet[0].Delete();
                        targetObject.GetAttributeSet<IGeneralBlockSourceData>().CompileArtifacts = CompileNeededFor.All;
                    }
                    else
                    {
                        linkedSet[0].GetAttributeSet<IGeneralBlockResultData>().DownloadTime = DateTimeExtensions.Empty;
                    }
                }

                return binariesAreDeleted;
            }
        }

        /// <summary>
        /// Returns the constant tag's name, or an empty string when the manager is null or it finds
        /// no tag for the object.
        /// </summary>
        private static string GetOBConstantFromManager(IOBConstantManger constantManger, ICoreObject obObject)
        {
            var tag = constantManger?.GetConstantTag(obObject);
            if (tag != null)
            {
                return tag.Name;
            }

            return string.Empty;
        }

        /// <summary>
        /// Gives the copied OB its own constant tag, keeping the source's constant name unless it
        /// is empty or equals the source's default name.
        /// </summary>
        private static void CopyOBConstant(ICoreObject sourceObject, ICoreObject targetObject)
        {
            var targetObToolInterface = targetObject.GetIECPLObject() as IPlusCodeBlock;
            var targetConstantManager = targetObToolInterface?.GetLanguageService<IOBConstantManger>();
            // Only targets whose IECPL object is an IPlusCodeBlock with an IOBConstantManger
            // service take part; all others are skipped.
            if (targetConstantManager != null)
            {
                var sourceConstantManager = GetObManager(sourceObject);
                var constant = GetOBConstantFromManager(sourceConstantManager, sourceObject);
                // When the source manager yields no name, the source's "OB_Constant" expando is
                // used instead, and the target's copy of that expando is cleared.
                if (string.IsNullOrEmpty(constant))
                {
                    constant = sourceObject.GetExpandoAttribute<string>("OB_Constant");
                    targetObject.SetExpandoAttribute("OB_Constant", null);
                }

                // An empty name or one equal to the source's default name leads to a freshly
                // created default tag, so a source still using its default does not pass that
                // exact name on.
                if (string.IsNullOrEmpty(constant) ||
                    sourceConstantManager?.GetDefaultObConstantName(sourceObject) == constant)
                {
                    if (!targetConstantManager.CreateConstantTag(targetObToolInterface))
                    {
                        // Failing to create the tag throws BlockLogicException, which ends the
                        // copy hook for this block.
                        throw new BlockLogicException("Copy hook: Couldn't create constant tag for OB instance");
                    }
                }
                else
                {
                    // Otherwise the tag is created under the name carried over from the source.
                    if (!targetConstantManager.CreateConstantTag(targetObject, constant))
                    {
                        throw new BlockLogicException("Copy hook: Couldn't create constant tag for OB instance");
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for a null object or one that is not an IPlusCodeBlock; otherwise its
        /// IOBConstantManger service.
        /// </summary>
        private static IOBConstantManger GetObManager(ICoreObject obObject)
        {
            var obToolInterface = obObject != null ? obObject.TryGetBlockBL<IPlusCodeBlock>() : null;
            if (obToolInterface == null)
            {
                return null;
            }

            return obToolInterface.GetLanguageService<IOBConstantManger>();
        }

        private static void ResetEventIfCopyBetweenFamilies(ICoreObject sourceObject, ICoreObject targetObject)
        {
            var targetObToolInterface = targetObject.GetIECPLObject() as IPlusCodeBlock;
            var obManager = targetObToolInterface?.GetLanguageService<IOBEventManager>();
            if (obManager != null)
            {
                VELVOTROInfo sourcePlc = GetSwTarget(sourceObject);
                // Events are adapted only when the source has no software target or its PlcScope
                // differs from the target block's PLC; each event of the target is passed to
                // AdaptEventInstanceToTarget.
                if (sourcePlc == null || sourcePlc.PlcScope != targetObToolInterface.PLC.PlcScope)
                {
                    var oBEvents = obManager.GetEvents(targetObject);
                    foreach (ICoreObject ev in oBEvents)
                    {
                        // Delay-Time of the event has to be adapted
                        obManager.AdaptEventInstanceToTarget(ev, targetObToolInterface, true, false);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the target is a system block; such copies are deleted again, while
        /// copy initialization runs in every case where the target has a context.
        /// </summary>
        private static bool OnCopySystemblocks(ICoreObject sourceObject, ICoreObject targetObject)
        {
            bool blockIsSystemBlock = false;

            using (ICoreObjectCollection linkedSet = targetObject.GetLinkedObjects(SWObjectData.IsDerivedFrom, GetLinkedObjectsFlags.DoNotIncludeDeleted))
            {
                // Check whether target object is a system object
                blockIsSystemBlock = 1 == linkedSet.Count;
                // A single IsDerivedFrom link marks a system block; none, or more than one, counts
                // as an ordinary block.
                if (blockIsSystemBlock)
                {
                    // Local copy of system block calls -CreateByCopy-, since copying in a target is not allowed (and
                    // not necessary), since the system object exists in the target, the copied object is deleted
                    // again.
                    if (false == targetObject.IsDeleted && false == targetObject.IsDeleting)
                    {
                        // Deletion is skipped when the target is already deleted or being deleted,
                        // so it is never deleted twice.
                        targetObject.Delete();
                    }

                    // Copying System instructions within Project must not create invalid memberparam refs.
                    Siemens.Welrator.Lang.Library.SystemLibrary.DOL.InstructionProxyBL.InstructionProxyService.CheckAndDeleteInstructionProxy(
                        linkedSet[0]);
                }
            }

            if (null != targetObject.Context)
            {
                // Copy initialization gets the target context id and the source id and runs
                // whether or not the block was a system block.
                PlcLibraryServiceCopyInitialization.ProcessCopyInitialization(
                    targetObject.Context.Id, sourceObject.Id, targetObject);
            }

            return blockIsSystemBlock;
        }

        /// <summary>
        /// Check if target object to be copied/pasted to is a instance-of released version in an outer ContextId.
        /// If so, do not do the copy/paste but show an Message.
        /// </summary>
        /// <returns>True if copy is allowed, false if it should not be executed.</returns>
        private static bool OnCopyLibraryTypeInstance(
            ICoreObject sourceObject,
            ICoreObject targetObject,
            VELVOTROInfo targetPLC,
            Automation.CommonServices.IFeedbackService feedbackService)
        {
            // Copies are refused only for a released library type instance outside the library
            // whose source is a project object or a master copy, and whose version already has
            // more than one instance in the target controller.
            bool canExecute = true;
            Siemens.Automation.CommonServices.Library.IByCopyInstanceObject translocatedObject;
            if (IecplLibraryTypeHelperInternal.IsReleasedLibraryTypeInstance(targetObject, out translocatedObject))
            {
                if (!IecplUtilities.IsInsideLibaryEnvironment(targetObject))
                {
                    // to not have problems during compile we only allow one instance of release per target
                    if (!IecplUtilities.IsInsideLibaryEnvironment(sourceObject) || IecplUtilities.IsInsideMasterCopies(sourceObject))
                    {
                        var version = ((Siemens.Automation.CommonServices.Library.IInstanceObject)translocatedObject).GetVersion();
                        var allInstances = version.GetInstancesInside(targetPLC.ControllerTarget);
                        // For example, pasting a second instance of a released version into a
                        // controller that already holds one yields a count of 2, so the copy is
                        // refused.
                        if (allInstances.Count() > 1)
                        {
                            // don't allow the copy
                            canExecute = false;

                            if (!targetObject.IsDeleted && !targetObject.IsDeleting)
                            {
                                // In case there are at least two objects of the same type in the same place (ControllerTarget)
                                // Relink all references to the newly copied object
                                foreach (var alternativeObject in allInstances)
                                {
                                    // References are moved from the new copy to each other
                                    // instance: type operands first, then related data blocks,
                                    // then related tags.
                                    if (alternativeObject.CoreObject != targetObject)
                                    {
                                        LibraryTypeHelper.RelinkTypeOperandsFromSourceToTarget(targetObject, alternativeObject.CoreObject, true);

                                        using (var relatedDBs = LibraryTypeHelper.GetRelatedDBs(targetObject))
                                        {
                                            LibraryTypeHelper.RelinkDataBlocksFromSourceToTarget(relatedDBs, targetObject, alternativeObject.CoreObject);
                                        }

                                        using (var tags = LibraryTypeHelper.GetRelatedTags(targetObject))
                                        {
                                            LibraryTypeHelper.RelinkTagsFromSourceToTarget(tags, targetObject, alternativeObject.CoreObject);
                                        }
                                    }
                                }

                                var makeCopyOfReleasedInstance = targetObject.GetExpandoAttribute<bool>("MakeCopyOfReleasedInstance");

                                // With MakeCopyOfReleasedInstance set, the instance link is
                                // removed and the type root copied into the project, turning it
                                // into a plain copy that is allowed; otherwise a feedback message
                                // naming the source is shown and the target is deleted.
                                if (makeCopyOfReleasedInstance)
                                {
                                    // Allow copy and switch to copy mode
                                    targetObject.RemoveLink(CoreObject.IsInstanceOf, ((Siemens.Automation.CommonServices.Library.ILogicObject)version).CoreObject);
                                    InterfaceModelHelper.CopyTypeLibRootToProject(targetObject, false);
                                    canExecute = true;
                                }
                                else
                                {
                                    // Create feedback message
                                    Automation.CommonServices.IMessageCell message = feedbackService.CreateMessageCell(
                                        "FeedbackBlocklogic",
                                        "BL_LIBRARY_UTC_ONEINSTANCEPERTARGET",
                                        null,
                                        new Automation.CommonServices.MessageCellParameters(null, sourceObject.GetName()));

                                    // Add message to feedback area
                                    feedbackService.DefaultContext.ActiveMessageList.Add(message);
                                    feedbackService.DefaultContext.MakeMessageListViewsVisible();

                                    targetObject.Delete();
                                }
                            }
                        }
                    }
                }
            }

            // When the copy is allowed and the source is a user library type, the target is marked
            // for MakeTypeInstance.
            if (canExecute &&
                IecplLibraryTypeHelperInternal.IsUserLibType(sourceObject, false))
            {
                // In case of user type within a library all nested user type instances must be marked make on compile
                targetObject.SetMakeLevel(MakeLevel.MakeTypeInstance, true);
            }

            return canExecute;
        }

        /// <summary>
        /// Called before copy/paste, delete, move. In case of copy/paste check it being allowed by unit and environment.
        /// </summary>
        /// <param name="action">
        /// The user action that caused the event.
        /// </param>
        /// <param name="sourceObject">
        /// The source object of the effected relation.
        /// </param>
        /// <param name="targetParent">
        /// The target object of the effected relation.
        /// </param>
        /// <param name="copyContext">
        /// The context in which the copy is executed (same context, other context).
        /// </param>
        /// <returns>
        /// True if action ist allowed, false if action ist denied
        /// </returns>
        bool ICanCopyHook.OnCanCopy(Action action, ICoreObject sourceObject, ICoreObject targetParent, ICopyContext copyContext)
        {
            // Each null argument throws ArgumentNullException before any check runs.
            if (sourceObject == null)
            {
                throw new ArgumentNullException("sourceObject");
            }

            if (targetParent == null)
            {
                throw new ArgumentNullException("targetParent");
            }

            if (copyContext == null)
            {
                throw new ArgumentNullException("copyContext");
            }

            // The result is true unless the target's unit denies the source's unit element.
            return !UnitCopyAndMoveHelper.IsSourceUnitElementDeniedByTargetUnit(sourceObject, targetParent);
        }

        /// <summary>
        /// Called before a Move of an object.
        /// </summary>
        /// <param name="action">
        /// The user action that caused the event.
        /// </param>
        /// <param name="moveObject">
        /// The object that will be moved.
        /// </param>
        /// <param name="copyContext">
        /// A copy context that defines the source and target of the copy processing.
        /// </param>
        void IMoveHook.OnMove(Action action, ICoreObject moveObject, ICopyContext copyContext)
        {
            if (moveObject == null)
            {
                throw new ArgumentNullException("moveObject");
            }

            if (copyContext == null)
            {
                throw new ArgumentNullException("copyContext");
            }

            //ReInitialize Reference of eventObject in move case
            List<ObjectId> blockObjects;
            // Event links recorded for the moved object are added again, each event being looked
            // up by id in the moved object's context.
            if (this.m_EventObject.TryGetValue(moveObject.Id, out blockObjects))
            {
                foreach (ObjectId id in blockObjects)
                {
                    ICoreObject obj = moveObject.Context.LookupInstance(id);
                    moveObject.AddLink(Automation.DomainModel.ControllerEventHandlerData.HandledEvent, obj);
                }
            }

            // The entry is removed afterwards so a later move of the same object does not add the
            // links again.
            if (this.m_EventObject.ContainsKey(moveObject.Id))
            {
                this.m_EventObject.Remove(moveObject.Id);
            }

            // Change the block namespace accordingly to the move target.
            if (moveObject.GetAttributeSet<IGeneralBlockSourceData>().TargetGroup == Siemens.Welrator.Lang.Model.Blocks.TargetGroup.PlusLib)
            {
                // Only PlusLib blocks get their block and type namespace adapted to the move
                // target.
                this.AdaptBlockAndTypeNamespaceHandler.HandleOnMove(moveObject);
            }
        }
    }
}
