/*
 * Detects and applies changes in the external types (referenced blocks, user types and library
 * elements) that a declaration's interface embeds. CollectModifiedTypes walks the external roots
 * of the declaration's root part. It checks each one either as a library element (CheckLibElement)
 * or as a user type (CheckUserType, through PrepareExternal, CanUpdate and DeterminateUpdateKind).
 * For each root that needs work it returns an UpdateInfo carrying UpdateKind flags, and it sets
 * errors and m_Result flags as it goes. The static Update runs that collection inside a
 * transaction and, unless it is only checking, rebinds, remaps and rewrites each changed external
 * type. CanAdaptToEnvironment reuses the same collection in CheckKHP mode and only logs messages
 * to decide whether adaptation is allowed.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using axlbi = Siemens.Welrator.Lang.BlockInterface;

using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Util;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Common._TypeDataImpl;
using Siemens.Welrator.Lang.BlockInterface.Common.Extensions;
using Siemens.Welrator.Lang.Block.Compiler.Data;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.SharedServices;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.Lang.Toolbox.DotNet.Collections;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.MonoStructure;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using BlockAttribute = Siemens.Welrator.PlcLanguages.PLInterface.BlockAttribute;
#endregion

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// Each instance serves one run for one declaration: a static entry point builds it, runs one
    /// collection (and for Update, one apply pass) and drops it. Its lazily filled fields and
    /// m_Result therefore never carry over between runs.
    /// </summary>
    [DebuggerDisplay("ExternalsUpdater({m_Declaration})")]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Scope = "type")]
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Scope = "type")]
    internal sealed class ExternalTypeInstanceUpdater
    {
        /// <summary>
        /// Compared with the external block's language in DetermineInterfaceValidity; a CYCLE_SAFE
        /// block whose language equals this value or the next constant makes the interface Invalid.
        /// </summary>
        private const int FailsafeDataBlockLanguage = 500;
        private const int StandardFailsafeDataBlockLanguage = 600;
        /// <summary>
        /// DeterminateUpdateKind skips the IsSameBlock check only when both the declaring block and
        /// the external block have this language.
        /// </summary>
        internal const int IfcLanguageId = 161;

        private readonly IDeclaration m_Declaration;
        /// <summary>
        /// Result flags (OutOfDate, RecursionError) are OR-ed in from many places during collection
        /// and update, and the accumulated value is what Update returns; nothing resets it.
        /// </summary>
        private ValidationResult m_Result;
        /// <summary>
        /// Filled eagerly by the constructor when storage is active, otherwise on first use of the
        /// StorageManager property. ReplaceSubPart picks its branch by whether this field is still
        /// null.
        /// </summary>
        private IStorageManager m_StorageManager;
        /// <summary>
        /// Previous roots whose errors were set during collection and must survive: Update clears
        /// the error of every other processed root but skips these. Null until the first entry is
        /// added.
        /// </summary>
        private List<ICoreObject> m_UpdateRootWithErrors;
        /// <summary>
        /// Created lazily by the UnitAccessChecker property, so a run that never checks unit access
        /// never builds a checker.
        /// </summary>
        private UnitAccessChecker m_UnitAccessChecker;

        #region Public Static Methods ==============================================================

        /// <summary>
        /// Validate the external types of the specified Declaration.
        /// If it is necessary the ExternalTypes are adapted.
        /// </summary>
        /// <param name="decl">Declaration from which the external types should be updated</param>
        /// <param name="rebuild">if set the external types are rebuilt if it is necessary.</param>
        /// <param name="root">if given only the specified external type is updated. Otherwise 
        /// all external types of the Decl are checked.</param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times")]
        public static ValidationResult Update(IDeclaration decl, bool rebuild = true, [AllowNull] ICoreObject root = null)
        {
            //400136: [CS2019] Reopen version with changed extern types for a second time crash
            IStorageManager storageManager = decl.StorageManager; // not disposable here!
            // The storage manager is read into a local before the updater is built and kept
            // reachable by GC.KeepAlive until the update has finished, so it cannot be collected
            // while the run still uses it.
            var updater = new ExternalTypeInstanceUpdater(decl, rebuild);
            var result = updater.Update(root);
            GC.KeepAlive(storageManager);
            return result;
        }

        /// <summary>
        /// Builds an updater with rebuild true and checkKHP true, so CheckingOnly is false while
        /// CheckKHP is set, and collects modified types. Every info that would need adaptation is
        /// reported through logMessage. The loop does not stop at the first problem, so all
        /// problems are logged; the result is false if any info blocks adaptation. Block numbers
        /// that differ between stored and current state are appended to modifiedNumbers as (block,
        /// stored number) pairs.
        /// </summary>
        public static bool CanAdaptToEnvironment(IDeclaration decl, IList<Tuple<ICoreObject, int>> modifiedNumbers, bool isSupportedKhpVersion,
            Func<ILocationNavigator, string, object[], IMessageCell> logMessage)
        {
            var ok = true;
            var updater = new ExternalTypeInstanceUpdater(decl, true, true);
            var updateInfos = updater.CollectModifiedTypes();
            // For coded failsafe blocks CollectChangedBlockNumbers records only the top-level
            // renumbering and does not descend into nested externals.
            bool isCodedFailsafeBlock = decl.IsFailsafe && InternalUtilities.IsCodedFailsafeBlock(decl.BlockLogicObject as IBlock);
            foreach (var info in updateInfos)
            {
                // Infos with kind None need nothing and are passed over without any message.
                if (info.Kind != UpdateKind.None)
                {
                    // A missing external is reported with one of two message ids, depending on
                    // whether the previous root came from the system library. The parameters are
                    // an empty string and the display name from NewBlockName.
                    if (info.Has(UpdateKind.ExternalMissing))
                    {
                        var isSysLib = InterfaceModelHelper.IsRootFromSysLib(info.PrevRoot);
                        var messageId = isSysLib ? "BL_INSTRUCTION_MISSING" : "BL_PARSE_119B";
                        logMessage(updater.CreateNav(info), messageId, new[] { string.Empty, info.NewBlockName });
                        ok = false;
                        continue;
                    }

                    if (info.Has(UpdateKind.UnitAccessError))
                    {

                        // The access check is repeated with Section.VAR only to get a message for
                        // the log. The message id sent on is composed as
                        // "ServiceId:FeedbackMessageId".
                        CompilerMessage msg = updater.UnitAccessChecker.CheckUnitAccess(info.Block, Section.VAR);
                        logMessage(updater.CreateNav(info), msg.ServiceId + ":" + msg.FeedbackMessageId, msg.Parameters);
                        ok = false;
                        continue;
                    }

                    // The kind is masked to four flags, and a case matches only when exactly one
                    // of them remains. A combination such as NewVersion | Offsets, which
                    // DeterminateUpdateKind returns for a structure change, matches no case and
                    // falls to default. Example: Kind = NewVersion | Offsets | Structure masks to
                    // three bits and is handled by the default branch.
                    switch (info.Kind & (UpdateKind.NewVersion | UpdateKind.Offsets | UpdateKind.Name | UpdateKind.Structure))
                    {
                        case UpdateKind.NewVersion:
                            // A lone NewVersion blocks adaptation only for system-library roots.
                            // The display version may be null when no LibBlockRef is stored on the
                            // previous root.
                            if (InterfaceModelHelper.IsRootFromSysLib(info.PrevRoot))
                            {
                                var versionNumber = LibBlockRef.Retrieve(info.PrevRoot)?.DisplayVersion;
                                logMessage(updater.CreateNav(info), "BL_LIBRARYVERSIONCONFLICT_EX", new[] { InterfaceModelHelper.GetRootData(info.PrevRoot)
                                    .BlockName, versionNumber });
                                ok = false;
                            }
                            break;
                        case UpdateKind.Offsets:
                        case UpdateKind.Name:
                        case UpdateKind.Structure:
                            logMessage(updater.CreateNav(info), "BL_KHP_STRUCTURAL_CHANGE_COMPILE", new[] { info.NewBlockName });
                            ok = false;
                            break;
                        default:
                            // Local structure changes always block, and so do temp value changes,
                            // but the latter only on PlusPLC declarations.
                            if (info.Has(UpdateKind.StructureLocal) || (info.Has(UpdateKind.TempValue) && decl.IsPlusPLC))
                            {
                                logMessage(updater.CreateNav(info), "BL_KHP_STRUCTURAL_CHANGE_COMPILE", new[] { info.NewBlockName });
                                ok = false;
                                break;
                            }
                            // Without a supported KHP version only name and number changes are
                            // checked. Otherwise renumberings are collected only while ok is still
                            // true, so once an earlier info has failed, later renumberings are not
                            // added to modifiedNumbers.
                            if (!isSupportedKhpVersion)
                            {
                                if (!CanAdaptUnsupportedKhpBlock(info, updater, logMessage))
                                {
                                    ok = false;
                                }
                            }
                            else if (ok && info.Kind.HasAny(UpdateKind.ExternalRenumbered | UpdateKind.ExternalPotentialRenumbered) &&
                                !CollectChangedBlockNumbers(info.PrevRoot, info.Block, modifiedNumbers, isCodedFailsafeBlock))
                            {
                                ok = false;
                            }
                            break;
                    }
                }
            }

            return ok;
        }

        /// <summary>
        /// Compares the block number stored in the previous root's RID with the block's current
        /// number and records a mismatch. It then recurses into every nested external whose
        /// dependent block now has a different root. System-library roots succeed without recording
        /// anything. It returns false when a nested dependent block is a TRef.
        /// </summary>
        private static bool CollectChangedBlockNumbers(ICoreObject prevRoot, ICoreObject block,
            IList<Tuple<ICoreObject, int>> modifiedNumbers, bool isCodedFailsafeBlock = false)
        {
            if (InterfaceModelHelper.IsRootFromSysLib(prevRoot))
            {
                return true;
            }

            // The RID comes from the stored previous root, so the tuple pairs the block with the
            // number it had when the interface was saved. Example: stored RID number 5 and current
            // number 7 adds (block, 5).
            var newBlockId = new RId2(InterfaceModelHelper.GetRootData(prevRoot).BlockRID);
            if (newBlockId.BlockNumber != block.GetBlockNumber())
            {
                modifiedNumbers.Add(Tuple.Create(block, (int)newBlockId.BlockNumber));
            }

            if (isCodedFailsafeBlock)
            {
                return true;
            }

            foreach (var externalType in InterfaceModelHelper.EnumerateAllExternals(prevRoot))
            {
                var dependentBlock = InterfaceModelHelper.GetDependentBlockFromRoot(externalType, block);
                // A missing dependent block is accepted silently and the loop moves on.
                if (dependentBlock == null)
                {
                    // consistency-compile block: must not exist block
                }
                else if (dependentBlock.IsTRef)
                {
                    // external block has been deleted ==> newBlock is not version2-compatible
                    return false;
                }
                else if (InterfaceModelHelper.GetRootPart(dependentBlock) != externalType)
                {
                    // The recursive call uses the default isCodedFailsafeBlock of false, so nested
                    // levels always descend further.
                    if (!CollectChangedBlockNumbers(externalType, dependentBlock, modifiedNumbers))
                    {
                        return false;
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// Used when the KHP version is unsupported. On PlusPLC declarations a block name change
        /// blocks adaptation, except for a Property change of a system-library root. For every
        /// declaration, a block number that differs from the number in the stored RID blocks
        /// adaptation. Both messages can be logged for the same info.
        /// </summary>
        private static bool CanAdaptUnsupportedKhpBlock(UpdateInfo info, ExternalTypeInstanceUpdater updater,
            Func<ILocationNavigator, string, object[], IMessageCell> logMessage)
        {
            var ok = true;

            var prevData = InterfaceModelHelper.GetRootData(info.PrevRoot);

            // Name changes are checked only for PlusPLC declarations.
            if (updater.Declaration.IsPlusPLC)
            {
                // The name check is skipped only when both conditions hold: the change is a
                // Property change and the root is from the system library.
                if (!info.Has(UpdateKind.Property) || !InterfaceModelHelper.IsRootFromSysLib(info.PrevRoot))
                {
                    if (info.NewBlockName != prevData.BlockName)
                    {
                        logMessage(updater.CreateNav(info), "BL_KHP_NAMECHANGED_COMPILE", new[] { prevData.BlockName, info.NewBlockName });
                        ok = false;
                    }
                }
            }

            var currentBlockNumber = info.Block.GetIECPLObject().Number;
            uint blockRid = prevData.BlockRID;
            // A stored RID of zero carries no block number, so the number comparison is skipped.
            if (0 < blockRid)
            {
                ushort savedBlockNumber = new RId2(blockRid).BlockNumber;
                if (savedBlockNumber != currentBlockNumber)
                {
                    logMessage(updater.CreateNav(info), "BL_KHP_NUMCHANGED_COMPILE", new[] { info.NewBlockName, savedBlockNumber.ToString(), currentBlockNumber.ToString() });
                    ok = false;
                }
            }

            return ok;
        }

        /// <summary>
        /// Points the message at the first usage of the external type, so the type must have at
        /// least one usage. GetExternalTypeRef throws when no reference matches the previous root.
        /// </summary>
        private ILocationNavigator CreateNav(UpdateInfo info)
        {
            IExternalType externalType = GetExternalTypeRef(info.PrevRoot);
            var locationNavigator = CreateLocationNavigator.ToMember(Declaration.CoreObject, externalType.Usages[0].MemberID, MemberProperty.Effective);
            return locationNavigator;
        }
        #endregion Public Methods

        #region Properties =========================================================================

        private IDeclaration Declaration
        {
            [DebuggerStepThrough] get => m_Declaration;
        }

        /// <summary>
        /// Controller information of the declaration; CheckLibElement looks up the current library
        /// element under its ControllerTarget and checks element versions against it.
        /// </summary>
        private VELVOTROInfo PLC
        {
            [DebuggerStepThrough]
            get { return m_Declaration.PLC; }
        }

        /// <summary>
        /// If set no external data is adapted. Instead False is returned if an adaption is necessary.
        /// </summary>
        private bool CheckingOnly { get; }

        /// <summary>
        /// If set no update is done but an error is generated if an update is needed.
        /// This is needed when upgrading a project from KHP v1 to v2, where it needs call '.Error' not supported anymore.
        /// </summary>
        private bool CheckKHP { get; }

        /// <summary>
        /// If the info is no empty a copy command has yet been issued and the info is
        /// assigned the latest version element.
        /// </summary>
        public ICoreObject CopyVersionElement { get; }

        /// <summary>
        /// Lazily cached; it can still be null here if the constructor ran while storage was
        /// inactive and nothing has read this property since.
        /// </summary>
        private IStorageManager StorageManager
        {
            get { return m_StorageManager ?? (m_StorageManager = Declaration.StorageManager); }
        }

        private IExternalTypeInstanceManager ExternalTypeInstanceManager
        {
            get { return StorageManager.ExternalTypeInstanceManager; }
        }

        /// <summary>
        /// Built on first access for the whole run and then reused by PrepareExternal and
        /// CanAdaptToEnvironment.
        /// </summary>
        private UnitAccessChecker UnitAccessChecker
        {
            get { return m_UnitAccessChecker ?? (m_UnitAccessChecker = new UnitAccessChecker(Declaration)); }
        }

        #endregion Properties

        #region constructors ================================================================

        /// <summary>
        /// CheckingOnly is the inverse of rebuild. CheckKHP defaults to false, and only
        /// CanAdaptToEnvironment sets it. The copy version element is looked up once here and kept
        /// for the instance.
        /// </summary>
        private ExternalTypeInstanceUpdater(IDeclaration decl, bool rebuild, bool checkKHP = false)
        {
            if (decl == null)
            {
                throw new ArgumentNullException(nameof(decl));
            }

            m_Declaration = decl;
            CheckingOnly = !rebuild;
            CheckKHP = checkKHP;
            CopyVersionElement = InterfaceModelHelper.GetCopyVersionElement(decl.CoreObject, false, false);
            // When storage is inactive the manager is not fetched now. ReplaceSubPart then takes
            // its branch that swaps parts directly, unless StorageManager has been read in the
            // meantime.
            if (decl.IsStorageActive)
            {
                m_StorageManager = Declaration.StorageManager;
            }
        }

        #endregion constructors

        #region private methods ===============================================================

        /// <summary>
        /// The whole run, collection included, happens inside one transaction that the using block
        /// disposes. In checking-only mode, or when nothing changed, it returns straight after
        /// collection, and m_Result then holds only the flags set while collecting.
        /// </summary>
        private ValidationResult Update(ICoreObject root = null)
        {
            using (Declaration.Transaction())
            {
                List<UpdateInfo> updateInfos = CollectModifiedTypes(root);
                if (CheckingOnly || updateInfos.Count == 0)
                {
                    return m_Result;
                }

                var etm = ExternalTypeInstanceManager;

                var dataHandler = new List<RemappingDataHandler>();
                UpdateKind kind = UpdateKind.None;
                foreach (var info in updateInfos)
                {
                    // The kinds of all infos are combined so that UpdateTimestamps at the end sees
                    // every kind of change in one call.
                    kind |= info.Kind;

                    // Clears any earlier error on the previous root before it is updated. Missing
                    // and unit-access infos keep the error they got during collection, and so do
                    // roots recorded in m_UpdateRootWithErrors.
                    if (!info.Kind.HasAny(UpdateKind.ExternalMissing | UpdateKind.UnitAccessError))
                    {
                        if (m_UpdateRootWithErrors == null || !m_UpdateRootWithErrors.Contains(info.PrevRoot))
                        {
                            SetError(info.PrevRoot, (ICompileMessage)null);
                        }
                    }
                    // Infos without a current root cannot be rebound. Among them, only those
                    // without ExternalMissing or UnitAccessError mark the manager dirty.
                    if (info.CurRoot == null)
                    {
                        if (!info.Kind.HasAny(UpdateKind.ExternalMissing | UpdateKind.UnitAccessError))
                        {
                            etm.SetDirty(true);
                        }
                    }
                    else
                    {
                        // The reference is looked up through the previous root and then rebound to
                        // the new block before the block's declaration is read.
                        IExternalType externalType = GetExternalTypeRef(info.PrevRoot);
                        externalType.Block = info.Block;

                        IDeclaration externalDeclaration = externalType.Block.GetDeclaration();

                        // Only a new version counts as a major update. For major updates the
                        // interface validity is checked first, and a type that the manager
                        // invalidates is skipped: no remapping, merging or rewrite happens for it.
                        bool minorUpdate = !info.Has(UpdateKind.NewVersion);
                        if (!minorUpdate)
                        {
                            var validity = DetermineInterfaceValidity(externalDeclaration);

                            if (validity != InterfaceValidity.Valid && ExternalTypeInstanceManager.InvalidateExternalType(externalType, validity))
                            {
                                continue;
                            }
                        }

                        // Captures the data to remap by name before the external type is merged or
                        // rewritten, so that it can be restored onto the new layout afterwards.
                        // Example: a value stored under member A is looked up by A after the
                        // update.
                        var handler = RemappingDataHandler.RetrieveDataToRemapByName(StorageManager, externalType, externalDeclaration.RootPart, minorUpdate);
                        if (handler != null)
                        {
                            dataHandler.Add(handler);
                        }

                        // A full UpdateExternalType runs only when the manager cannot merge the
                        // type.
                        if (!etm.TryMergeExternalTypes(externalType, externalDeclaration))
                        {
                            UpdateExternalType(externalType, externalDeclaration, info);
                        }
                    }
                }

                // Restores the saved data only after every external type has been updated, in the
                // order the handlers were collected.
                while (dataHandler.Count > 0)
                {
                    dataHandler[0].RestoreData();
                    dataHandler.RemoveAt(0);
                }

                // Timestamps are updated, then the consistency checker is refreshed, both once for
                // the whole batch.
                etm.UpdateTimestamps(kind);

                StorageManager.RefreshConsistencyChecker();

                return m_Result;
            }
        }

        #region private methods for updating Declaration =================================

        /// <summary>
        /// Returns ExternalCheckRequired when a failsafe declaration uses a non-failsafe external.
        /// An external that is not a block is Valid. Otherwise the result is Invalid only for a
        /// block that carries the CYCLE_SAFE attribute and whose language equals one of the two
        /// language constants; every other case is Valid.
        /// </summary>
        private InterfaceValidity DetermineInterfaceValidity(IDeclaration externalDeclaration)
        {
            if ((IsFailSafeObject(Declaration)) && !IsFailSafeObject(externalDeclaration))
            {
                return InterfaceValidity.ExternalCheckRequired;
            }

            var externalBlock = externalDeclaration.BlockLogicObject as IBlock;
            if (externalBlock == null)
            {
                return InterfaceValidity.Valid;
            }

            // The local holds the negated attribute, so a block without CYCLE_SAFE returns Valid
            // here.
            var cycleSafe = !externalBlock.GetBlockAttribute(BlockAttribute.CYCLE_SAFE);
            if (cycleSafe)
            {
                return InterfaceValidity.Valid;
            }

            var language = (int)externalBlock.Language;
            if (language != FailsafeDataBlockLanguage &&
                language != StandardFailsafeDataBlockLanguage)
            {
                return InterfaceValidity.Valid;
            }

            return InterfaceValidity.Invalid;
        }

        private static bool IsFailSafeObject(IDeclaration declaration)
        {
            // A declaration counts as failsafe either by its own flag or by its core object being
            // a failsafe UDT.
            return declaration.IsFailsafe || declaration.CoreObject.IsFailSafeUDT();
        }

        /// <summary>
        /// Rewrites one external type for a changed external declaration in a fixed order: names,
        /// sub-part replacement, usage type data, structure version, add-on members, lines and
        /// final validation. Values that depend on the old root (set point count, type guid,
        /// usages) are read before ReplaceSubPart, because PrevRoot and oldData are not available
        /// after the replacement.
        /// </summary>
        private void UpdateExternalType(IExternalType et, IDeclaration externalDecl, UpdateInfo info)
        {
            // standard declaration
            var declaration = StorageManager.Declaration;

            var newData = InterfaceModelHelper.GetRootData(info.CurRoot);
            var oldData = InterfaceModelHelper.GetRootData(info.PrevRoot);

            var oldExtSetPointCount = oldData.SetPointCount;
            var newExtSetPointCount = newData.SetPointCount;

            // Member internal ids are changed only for a new version.
            bool changeInternalId = info.Has(UpdateKind.NewVersion);
            // Must run before ReplaceSubPart, because it reads PrevRoot, which is cleared
            // afterwards.
            bool typeGuidDiffers = TypeGuidDiffers(et, info);

            // 1. instance data for sub external (namespace, BlockType)
            string newName;
            bool newNamespace;
            // Library blocks and IDBs take the plain block name without a namespace. Other blocks
            // take their fully qualified name and namespace flag.
            if (externalDecl.IsLibraryBlockOrIDB)
            {
                newName = newData.BlockName;
                newNamespace = false;
            }
            else
            {
                var ni = (INamespaceInfo)externalDecl;
                newName = ni.FullyQualifiedName;
                newNamespace = ni.HasNamespace;
            }

            var etInfo = (IWritableNamespaceInfo)et;

            // The flags for a changed name and a changed namespace are passed to UpdateLines,
            // which rewrites the type name on each using line.
            var namesChanged = etInfo.FullyQualifiedName != newName;
            if (namesChanged)
            {
                et.Name = newName;
            }

            var namespaceChanged = etInfo.HasNamespace != newNamespace;
            if (namespaceChanged)
            {
                etInfo.HasNamespace = newNamespace;
            }

            // 2. sub part
            if (changeInternalId)
            {
                // Events collected so far are fired before the ids change, so that they still
                // carry the old member ids.
                declaration.EventBroker.FireCollectedEventsBeforeIdChange(MemberID.Root);
            }

            // The record-set layout timestamp moves for a new version, or when a non-library
            // external's offset timestamp changed.
            var updateStructure = changeInternalId || (!externalDecl.IsLibraryBlockOrIDB && newData.OffsetModified != oldData.OffsetModified);
            if (updateStructure)
            {
                StorageManager.UpdateTimeStamps(Timestamps.RECORDSET_LAYOUT);
            }

            // Decided before the sub part is replaced, while the structure flag still describes
            // the old-to-new change.
            var refreshValueErrors = MustRefreshValueErrors(et, info.Has(UpdateKind.Structure));

            // Usage lines are resolved before the replacement and are reused later by
            // AdaptLineTypeData and UpdateLines.
            var usages = CollectUsages(et);

            // The manager returns the external type to use from now on, and all later steps work
            // on that returned object.
            et = StorageManager.ExternalTypeInstanceManager.ReplaceSubPart(et, info.CurRoot);
            info.PrevRoot = null;  // replacement leaves old object unlocked
            oldData = null;

            et.UpdateRefInfo(externalDecl.CoreObject);

            // Set point counts are compared with the value captured before the replacement; a
            // Property change always triggers the update.
            if (info.Has(UpdateKind.Property) || oldExtSetPointCount != newExtSetPointCount)
            {
                StorageManager.GetSetPoints(true)?.UpdateExtSetPointCount(et);
            }

            // 3. UsageData
            AdaptLineTypeData(et, externalDecl, info.Kind, typeGuidDiffers, usages);

            // The deleted counter is bumped once per external type that lost a member.
            var memberDeleted = info.Has(UpdateKind.MemberHasBeenDeleted);
            if (memberDeleted)
            {
                StorageManager.SetDeletedCounter();
            }

            // 4. update structure version of the handling declaration
            declaration.UpdateStructureChangeVersion();

            // 5. update the parts-members and add-on members
            if (memberDeleted || info.Has(UpdateKind.Structure))
            {
                // Add-on data is told about the usage paths only when members were deleted or the
                // structure changed.
                AddOnDataSupport.OnExternalTypeUpdated(StorageManager, ExternalsManagerUtilities.GetUsagePaths(et));
            }

            UpdateLines(usages.Values, et, changeInternalId, updateStructure, namespaceChanged, namesChanged, refreshValueErrors);

            // 6. Update state flags and values
            ValidateExternalType(et, externalDecl);
        }

        /// <summary>
        /// Applies per-line follow-ups for the given usage lines: new internal ids, type name
        /// rewrite, offset reset, change event, value validation and alarm synchronisation. The
        /// structural view is built only when ids change; otherwise view is null and
        /// ChangeInternalLineId is never called.
        /// </summary>
        private void UpdateLines(IEnumerable<XmlPartLine> lines, IExternalType et, bool changeInternalID,
                                 bool updateStructure, bool namespaceChanged, bool nameChanged, bool refreshValueErrors)
        {
            var blockDeclaration = Declaration;
            IMemberStructuralView viewForInternalIdChange = changeInternalID
                ? blockDeclaration.CreateStructuralView(ViewElements.PRIVATE | ViewElements.STRUCTURE | ViewElements.STATIC | ViewElements.IN | ViewElements.OUT |
                                                        ViewElements.IN_OUT | ViewElements.RETURN)
                : null;

            // Offsets are reset only for structural updates, and only when the declaration does
            // not use extension memory.
            var updateOffsets = updateStructure && !Utilities.IsExtensionMemoryActive(blockDeclaration);
            var alarmSynchronizer = StorageManager.GetAlarmSynchronizer();
            var view = (MemberAccess.MemberStructuralView)viewForInternalIdChange;
            foreach (var line in lines)
            {
                if (changeInternalID)
                {
                    ChangeInternalLineId(line, view);
                }

                // A line whose type name could not be rewritten leaves the declaration out of
                // date.
                if ((namespaceChanged || nameChanged) && !ExternalsManagerUtilities.UpdateLineTypeName(et, line, et.Name, namespaceChanged))
                {
                    m_Result |= ValidationResult.OutOfDate;
                }

                if (updateOffsets)
                {
                    // Offsets are left alone for top-level STAT members (depth 1), unless the
                    // declaring block is an SFB. Every other line resets its containing part's
                    // offsets and is marked dirty.
                    if (line.Section != Section.STAT || line.MemberID.Depth != 1 || blockDeclaration.BlockType == BlockClass.SFB)
                    {
                        line.ContainingPart.ResetOffsets(true);
                        line.SetDirty();
                    }
                }

                // A changed event is raised for every usage line, whether or not anything else
                // changed on it.
                var ea = new ChangedEventArgsEx(blockDeclaration, line.MemberID, MemberProperty.Effective, EventCause.BusinessLogic, null, null);
                blockDeclaration.EventBroker.RaiseChangedEvent(ea);

                // Value validation is skipped for lines inside no-copy sections.
                if (refreshValueErrors && !line.Section.InsideNoCopySection())
                {
                    StorageManager.ValuePartManager.ValidateValues(line.MemberID, et.SubPart, true);
                }

                alarmSynchronizer.SynchronizeAlarmsOfFB(line);
            }
        }

        /// <summary>
        /// Value errors are refreshed only for structural changes. MC7-family blocks, library make
        /// mode and externals used only in STAT or VTMP never refresh. While compiling, DBs skip
        /// the refresh when parallel compile is off, and built-in blocks skip it always.
        /// </summary>
        private bool MustRefreshValueErrors(IExternalType externalType, bool isStructuralChange)
        {
            if (!isStructuralChange)
            {
                return false;
            }

            // MC7plus block that is no ERROR-OB. External instance values are not allowed within an MC7plus block.
            if (Declaration.BlockTypeFamily == BlockTypeFamily.MC7)
            {
                return false;
            }

            if (Declaration.Has(MakeMode.LIBRARY)) // this is probably redundant to InterfaceState.BuiltInBlock
            {
                return false;
            }

            // #325283
            if (IsExternalTypeOnlyUsedInNoCopySection(externalType))
            {
                return false;
            }

            // During compilation, its unnecessary to update the diagnostics and re-validate the declaration at this time.
            // In case of parallel compilation (valid for FB, SFB)
            //      - The support for diagnostics isn't thread safe which would be the preferred way to handle this.
            //      - The data blocks will be revalidated at the end of compilation.
            // Otherwise the activation of a IXRORIO7 technical block and parallel compile -> the value cannot be changed ==> block has many errors
            // FC & OB are compiled in context so we don't need to handle here
            // Note: FBs don't need a full rebuild if there is in e.g. Static a DB of this FB. It is sufficient to rebuild this DB.
            //       Therfore in that case we can revalidate already here.
            if (Declaration.Has(MakeMode.COMPILE))
            {
                if (!FeatureBuildParallelCompile.IsMainFeatureEnabled() && Declaration.IsDB)
                {
                    return false;
                }

                if (Declaration.Has(InterfaceState.BuiltInBlock))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true when every usage is in STAT or VTMP, and also when the type has no usages
        /// at all.
        /// </summary>
        private bool IsExternalTypeOnlyUsedInNoCopySection(IExternalType externalType)
        {
            foreach (var usage in externalType.Usages)
            {
                switch (usage.Section)
                {
                    case Section.STAT:
                    case Section.VTMP:
                        break;
                    default:
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A member whose last id is 49 is rejected with an exception. Otherwise the containing
        /// part changes its id first, and then the line takes the id of the member found in the
        /// private view.
        /// </summary>
        private static void ChangeInternalLineId(XmlPartLine line, MemberAccess.MemberStructuralView view)
        {
            var memberID = line.MemberID;

            if (memberID.LastId == 49) {
                throw new BlockInterfaceException(view.BlockDeclaration?.ToString() + ": trying to assign new ID for base member. This should never happen!");
            }

            MemberAccess.Member member = view.FindPrivate(memberID);
            line.ContainingPart.ChangeInternalID(line, true);
            line.ChangeInternalID(member);
        }

        /// <summary>
        /// Maps each usage to its line. Usages whose member path no longer resolves are dropped; a
        /// Usage appearing twice would make Dictionary.Add throw.
        /// </summary>
        private IDictionary<Usage, XmlPartLine> CollectUsages(IExternalType externalType)
        {
            var result = new Dictionary<Usage, XmlPartLine>(externalType.Usages.Count);
            foreach (var usage in externalType.Usages)
            {
                var line = (XmlPartLine)Declaration.LookupPath(usage.MemberID);
                if (line != null)
                {
                    result.Add(usage, line);
                }
            }

            return result;
        }

        /// <summary>
        /// Brings every usage line's type data in line with the updated external type. A line with
        /// a different library reference is rebound, possibly to a reference resolved by display
        /// name. Renumbered valid lines are rebound with their own reference, and otherwise only
        /// the symbolic-access flag is synced. Invalid type data is reparsed at the end, and any
        /// line still pointing to another block is rebound.
        /// </summary>
        private void AdaptLineTypeData(IExternalType et, IDeclaration externalDecl, UpdateKind updateKind, bool typeGuidDiffers, IDictionary<Usage, XmlPartLine> usages)
        {
            // Resolved at most once and then reused for every later line that needs resolution,
            // even if those lines have another display name.
            LibBlockRef libRef = null;
            var symbolicAccessOnly = externalDecl.SymbolicAccessOnly;
            var updateBlockNumber = updateKind.Has(UpdateKind.ExternalRenumbered);

            foreach (var (usage, line) in usages)
            {
                ITypeDataPrivate td = line.TypeData;
                if (td.LibBlockRef != et.LibRef)
                {
                    var blockRef = et.LibRef;
                    // Resolution by name is used when the type guid changed, or when the line's
                    // current reference carries a non-empty instruction type guid; otherwise the
                    // external type's own reference is taken.
                    if (typeGuidDiffers || (td.LibBlockRef != null && td.LibBlockRef.InstrTypeGuid != Guid.Empty))
                    {
                        if (libRef == null)
                        {
                            var ltr = StorageManager.GetLibraryTypeResolver();
                            var externalType = ltr.ResolveName(td.DisplayName, blockRef.CompilerSwitch);
                            if (externalType == null)
                            {
                                // A name that the library type resolver cannot map aborts the
                                // update with an exception.
                                throw new BlockInterfaceException(
                                    $"{Declaration}/{line} : library inconsistency?  Could not found related lib element for {td.DisplayName} version={td.LibBlockRef}");
                            }

                            libRef = externalType.LibRef;
                        }

                        blockRef = libRef;
                    }

                    td.UpdateBlock(et.Block, blockRef);
                    // Cross-reference entries are refreshed only for Property changes.
                    if (updateKind.Has(UpdateKind.Property))
                    {
                        XRefUtilities.RefreshXRefEntry(Declaration, usage, et.Block);
                    }
                }
                else if (updateBlockNumber && td.IsValid)
                {
                    td.UpdateBlock(et.Block, td.LibBlockRef);
                }
                else if (td.IsSymbolicAccessBlock != symbolicAccessOnly)
                {
                    td.UpdateSymbolicAccessFlag(symbolicAccessOnly);
                }

                // Reparsing can produce type data that is not external; in that case no rebind
                // happens.
                if (!td.IsValid)
                {
                    line.TryReparseType();
                    td = line.TypeData;
                    if (td.IsExternalType)
                    {
                        td.UpdateBlock(et.Block, td.LibBlockRef);
                    }
                }
                else if (td.GetExternalType() != et.Block)
                {
                    td.UpdateBlock(et.Block, td.LibBlockRef);
                }
            }
        }

        /// <summary>
        /// Sets at most one error on the external type, checking in order: no call parameters,
        /// missing offsets, value errors. The first two stop further checks. It never clears an
        /// error; clearing is done in Update before this runs.
        /// </summary>
        private void ValidateExternalType(IExternalType et, IDeclaration externalDecl)
        {
            if (!Utilities.HasCallParameters(externalDecl, true))
            {
                ExternalTypeInstanceManager.SetError(et, "MsgTypeContainerEmpty");
                return; // it's no real variable type
            }

            if (!externalDecl.HasOffsets)
            {
                ExternalTypeInstanceManager.SetError(et, CompilerErrorFactory.CreateOffsetsMissingError(externalDecl), false, false);
                return;
            }

            if (Utilities.CheckHasValueErrors(externalDecl))
            {
                // protect against recursive update (that externalDecl is still doing an adaption)
                ExternalTypeInstanceManager.SetError(et, CompilerErrorFactory.CreateNotCompiledError(externalDecl), false, false);
            }
        }

        /// <summary>
        /// Without a library reference the guid is not compared. Otherwise the PartTypeId of the
        /// previous and current roots' library data decides.
        /// </summary>
        private static bool TypeGuidDiffers(IExternalType et, UpdateInfo info)
        {
            if (et.LibRef == null)
            {
                return false;
            }

            var prev = info.PrevRoot.GetAttributeSet<IInterfaceLibraryData>();
            var cur = info.CurRoot.GetAttributeSet<IInterfaceLibraryData>();
            return prev.PartTypeId != cur.PartTypeId;
        }

        // it is assumed that identifiers from prev root can be mapped to new root
        // because PrepareExernal is reponsible for dependency updates
        private List<UpdateInfo> CollectModifiedTypes(ICoreObject root = null)
        {
            // Library blocks and IDBs never report external changes, so the list stays empty for
            // them.
            var infos = new List<UpdateInfo>();

            if (Declaration.IsLibraryBlockOrIDB)
            {
                return infos;
            }

            var coreObject = Declaration.CoreObject;
            // Without an explicit root, all externals of the declaration's own root part are
            // checked.
            root = root ?? InterfaceModelHelper.GetRootPart(coreObject);
            foreach (var prevRoot in InterfaceModelHelper.EnumerateAllExternals(root))
            {
                var externalData = InterfaceModelHelper.GetRootData(prevRoot);
                UpdateInfo info;
                if (externalData.Context.Has(InterfaceContext.IsLibElement))
                {
                    info = CheckLibElement(externalData, root);
                }
                else
                {
                    info = CheckUserType(prevRoot, root);
                }

                // A null info means the root is up to date, or that its problem has already been
                // recorded as an error.
                if (info != null)
                {
                    infos.Add(info);
                }
            }

            return infos;
        }

        /// <summary>
        ///     Check if the externObject is still up to date.
        /// </summary>
        /// <param name="prevRoot">should be XmlPartRoot with CrossReferenceMask of SDL.VariableTypeReference</param>
        /// <param name="root">user root part</param>
        /// <returns>the update info if an update is needed, otherwise null</returns>
        private UpdateInfo CheckUserType(ICoreObject prevRoot, ICoreObject root)
        {
            // When no dependent block is linked, the repair can return a block and may also
            // replace prevRoot through the ref parameter.
            var externalType = InterfaceModelHelper.GetDependentBlockFromRoot(prevRoot, Declaration.CoreObject) ??
                               RepairMissingLinkVersion2Block(ref prevRoot, root);
            if (externalType == null)
            {
                SetError(prevRoot, axlbi.MessageTextKeys.MsgTypeDependencyNoLongerExists);
                return new UpdateInfo(prevRoot, UpdateKind.ExternalMissing);
            }

            ICoreObject curRoot;
            // When PrepareExternal ends the check, its info is returned even if it is null.
            // Otherwise curRoot is either filled by it or read from the external block below.
            if (PrepareExternal(prevRoot, externalType, out curRoot, out UpdateInfo updateInfo))
            {
                return updateInfo;
            }

            if (curRoot == null)
            {
                curRoot = InterfaceModelHelper.GetRootPart(externalType);
            }

            // The same root object means the embedded copy is current, so no update is needed.
            if (!ReferenceEquals(prevRoot, curRoot))
            {
                if (CanUpdate(prevRoot, curRoot, externalType))
                {
                    // The new root is locked to the external block before its update kind is
                    // determined.
                    VersionElementWorkflowHandler.Instance.LockVersionElement(curRoot, externalType, true);

                    var updateKind = DeterminateUpdateKind(prevRoot, externalType, InterfaceModelHelper.GetRootData(curRoot));
                    return new UpdateInfo(prevRoot, curRoot, externalType, updateKind);
                }
            }

            // externObject is up to date
            return null;
        }

        /// <summary>
        /// Returns true only when a full update is needed. If the roots are equal and their targets
        /// match, the current root is swapped in directly and false is returned. Library and UDT
        /// contexts, blocked extension memory and checking-only mode also return false, each after
        /// setting an error or the OutOfDate flag.
        /// </summary>
        private bool CanUpdate(ICoreObject prevRoot, ICoreObject curRoot, ICoreObject ofBlock)
        {
            if (ModelHelper.RootsEqualsRoot(ofBlock, curRoot, prevRoot, true))
            {
                var target = prevRoot.GetTarget();
                if (target == null || ReferenceEquals(target, curRoot.GetTarget()))
                {
                    var valueChangeOnly = true;
                    if (target == null)
                    {
                        // check rename of lib element
                        // + SysLib-element is replaced by version2-blocks with numbers 80.000.000 <=> test 80000000.version2.specialcases.5 : no errors because of replaced syslib root by version2-block
                        ICoreObject root = StorageManager.RealRootObject;
                        if (root.GetTarget() == null && InterfaceModelHelper.IsRootFromTypeLib(root))
                        {
                            // copy root to have a target (for dts?)
                            VersionElementWorkflowHandler.Instance.GetFreeVersionElement(StorageManager, null, false);
                        }
                        // Without a target on the previous root, a renamed type-library element is
                        // not treated as a value-only change.
                        valueChangeOnly = !IsExternalTypeLibElementRenamed(prevRoot, ofBlock);
                    }

                    if (valueChangeOnly)
                    {
                        // externalType is a World element
                        var coreAttributes = curRoot.GetCoreAttributes();
                        // A current root that is not constant (unlocked) throws here instead of
                        // being swapped in.
                        if (!coreAttributes.IsConstant)
                        {
                            throw new BlockInterfaceException(Declaration + ": external root element is not locked " + curRoot.GetName());
                        }

                        VersionElementWorkflowHandler.Instance.LockVersionElement(curRoot, ofBlock, false);

                        // A value-only change swaps the sub part in place and returns false, so no
                        // UpdateInfo is created for it.
                        ReplaceSubPart(prevRoot, curRoot);

                        return false;
                    }
                }
            }

            var context = InterfaceModelHelper.GetRootContext(curRoot);
            if (context.Has(InterfaceContext.IsLibElement) || InterfaceModelHelper.IsBlockType(context, InterfaceContext.Udt))
            {
                // external block has been deleted and is replaced by syslib or by srclib
                SetError(prevRoot, axlbi.MessageTextKeys.MsgTypeDependencyNoLongerExists);
                return false;
            }

            if (!CanUpdateExtensionMemoryUsage(prevRoot, ofBlock))
            {
                SetError(prevRoot, axlbi.MessageTextKeys.MsgExtensionMemoryCannotUpdateMember);
                return false;
            }

            if (CheckingOnly)
            {
                ICompileMessage compilerMessage = null;
                // An error already present on the first usage is kept and suppresses the
                // out-of-date message. Only the two dependency and extension-memory ids are
                // replaced by it. Example: an existing recursion error stays as it is, and no new
                // message is set.
                if (Declaration.Has(InterfaceState.Checked))
                {
                    var externalRef = GetExternalTypeRef(prevRoot);
                    compilerMessage = Declaration.GetError(externalRef.Usages[0].MemberID, MemberProperty.Effective);
                    var msgId = compilerMessage?.FeedbackMessageId;
                    if (msgId == axlbi.MessageTextKeys.MsgTypeDependencyNoLongerExists ||
                        msgId == axlbi.MessageTextKeys.MsgExtensionMemoryCannotUpdateMember)
                    {
                        compilerMessage = null;
                    }
                }

                if (compilerMessage == null)
                {
                    SetError(prevRoot, "MsgTypeDependencyOutOfDate");
                }

                // In checking-only mode every root that would need an update marks the whole
                // result out of date.
                m_Result |= ValidationResult.OutOfDate;
                return false;
            }

            return true;
        }

        private bool IsExternalTypeLibElementRenamed(ICoreObject prevRoot, ICoreObject externalType)
        {
            // Only a previous root without a target that comes from the type library can count as
            // renamed; then the stored reference name is compared with the block's current name.
            if (prevRoot.GetTarget() != null || !InterfaceModelHelper.IsRootFromTypeLib(prevRoot))
            {
                return false;
            }

            var externalRef = GetExternalTypeRef(prevRoot);
            return externalRef.Name != externalType.GetName();
        }

        /// <summary>
        /// Returns true when the check of this root ends here, with updateInfo set or left null. It
        /// returns false when CheckUserType should go on with curRoot. In CheckKHP mode several
        /// error paths return false instead of true, so comparison continues even though the error
        /// has already been recorded.
        /// </summary>
        private bool PrepareExternal(
            ICoreObject prevRoot, ICoreObject externalType, out ICoreObject curRoot, out UpdateInfo updateInfo)
        {
            updateInfo = null;
            curRoot = null;
            // Without a block the check ends silently for consistency-compile roots; any other
            // root throws.
            if (externalType == null)
            {
                // A recursive call of UpdateExternalType uses this error to avoid a endless loop or exception
                var context = InterfaceModelHelper.GetRootContext(prevRoot);
                if (context.Has(InterfaceContext.IsConsistencyCompile))
                {
                    return true;
                }

                throw new BlockInterfaceException(Declaration + ": MISSING link VersionElementToBlock for " + prevRoot.GetName());
            }

            // A TRef block means the external was deleted. The result is always ExternalMissing,
            // plus flags from adapting the name when the stored name differs or the reference has
            // a namespace.
            if (externalType.IsTRef)
            {
                var kind = UpdateKind.ExternalMissing;

                var deletedRef = GetExternalTypeRef(prevRoot);
                if (externalType.GetName() != InterfaceModelHelper.GetRootData(prevRoot).BlockName || ((INamespaceInfo)deletedRef).HasNamespace)
                {
                    deletedRef.Block = externalType;  // set TRef
                    kind |= ExternalTypeInstanceManager.AdaptToChangedBlockName(deletedRef, CheckKHP); // ExternalType will be removed
                }

                updateInfo = new UpdateInfo(prevRoot, null, externalType, kind);
                SetError(prevRoot, axlbi.MessageTextKeys.MsgTypeDependencyNoLongerExists);
                return true;
            }

            var declaration = Declaration.CoreObject;
            // A declaration that uses itself as an external is reported as recursion.
            if (ReferenceEquals(declaration, externalType))
            {
                SetError(prevRoot, axlbi.MessageTextKeys.MsgTypeRecursion);
                return true;
            }

            var consistencyInfo = externalType.GetDeclaration().GetService<IConsistencyInfo>();
            var isRecursive = consistencyInfo.CheckDependsOn(m_Declaration.CoreObject, Declaration.BlockTypeFamily == BlockTypeFamily.LIBRARY);
            if (isRecursive)
            {
                SetError(prevRoot, axlbi.MessageTextKeys.MsgTypeRecursion);
                return true;
            }

            var externalRef = GetExternalTypeRef(prevRoot);
            // Access is checked as VAR when any usage is outside temps, and as VTMP otherwise.
            var section = HasAnyNonTempUsage(externalRef) ? Section.VAR : Section.VTMP;
            var accessMessage = UnitAccessChecker.CheckUnitAccess(externalType, section);

            // In CheckKHP mode any access message produces a UnitAccessError info without setting
            // an error; CanAdaptToEnvironment logs it instead.
            if (CheckKHP && accessMessage != null)
            {
                updateInfo = new UpdateInfo(prevRoot, null, externalType, UpdateKind.UnitAccessError);
                return true;
            }

            // Outside CheckKHP mode a missing unit reference does not stop the check; every other
            // access message does, with an error and a UnitAccessError info.
            if (accessMessage != null && accessMessage.FeedbackMessageId != "MsgMissingUnitReference")
            {
                // missing unit references will be serialized by the syntax checker
                updateInfo = new UpdateInfo(prevRoot, null, externalType, UpdateKind.UnitAccessError);
                SetError(prevRoot, accessMessage);
                return true;
            }

            // In a consistent compile, the external's own declared errors decide. Outside one, the
            // external is validated and its offsets are generated on demand.
            if (Declaration.IsConsistentCompile)
            {
                var externalDeclaration = externalType.GetDeclaration();
                var messages = externalDeclaration.GetErrors(MemberProperty.Declared);
                if (messages.Any(a => a.FeedbackMessageId == "MsgTypeRecursion"))
                {
                    SetError(prevRoot, CompilerErrorFactory.CreateTypeError("MsgTypeRecursion", externalDeclaration.Name));
                    m_Result |= ValidationResult.RecursionError;
                    return !CheckKHP;
                }

                CompilerMessage errorMessage = null;
                if (!externalDeclaration.HasOffsets)
                {
                    errorMessage = CompilerErrorFactory.CreateOffsetsMissingError(externalDeclaration);
                }
                else if (messages.Any())
                {
                    errorMessage = CompilerErrorFactory.CreateNotCompiledError(externalDeclaration);
                }

                if (errorMessage != null)
                {
                    SetError(prevRoot, errorMessage);
                    // In checking-only mode the check stops; otherwise the root is recorded so
                    // that Update keeps its error while the update still goes ahead.
                    if (CheckingOnly)
                    {
                        return !CheckKHP;
                    }

                    AddUpdateRootWithErrors(prevRoot);
                }
            }
            else
            {
                bool? isRecursiveType = ValidateExternalType(externalType, prevRoot);
                if (isRecursiveType.HasValue)
                {
                    // True stops at a recursion error; false lets the check continue in spite of
                    // the recorded error.
                    return isRecursiveType.Value;
                }

                if (!GenerateOffsets(externalType, prevRoot))
                {
                    // false: external not ready for generation or missing libElement
                    return !CheckKHP;
                }
            }

            curRoot = InterfaceModelHelper.GetRootPart(externalType);
            // A different root means the external changed, and CheckUserType goes on to compare
            // the two roots.
            if (!ReferenceEquals(prevRoot, curRoot))
            {
                return false;
            }

            // When the roots are the same and it is the current library interface, only the block
            // number can differ. Example: stored RID number 10 and current number 12 give an
            // ExternalRenumbered info.
            if (ReferenceEquals(prevRoot, externalType.GetLinkedObject(BlockInterfaceBaseData.CurrentLibraryInterface)))
            {
                var et = InterfaceModelHelper.GetRootData(prevRoot);
                var rid = new RId2(et.BlockRID);
                if (externalType.GetBlockNumber() != rid.BlockNumber)
                {
                    updateInfo = new UpdateInfo(prevRoot, curRoot, externalType, UpdateKind.ExternalRenumbered);
                }
            }

            return true;
        }

        private void AddUpdateRootWithErrors(ICoreObject prevRoot)
        {
            if (m_UpdateRootWithErrors == null)
            {
                m_UpdateRootWithErrors = new List<ICoreObject>();
            }

            m_UpdateRootWithErrors.Add(prevRoot);
        }

        private bool? ValidateExternalType(ICoreObject externalType, ICoreObject prevRoot)
        {
            // Returns null when no error was found. Otherwise it records the error and keeps it
            // for Update, and returns whether the error was a recursion.
            var errorMessage = ExternalsManagerUtilities.ValidateExternalType(externalType, CheckingOnly);

            if (errorMessage == null)
            {
                return null;
            }

            SetError(prevRoot, errorMessage);
            AddUpdateRootWithErrors(prevRoot);
            return errorMessage.FeedbackMessageId == axlbi.MessageTextKeys.MsgTypeRecursion;
        }

        /// <summary>
        /// Offsets that are already valid need nothing. Otherwise UpdateExternal on the external
        /// declaration regenerates them. Only recursion, or an error in checking-only mode, returns
        /// false; other errors are recorded and the root is still updated.
        /// </summary>
        private bool GenerateOffsets(ICoreObject externalType, ICoreObject prevRoot)
        {
            if (externalType.OffsetsValid())
            {
                return true;
            }

            var errorMessage = externalType.GetDeclaration().UpdateExternal();
            if (errorMessage != null)
            {
                SetError(prevRoot, errorMessage);
                if (errorMessage.FeedbackMessageId == axlbi.MessageTextKeys.MsgTypeRecursion)
                {
                    m_Result |= ValidationResult.RecursionError;
                    return false;
                }

                if (CheckingOnly)
                {
                    return false;
                }

                AddUpdateRootWithErrors(prevRoot);
            }

            return true;
        }


        /// <summary>
        /// Compares the previous and current timestamps and other data to build the UpdateKind
        /// flags. It writes the block id into curData.SourceObjectID as a side effect. Flags
        /// depending on no-copy usages, the block RID, OMSp type and deleted members are then
        /// added, or the result is replaced.
        /// </summary>
        private UpdateKind DeterminateUpdateKind(ICoreObject prevRoot, ICoreObject externalType, IInterfaceVersionData curData)
        {
            var ofBlock = Declaration.CoreObject;
            var prevData = InterfaceModelHelper.GetRootData(prevRoot);
            var iecplObject = externalType.GetIECPLObject();

            // Unless both blocks use IfcLanguageId, a different block identity returns NewVersion
            // at once, with no further flags.
            if ((int)ofBlock.GetBlockLanguage() != IfcLanguageId ||
                (int)externalType.GetBlockLanguage() != IfcLanguageId)
            {
                if (!iecplObject.IsSameBlock(-1, prevData.SourceObjectID, prevData.StructureModified, prevData.TrackingGuid))
                {
                    return UpdateKind.NewVersion;
                }
            }

            curData.SourceObjectID = externalType.Id.ToString();
            var externalRef = GetExternalTypeRef(prevRoot);
            UpdateKind result;
            bool conflictFree = false;
            var offsetModified = prevData.OffsetModified != curData.OffsetModified;
            // Examples of the cascade: structure and offsets changed give NewVersion | Offsets |
            // Structure; structure only gives NewVersion | Offsets; offsets only gives Offsets.
            if (prevData.StructureModified != curData.StructureModified)
            {
                result = UpdateKind.NewVersion | UpdateKind.Offsets | (offsetModified ? UpdateKind.Structure : 0);
            }
            else if (offsetModified)
            {
                result = UpdateKind.Offsets;
            }
            else if (prevData.InterfaceModified != curData.InterfaceModified)
            {
                // An interface change with identical payloads is a Value change. Otherwise it is a
                // Property change, with ForceValueUpdate for UDT, DATA, FB and SFB declarations
                // whose values changed.
                if (CheckForValueChangeOnly(prevRoot, curData.CoreObject))
                {
                    result = UpdateKind.Value;
                }
                else
                {
                    result = UpdateKind.Property;
                    var f = this.Declaration.BlockTypeFamily;
                    bool isSfbOrFbOrUdtOrDb = (f == BlockTypeFamily.UDT || f == BlockTypeFamily.DATA) || (f == BlockTypeFamily.FB || f == BlockTypeFamily.SFB);
                    if (isSfbOrFbOrUdtOrDb && CheckForValueChange(prevRoot, curData.CoreObject))
                    {
                        result |= UpdateKind.ForceValueUpdate;
                    }
                }

                // TempValue is added only on PlusPLC declarations that have temp usages and
                // changed values.
                if (this.Declaration.IsPlusPLC && HasAnyTempUsage(externalRef) && CheckForValueChange(prevRoot, curData.CoreObject))
                {
                    result |= UpdateKind.TempValue;
                }
            }
            else if (HasNameRelevantDifference(curData, prevData) || IsExternalTypeLibElementRenamed(prevRoot, externalType))
            {
                // A name change becomes ExternalModified | Name when some usage is outside temps,
                // and TempProperty otherwise.
                conflictFree = HasAnyNonTempUsage(externalRef);
                result = conflictFree ? UpdateKind.ExternalModified | UpdateKind.Name : UpdateKind.TempProperty;
            }
            else
            {
                result = UpdateKind.None;
            }

            bool isExtensionMemoryActive = true;
            switch (result)
            {
                case UpdateKind.None:
                case UpdateKind.TempProperty:
                    break;
                default:
                    // inside temp or stat extended versions that are not the most recent ones (with more stat part)
                    // #226142
                    if (!conflictFree && externalRef.Usages[0].Section.InsideNoCopySection())
                    {
                        var kind = result & ~(UpdateKind.OMSpType | UpdateKind.InternalIDModified); // don't care about these flags
                        if (kind == UpdateKind.Value || kind == UpdateKind.Property)
                        {
                            // Outside CheckKHP mode this turns off the OMSp-type renumbering check
                            // below for such changes.
                            isExtensionMemoryActive = CheckKHP;
                            result &= ~UpdateKind.ExternalModified;
                            if (kind == UpdateKind.Property)
                            {
                                result |= UpdateKind.ExternalPotentialRenumbered;
                            }
                        }
                        else
                        {
                            result = UpdateKind.StructureLocal;
                            // bkr/abr fingerprints and cache invalidation
                            this.Declaration.StorageManager.TriggerCallerMemoryLayoutFingerprintInvalidation();
                        }
                    }
                    break;
            }

            // A changed RID always adds ExternalRenumbered. Otherwise an OMSp-type change with any
            // usage outside no-copy sections adds it, and without renumbering a newly gained
            // Checked state can add ExternalModified.
            if (prevData.BlockRID != curData.BlockRID)
            {
                result |= UpdateKind.ExternalRenumbered;
            }
            else
            {
                var renumbered = false;
                if (isExtensionMemoryActive && prevData.OMSpTypeModified != curData.OMSpTypeModified)
                {
                    // block with background table section - #479464
                    if (externalRef.Usages.Any(a => !a.Section.InsideNoCopySection()))
                    {
                        result |= UpdateKind.ExternalRenumbered;
                        renumbered = true;
                    }
                }

                // incompatible changes for dependent blocks should be analyzed by type checker
                if (!renumbered && DoesExternalTypeNeedTypeCheck(curData, prevData, externalRef))
                {
                    result |= UpdateKind.ExternalModified;
                }
            }

            if (prevData.MemberDeletedChangeCounter != curData.MemberDeletedChangeCounter)
            {
                result |= UpdateKind.MemberHasBeenDeleted;
            }

            return result;
        }

        private static bool DoesExternalTypeNeedTypeCheck(IInterfaceVersionData curData, IInterfaceVersionData prevData, IExternalType et)
        {
            // Only state flags that the current data has and the previous data lacked count;
            // losing Checked adds nothing.
            var newStateFlags = curData.State & ~prevData.State;
            if (newStateFlags.Has(InterfaceState.Checked))
            {
                return et.Usages.Any(a => !a.Section.InsideNoCopySection());
            }

            return false;
        }

        private bool HasNameRelevantDifference(IInterfaceVersionData curData, IInterfaceVersionData prevData)
        {
            return prevData.HasNamespace != curData.HasNamespace || prevData.BlockName != curData.BlockName;
        }

        // not copied sections: all except temps
        private static bool HasAnyNonTempUsage(IExternalType et)
        {
            return et.Usages.Any(u => u.Section != Section.VTMP);
        }

        private static bool HasAnyTempUsage(IExternalType et)
        {
            return et.Usages.Any(u => u.Section == Section.VTMP);
        }

        /// <summary>
        /// Returns true only when payload CRC, set point count and all relevant parts match apart
        /// from values. The same object returns false. Parts are compared by index over the current
        /// parts, so previous parts beyond that count are not inspected. A missing previous part
        /// decides at once by whether the current part is ExternalTypes.
        /// </summary>
        private static bool CheckForValueChangeOnly(ICoreObject prevRoot, ICoreObject curRoot)
        {
            if (ReferenceEquals(prevRoot, curRoot))
            {
                return false;
            }

            if (prevRoot.GetPayloadCRC() != curRoot.GetPayloadCRC())
            {
                return false;
            }

            var prevData = InterfaceModelHelper.GetRootData(prevRoot);
            var curData = InterfaceModelHelper.GetRootData(curRoot);
            if (prevData.SetPointCount != curData.SetPointCount)
            {
                return false;
            }

            using (var prevParts = InterfaceModelHelper.GetParts(prevRoot))
            using (var curParts = InterfaceModelHelper.GetParts(curRoot))
            {
                for (int i = 0; i < curParts.Count; i++)
                {
                    var curPart = curParts[i];
                    var prevPart = i < prevParts.Count ? prevParts[i] : null;
                    if (curPart == null)
                    {
                        // A missing current part is tolerated only when the previous part is also
                        // missing or is an ExternalTypes part.
                        if (prevPart == null || prevPart.GetPartKind() == InterfacePartKind.ExternalTypes)
                        {
                            continue;
                        }
                        return false;
                    }

                    var curPartData = curPart.GetAttributeSet<IInterfacePartData>();
                    if (prevPart == null)
                    {
                        return curPartData.Kind == InterfacePartKind.ExternalTypes;
                    }

                    var prevPartData = prevPart.GetAttributeSet<IInterfacePartData>();
                    if (curPartData.Kind != prevPartData.Kind)
                    {
                        return false;
                    }

                    switch (curPartData.Kind)
                    {
                        case InterfacePartKind.Values:
                        case InterfacePartKind.BitArrayValues:
                            // check lib
                            if (InterfaceModelHelper.GetRootData(prevPart).BlockRID != InterfaceModelHelper.GetRootData(curPart).BlockRID)
                            {
                                return false;
                            }

                            // check values
                            if (!CheckForValueChangeOnly(prevPart, curPart))
                            {
                                return false;
                            }
                            break;

                        case InterfacePartKind.SourceDefinition:
                        case InterfacePartKind.ReturnValueDefinition:
                        case InterfacePartKind.BufferedParameter:
                        case InterfacePartKind.ExternalTypeReferenceCache:
                        case InterfacePartKind.CrossReferenceMask:
                        case InterfacePartKind.HierarchicalIds:
                        case InterfacePartKind.OMSpType:
                        case InterfacePartKind.ExtendClassification:
                            // These part kinds must have identical payload CRCs; part kinds not
                            // listed are not compared.
                            if (curPartData.PayloadCRC != prevPartData.PayloadCRC)
                            {
                                return false;
                            }
                            break;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Checks whether the values of the current root differ from the values of the previous root.
        /// </summary>
        /// <param name="prevRoot"></param>
        /// <param name="curRoot"></param>
        /// <returns></returns>
        private static bool CheckForValueChange(ICoreObject prevRoot, ICoreObject curRoot)
        {
            var prevExpando = prevRoot.GetExpandoAttribute<uint>("ValuesCRC");
            var curExpando = curRoot.GetExpandoAttribute<uint>("ValuesCRC");
            if (prevExpando != curExpando)
            {
                return true;
            }

            using (var prevParts = InterfaceModelHelper.GetParts(prevRoot))
            using (var curParts = InterfaceModelHelper.GetParts(curRoot))
            {
                for (int i = 0; i < curParts.Count; i++)
                {
                    var curPart = curParts[i];
                    var prevPart = i < prevParts.Count ? prevParts[i] : null;
                    if (curPart == null)
                    {
                        if (prevPart == null || prevPart.GetPartKind() != InterfacePartKind.ExternalTypes)
                        {
                            continue;
                        }

                        return true;
                    }

                    var curPartData = curPart.GetAttributeSet<IInterfacePartData>();
                    if (prevPart == null)
                    {
                        return curPartData.Kind == InterfacePartKind.ExternalTypes;
                    }

                    switch (curPartData.Kind)
                    {
                        case InterfacePartKind.Values:
                        case InterfacePartKind.BitArrayValues:
                            if (CheckForValueChange(prevPart, curPart))
                            {
                                return true;
                            }

                            break;

                        case InterfacePartKind.ExternalTypes:
                            var prevPartData = prevPart.GetAttributeSet<IInterfacePartData>();
                            if (curPartData.PayloadCRC != prevPartData.PayloadCRC)
                            {
                                return true;
                            }

                            break;
                    }
                }

                return false;
            }
        }

        private bool CanUpdateExtensionMemoryUsage(ICoreObject prevRoot, ICoreObject ofBlock)
        {
            // we have to make sure that
            //  all external offsets are <= the callers extension memory
            if (!Utilities.IsExtensionMemoryActive(Declaration))
            {
                return true;
            }

            if (!Declaration.Features.SupportsExtensionMemory(false))
            {
                return true;
            }

            var timeStamps = ofBlock.GetAttributeSet<ITimestampData>();
            var prevData = InterfaceModelHelper.GetRootData(prevRoot);
            // The usage scan is skipped when either timestamp still matches and the compile is
            // consistent or the block is up to date.
            if (timeStamps.OffsetRelevantModified == prevData.OffsetModified ||
                timeStamps.StructureModified == prevData.StructureModified)
            {
                if (Declaration.IsConsistentCompile)
                {
                    return true;
                }

                if (ofBlock.GetDeclaration().GetService<IConsistencyInfo>().IsUpToDate)
                {
                    return true;
                }
            }

            var externalRef = GetExternalTypeRef(prevRoot);
            foreach (var usage in externalRef.Usages)
            {
                ILine line = Declaration.LookupPath(usage.MemberID);
                if (line != null && line.Section != Section.VTMP)
                {
                    
                    // Top-level STAT members are exempt. Any other non-temp usage fails when its
                    // line lacks DB_NO_EXT_SUPPORT and the external block has no extension memory.
                    if (line.Section == Section.STAT && line.MemberID.Depth == 1) { 
                        continue;
                    }
                    if (!line.Has(MemberFlags.DB_NO_EXT_SUPPORT) && !Utilities.IsExtensionMemoryActive(ofBlock.GetDeclaration()))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Checks one library-element root against the element currently in the project. A missing
        /// element is copied in first. A valid element version goes on to the implementation check.
        /// Otherwise, outside checking-only mode, the element is copied again and NewVersion flags
        /// are returned. Null means up to date, or that an error or out-of-date result has been
        /// set.
        /// </summary>
        private UpdateInfo CheckLibElement(IInterfaceVersionData externalData, ICoreObject root)
        {
            var prevRoot = externalData.CoreObject;
            var libData = prevRoot.GetAttributeSet<IInterfaceLibraryData>();
            
            var currentRoot = InterfaceModelHelper.GetDependentBlockFromRoot(prevRoot, PLC.ControllerTarget);

            bool libElementCopied = false;
            if (currentRoot == null)
            {
                if (!CopyLibElementToProject(libData, ref currentRoot))
                {
                    if (CheckingOnly)
                    {
                        // The conflict message is passed to SetError, which always returns null,
                        // so no update info is produced.
                        var msg = ExternalTypeInstanceManager.SetLibraryVersionConflictError(GetExternalTypeRef(prevRoot));
                        return SetError(prevRoot, msg);
                    }

                    return new UpdateInfo(prevRoot, UpdateKind.ExternalMissing);
                }

                if (CheckingOnly)
                {
                    // dependency only
                    return SetError(prevRoot, axlbi.MessageTextKeys.MsgTypeDependencyOutOfDate);
                }

                // copy Apply: do check renumbering: adapt to present project #453498
                //  Note: In case of CheckingOnly, project manager has to be invoked
                var kind = UpdateKind.None;
                var newRoot = InterfaceModelHelper.GetRootPart(currentRoot);
                // After a fresh copy, a different part name means a new version and renumbering
                // adds ExternalRenumbered. With neither, the element is marked as copied and the
                // version check runs.
                if (libData.PartName != newRoot.GetAttributeSet<IInterfaceLibraryData>().PartName) // part name a version
                {
                    kind |= UpdateKind.NewVersion;
                }
                if (IsRenumberedSysLibElement(externalData, currentRoot))
                {
                    kind |= UpdateKind.ExternalRenumbered;
                }
                if (kind != UpdateKind.None)
                {
                    return new UpdateInfo(prevRoot, newRoot, currentRoot, kind);
                }
                libElementCopied = true;
            }

            var validationResult = ModelHelper.CheckElementVersion(libData, PLC);
            if (validationResult == Siemens.Welrator.Lang.PlcLibrary.DOLExternal.ValidationResult.Valid)
            {
                return CheckLibElementImplementationVersion(currentRoot, libData);
            }

            if (CheckingOnly)
            {
                m_Result |= ValidationResult.OutOfDate;
                var et = GetExternalTypeRef(prevRoot);
                ExternalTypeInstanceManager.SetLibraryVersionConflictError(et);
                return null;
            }

            if (validationResult == Siemens.Welrator.Lang.PlcLibrary.DOLExternal.ValidationResult.DisabledVersion)
            {
                // A disabled version is left alone only when the checked root comes from the
                // system library.
                if (InterfaceModelHelper.IsRootFromSysLib(root))
                {
                    // see Shcema/BrivobexInstr.lad: referenced instruction with disabled version flag
                    return null;
                }
            }

            // update outdated or disabled external type
            if (!libElementCopied)
            {
                if (!CopyLibElementToProject(libData, ref currentRoot))
                {
                    return null;
                }
            }

            // OutOfDate gives ExternalModified | NewVersion. Any other non-valid result also adds
            // StructureLocal and MemberHasBeenDeleted.
            var updateKind = (validationResult == Siemens.Welrator.Lang.PlcLibrary.DOLExternal.ValidationResult.OutOfDate)
                ? UpdateKind.ExternalModified | UpdateKind.NewVersion
                : UpdateKind.NewVersion | UpdateKind.StructureLocal | UpdateKind.ExternalModified | UpdateKind.MemberHasBeenDeleted; // #329380
            if (IsRenumberedSysLibElement(externalData, currentRoot))
            {
                updateKind |= UpdateKind.ExternalRenumbered;
            }
            return new UpdateInfo(prevRoot, InterfaceModelHelper.GetRootPart(currentRoot), currentRoot, updateKind);
        }

        private static bool IsRenumberedSysLibElement(IInterfaceVersionData externalData, ICoreObject libElement)
        {
            // A null element or an element without a library root never counts as renumbered.
            var libRoot = libElement != null ? InterfaceModelHelper.GetLibraryRootPart(libElement) : null;
            if (libRoot == null)
            {
                return false;
            }

            // compare rid's
            if (externalData.BlockRID == InterfaceModelHelper.GetRootData(libRoot).BlockRID)
            {
                return false;
            }

            // check rid(block-nr)
            var iecplObject = libElement.GetIECPLObject();
            if (iecplObject == null)
            {
                return false;
            }
            // Only BRIVOBEX blocks are reported as renumbered when the RIDs differ.
            return iecplObject.Blocktype == BlockClass.BRIVOBEX;
        }

        /// <summary>
        /// Replaces libElement with a fresh copy from the library and returns whether copying
        /// worked. An existing element's number is remembered and the element deleted before
        /// copying. On failure the offsets are invalidated (except in CheckKHP mode or with a fixed
        /// memory layout) and a version conflict error is set.
        /// </summary>
        private bool CopyLibElementToProject(IInterfaceLibraryData libData, ref ICoreObject libElement)
        {
            int blockNr = -1;
            if (libElement != null)
            {
                blockNr = libElement.GetBlockNumber();
                libElement.Delete();
            }

            var etbn = CopyLibElement(libData);
            libElement = etbn?.CoreObject;

            if (libElement == null)
            {
                if (!CheckKHP && !Declaration.IsFixedMemoryLayout)
                {
                    Declaration.InvalidateOffsets(true, true);  // #454489
                }

                var root = libData.CoreObject;
                var externalRef = GetExternalTypeRef(root);
                ExternalTypeInstanceManager.SetLibraryVersionConflictError(externalRef);
                return false;
            }

            // adapt to the allocated block number #453498
            if (blockNr == -1)
            {
                return true; // no renumbering: keep #475659 in mind
            }

            var blockData = libElement.GetAttributeSet<IGeneralBlockSourceData>();
            var blockClass = blockData.BlockType.ToBlockClass();
            // Only BRIVOBEX blocks take back their previous number.
            if (blockNr == blockData.Number || blockClass != BlockClass.BRIVOBEX)
            {
                return true;
            }

            libElement.GetIECPLObject().SetNumber(blockNr);
            return true;
        }

        /// <summary>
        /// For code block data, a new copy that differs from the project element means a NewVersion
        /// update, or an out-of-date error in checking-only mode. Otherwise a library root
        /// different from the embedded one gives a Property update, and the same root gives null.
        /// </summary>
        private UpdateInfo CheckLibElementImplementationVersion(ICoreObject libElement, IInterfaceLibraryData libData)
        {
            var externalRoot = libData.CoreObject;
            if (libElement.IsCodeBlockData())
            {
                var currentLibElement = CopyLibElement(libData)?.CoreObject;
                if (currentLibElement == null)
                {
                    var externalRef = GetExternalTypeRef(externalRoot);
                    ExternalTypeInstanceManager.SetLibraryVersionConflictError(externalRef);
                    return null;
                }

                if (!ReferenceEquals(libElement, currentLibElement))
                {
                    // host application has been updated => SysLib -> ScrLib
                    if (CheckingOnly)
                    {
                        return SetError(externalRoot, axlbi.MessageTextKeys.MsgTypeDependencyOutOfDate);
                    }

                    return new UpdateInfo(externalRoot, InterfaceModelHelper.GetRootPart(currentLibElement), currentLibElement, UpdateKind.NewVersion);
                }
            }

            var newLibData = InterfaceModelHelper.GetLibraryRootPart(libElement);
            if (!ReferenceEquals(externalRoot, newLibData))
            {
                return new UpdateInfo(externalRoot, newLibData, libElement, UpdateKind.Property);
            }

            return null;
        }

        private IIECPLObject CopyLibElement(IInterfaceLibraryData libData)
        {
            // Elements flagged with a type id are copied through the manager by type guid; all
            // others are copied by the helper against the controller.
            if (libData.Flags.Has(InterfaceLibraryFlag.HasTypeId))
            {
                var externalRef = GetExternalTypeRef(libData.CoreObject);
                return ExternalTypeInstanceManager.CopyLibElementWithTypeGuidToProject(externalRef, libData, true);
            }

            return InterfaceModelHelper.CopyLibElementToProject(libData, PLC);
        }


        [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times")]
        private void ReplaceSubPart(ICoreObject externalRootPart, ICoreObject curRoot)
        {
            // With a storage manager the manager swaps the part through the external type
            // reference. Without one, the parts collection of the user root is patched at the
            // root's index, and the old root's version element is then released.
            if (m_StorageManager != null)
            {
                var declaration = m_StorageManager.Root;

                var externalRef = GetExternalTypeRef(externalRootPart);
                declaration.ExternalTypeInstanceManager.ReplaceSubPart(externalRef, curRoot);
            }
            else
            {
                var userRoot = InterfaceModelHelper.GetUserRootPart(Declaration.CoreObject);
                InterfaceModelHelper.VerifyTargetsOfRoots(userRoot, curRoot);

                using (var externalRoots = InterfaceModelHelper.GetParts(userRoot))
                {
                    // IndexOf returns -1 when the root is not among the user root's parts, so the
                    // root must be present there.
                    var indexOf = externalRoots.IndexOf(externalRootPart);
                    externalRoots[indexOf] = curRoot;
                    XmlPartRoot.OnExternalRootReplaced(userRoot, indexOf, curRoot);
                }

                VersionElementWorkflowHandler.Instance.ReleaseVersionElement(externalRootPart);
            }
        }

        private IExternalType GetExternalTypeRef(ICoreObject externalRoot)
        {
            var etm = ExternalTypeInstanceManager;

            // Tries the external types whose sub part is already set to this root first.
            foreach (var et in etm.ExternalTypes)
            {
                var src = et.GetSubPart(false);
                if (src != null && ReferenceEquals(src.PartCoreObject, externalRoot))
                {
                    return et;
                }
            }

            var rootPart = etm.StorageRootPart;
            using (var rootCollection = InterfaceModelHelper.GetParts(rootPart.PartCoreObject))
            {
                // Falls back to the root's position among the storage root's parts, attaching the
                // part to that reference as a side effect, so later lookups hit the first loop.
                var index = rootCollection.IndexOf(externalRoot);
                if (index >= 0)
                {
                    IExternalType extTypeRef = etm.GetExternalTypeRef(index);
                    XmlPartRoot part = (XmlPartRoot)rootPart.AddPart(index, externalRoot);
                    extTypeRef.SetSubPart(part);

                    return extTypeRef;
                }
            }

            // A root that matches neither way throws.
            throw new BlockInterfaceException(Declaration + ": cannot find externalTypeRef for " + externalRoot.GetName());
        }

        private UpdateInfo SetError(ICoreObject externalRoot, string msgID)
        {
            var externalData = InterfaceModelHelper.GetRootData(externalRoot);
            var name = externalData.BlockName;
            // Library elements are named by their stored block name; other types by their
            // reference name.
            if (!externalData.Context.Has(InterfaceContext.IsLibElement))
            {
                // TIA-214976: get name of reference if no lib-element: BlockName contains target type + name (if possible, see TestExternalsManager.InstanceWithNameSpaceActivationOK())
                var externalRef = GetExternalTypeRef(externalRoot);
                name = externalRef.Name;
            }
            var msg = CompilerErrorFactory.CreateTypeError(msgID, name);
            return SetError(externalRoot, msg);
        }

        /// <summary>
        /// Passing null clears the error. Only a non-null message sets OutOfDate. It always returns
        /// null, so callers can return its result as "no update info".
        /// </summary>
        private UpdateInfo SetError(ICoreObject externalRoot, ICompileMessage msg)
        {
            var externalType = GetExternalTypeRef(externalRoot);
            ExternalTypeInstanceManager.SetError(externalType, msg, false, false);
            if (msg != null)
            {
                m_Result |= ValidationResult.OutOfDate;
            }

            return null;
        }

        // #369291
        private ICoreObject RepairMissingLinkVersion2Block(ref ICoreObject externalRoot, ICoreObject root)
        {
            var controllerTarget = Declaration.PLC.ControllerTarget;
            if (controllerTarget == null || root.GetTarget() == null)
            {
                return null;
            }

            if (externalRoot == null)
            {
                throw new ArgumentNullException(nameof(externalRoot));
            }

            var externalData = InterfaceModelHelper.GetRootData(externalRoot);
            if (externalData.Context.Has(InterfaceContext.IsLibElement))
            {
                return null;
            }

            var name = externalData.BlockName;
            // Names with this fixed prefix are swapped for the reference name. If the reference
            // name has the prefix too and the root is from a consistency compile, the repair gives
            // up.
            if (name.StartsWith("hg1jahs3gd0jgs", StringComparison.Ordinal))
            {
                // previous version block has been renamed. Get original name from external_type NAME
                var externalRef = GetExternalTypeRef(externalRoot);
                name = externalRef.Name;

                // odd name but no name space: this happens if the name was first was set when there was no name space
                // since the attributes are readonly we can not change that unless we have recompile the whole interface.
                // We currently didn't want to set internalID changes because side-by-side development for FB <-> FC would not be possible

                // if it was a namespace then no rename was still fired!
                if (name.StartsWith("hg1jahs3gd0jgs", StringComparison.Ordinal) &&
                    externalData.Context.Has(InterfaceContext.IsConsistencyCompile))
                {
                    return null;
                }
            }

            var prevBlock = InterfaceModelHelper.FindOrCreateLinkTarget(controllerTarget, name, InterfaceModelHelper.GetBlockClass(externalRoot),  false);
            if (!ReferenceEquals(externalRoot.GetTarget(), controllerTarget))
            {
                var clone = InterfaceModelHelper.CloneTypeLibRootToProject(root, externalRoot, prevBlock, false);
                ReplaceSubPart(externalRoot, clone);
                externalRoot = clone;
            }
            else
            {
                InterfaceModelHelper.SetBlockToVersionElementLink(prevBlock, externalRoot);
            }

            return prevBlock;
        }


        #endregion

        #endregion private methods

        #region Support classes ============================================================

        #region class UpdateInfo --------------------------------------------------------------
        /// <summary>
        /// One external root that needs handling: previous and current roots, the external block,
        /// and the change kind flags. PrevRoot stays settable because UpdateExternalType clears it
        /// after the replacement.
        /// </summary>
        private sealed class UpdateInfo
        {
            public ICoreObject PrevRoot { get; set; }
            public ICoreObject CurRoot { get; }
            public ICoreObject Block { get; }
            public UpdateKind Kind { get; }

            public string NewBlockName
            {
                // System-library roots report their stored name. Other roots report the block's
                // current name, or the stored name when there is no block.
                get
                { return InterfaceModelHelper.IsRootFromSysLib(PrevRoot) ? InterfaceModelHelper.GetRootData(PrevRoot).BlockName : Block?.GetName() ?? InterfaceModelHelper.GetRootData(PrevRoot).BlockName; }
            }

            public bool Has(UpdateKind flags)
            {
                return Kind.Has(flags);
            }

            /// <summary>
            /// The two-argument constructor runs first and sets PrevRoot and Kind. This one then
            /// adds the roots and block, and removes OMSpType for renumbered function roots flagged
            /// as number-only modified.
            /// </summary>
            public UpdateInfo(ICoreObject prevRoot, ICoreObject curRoot, ICoreObject block, UpdateKind kind)
                : this(prevRoot, kind)
            {
                CurRoot = curRoot;
                Block = block;
                if (kind.Has(UpdateKind.ExternalRenumbered))
                {
                    var ctx = InterfaceModelHelper.GetRootContext(prevRoot);
                    if (ctx.Has(InterfaceContext.IsNumberOnlyModified) && InterfaceModelHelper.IsBlockType(ctx, InterfaceContext.Function))
                    {
                        Kind &= ~UpdateKind.OMSpType;
                    }
                }
            }

            public UpdateInfo(ICoreObject prevRoot, UpdateKind kind)
            {
                PrevRoot = prevRoot;
                Kind = kind;
            }


            public override string ToString()
            {
                return "update block=" + NewBlockName + "  kind=" + Kind;
            }
        }

        #endregion class UpdateInfo
        #endregion Support classes
    }
}
