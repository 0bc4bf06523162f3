/*
 * Brings a declaration's references to external types (user blocks and library elements) back in
 * line with the blocks they point to. CollectModifiedTypes walks every reference in the external
 * type reference manager and, through CheckUserType or CheckLibElement, records errors and builds
 * UpdateInfo entries that describe what changed. Update then applies those entries inside one
 * declaration transaction: it rebinds each reference, rewrites the type data of every line that
 * uses it, renumbers member IDs for new versions, raises change events and refreshes timestamps
 * and the consistency checker. CanAdaptToEnvironment runs only the collection step and turns its
 * findings into log messages and a list of block numbers to restore. Errors and the OutOfDate flag
 * accumulate in the instance across all these calls, so an updater is built for one pass and then
 * discarded.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Common._TypeDataImpl;
using Siemens.Welrator.Lang.BlockInterface.Core;
using Siemens.Welrator.Lang.BlockInterface.Core.Support;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.FwData;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using PlcLibValidationResult = Siemens.Welrator.Lang.PlcLibrary.DOLExternal.ValidationResult;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
  /// <summary>
  /// One instance serves one pass over one declaration; the private constructor is reached only
  /// through the static Update and CanAdaptToEnvironment entry points.
  /// </summary>
  [DebuggerDisplay("ReferencesUpdater({m_Declaration})")]
  internal sealed class ExternalTypeReferenceUpdater
  {
    /// <summary>
    /// Accumulated with |= by SetError, CanUpdate, CheckLibElement and UpdateLines; the public
    /// entry point returns it.
    /// </summary>
    private ValidationResult m_Result;
    /// <summary>
    /// Filled by the constructor when storage is active, otherwise on first use of the
    /// StorageManager property.
    /// </summary>
    private IStorageManager m_StorageManager;
    /// <summary>
    /// References whose external declaration still reported an error after GenerateOffsets updated
    /// it, but which are updated anyway; Update leaves their error in place instead of clearing it.
    /// Created lazily, so it may be null.
    /// </summary>
    private List<IExternalType> m_UpdateRootWithErrors;

    /// <summary>
    /// When rebuild is false, the updater only checks: it sets errors and OutOfDate but makes no
    /// changes. A non-null root replaces the declaration's root part in the skip test.
    /// </summary>
    public static ValidationResult Update(IDeclaration decl, bool rebuild = true, bool refreshConsistency = true, ICoreObject root = null)
    {
      if (SkipUpdate(decl, root))
      {
        return ValidationResult.OK;
      }
      var updater = new ExternalTypeReferenceUpdater(decl, rebuild);
      return updater.Update(refreshConsistency);
    }

    /// <summary>
    /// Library blocks and IDBs are never updated, and neither is a root part that has no references
    /// at all.
    /// </summary>
    private static bool SkipUpdate(IDeclaration decl, ICoreObject root = null)
    {
      return decl.IsLibraryBlockOrIDB || !InterfaceModelHelper.HasReferences(root ?? InterfaceModelHelper.GetRootPart(decl.CoreObject));
    }

    /// <summary>
    /// Runs collection with rebuild and the KHP check on, then reports each change that blocks
    /// adaptation through logMessage. Renumbered blocks are still acceptable and are added to
    /// modifiedNumbers instead. Because rebuild is on, collection can still copy library elements
    /// into the project.
    /// </summary>
    public static bool CanAdaptToEnvironment(IDeclaration decl, IList<Tuple<ICoreObject, int>> modifiedNumbers, bool isSupportedKhpVersion, Func<ILocationNavigator, string, object[], IMessageCell> logMessage)
    {
      if (SkipUpdate(decl))
      {
        return true;
      }
      var updater = new ExternalTypeReferenceUpdater(decl, true, true);
      var updateInfos = updater.CollectModifiedTypes();
      // Null means no reference needed anything, so adaptation can go ahead.
      if (updateInfos == null)
      {
        return true;
      }
      bool canUpdate = true;
      foreach (var info in updateInfos)
      {
        if (info.Kind == UpdateKind.None)
        {
          continue;
        }
        // A missing external has a different message id for library references than for user
        // types; the new block name fills the second argument.
        if (info.Has(UpdateKind.ExternalMissing))
        {
          var id = info.ReferenceType.LibRef != null ? "BL_INSTRUCTION_MISSING" : "BL_PARSE_119B";
          logMessage(updater.CreateNav(info), id, new object[] { string.Empty, info.NewBlockName });
          canUpdate = false;
        }
        else if ((info.Kind & UpdateKind.NewVersion) == UpdateKind.NewVersion)
        {
          if (info.ReferenceType.LibRef == null)
          {
            logMessage(updater.CreateNav(info), "BL_KHP_STRUCTURAL_CHANGE_COMPILE", new object[] { info.NewBlockName });
          }
          else
          {
            logMessage(updater.CreateNav(info), "BL_LIBRARYVERSIONCONFLICT_EX", new object[] { info.ReferenceType.Name, info.ReferenceType.LibRef.DisplayVersion });
          }
          canUpdate = false;
        }
        else if (canUpdate && isSupportedKhpVersion && info.Has(UpdateKind.ExternalRenumbered))
        {
          ICoreObject external = info.ReferenceType.Block;
          ICoreTypeObjectAttributes typeAttributes = external.TryGetAttributeSet<ICoreTypeObjectAttributes>();
          if (typeAttributes != null && !external.IsLibElement())
          {
            var refType = info.ReferenceType;
            if (refType != null)
            {
              // If the number stored in the reference's rid differs from the block's current
              // number, the pair (block, stored number) is added; for example, a stored number of
              // 12 on a block that is now 15 adds (block, 12). Only non-library blocks that carry
              // type attributes qualify.
              var rid = RId2.Create(refType.BlockRid);
              if (rid.BlockNumber != external.GetBlockNumber())
              {
                modifiedNumbers.Add(Misc.MakeTuple(external, (int)rid.BlockNumber));
              }
            }
          }
        }
      }
      return canUpdate;
    }

    /// <summary>
    /// Points the message at the Type property of the first usage, so the reference must have at
    /// least one usage.
    /// </summary>
    private ILocationNavigator CreateNav(UpdateInfo info)
    {
      IExternalTypeReference et = info.ReferenceType;
      var nav = CreateLocationNavigator.ToMember(Declaration.CoreObject, et.Usages[0].MemberID, MemberProperty.Type);
      return nav;
    }

    /// <summary>
    /// One pending change for one reference. Block is the block to bind to; it stays null for the
    /// ExternalMissing entries made without a block.
    /// </summary>
    private sealed class UpdateInfo
    {
      public UpdateKind Kind { get; }

      public IExternalTypeReference ReferenceType { get; }

      public ICoreObject Block { get; }

      /// <summary>
      /// Falls back to the stored reference name when no block is known.
      /// </summary>
      public string NewBlockName => Block?.GetName() ?? ReferenceType.Name;

      public bool Has(UpdateKind flags)
      {
        return ExternalsManagerUtilities.Has(Kind, flags);
      }

      public UpdateInfo(IExternalTypeReference rtr, ICoreObject block, UpdateKind kind)
      {
        ReferenceType = rtr;
        Block = block;
        Kind = kind;
      }

      public UpdateInfo(IExternalTypeReference rtr, UpdateKind kind)
      {
        ReferenceType = rtr;
        Kind = kind;
      }

      public override string ToString()
      {
        return "update block=" + NewBlockName + "  kind=" + Kind.ToString();
      }
    }

    private IDeclaration Declaration { get; }

    private bool CheckingOnly { get; }

    private bool CheckKHP { get; }

    public ICoreObject CopyVersionElement { get; }

    /// <summary>
    /// Cached lazily unless the constructor already filled it.
    /// </summary>
    private IStorageManager StorageManager => m_StorageManager ?? (m_StorageManager = Declaration.StorageManager);

    private IExternalTypeReferenceManager ExternalTypeReferenceManager => StorageManager.ExternalTypeReferenceManager;

    /// <summary>
    /// CheckingOnly is the inverse of rebuild; checkKHP changes how offset failures and failed
    /// library copies are handled later.
    /// </summary>
    private ExternalTypeReferenceUpdater(IDeclaration decl, bool rebuild, bool checkKHP = false)
    {
      Declaration = decl ?? throw new ArgumentNullException(nameof(decl));
      CheckingOnly = !rebuild;
      CheckKHP = checkKHP;
      CopyVersionElement = InterfaceModelHelper.GetCopyVersionElement(decl.CoreObject, false, false);
      if (decl.IsStorageActive)
      {
        m_StorageManager = Declaration.StorageManager;
      }
    }

    /// <summary>
    /// In checking mode this returns after collection, so only errors and flags are produced. A
    /// null or empty collection also returns at once, before any transaction is opened.
    /// </summary>
    private ValidationResult Update(bool refreshConsistency)
    {
      var info = CollectModifiedTypes();
      if (CheckingOnly || info == null || info.Count == 0)
      {
        return m_Result;
      }
      // All rebinding, line rewriting and timestamp updates below happen inside this one
      // transaction.
      using (((IDeclarationStorage)Declaration).Transaction())
      {
        IExternalTypeReferenceManager mgr = ExternalTypeReferenceManager;
        UpdateKind allKinds = UpdateKind.None;
        foreach (UpdateInfo update in info)
        {
          // The union of all kinds, including ExternalMissing, is passed once to UpdateTimestamps
          // after the loop.
          allKinds |= update.Kind;
          if (!update.Has(UpdateKind.ExternalMissing))
          {
            // Clears the reference's error unless GenerateOffsets recorded a remaining error for
            // it; ExternalMissing entries keep their error and are not rebound.
            if (m_UpdateRootWithErrors == null || !m_UpdateRootWithErrors.Contains(update.ReferenceType))
            {
              SetError(update.ReferenceType, (ICompileMessage)null);
            }
          }
          if (!update.Has(UpdateKind.ExternalMissing))
          {
            var et = update.ReferenceType;
            et.Block = update.Block;
            var externalDecl = Utilities.GetDeclaration(et.Block);
            // Entries that are not NewVersion always go through UpdateExternalType; a NewVersion
            // entry is first offered to TryMergeExternalTypes and only fully updated if the merge
            // fails.
            var idChanged = !update.Has(UpdateKind.NewVersion);
            if (idChanged || !mgr.TryMergeExternalTypes(et, externalDecl))
            {
              UpdateExternalType(et, externalDecl, update);
            }
          }
        }
        mgr.UpdateTimestamps(allKinds);
        if (refreshConsistency)
        {
          StorageManager.RefreshConsistencyChecker();
        }
      }
      return m_Result;
    }

    /// <summary>
    /// The order matters: pending events are flushed before any ID change, the reference is pointed
    /// at the new block and its ref info refreshed, then the lines are adapted, rewritten and
    /// finally validated against the external declaration.
    /// </summary>
    private void UpdateExternalType(IExternalTypeReference et, IDeclaration externalDecl, UpdateInfo info)
    {
      IDeclaration decl = StorageManager.Declaration;
      var (hasDifferentNamespace, hasDifferentName) = NamespaceEntityChanged(et, externalDecl);
      var changeInternalID = info.Has(UpdateKind.NewVersion);
      if (changeInternalID)
      {
        // We are going to change the ID of the block!
        // So finish any unfinished delayed event events
        decl.EventBroker.FireCollectedEventsBeforeIdChange(MemberID.Root);
      }
      ExternalTypeReferenceManager.ReplaceReferencedBlock(et, externalDecl.CoreObject);
      et.UpdateRefInfo(externalDecl.CoreObject);

      var lines = AdaptLineOfTypeDataExternal(Declaration, et, externalDecl, info.Kind);
      UpdateLines(lines, et, changeInternalID, hasDifferentName, hasDifferentNamespace);
      ValidateExternalType(et, externalDecl);
    }

    /// <summary>
    /// Bumps the structure change version once, then for each line changes its internal ID if
    /// needed, updates the type name, raises a Type change event and synchronizes alarms. The
    /// structural view is only built when IDs change and omits base members.
    /// </summary>
    private void UpdateLines(IEnumerable<XmlPartLine> lines, IExternalType et, bool changeInternalID, bool nameChanged, bool namespaceChanged)
    {
      IDeclaration decl = Declaration;
      decl.UpdateStructureChangeVersion();

      var view = changeInternalID ? decl.CreateStructuralView(ViewElements.AllMembers & ~ViewElements.BaseMembers) : null;
      IAlarmSynchronizer syncer = StorageManager.GetAlarmSynchronizer();
      var viewChecked = view as MemberStructuralView;
      foreach (XmlPartLine line in lines)
      {
        if (changeInternalID)
        {
          ChangeInternalLineId(line, viewChecked);
        }

        // must be after id change
        if (nameChanged && !ExternalsManagerUtilities.UpdateLineTypeName(et, line, et.Name, namespaceChanged))
        {
          // A line whose type name cannot be updated marks the result OutOfDate, but the loop
          // carries on with the remaining lines.
          m_Result |= ValidationResult.OutOfDate;
        }

        ChangedEventArgsEx args = new ChangedEventArgsEx(decl, line.MemberID, MemberProperty.Type, EventCause.Update, null, null);
        decl.EventBroker.RaiseChangedEvent(args);

        syncer.SynchronizeAlarmsOfFB(line);
      }
    }

    /// <summary>
    /// Rejects IDs that the exception message calls a base member; otherwise the containing part
    /// changes its internal ID first and the line then takes the matching member from the view.
    /// </summary>
    private static void ChangeInternalLineId(XmlPartLine line, MemberStructuralView view)
    {
      MemberID memberID = line.MemberID;
      if (memberID.LastId == 49u)
      {
        throw new BlockInterfaceException(view.BlockDeclaration?.ToString() + ": trying to assign new ID for base member. This should never happen!");
      }
      var member = view.FindPrivate(memberID);
      line.ContainingPart.ChangeInternalID(line, true);
      line.ChangeInternalID(member);
    }

    /// <summary>
    /// Returns the lines of every usage that still resolves in decl; usages whose path no longer
    /// resolves are skipped. For each line, the type data is rebound to et.Block in one of several
    /// ways, depending on whether its library reference, block number or symbolic access flag
    /// differs.
    /// </summary>
    public static IEnumerable<XmlPartLine> AdaptLineOfTypeDataExternal(IDeclaration decl, IExternalType et, IDeclaration externalDecl, UpdateKind updateKind)
    {
      ICoreObject rootPart = externalDecl.RootPart.PartCoreObject;
      // TypeGuidDiffers returns true only for library references whose part type id no longer
      // matches the external root part.
      bool idDiffers = TypeGuidDiffers((IExternalTypeReference)et, rootPart.GetAttributeSet<IInterfaceLibraryData>());
      LibBlockRef libRef = null;
      var external = externalDecl;
      bool symAccessOnly = external.SymbolicAccessOnly;
      bool renumbered = ExternalsManagerUtilities.Has(updateKind, UpdateKind.ExternalRenumbered);

      // Capacity is the usage count; the list ends up shorter when some usages are skipped.
      var lines = new List<XmlPartLine>(et.Usages.Count);
      foreach (Usage usage in et.Usages)
      {
        var line = (XmlPartLine)decl.LookupPath(usage.MemberID);
        if (line == null)
        {
          continue;
        }
        lines.Add(line);
        ITypeDataPrivate typeData = line.TypeData;

        // must distinguish between external blocks and library blocks
        if (typeData.LibBlockRef != et.LibRef)
        {
          var blockRef = et.LibRef;
          // When the part type ids differ, or the line already carries a non-empty instruction
          // type GUID, the library reference is resolved by display name and compiler switch
          // instead of taking et.LibRef.
          if (idDiffers || typeData.LibBlockRef != null && (Guid)typeData.LibBlockRef.InstrTypeGuid != Guid.Empty)
          {
            // The resolved reference is cached in libRef, so the resolver runs at most once per
            // call and later lines reuse its result.
            if (libRef == null)
            {
              PLCLibraryTypeResolver libraryResolver = decl.StorageManager.GetLibraryTypeResolver();
              ExternalType typeInfo = libraryResolver.ResolveName(typeData.DisplayName, blockRef.CompilerSwitch);
              if (typeInfo == null)
              {
                throw new BlockInterfaceException($"{decl}/{line} : library inconsistency?  Could not found related lib element for {typeData.DisplayName} version={typeData.LibBlockRef}");
              }
              libRef = typeInfo.LibRef;
            }
            blockRef = libRef;
          }

          typeData.UpdateBlock(et.Block, blockRef);
        }
        else if (renumbered || typeData.IsSymbolicAccessBlock != symAccessOnly)
        {
          if (renumbered)
          {
            // number of block has changed
            typeData.UpdateBlock(et.Block, typeData.LibBlockRef);
          }
          else
          {
            // symbolic access type has changed 
            typeData.UpdateSymbolicAccessFlag(symAccessOnly);
          }
        }
        // Invalid type data is reparsed; if the result is an external type it is rebound to
        // et.Block, and the final block check is skipped.
        if (!typeData.IsValid)
        {
          line.TryReparseType();
          // check if the attribute is still unchanged after trying to reparse
          typeData = line.TypeData;
          if (typeData.IsExternalType)
          {
            typeData.UpdateBlock(et.Block, typeData.LibBlockRef);
          }
          continue;
        }
        // Makes sure even unchanged lines end up pointing at the current block object.
        if (typeData.GetExternalType() != et.Block)
        {
          typeData.UpdateBlock(et.Block, typeData.LibBlockRef);
        }
      }
      return lines;
    }

    /// <summary>
    /// An external declaration without call parameters gets only the empty-container error; offsets
    /// are checked only when parameters exist.
    /// </summary>
    private void ValidateExternalType(IExternalType et, IDeclaration externalDecl)
    {
      if (!Utilities.HasCallParameters(externalDecl, true))
      {
        ((IExternalTypeManager)ExternalTypeReferenceManager).SetError(et, "MsgTypeContainerEmpty");
        return;
      }
      // this should be fine in PS+ as the active-version element holds offsets
      if (!externalDecl.HasOffsets)
      {
        ((IExternalTypeManager)ExternalTypeReferenceManager).SetError(et, CompilerErrorFactory.CreateOffsetsMissingError(externalDecl));
      }
    }

    /// <summary>
    /// Always false for user-type references that have no LibRef.
    /// </summary>
    public static bool TypeGuidDiffers(IExternalTypeReference et, IInterfaceLibraryData info)
    {
      var result = et.LibRef == null ? false : (Guid)et.PartTypeId != info.PartTypeId;
      return result;
    }

    /// <summary>
    /// Returns null rather than an empty list when no reference needs a change; callers test for
    /// null first. Errors are set on references as a side effect even when no entry is produced for
    /// them.
    /// </summary>
    private List<UpdateInfo> CollectModifiedTypes()
    {
      List<UpdateInfo> changeInfos = null;
      IExternalTypeReferenceManager mgr = Declaration.StorageManager.ExternalTypeReferenceManager;
      foreach (IExternalTypeReference et in mgr.ExternalTypes)
      {
        ICoreObject external = mgr.GetReferencedBlock(et.SubPartIndex);
        UpdateInfo changeInfo = et.LibRef == null ? CheckUserType(et, external) : CheckLibElement(et, external);
        if (changeInfo != null)
        {
          if (changeInfos == null)
          {
            changeInfos = new List<UpdateInfo>();
          }
          changeInfos.Add(changeInfo);
        }
      }
      return changeInfos;
    }

    /// <summary>
    /// Order of checks: missing block, then PrepareExternal (which may settle the case at once),
    /// then CanUpdate, then the kind of change. Returns null when nothing needs to change.
    /// </summary>
    private UpdateInfo CheckUserType(IExternalTypeReference extTypeReference, ICoreObject externalType)
    {
      // Type isn't avaiable anymore
      if (externalType == null)
      {
        SetError(extTypeReference, "MsgTypeDependencyNoLongerExists");
        return new UpdateInfo(extTypeReference, UpdateKind.ExternalMissing);
      }

      // Type is still available, but the business logic
      // is missing temporarly needed type infos
      if (PrepareExternal(extTypeReference, externalType, out UpdateInfo updateInfo))
      {
        return updateInfo;
      }

      var root = InterfaceModelHelper.GetRootPart(externalType);
      if (CanUpdate(extTypeReference, root))
      {
        UpdateKind kind = DeterminateUpdateKind(extTypeReference, externalType);
        if (kind != UpdateKind.None)
        {
          return new UpdateInfo(extTypeReference, externalType, kind);
        }
      }
      return null;
    }

    /// <summary>
    /// Blocks under a collective or temporary root count as no longer existing. In checking mode
    /// every reference that reaches this point is reported out of date and false is returned, so no
    /// kind is computed.
    /// </summary>
    private bool CanUpdate(IExternalType rt, ICoreObject curRoot)
    {
      InterfaceContext ctx = InterfaceModelHelper.GetRootContext(curRoot);
      if (ctx.Has(InterfaceContext.CollectiveRoot) || ctx.IsBlockType(InterfaceContext.TemporaryRoot))
      {
        SetError(rt, "MsgTypeDependencyNoLongerExists");
        return false;
      }

      if (CheckingOnly)
      {
        ICompileMessage error = null;
        // If the declaration was checked consistent and already has an error on the first usage's
        // type, that error is kept and no out-of-date error is added. The two ids listed here are
        // the exceptions: for example, an existing MsgTypeDependencyNoLongerExists is replaced by
        // MsgTypeDependencyOutOfDate.
        if (((IDeclarationBuilder)Declaration).Has(InterfaceState.CheckedConsistent))
        {
          error = Declaration.GetError(rt.Usages[0].MemberID, MemberProperty.Type);
          string id = error?.FeedbackMessageId;
          if (id == "MsgTypeDependencyNoLongerExists" || id == "MsgExtensionMemoryCannotUpdateMember")
          {
            // can be fixed directly, no need to report this as a error
            error = null;
          }
        }
        if (error == null)
        {
          SetError(rt, "MsgTypeDependencyOutOfDate");
        }
        m_Result |= ValidationResult.OutOfDate;
        return false;
      }
      return true;
    }

    /// <summary>
    /// Returning true ends CheckUserType with updateInfo, which may be null; returning false hands
    /// the reference on to CanUpdate and DeterminateUpdateKind.
    /// </summary>
    private bool PrepareExternal(IExternalTypeReference rtr, ICoreObject externalType, out UpdateInfo updateInfo)
    {
      updateInfo = null;
      // A TRef block is bound but treated as missing, with whatever kind bits
      // AdaptToChangedBlockName adds when the name differs or a namespace is present.
      if (externalType.IsTRef)
      {
        var kind = UpdateKind.ExternalMissing;
        rtr.Block = externalType;
        if (externalType.GetName() != rtr.Name || ((INamespaceInfo)rtr).HasNamespace)
        {
          kind |= ((IExternalTypeManager)ExternalTypeReferenceManager).AdaptToChangedBlockName(rtr, false);
        }
        updateInfo = new UpdateInfo(rtr, externalType, kind);
        SetError(rtr, "MsgTypeDependencyNoLongerExists");
        return true;
      }
      if (!Declaration.IsConsistentCompile)
      {
        // Null means no error. A recursion error stops the checks; any other error falls through
        // to the full kind calculation.
        bool? ok = ValidateExternalType(externalType, rtr);
        if (ok != null)
        {
          return ok.Value;
        }
      }
      // With CheckKHP on, a failed offset generation lets the reference go on to the later checks;
      // otherwise it stops here with no update.
      if (!GenerateOffsets(externalType, rtr))
      {
        // if started from symbol menu the EPCL error should not be handled in this case
        return !CheckKHP;
      }

      ITimestampData ts = externalType.GetAttributeSet<ITimestampData>();
      // Changed timestamps are left to DeterminateUpdateKind.
      if (ts.StructureModified != rtr.StructureModified || ts.OffsetRelevantModified != rtr.OffsetRelevantModified)
      {
        return false;
      }
      IIECPLObject blockLogic = IecplUtilities.GetIECPLObject(externalType);

      if (rtr.BlockRid != blockLogic.CreateRidFromBlock())
      {
        // A renumber-only entry survives only if the names still match; when they differ, the
        // entry is dropped and DeterminateUpdateKind adds ExternalRenumbered itself.
        updateInfo = new UpdateInfo(rtr, externalType, UpdateKind.ExternalRenumbered);
      }

      if (HasNameDifference(rtr, blockLogic))
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Returns null when validation passes; otherwise it sets the error and returns whether it was
    /// a recursion error.
    /// </summary>
    private bool? ValidateExternalType(ICoreObject externalType, IExternalType rt)
    {
      // we must create the offsets at simulation time
      // because simulation switch affects the size of a type
      CompilerMessage error = ExternalsManagerUtilities.ValidateExternalType(
        externalType, CheckingOnly);
      if (error == null)
      {
        return null;
      }
      SetError(rt, error);
      return error.FeedbackMessageId == "MsgTypeRecursion";
    }

    /// <summary>
    /// Returns false only for a checking-mode failure or a recursion error. Any other failure is
    /// recorded in m_UpdateRootWithErrors and still returns true, so the update goes ahead with the
    /// error kept.
    /// </summary>
    private bool GenerateOffsets(ICoreObject externalType, IExternalType rt)
    {
      if (Utilities.OffsetsValid(externalType))
      {
        return true;
      }
      IDeclaration decl = Utilities.GetDeclaration(externalType);
      CompilerMessage error = Utilities.UpdateExternal(decl);
      if (error != null)
      {
        SetError(rt, error);
        SetError(rt, error);
        if (CheckingOnly || error.FeedbackMessageId == "MsgTypeRecursion")
        {
          return false;
        }
        if (m_UpdateRootWithErrors == null)
        {
          m_UpdateRootWithErrors = new List<IExternalType>();
        }
        m_UpdateRootWithErrors.Add(rt);
      }
      return true;
    }

    /// <summary>
    /// A failed identity check returns NewVersion at once. Otherwise a structure timestamp change
    /// wins over an offset timestamp change, which wins over a name change; with none of these the
    /// kind is None. ExternalRenumbered can be added to any of these kinds, even to None.
    /// </summary>
    private UpdateKind DeterminateUpdateKind(IExternalTypeReference rt, ICoreObject externalType)
    {
      ICoreObject me = Declaration.CoreObject;

      IIECPLObject externalBlockLogic = IecplUtilities.GetIECPLObject(externalType);
      // The identity check applies unless both this block and the external one are EPCL (language
      // 161, as the instance updater tells them); a failed check makes it a NewVersion and the
      // timestamp comparison is skipped.
      if ((int)me.GetBlockLanguage() != ExternalTypeInstanceUpdater.IfcLanguageId
          || (int)externalType.GetBlockLanguage() != ExternalTypeInstanceUpdater.IfcLanguageId)
      {
        if (!externalBlockLogic.IsSameBlock(-1L, rt.Origin, rt.StructureModified, rt.TrackingGuid))
        {
          return UpdateKind.NewVersion;
        }
      }

      UpdateKind kind;
      bool inheritanceChanged = false;
      ITimestampData ts = externalType.GetAttributeSet<ITimestampData>();
      if (ts.StructureModified != rt.StructureModified)
      {
        kind = UpdateKind.Structure;
      }
      else if (ts.OffsetRelevantModified != rt.OffsetRelevantModified)
      {
        kind = UpdateKind.Offsets;
      }
      else if (HasNameDifference(rt, externalBlockLogic))
      {
        // A name change counts as Structure plus Property if any usage lies outside the temp
        // section; if all usages are temp, it is only TempProperty, which also skips the no-copy
        // adjustment below.
        inheritanceChanged = HasAnyNonTempUsage(rt);
        kind = inheritanceChanged ? UpdateKind.Structure | UpdateKind.Property : UpdateKind.TempProperty;
      }
      else // A temporary change to properties doesn't involve a real timestamp changed
      {
        kind = UpdateKind.None;
      }

      if (kind != UpdateKind.None && kind != UpdateKind.TempProperty)
      {
        // For a first usage in a no-copy section, a kind that is exactly Property once Local and
        // TempProperty are removed loses its Structure and Property bits; any other kind becomes
        // StructureLocal.
        if (!inheritanceChanged && Utilities.InsideNoCopySection(rt.Usages[0].Section))
        {
          UpdateKind realKind = kind & ~(UpdateKind.Local | UpdateKind.TempProperty);
          if (realKind == UpdateKind.Property)
          {
            kind &= ~(UpdateKind.Structure | UpdateKind.Property);
          }
          else
          {
            kind = UpdateKind.StructureLocal;
          }
        }
      }

      if (rt.BlockRid != externalBlockLogic.CreateRidFromBlock())
      {
        kind |= UpdateKind.ExternalRenumbered;
      }

      return kind;
    }

    /// <summary>
    /// True when at least one usage lies outside the temp section; for a reference with no usages,
    /// Any returns false.
    /// </summary>
    private static bool HasAnyNonTempUsage(IExternalType et)
    {
      return et.Usages.Any(u => u.Section != Section.TempSection);
    }

    /// <summary>
    /// True if either the fully qualified name or the presence of a namespace differs; since the
    /// two flags are ORed, their order in the tuple does not matter here.
    /// </summary>
    private bool HasNameDifference(IExternalTypeReference externalTypeReference, IIECPLObject externalBusinessLogic)
    {
      var (hasDifferentName, hasDifferentNamespace) = NamespaceEntityChanged(
        externalTypeReference, (IDeclaration)externalBusinessLogic.BlockInterface);
      return hasDifferentName || hasDifferentNamespace;
    }

    /// <summary>
    /// The tuple lists the namespace flag first and the name flag second.
    /// </summary>
    private (bool hasDifferentNamespace, bool hasDifferentName) NamespaceEntityChanged(
      IExternalTypeReference externalType, IDeclaration externalDeclaration)
    {
      var externalTypeInfo = (INamespaceInfo)externalType;
      var externalDeclInfo = (INamespaceInfo)externalDeclaration;
      var hasDifferentName = externalTypeInfo.FullyQualifiedName != externalDeclInfo.FullyQualifiedName;
      var hasDifferentNamespace = externalTypeInfo.HasNamespace != externalDeclInfo.HasNamespace;
      return (hasDifferentNamespace, hasDifferentName);
    }

    /// <summary>
    /// A missing or TRef element is copied into the project first; a different part name after the
    /// copy means NewVersion. Then the version the reference records is checked against the
    /// library. UpToDate goes on to the implementation check, while a deviation or other state
    /// leads to a copy and a Structure plus Property or VersionUnknown entry. The checking-mode and
    /// system-library cases return null.
    /// </summary>
    private UpdateInfo CheckLibElement(IExternalTypeReference extTypeReference, ICoreObject libElement)
    {
      bool uptodate = false;
      LibBlockRef blockRef = extTypeReference.LibRef;

      Siemens.Welrator.Lang.PlcLibrary.DOLExternal.ValidationResult validationResult;
      if (libElement == null || libElement.IsTRef)
      {
        if (!CopyLibElementToProject(extTypeReference, ref libElement))
        {
          return CheckingOnly
            ? SetError(extTypeReference, "MsgTypeDependencyNoLongerExists")
            : new UpdateInfo(extTypeReference, UpdateKind.ExternalMissing);
        }
        if (CheckingOnly)
        {
          return SetError(extTypeReference, "MsgTypeDependencyOutOfDate");
        }

        var root = InterfaceModelHelper.GetRootPart(libElement);
        if (blockRef.PartName != root.GetAttributeSet<IInterfaceLibraryData>().PartName)
        {
          // Other partname (SPL -> EPCL)
          return new UpdateInfo(extTypeReference, libElement, UpdateKind.NewVersion);
        }
        uptodate = true;
      }
      else
      {
        // For an element already in the project, uptodate reflects whether the library still
        // considers that element's own version current; when it does, no second copy is made
        // below.
        LibBlockRef bRef = LibBlockRef.Retrieve(libElement);
        if (bRef != null)
        {
          // Check block implementation uptodate
          var result = Declaration.PLC.PlcLibrary.IsValid(
                                    new PlcLibElementVersionId((Guid)bRef.VersionGuid), bRef.PartName);
          uptodate = result == PlcLibValidationResult.UpToDate;
        }
      }

      validationResult = Declaration.PLC.PlcLibrary.IsValid(
        new PlcLibElementVersionId((Guid)blockRef.VersionGuid), blockRef.PartName);
      if (validationResult == PlcLibValidationResult.UpToDate)
      {
        return CheckLibElementImplementationVersion(extTypeReference, libElement);
      }

      if (CheckingOnly)
      {
        m_Result |= ValidationResult.OutOfDate;
        ExternalTypeReferenceManager.SetLibraryVersionConflictError(extTypeReference);
        return null;
      }

      if (validationResult == PlcLibValidationResult.BlockNotFound && Declaration.RootPart.PartCoreObject.IsRootFromSysLib())
      {
        // system library must not be copied -> not degraded!
        // this root block must not be allowed to export because deployment
        // must take care wether or not the syslibpart must be installed
        return null;
      }

      if (!uptodate && !CopyLibElementToProject(extTypeReference, ref libElement))
      {
        return null;
      }
      // Only Deviation maps to Structure plus Property; every other non-up-to-date result becomes
      // VersionUnknown.
      UpdateKind kind = validationResult == PlcLibValidationResult.Deviation ?
        (UpdateKind.Structure | UpdateKind.Property) :
        UpdateKind.VersionUnknown;

      return new UpdateInfo(extTypeReference, libElement, kind);
    }

    /// <summary>
    /// Deletes an existing non-TRef element before copying, remembering its block number. If the
    /// copy fails, offsets are invalidated (unless CheckKHP or a fixed memory layout is set), a
    /// version conflict error is set and false is returned. On success, libElement is replaced by
    /// the copy.
    /// </summary>
    private bool CopyLibElementToProject(IExternalTypeReference extTypeReference, ref ICoreObject libElement)
    {
      int number = -1;
      if (libElement != null && !libElement.IsTRef)
      {
        number = libElement.GetBlockNumber();
        libElement.Delete();
      }
      ICoreObject result = CopyLibElement(extTypeReference);
      if (result == null)
      {
        if (!CheckKHP && !Declaration.IsFixedMemoryLayout)
        {
          ((IDeclarationStorage)Declaration).InvalidateOffsets(true, true);
        }
        ExternalTypeReferenceManager.SetLibraryVersionConflictError(extTypeReference);
        return false;
      }

      libElement = result;
      if (number == -1)
      {
        return true;
      }

      IGeneralBlockSourceData data = libElement.GetAttributeSet<IGeneralBlockSourceData>();
      BlockClass blockType = data.BlockType.ToBlockClass();
      // calls to data lib blocks will be denied, data blocks contain the number -1 internally
      if (number != data.Number && blockType != BlockClass.Data)
      {
        IecplUtilities.GetIECPLObject(libElement).SetNumber(number);
      }
      return true;
    }

    /// <summary>
    /// Only code-block data is checked. A copy that is a different object from the current element
    /// means a new implementation version; the same object means there is nothing to do.
    /// </summary>
    private UpdateInfo CheckLibElementImplementationVersion(IExternalTypeReference extTypeReference, ICoreObject libElement)
    {
      if (libElement.IsCodeBlockData())
      {
        ICoreObject libElementCopy = CopyLibElement(extTypeReference);
        if (libElementCopy == null)
        {
          ExternalTypeReferenceManager.SetLibraryVersionConflictError(extTypeReference);
          return null;
        }
        if (libElement != libElementCopy)
        {
          if (CheckingOnly)
          {
            return SetError(extTypeReference, "MsgTypeDependencyOutOfDate");
          }
          return new UpdateInfo(extTypeReference, libElementCopy, UpdateKind.NewVersion);
        }
      }
      return null;
    }

    private ICoreObject CopyLibElement(IExternalTypeReference rt)
    {
      return ExternalTypeReferenceManager.CopyLibElementToProject(rt);
    }

    /// <summary>
    /// Builds a type error whose single argument is the reference name.
    /// </summary>
    private UpdateInfo SetError(IExternalType et, string msgID)
    {
      string s = et.Name;
      CompilerMessage msg = CompilerErrorFactory.CreateTypeError(msgID, new object[] { s });
      return SetError(et, msg);
    }

    /// <summary>
    /// A null message clears the reference's error, and a non-null one also marks OutOfDate. The
    /// method always returns null, so callers can return it directly as an absent UpdateInfo.
    /// </summary>
    private UpdateInfo SetError(IExternalType et, ICompileMessage msg)
    {
      ((IExternalTypeManager)ExternalTypeReferenceManager).SetError(et, msg);
      if (msg != null)
      {
        m_Result |= ValidationResult.OutOfDate;
      }
      return null;
    }
  }
}
