/*
 * Compiles one block-interface declaration and keeps its stored errors, offsets and timestamps in
 * step. Compile first checks that an instance DB still has its source block. It then runs
 * pre-compile checks, synchronises alarms and extensions, calculates offsets and runs post-compile
 * checks. After that it either generates data blobs or validates values, and finally calls the
 * derived GenerateOutput when no errors remain. Update is the lighter path, driven by a
 * MemberProperty mask, that refreshes the failsafe flag, error store, offsets and names. Errors go
 * both into the declaration's error store and into the returned messages. The MDD cache and the
 * two validators are created lazily and shared by every check.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Common._TypeDataImpl;
using Siemens.Welrator.Lang.BlockInterface.Compile.Offsets;
using Siemens.Welrator.Lang.BlockInterface.Core;
using Siemens.Welrator.Lang.BlockInterface.Core.Offsets.MemoryLayout;
using Siemens.Welrator.Lang.BlockInterface.Core.Recompile.Dependencies;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Core.Support;
using Siemens.Welrator.Lang.BlockInterface.Data;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Accumulators;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.DynamicVirtuals;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.BlockInterface.Interfaces.Compile;
using Siemens.Welrator.Lang.BlockInterface.Interfaces.Offsets;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.Common.Interfaces;
using Siemens.Welrator.Lang.Common.Interfaces.MDD;
using Siemens.Welrator.Lang.Communication.CMKExternal;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.UndoRedo;

namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
    [DebuggerDisplay("{m_Declaration}")]
    internal abstract partial class BlockInterfaceBuilder
    {
        /// <summary>
        /// Never null after construction, because the constructor throws when the service supplies
        /// no declaration.
        /// </summary>
        private readonly IDeclaration m_Declaration;
        /// <summary>
        /// Captured once from the declaration, so the builder keeps using this storage manager for
        /// the whole object's lifetime.
        /// </summary>
        private readonly IStorageManager m_StorageManager;
        /// <summary>
        /// Filled on first use of MDD. If GetMDD yields null, every later access asks again, and
        /// the limit checks return early.
        /// </summary>
        private IMDDCache m_MDD;
        /// <summary>
        /// Read by UpdateClientErrorMessages, which drains an entry each time one is matched. While
        /// this is null, that method does nothing.
        /// </summary>
        private PEDictionary<MemberID, ClientInfo> m_MergeExternalMessages;
        /// <summary>
        /// Replaced on every ValidateTypes call with the validators returned by
        /// Utilities.CheckTypes.
        /// </summary>
        private IValidationExtension[] m_ExternalValidators; //external validators
        private readonly ICompileValidatorFactory m_CompileValidatorFactory;
        /// <summary>
        /// Created from the factory on the first access to StructureDepthValidator and reused after
        /// that.
        /// </summary>
        private IStructureDepthValidator m_StructureDepthValidator;
        private IResolvedSymbolValidator m_ResolvedSymbolValidator;

        /// <summary>
        /// Supplies the constructor's inputs; Declaration must be non-null.
        /// </summary>
        internal interface IService
        {
            ICompileValidatorFactory CompileValidatorFactory { get; }

            IDeclaration Declaration { get; }
        }

        /// <summary>
        /// Called by Compile only when the result holds no errors after the post-compile checks and
        /// the blob/value step.
        /// </summary>
        internal abstract void GenerateOutput(CompileResult result);

        /// <summary>
        /// A false return makes PostCompileChecks add MsgCallstackLimitsExceeded. It is not
        /// consulted for function blocks.
        /// </summary>
        protected abstract bool CheckCallStackUsage();

        protected IDeclaration Declaration
        {
            [DebuggerStepThrough]
            get => m_Declaration;
        }

        protected IStorageManager StorageManager
        {
            get => m_StorageManager;
        }

        protected IMDDCache MDD => m_MDD ?? (m_MDD = Declaration.GetMDD());

        private IStructureDepthValidator StructureDepthValidator => m_StructureDepthValidator ?? (m_StructureDepthValidator = m_CompileValidatorFactory.CreateStructureDepthValidator());

        private IResolvedSymbolValidator ResolvedSymbolValidator => m_ResolvedSymbolValidator ?? (m_ResolvedSymbolValidator = m_CompileValidatorFactory.CreateResolvedSymbolValidator());

        /// <summary>
        /// Loads the undo manager before any check or update can modify the declaration.
        /// </summary>
        protected BlockInterfaceBuilder(BlockInterfaceBuilder.IService service)
        {
            m_Declaration = service.Declaration ?? throw new ArgumentNullException("decl");
            m_StorageManager = m_Declaration.StorageManager;
            m_Declaration.LoadUndoManager();
            m_CompileValidatorFactory = service.CompileValidatorFactory;
        }

        /// <summary>
        /// A missing source block on an instance DB skips the inner compile entirely. The XML parts
        /// are still flushed and the error messages returned. Any exception is rewrapped with the
        /// declaration and PLC name; under the test flag, the message and stack trace are also put
        /// into the text.
        /// </summary>
        public virtual CompileResult Compile(bool updateDependencies)
        {
            try
            {
                CompileResult result = new CompileResult((ICompileMessageCollection)new ErrorCollection());
                if (ValidateSourceBlockOfIDB(Declaration, result.Messages))
                {
                    // The build scope is disposed even if the inner compile throws, so
                    // IsBuildActive only reports true during it.
                    using (BlockInterfaceContext.InsideBuild())
                        Compile(updateDependencies, result);
                }
                // Flushes dirty XML parts on both paths, so changes made by the checks are written
                // before the result is returned.
                m_StorageManager.FlushDirtyXmlParts();
                return result;
            }
            catch (Exception ex)
            {
                if (BlockInterfaceContext.NUnitTest)
                    throw new BlockInterfaceException(Declaration?.ToString() + "/" + Declaration.PLC.Name + ": unhandled exception occurred in Compile\n" + ex.Message + "\n" + ex.StackTrace, ex);
                throw new BlockInterfaceException(Declaration?.ToString() + "/" + Declaration.PLC.Name + ": unhandled exception occurred in Compile", ex);
            }
        }

        /// <summary>
        /// Does nothing and returns an empty collection for library blocks and IDBs. Otherwise,
        /// each requested aspect of the mask is handled in turn: type state, then offsets, then
        /// names. The collected errors are returned.
        /// </summary>
        public ICompileMessageCollection Update(MemberProperty whatToUpdate, bool rebuild, bool insideInterfaceCompile = false)
        {
            Declaration declaration = (Declaration)m_StorageManager.Declaration;
            ErrorCollection errors = new ErrorCollection();
            if (declaration.IsLibraryBlockOrIDB)
                return (ICompileMessageCollection)errors;
            // Offsets are dropped from the request for know-how-protected, offline,
            // non-classic-regenerate blocks that are not logic blocks, unless the current
            // operation is a copy.
            if (whatToUpdate.Has(MemberProperty.Offset) && GlobalContext.CurrentContext != OperationContext.Copy && declaration.IsKnowHowProtected && (!declaration.IsClassicRegenerate() && declaration.IsScopeOffline) && declaration.BlockLogicObject.Kind != BlockKind.LogicBlock)
                whatToUpdate &= ~MemberProperty.Offset;
            if (whatToUpdate.HasAny(MemberProperty.Type | MemberProperty.Offset))
            {
                UpdateFailsafeFlag();
                // A pending library-reference check ends the update early for a root part taken
                // from a library, clearing the flag. Other blocks adapt their PLC family first and
                // continue.
                if (((DeclarationStorage)declaration).Has(InterfaceState.CheckLibRef))
                {
                    if (declaration.RootPart.IsFromLib)
                    {
                        ((DeclarationStorage)declaration).Set(InterfaceState.CheckLibRef, false);
                        return (ICompileMessageCollection)errors;
                    }
                    declaration.AdaptPlcFamilyAfterCopy();
                }
                // The error store is refreshed when cleanup is flagged, or when a rebuild is
                // requested and the declaration is marked for rebuild.
                if (((DeclarationStorage)declaration).Has(InterfaceState.ErrorStoreCleanupRequired) || rebuild && ((DeclarationStorage)declaration).Has(InterfaceState.Rebuild))
                    declaration.UpdateErrorStore(whatToUpdate.Has(MemberProperty.Type | MemberProperty.Offset));
                // During a build, a declaration that fails validation keeps its offsets untouched.
                if (BlockInterfaceContext.IsBuildActive && m_StorageManager.ValidateDeclaration() != ValidationResult.Ok)
                    whatToUpdate &= ~MemberProperty.Offset;
                // Inside an interface compile the types are re-validated; otherwise only the
                // stored type errors are read. @-construct errors are filtered out so they alone
                // do not keep the Rebuild state set.
                if (((DeclarationStorage)declaration).Has(InterfaceState.Rebuild))
                {
                    ICompileMessageCollection tempErrors = insideInterfaceCompile ? ValidateTypes(true, true) : declaration.GetErrors(MemberProperty.Type);
                    errors.Add(tempErrors);
                    FilterAtErrors(errors);
                    if (errors.Count == 0 && !((DeclarationStorage)declaration).Has(InterfaceState.CheckLibRef))
                        declaration.Reset(InterfaceState.Rebuild);
                }
            }
            // Offsets are only handled when there is no offset storage and extension memory is
            // inactive (or this runs inside an interface compile). The block must also be a Plus
            // PLC block, not a library-block family, or not limited to symbolic access.
            if (whatToUpdate.Has(MemberProperty.Offset) && !declaration.HasOffsetStorage && (insideInterfaceCompile || !declaration.IsExtensionMemoryActive()) && (declaration.IsPlusPLC || declaration.BlockTypeFamily != BlockTypeFamily.LibBlock || !declaration.BlockLogicObject.OnlySymbolicAccess))
            {
                // Flushing before the calculation lets the calculator read current parts, and
                // flushing afterwards stores the new offsets. The depth and symbol checks run on
                // the recalculated layout.
                if (errors.Count == 0 && (insideInterfaceCompile || CanGenerateOffsets()))
                {
                    m_StorageManager.FlushDirtyXmlParts();
                    CalculateOffsets();
                    StructureDepthValidator.CheckStructureDepth(Declaration);
                    ResolvedSymbolValidator.CheckResolvedSymbolValidityInsideBlock(Declaration);
                    m_StorageManager.FlushDirtyXmlParts();
                }
                else
                {
                    // When offsets can't be generated, the StructV2Plus2 flag is cleared from the
                    // root, but only if it was set. In that case a version element is claimed
                    // first, the offset info is copied into part data, OffsetModified is reset to
                    // default(DateTime), and make-interface is switched off.
                    IXmlPartRoot root = m_StorageManager.Root;
                    TypeFlags typeFlags = root.TypeFlags & ~TypeFlags.StructV2Plus2;
                    if (root.TypeFlags != typeFlags)
                    {
                        VersionElementWorkflowHandler.Instance.GetFreeVersionElement(m_StorageManager);
                        root.TypeFlags = typeFlags;
                        root.PartData.OffsetInfo = root.OffsetInfo;
                        Declaration.BlockTimestamps.Set(Timestamps.OffsetModified, new DateTime());
                        Declaration.BlockLogicObject.BuildInfo.SetMakeInterface(false);
                    }
                }
            }
            // Names are only revalidated when they were requested and the declaration carries the
            // CheckNames state.
            if (whatToUpdate.Has(MemberProperty.Name) && ((IDeclarationBuilder)Declaration).Has(InterfaceState.CheckNames))
                errors.Add(ValidateNames(Declaration, false));
            return (ICompileMessageCollection)errors;
        }

        /// <summary>
        /// Iterates backwards so that RemoveAt never shifts an entry that is still to be visited.
        /// For example, with [A, SizeTooLarge, C], index 2 keeps C, index 1 is removed, and index 0
        /// keeps A.
        /// </summary>
        private static void FilterAtErrors(ErrorCollection errors)
        {
            for (int index = errors.Count; --index >= 0;)
            {
                string feedbackMessageId = errors[index].FeedbackMessageId;
                switch (feedbackMessageId)
                {
                    case "MsgAtConstructSizeTooLarge":
                    case "MsgAtInvalidParameterPassing":
                        errors.RemoveAt(index);
                        break;
                }
            }
        }

        /// <summary>
        /// Always true without the override-offset-storage state. With it, every root subpart must
        /// carry StructV2Plus2. A subpart that is not its own declaration's root must also have the
        /// same type flags as that root. Since &amp;&amp; binds tighter than ||, either failure
        /// returns false.
        /// </summary>
        private bool CanGenerateOffsets()
        {
            if (!((IDeclarationBuilder)Declaration).Has(InterfaceState.CheckOverrideOffsetStorage))
                return true;
            foreach (IXmlPartRoot subPart in m_StorageManager.Root.SubParts.OfType<IXmlPartRoot>())
            {
                if (!Utilities.Has(subPart.TypeFlags, TypeFlags.StructV2Plus2) || subPart != subPart.Declaration.RootPart && subPart.TypeFlags != subPart.Declaration.RootPart.TypeFlags)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Applies only to failsafe declarations. Instance DBs mark the data of their real root
        /// object; other blocks mark the root part's version data. The DBFailsafe bit is only
        /// written when it is missing.
        /// </summary>
        private void UpdateFailsafeFlag()
        {
            if (!Declaration.IsFailsafe)
                return;
            IInterfaceVersionData interfaceVersionData = Declaration.IsInstanceDB ? Siemens.Welrator.Lang.PLInternal.BlockInterface.InterfaceModelHelper.GetRootData(Declaration.StorageManager.RealRootObject) : Declaration.RootPart.VersionData;
            if (Siemens.Welrator.Lang.PLInternal.BlockInterface.InterfaceModelHelper.Has(interfaceVersionData.Context, InterfaceContext.DBFailsafe))
                return;
            interfaceVersionData.Context |= InterfaceContext.DBFailsafe;
        }

        /// <summary>
        /// The order matters: offsets are only calculated after pre-compile checks pass, and
        /// post-compile checks read those offsets. The client-error count is taken before
        /// GenerateOutput. Any remaining error resets the results, but the messages are kept and
        /// each one gets a goto location on this declaration.
        /// </summary>
        private void Compile(bool updateDependencies, CompileResult result)
        {
            PreCompileChecks(updateDependencies, result);
            if (!result.HasErrors)
            {
                // SynchronizeAlarms returns at once for DBs that are not instance DBs.
                if (Declaration.IsDB)
                    SynchronizeAlarms();
                IDeclaration sourceDeclaration = Utilities.GetSourceDeclaration(Declaration);
                if (sourceDeclaration != null)
                {
                    IExtensionManager extensionManager = sourceDeclaration.GetExtensionManager();
                    extensionManager.ExecuteDatablockSynchronizationExtensions(Declaration.CoreObject);
                }
                FixStructureModifiedAtIDBofType(Declaration);
                CalculateOffsets(result);
            }
            PostCompileChecks(result);
            // Data blobs are only generated for DBs that have offsets and no errors. Every other
            // case validates the stored values instead.
            if (Declaration.IsDB && Declaration.HasOffsets && !result.HasErrors)
                DBBlobGenerator.GenerateDataBlobs(Declaration, result, true);
            else
                Declaration.ValueAccess.ValidateValues(result, false, true);
            int error = CollectNumberOfClientErrors(result);
            if (!result.HasErrors)
                GenerateOutput(result);
            // If client errors were counted and the error store still holds a client type error,
            // one ClientError message is removed from the result.
            if (error != 0 && Declaration.ErrorStore.GetError(ErrorStore.ClientError, MemberProperty.Type) != null)
                BlockInterfaceBuilder.RemoveSetClientError(result.Messages);
            if (result.HasErrors)
                result.ResetResults();
            foreach (CompilerMessage message in result.Messages)
                message.SetGotoLocation(Declaration);
        }

        /// <summary>
        /// Only Plus PLC instance DBs with a resolvable source are affected. The source block's
        /// StructureModified timestamp is copied onto the IDB, which is the value
        /// CheckStructModTimeAtIDB later compares against.
        /// </summary>
        public static void FixStructureModifiedAtIDBofType(IDeclaration decl)
        {
            if (decl.BlockTypeFamily != BlockTypeFamily.InstanceDB || !decl.IsPlusPLC)
                return;
            IDeclaration sourceDeclaration = Utilities.GetSourceDeclaration(decl);
            if (sourceDeclaration == null)
                return;
            decl.BlockTimestamps.Copy(sourceDeclaration.BlockLogicObject, Timestamps.StructureModified);
        }

        /// <summary>
        /// Any error found here sets the Rebuild state, so the next Update re-validates types
        /// instead of trusting stored errors. A UDT with no members at all gets an empty-structure
        /// error.
        /// </summary>
        public void PreCompileChecks(bool rebuild, CompileResult result, bool rebuildExternals = true)
        {
            UpdateFailsafeFlag();
            ValidateDeclaration(rebuild, result, rebuildExternals);
            if (Declaration.BlockTypeFamily == BlockTypeFamily.UDT && Declaration.RootPart.TotalMemberCount == 0)
                result.Messages.Add(CompilerErrorFactory.CreateEmptyStructError());
            CheckMaxFirstLevelMemberConstraint(result);
            if (!result.HasErrors)
                return;
            ((IDeclarationBuilder)Declaration).Set(InterfaceState.Rebuild, true);
        }

        /// <summary>
        /// External parts are only rebuilt when both rebuild and rebuildExternals are true. A
        /// MasterRenamedOnly result skips all further validation.
        /// </summary>
        public void ValidateDeclaration(bool rebuild, CompileResult result, bool rebuildExternals = true)
        {
            ValidationResult validationResult = m_StorageManager.ValidateDeclaration(rebuild && rebuildExternals);
            if (validationResult == ValidationResult.MasterRenamedOnly)
                return;
            if (!Declaration.IsInstanceDB)
            {
                IExternalTypeInstanceManager typeInstanceManager = m_StorageManager.ExternalTypeInstanceManager;
                typeInstanceManager.VerifyExternalParts();
            }
            DropExtensionMemoryIfNotSupported(Declaration, m_StorageManager);
            // Instance DBs only copy their stored type errors. Other blocks run full type and name
            // validation, with errors reset when validation was Ok or when a rebuild meets a
            // pending error-store cleanup.
            if (Declaration.IsInstanceDB)
            {
                result.Messages.Add(Declaration.GetErrors(MemberProperty.Type));
            }
            else
            {
                bool resetErrors = validationResult == ValidationResult.Ok || rebuild && ((IDeclarationBuilder)Declaration).Has(InterfaceState.ErrorStoreCleanupRequired);
                result.Messages.Add(ValidateTypes(rebuild, resetErrors));
                result.Messages.Add(ValidateNames(Declaration, rebuild));
                // The padded-size check's return value is ignored here; it only updates timestamps
                // when the size changed.
                if (Declaration.IsSharedDB && Declaration.Has(MakeMode.RebuildAll))
                    ValidatePaddedSizeOfSharedDB(Declaration, m_StorageManager);
            }
        }

        /// <summary>
        /// Does nothing when the features support extension memory, when none is stored, or when
        /// the memory layout is fixed. Instance DBs stop after the data is cleared and the manager
        /// reloaded. Other blocks also dirty the root and invalidate offsets. Timestamps are only
        /// updated when the caller passed no storage manager.
        /// </summary>
        public static void DropExtensionMemoryIfNotSupported(
          IDeclaration decl,
          IStorageManager storageManager = null)
        {
            IStorageManager storageManager1 = storageManager ?? decl.StorageManager;
            IXmlPartRoot root = storageManager1.Root;
            if (decl.Features.SupportsExtensionMemory() || root.Data.ExtensionMemory == null || decl.IsFixedMemoryLayout)
                return;
            root.Data.ExtensionMemory = (ExtensionMemoryData)null;
            ((IDeclarationBuilder)decl).Set(InterfaceState.ExtensionMemoryChanged, false);
            ExtensionMemoryManager extensionMemoryManager = ((IStorageManagerBase)storageManager1).GetExtensionMemoryManager();
            if (extensionMemoryManager != null && !GlobalContext.DisableBlockInterfaceContextValidation)
                extensionMemoryManager.ReloadFromStorage();
            if (decl.IsInstanceDB)
                return;
            ((IXmlPartBase)root).SetDirty(true);
            ((IDeclarationStorage)decl).InvalidateOffsets(false, true);
            if (storageManager != null)
                return;
            storageManager1.UpdateTimeStamps(Timestamps.StructureModified | Timestamps.InterfaceModified | Timestamps.Update);
        }

        /// <summary>
        /// Only applies to roots at Version2. The block size is measured at the old version, the
        /// version is raised to current, and the size is measured again. The raised version stays
        /// in both outcomes. True, with structural timestamps updated, means the volatile or retain
        /// bit size changed.
        /// </summary>
        public static bool ValidatePaddedSizeOfSharedDB(
          IDeclaration decl,
          IStorageManager storageManager = null)
        {
            IXmlPartRoot root = (storageManager ?? decl.StorageManager).Root;
            if (root.VersionData.Version != InterfacePartVersion.Version2)
                return false;
            OffsetRealmSizes blockSize1 = new BlockMemoryLayout(root, decl).BlockSize;
            root.VersionData.Version = ModelHelper.CurrentVersion;
            OffsetRealmSizes blockSize2 = new BlockMemoryLayout(root, decl).BlockSize;
            if (blockSize1.m_VolatileRealmBitSize == blockSize2.m_VolatileRealmBitSize && blockSize1.m_RetainRealmBitSize == blockSize2.m_RetainRealmBitSize)
                return false;
            ((IDeclarationBuilder)decl).UpdateTimeStamps(DeclarationChanges.Structural, Section.Static, null, true);
            return true;
        }

        /// <summary>
        /// Only acts on shared DBs during a full rebuild whose root data is at Version2. Without
        /// offsets, the version is raised at once and true is returned. With offsets, it delegates
        /// to the size comparison, which reads the root from the declaration's own storage manager,
        /// not from the given core object.
        /// </summary>
        public static bool ValidatePaddedSizeOfSharedDB(
          IDeclaration decl,
          ICoreObject root,
          bool isRebuildAll)
        {
            if (!isRebuildAll || !decl.IsSharedDB)
                return false;
            IInterfaceVersionData rootData = Siemens.Welrator.Lang.PLInternal.BlockInterface.InterfaceModelHelper.GetRootData(root);
            if (rootData.Version != InterfacePartVersion.Version2)
                return false;
            if (!decl.HasOffsets)
            {
                rootData.Version = ModelHelper.CurrentVersion;
                ((IDeclarationBuilder)decl).UpdateTimeStamps(DeclarationChanges.Structural, Section.Static, null, true);
                return true;
            }
            return BlockInterfaceBuilder.ValidatePaddedSizeOfSharedDB(decl);
        }

        /// <summary>
        /// Structure depth is skipped for instance DBs, and resolved symbols are always checked.
        /// Every later check needs offsets. The @-member and local-stack checks exclude function,
        /// source and library-type blocks, and also exclude library blocks unless a system library
        /// is being created.
        /// </summary>
        public void PostCompileChecks(CompileResult result)
        {
            if (!Declaration.IsInstanceDB)
                StructureDepthValidator.CheckStructureDepth(Declaration, result);
            ResolvedSymbolValidator.CheckResolvedSymbolValidityInsideBlock(Declaration, result);
            if (!Declaration.HasOffsets)
                return;
            IIECPLObject blockLogicObject = Declaration.BlockLogicObject;
            BlockClass blocktype = blockLogicObject.Blocktype;
            if (blocktype == BlockClass.OrganisationBlock && !Declaration.SymbolicAccessOnly)
                CheckClassicOBInterfaceSize(result);
            if (blocktype != BlockClass.FunctionBlock && !CheckCallStackUsage())
                result.Messages.Add((ICompileMessage)new CompilerMessage("MsgCallstackLimitsExceeded"));
            if (blocktype != BlockClass.FunctionBlock && blocktype != BlockClass.SourceBlock && blocktype != BlockClass.SourceBlockLibrary && blocktype != BlockClass.TypeBlockLibrary && (!Declaration.IsLibraryBlockOrIDB || BlockInterfaceContext.IsCreateSysLibActive))
            {
                CheckAtMembers(result);
                CheckLStackSizeLimit(result);
            }
            CheckForNumberConflicts(result);
            CheckStructModTimeAtIDB(result);
        }

        /// <summary>
        /// Skipped when errors already exist, and for consistent compiles, DBs, library blocks,
        /// source blocks and classic UDTs. An external type whose runtime ID, or element ID for
        /// arrays, equals the block's own ID gets a number-conflict error at every usage. Each
        /// external type must have at least one usage, since Usages[0] is read.
        /// </summary>
        private void CheckForNumberConflicts(CompileResult result)
        {
            IDeclaration decl = Declaration;
            if (result.HasErrors || decl.IsConsistentCompile || (decl.IsDB || decl.IsLibraryBlockOrIDB) || (decl.BlockTypeFamily == BlockTypeFamily.SourceBlock || decl.BlockTypeFamily == BlockTypeFamily.UDT && decl.IsClassicPLC))
                return;
            RId2 currentRid = ((ITypeData)decl.TypeData).GetCurrentRId();
            IExternalTypeInstanceManager typeInstanceManager = m_StorageManager.ExternalTypeInstanceManager;
            foreach (IExternalType externalType in typeInstanceManager.ExternalTypes)
            {
                ILine lineByPath = decl.LookupPath(externalType.Usages[0].MemberID);
                if (lineByPath != null)
                {
                    ITypeDataPrivate typeData = lineByPath.TypeData;
                    RId2 rid = typeData.IsArray ? typeData.GetElementTypeCurrentRId() : ((ITypeData)typeData).GetCurrentRId();
                    if (!(currentRid != rid))
                    {
                        foreach (Usage usage in externalType.Usages)
                        {
                            CompilerMessage compilerMessage = CompilerErrorFactory.CreateTypeError("MsgTypeNumberConflict", typeData.ElementName);
                            decl.SetError(usage.MemberID, MemberProperty.Type, compilerMessage);
                            result.Messages.Add(compilerMessage);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only non-classic, error-free instance DBs with a source are checked. The expected time
        /// is derived from the source's StructureModified, and any mismatch with the IDB's own
        /// value becomes an internal error.
        /// </summary>
        private void CheckStructModTimeAtIDB(CompileResult result)
        {
            if (Declaration.IsClassicPLC || result.HasErrors)
                return;
            if (Declaration.IsInstanceDB)
            {
                IDeclaration sourceDeclaration = Utilities.GetSourceDeclaration(Declaration);
                if (sourceDeclaration == null)
                    return;
                DateTime idbStructModified = Utilities.GetIDBStructModified(Declaration, sourceDeclaration.BlockTimestamps.StructureModified);
                if (!(idbStructModified != Declaration.BlockTimestamps.StructureModified))
                    return;
                result.Messages.Add(CompilerErrorFactory.CreateInternalError(InternalErrorCodes.InvalidStructModificationTime));
            }
        }

        /// <summary>
        /// The unpadded size is in bits, as the division by 8 in CheckLStackSizeLimit shows. An OB
        /// with 152 bits gets MsgLessOBMinimumSize, while one with 160 or more does not.
        /// </summary>
        private void CheckClassicOBInterfaceSize(CompileResult result)
        {
            BlockMemoryLayout blockMemoryLayout = new BlockMemoryLayout(Declaration);
            int localStackUnpaddedSize = blockMemoryLayout.LocalStackUnpaddedSize;
            if (localStackUnpaddedSize >= 160)
                return;
            result.Messages.Add((ICompileMessage)new CompilerMessage("MsgLessOBMinimumSize"));
        }

        /// <summary>
        /// For instance DBs, missing offsets are reported against the source block, or against the
        /// IDB itself when it has no source, but only if a result is given. Update passes none.
        /// Instance DBs that are not classic-regenerate never calculate offsets and only clear the
        /// override state; classic-regenerate ones fall through.
        /// </summary>
        protected void CalculateOffsets(CompileResult result = null)
        {
            IDeclaration declaration = Declaration;
            if (declaration.IsInstanceDB)
            {
                if (!declaration.HasOffsets && result != null)
                {
                    ICoreObject coreObject = declaration.SourceBlockOfIDB ?? declaration.CoreObject;
                    CompilerMessage compilerMessage = CompilerErrorFactory.CreateOffsetsMissingError(Utilities.GetDeclaration(coreObject));
                    result.Messages.Add(compilerMessage);
                }
                if (!declaration.IsClassicRegenerate())
                {
                    if (declaration.HasOffsets && ((IDeclarationBuilder)declaration).Has(InterfaceState.CheckOverrideOffsetStorage))
                    {
                        declaration.Reset(InterfaceState.CheckOverrideOffsetStorage);
                        declaration.RefreshOffsetsFlag();
                    }
                    return;
                }
            }
            if (declaration.IsLibraryBlockOrIDB)
                return;
            OffsetCalculatorFactory.Instance.CalculateOffsets(declaration, result);
        }

        /// <summary>
        /// The message carries both byte and bit figures for the actual size and the limit. For
        /// example, a 2100-bit stack against a 2000-bit limit is reported. Plus PLC blocks also
        /// check the native pointer-slot count, adding that message at most once per result.
        /// </summary>
        private void CheckLStackSizeLimit(CompileResult result)
        {
            if (MDD == null)
                return;
            int localStackBitsize = MDD.GetMaxLocalStackBitsize(Declaration);
            BlockMemoryLayout blockMemoryLayout = new BlockMemoryLayout(Declaration);
            int localStackUnpaddedSize = blockMemoryLayout.LocalStackUnpaddedSize;
            if (localStackUnpaddedSize > localStackBitsize)
                result.Messages.Add((ICompileMessage)new CompilerMessage("MsgLStackLimitsExceeded", TypeDataUtilities.RoundUpByte(localStackUnpaddedSize) / 8, localStackUnpaddedSize, TypeDataUtilities.RoundUpByte(localStackBitsize) / 8, localStackBitsize));
            if (!Declaration.IsPlusPLC)
                return;
            int localSlotPointerCount = blockMemoryLayout.LocalStack.NativeLocalSlotPointerCount;
            if (localSlotPointerCount <= MDD.MaxLocalPointerCount || Utilities.FindMsgId(result.Messages, "MsgMaxLocalPointerCountExceeded") != null)
                return;
            result.Messages.Add((ICompileMessage)new CompilerMessage("MsgMaxLocalPointerCountExceeded"));
        }

        /// <summary>
        /// A non-positive MDD limit falls back to 65525. DB and datatype parts count all root
        /// members. Other blocks, except source blocks, sum the members of lines in visible, named
        /// sections. For example, sections with 60 and 50 members against a limit of 100 give 110
        /// and exceed it. If the sum stays within the limit, any single structure subpart over the
        /// limit still triggers the message.
        /// </summary>
        private void CheckMaxFirstLevelMemberConstraint(CompileResult result)
        {
            if (Declaration.IsInstanceDB || Declaration.IsLibraryBlockOrIDB)
                return;
            if (MDD == null)
                return;
            int firstLevelMember = MDD.MaxNumberFirstLevelMember;
            if (firstLevelMember <= 0)
                firstLevelMember = 65525;
            IXmlPartRoot root = Declaration.RootPart;
            int memberCount = 0;
            bool limitExceeded;
            if (root is XmlDatatypePart || root is XmlDBPart)
            {
                memberCount = root.TotalMemberCount;
            }
            else
            {
                if (Declaration.BlockTypeFamily == BlockTypeFamily.SourceBlock)
                    return;
                foreach (ILine line in root.LineCollection)
                {
                    if (!Utilities.HideSectionInIDB(line.Section) && line.Section != Section.none)
                        memberCount += line.ChildrenPart.TotalMemberCount;
                }
            }
            limitExceeded = memberCount > firstLevelMember;
            if (!limitExceeded)
            {
                foreach (IXmlPartBase subPart in root.SubParts)
                {
                    if (subPart != null && subPart.Kind == InterfacePartKind.Structure && ((XmlStructurePart)subPart).TotalMemberCount > firstLevelMember)
                    {
                        limitExceeded = true;
                        break;
                    }
                }
            }
            if (!limitExceeded)
                return;
            CompilerMessage m = new CompilerMessage("MsgMemberLimitsExceeded", firstLevelMember);
            result.Messages.Add(m);
        }

        /// <summary>
        /// Only sections containing @-members are scanned, and CheckOverlayMember ignores the
        /// members that are not overlays.
        /// </summary>
        protected void CheckAtMembers(CompileResult result)
        {
            foreach (ILine line in Declaration.Lines)
            {
                if (line.Section != Section.none && line.ChildrenPart.AtMemberCount != 0)
                {
                    foreach (XmlPartLine member in line.Lines)
                        BlockInterfaceBuilder.CheckOverlayMember(member, result);
                }
            }
        }

        /// <summary>
        /// Returns the first error found, or null, and stores it in the declaration's error store.
        /// It only adds it to the result when one is given. An overlay larger than its target fails
        /// first; for example, 32 padded bits over 16 gives MsgAtConstructSizeTooLarge. Parameter
        /// access must then match. Plus PLC local-only members must also match slot type, and
        /// classic source-block members outside InOut must match pointer-access classification.
        /// </summary>
        public static CompilerMessage CheckOverlayMember(
          IXmlPartLine member,
          CompileResult result = null)
        {
            if (!Utilities.IsOverlay(member))
                return (CompilerMessage)null;
            XmlPartLine overlayLine = (XmlPartLine)member.OverlayLine;
            // An overlay whose overlaid line can't be resolved is treated as a broken model and
            // throws instead of producing a message.
            if (overlayLine == null)
                throw new BlockInterfaceException("Failed to get overlaid member for " + ((object)member)?.ToString());
            MemberLayout memberLayout1 = new MemberLayout(overlayLine, MemoryLayoutKind.AbsoluteLocation);
            MemberLayout memberLayout2 = new MemberLayout(member, MemoryLayoutKind.AbsoluteLocation);
            int paddedSize1 = memberLayout1.PaddedSize;
            int paddedSize2 = memberLayout2.PaddedSize;
            if (paddedSize1 < paddedSize2)
            {
                CompilerMessage error = CompilerErrorFactory.CreateTypeError("MsgAtConstructSizeTooLarge", (object)member.TypeName);
                BlockInterfaceBuilder.SetTypeError(result, member, error);
                return error;
            }
            if (memberLayout1.ParameterAccess != memberLayout2.ParameterAccess)
                return BlockInterfaceBuilder.SetInvalidParamPassingError(result, member, overlayLine);
            if (member.Declaration.IsPlusPLC)
            {
                if (memberLayout1.ParameterAccess == ParameterAccess.LocalOnly && memberLayout1.SlotType != memberLayout2.SlotType)
                    return BlockInterfaceBuilder.SetInvalidParamPassingError(result, member, overlayLine);
            }
            else if (member.Declaration.BlockTypeFamily == BlockTypeFamily.SourceBlock && member.Section != Section.InOut)
            {
                if (BlockInterfaceBuilder.IsPointerAccess(overlayLine) != BlockInterfaceBuilder.IsPointerAccess(member))
                    return BlockInterfaceBuilder.SetInvalidParamPassingError(result, member, overlayLine);
            }
            return (CompilerMessage)null;
        }

        /// <summary>
        /// Arrays, strings and references always count as pointer access. Otherwise the result is
        /// decided by bit size: 1, 8, 16 and 32 bits give false, any other non-zero size gives
        /// true, and zero falls back to whether the type is valid. For example, a 64-bit type gives
        /// true.
        /// </summary>
        private static bool IsPointerAccess(ILine member, Section sec = Section.none)
        {
            ITypeDataPrivate typeData = member.TypeData;
            if (typeData.IsArray || typeData.IsAnyString || ((ITypeData)typeData).IsType(TypeClass.Reference))
                return true;
            if (sec == Section.InOut && typeData.IsType(TypeClass.BOOL | TypeClass.BYTE | TypeClass.WORD, true))
                return true;
            switch (typeData.BitSize)
            {
                case 0:
                    return typeData.IsValid;
                case 1:
                case 8:
                case 16:
                case 32:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// The message is built with the overlaid member's type first and the overlay's type
        /// second.
        /// </summary>
        private static CompilerMessage SetInvalidParamPassingError(
          CompileResult result,
          ILine member,
          ILine overlaidItem)
        {
            CompilerMessage error = CompilerErrorFactory.CreateTypeError("MsgAtInvalidParameterPassing", overlaidItem.TypeData, member.TypeData);
            BlockInterfaceBuilder.SetTypeError(result, member, error);
            return error;
        }

        private static void SetTypeError(
          CompileResult result,
          ILine member,
          ICompileMessage error)
        {
            member.Declaration.SetError(member.MemberID, MemberProperty.Type, error);
            result?.Messages.Add(error);
        }

        /// <summary>
        /// The validators returned by the type check are kept. Consistency clients are refreshed so
        /// they see the new errors. The collection returned is whatever type errors the store then
        /// holds.
        /// </summary>
        internal ICompileMessageCollection ValidateTypes(
          bool rebuild,
          bool resetErrors)
        {
            this.m_ExternalValidators = Utilities.CheckTypes(this.Declaration, rebuild, resetErrors);
            ((IStorageManagerBase)this.Declaration.StorageManager).GetConsistencyChecker()?.RefreshClients();
            ICompileMessageCollection errors = this.Declaration.GetErrors(MemberProperty.Type);
            return errors;
        }

        /// <summary>
        /// Returns null when neither the CheckNames state nor a rebuild asks for validation. Before
        /// every line revalidates its name, the state is cleared and the name entry at
        /// MemberID.Empty is set to null. The store's name errors are returned afterwards.
        /// </summary>
        internal static ICompileMessageCollection ValidateNames(
          IDeclaration decl,
          bool rebuild = false)
        {
            if (!((IDeclarationBuilder)decl).Has(InterfaceState.CheckNames) && !rebuild)
                return (ICompileMessageCollection)null;
            decl.Reset(InterfaceState.CheckNames);
            decl.SetError(MemberID.Empty, MemberProperty.Name, (ICompileMessage)null);
            foreach (XmlPartLine line in decl.Lines)
                line.ValidateName(true);
            return decl.GetErrors(MemberProperty.Name);
        }

        protected void SynchronizeAlarms()
        {
            if (!this.Declaration.IsInstanceDB)
                return;
            IAlarmSynchronizer alarmSynchronizer = this.m_StorageManager.GetAlarmSynchronizer();
            alarmSynchronizer.SynchronizeAlarmsOfIDB();
        }

        /// <summary>
        /// Non-IDBs and IDBs with a linked source pass at once. A library-referenced IDB whose
        /// source is missing or a TRef is relinked to the resolved library block, with any old link
        /// removed, and passes if the source then resolves. In the remaining case, classic IDBs
        /// with offsets get a warning and return true so the compile continues; all others get an
        /// error and return false.
        /// </summary>
        public static bool ValidateSourceBlockOfIDB(
          IDeclaration decl,
          ICompileMessageCollection errors = null)
        {
            if (!decl.IsInstanceDB)
                return true;
            ICoreObject sourceBlockOfIdb = decl.SourceBlockOfIDB;
            if (sourceBlockOfIdb != null)
                return true;
            sourceBlockOfIdb = decl.CoreObject.GetSourceBlockOfIDB();
            LibBlockRef libRef = decl.RootPart.LibRef;
            if (libRef != null && (sourceBlockOfIdb == null || sourceBlockOfIdb.IsTRef))
            {
                ExternalType externalType = decl.StorageManager.GetLibraryTypeResolver().ResolveLibBlock(libRef, true, true);
                IDeclaration decl1 = externalType != null ? Utilities.GetDeclaration(((IBusinessLogicObject)externalType.Block).CoreObject) : (IDeclaration)null;
                if (decl1 != null)
                {
                    RelationId sourceRelationId = decl.DatablockType.GetSourceRelationId();
                    if (sourceBlockOfIdb != null)
                        decl.CoreObject.RemoveLink(sourceRelationId, sourceBlockOfIdb);
                    decl.CoreObject.AddLink(sourceRelationId, ((IBusinessLogicObject)externalType.Block).CoreObject);
                    sourceBlockOfIdb = decl.SourceBlockOfIDB;
                    if (sourceBlockOfIdb != null)
                        return true;
                }
            }
            bool isClassicIdbWithOffsets = decl.IsClassicPLC && decl.HasOffsets && decl.BlockTypeFamily == BlockTypeFamily.InstanceDB;
            if (errors != null)
            {
                string sourceName = sourceBlockOfIdb != null ? sourceBlockOfIdb.GetName() : decl.Name;
                errors.Add(BlockInterfaceBuilder.CreateErrorSourceBlockNoLongerExists(decl, sourceName, libRef, !isClassicIdbWithOffsets));
            }
            decl.SetError(MemberID.Empty, MemberProperty.Type, (ICompileMessage)null);
            return isClassicIdbWithOffsets;
        }

        /// <summary>
        /// Library references always use MsgLibTypeNoSupported, with the displayed library version
        /// appended when there is one. isError still decides whether the message is an error or a
        /// warning.
        /// </summary>
        private static ICompileMessage CreateErrorSourceBlockNoLongerExists(
          IDeclaration decl,
          string sourceName,
          LibBlockRef libRef,
          bool isError)
        {
            string msgId;
            if (libRef != null)
            {
                string displayVersion = BlockInterfaceBuilder.CurrentLibraryElementDisplayedVersion(decl);
                if (!string.IsNullOrEmpty(displayVersion))
                    sourceName = sourceName + " " + displayVersion;
                msgId = "MsgLibTypeNoSupported";
            }
            else
                msgId = isError ? "MsgTypeDependencyNoLongerExists" : "MsgTypeDependencyNoLongerExistsWarning";
            CompilerMessage compilerMessage = new CompilerMessage(msgId, sourceName)
            {
                Error = isError
            };
            compilerMessage.SetGotoLocation(decl);
            return (ICompileMessage)compilerMessage;
        }

        /// <summary>
        /// Throws when the library-version service is unavailable. The version is looked up by the
        /// block's type-object ID and the PLC's controller target.
        /// </summary>
        private static string CurrentLibraryElementDisplayedVersion(IDeclaration decl)
        {
            ILibraryVersionService commonService = decl.DlcLocater.GetCommonService<ILibraryVersionService>();
            if (commonService == null)
                throw new InvalidOperationException("The instance of ILibraryService is null");
            ICoreTypeObjectAttributes attributeSet = decl.CoreObject.GetAttributeSet<ICoreTypeObjectAttributes>();
            string libVersion = commonService.GetLibVersion(attributeSet.TypeObjectId, decl.PLC.ControllerTarget);
            return commonService.GetVisualizationElementDisplayVersionByTypeGuid(decl.PLC.ControllerTarget, attributeSet.TypeObjectId, libVersion);
        }

        /// <summary>
        /// A message whose member ID matches an entry is updated with that client info, and the
        /// entry is removed, so each entry is used once. Unmatched messages are split into ordinary
        /// member messages and special ones (the FeedBackDeclPll service, member ID "0", or
        /// ClientError). The ordinary ones are removed from the result unless the map started empty
        /// and no special message was found.
        /// </summary>
        private void UpdateClientErrorMessages(CompileResult result)
        {
            if (this.m_MergeExternalMessages == null)
                return;
            const string FEEDBACK_DECL_PLL = "FeedBackDeclPll";
            const string MEMBER_ID = "0";
            ICompileMessageCollection compileMessageCollection1 = (ICompileMessageCollection)new ErrorCollection();
            ICompileMessageCollection compileMessageCollection2 = (ICompileMessageCollection)new ErrorCollection();
            int count = this.m_MergeExternalMessages.Count;
            foreach (ICompileMessageInternal message in (IEnumerable<ICompileMessage>)result.Messages)
            {
                ClientInfo info;
                if (this.m_MergeExternalMessages.TryGetValue(((ICompileMessage)message).MemberID, out info))
                {
                    message.UpdateCompileMessage(info);
                    this.m_MergeExternalMessages.Remove(((ICompileMessage)message).MemberID);
                }
                else if (!((CompilerMessage)message).ServiceId.Equals(FEEDBACK_DECL_PLL) && !((ICompileMessage)message).MemberID.ToString().Equals(MEMBER_ID) && !((ICompileMessage)message).MemberID.Equals(ErrorStore.ClientError))
                    compileMessageCollection1.Add((ICompileMessage)message);
                else
                    compileMessageCollection2.Add((ICompileMessage)message);
            }
            if (count == 0 && compileMessageCollection2.Count == 0)
                return;
            foreach (ICompileMessage compileMessage in (IEnumerable<ICompileMessage>)compileMessageCollection1)
                result.Messages.Remove(compileMessage);
        }

        /// <summary>
        /// Removes only the first ClientError message. The break stops the loop right after Remove,
        /// so the shifted indices are never visited.
        /// </summary>
        protected static void RemoveSetClientError(ICompileMessageCollection messages)
        {
            for (int index = 0; index < messages.Count; ++index)
            {
                ICompileMessage compileMessage = messages.ElementAt<ICompileMessage>(index);
                if (compileMessage.MemberID == ErrorStore.ClientError)
                {
                    messages.Remove(compileMessage);
                    break;
                }
            }
        }

        /// <summary>
        /// The number of the result's messages that clients set (on the ClientError member).
        /// </summary>
        protected static int CollectNumberOfClientErrors(CompileResult result)
        {
            // Compile takes this count before GenerateOutput, so messages added during output do
            // not change whether RemoveSetClientError runs.
            int count = 0;
            foreach (ICompileMessage message in (IEnumerable<ICompileMessage>)result.Messages)
            {
                if (message.MemberID == ErrorStore.ClientError)
                    ++count;
            }
            return count;
        }
    }
}
