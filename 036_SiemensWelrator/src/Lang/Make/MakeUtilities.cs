using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.DataHandling.Variables.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.ProgUnit;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.Lang.Make
{
  public static class MakeUtilities
  {
    public const string MakeDLL = "Siemens.Simatic.Lang.Build.TIA.Impl";
    public const string MakeClass = "Siemens.Simatic.Lang.Make.DOL.Make";
    public const string LastInterfaceModifiedExpandoName = "LastInterfaceModified";
    public const string ProposedSeqIdExpandoName = "MakeSeqId";
    public const string KhpOutOfDateExpandoName = "KHP_OutOfDate";
    public const string InconsistentCalleeListExpandoName = "CalleeList_IsInconsistent";
    public const UInt16 DefaultSeqIdx = (UInt16) 2;
    public const int DefaultSeqID = 2;
    public const UInt16 InvalidSeqNo = 65535;
    public const string LastLibVersionChangeExpandoName = "LastLibVersionChange";

    /// <summary>
    /// Sets the make level for checking external/imported code
    /// </summary>
    /// <param name="set">Optional: Flag, defining, if Make Flag needs to be set, true == set, (default)</param>
    public static bool SetCheckExternals(this ICoreObject block, bool set = true)
    {
      return (SetMakeLevel(block, MakeLevel.ExternalSourceReference, set: set));
    }

    public static bool SetMakeBlock(this ICoreObject block, bool set = true)
    {
      IGeneralBlockSourceData generalBlockSourceData = block.TryGetAttributeSet<IGeneralBlockSourceData>();
      // Graph-family blocks (CFC, SFC_INTERN) track code changes under
      // GraphicalCodeUsedForGeneration instead of Code. IsMakeBlockSet must use the same split.
      if (generalBlockSourceData != null && generalBlockSourceData.BlockLanguage.ToBlockHandlingLanguage().IsGraphLanguageFamily())
      {
        return block.SetMakeLevel(MakeLevel.GraphicalCodeUsedForGeneration, set: set);
      }
      return (SetMakeLevel(block, MakeLevel.Code, set: set));
    }

    public static bool IsMakeBlockSet(this ICoreObject block)
    {
      IGeneralBlockSourceData generalBlockSourceData = block.TryGetAttributeSet<IGeneralBlockSourceData>();
      if (generalBlockSourceData != null && generalBlockSourceData.BlockLanguage.ToBlockHandlingLanguage().IsGraphLanguageFamily())
      {
        return block.HasMakeLevel(MakeLevel.GraphicalCodeUsedForGeneration);
      }
      // The null check comes after the block has already been dereferenced on the graph path. A
      // null block still throws inside TryGetAttributeSet if that extension does not accept null.
      return ((block != null) && block.HasMakeLevel(MakeLevel.Code));
    }

    public static bool IsGraphLanguageFamily(this ProgrammingLanguage programmingLanguage)
    {
      return programmingLanguage == ProgrammingLanguage.CFC
             || programmingLanguage == ProgrammingLanguage.SFC_INTERN;
    }

    public static void SetMakeInterface(this ICoreObject block, bool set = true)
    {
      SetMakeLevel(block, MakeLevel.Interface, set: set);
    }

    public static bool ShouldMakeBlock(this ICoreObject block)
    {
      return block.HasMakeLevel(MakeLevel.Code);
    }

    public static MakeLevel GetMakeLevel(this ICoreObject block)
    {
      if (block == null)
        throw new ArgumentNullException("block");

      return block.GetAttributeSet<IMakeData>().Level;
    }

    public static bool HasMakeLevel(this ICoreObject block, MakeLevel level)
    {
      return Has(GetMakeLevel(block), level);
    }

    public static bool Has(this MakeLevel level, MakeLevel flags)
    {
      // True only if every bit of flags is present. An empty flags value (None) is always true.
      return (((level & flags) == flags));
    }
    
    public static bool HasAny(this MakeLevel level, MakeLevel flags)
    {
      return (level & flags) != 0;
    }

    public static bool HasAny(this InterfaceState level, InterfaceState flags)
    {
      return (level & flags) != 0;
    }

    public static bool SetMakeLevel(this ICoreObject block, MakeLevel level, bool set = true)
    {
      if (block == null)
        throw new ArgumentNullException("block");

      var makeData = block.TryGetAttributeSet<IMakeData>();
      if (makeData == null)
        return false;

      var dataLevel = makeData.Level;

      if (set)
      {
        if (Has(dataLevel, level))
          return false;

        makeData.Level = dataLevel | level;
      }
      else
      {
        if (!HasAny(dataLevel, level))
          return false;

        // Clears every bit in level, even if only some of them were set.
        makeData.Level = dataLevel & ~level;
      }

      return true;
    }

    public static MakeLevel UpdateMakeLevel(this ICoreObject block, MakeLevel toSet, MakeLevel toReset = MakeLevel.None)
    {
      if (block == null)
        throw new ArgumentNullException("block");

      var data = block.GetAttributeSet<IMakeData>();
      var old = data.Level;
      // Reset is applied before set, so a flag given in both toSet and toReset ends up set. The
      // return value is the level before the change.
      data.Level = (old & ~toReset) | toSet;
      return old;
    }

    public static void ForceMakeLevel(this ICoreObject block, MakeLevel level)
    {
      if (block == null)
        throw new ArgumentNullException("block");

      // Overwrites all flags, unlike SetMakeLevel, which only adds or removes the given bits.
      block.GetAttributeSet<IMakeData>().Level = level;
    }

    public static int GetMakeSeqID(this ICoreObject block)
    {
      if (block == null)
        throw new ArgumentNullException("block");

      var makeData = block.GetAttributeSet<IMakeData>();
      var noSeqNo = makeData.SeqNo;
      // The sequence number sits in the upper 16 bits and the index in the lower 16. When the
      // number is InvalidSeqNo, the index is forced to InvalidSeqNo too, so an unset block yields
      // the fixed ID 0xFFFFFFFF (-1 as int) whatever index is stored.
      return MakeSeqID(noSeqNo, noSeqNo == InvalidSeqNo ? InvalidSeqNo : makeData.SeqIndex);
    }

    public static void RetrieveSeqNoAndIndex(ICoreObject block, out ushort seqNo, out ushort seqIdx)
    {
      if (block == null)
        throw new ArgumentNullException("block");

      var seqID = GetMakeSeqID(block);
      seqNo = GetSeqNo(seqID);
      seqIdx = GetSeqIndex(seqID);
    }

    public static string GetMakeSeqIDString(this ICoreObject block)
    {
      UInt16 seqNo;
      UInt16 seqIdx;
      RetrieveSeqNoAndIndex(block, out seqNo, out seqIdx);
      return "#" + seqNo + "-" + seqIdx;
    }

    public static int MakeSeqID(UInt16 seqNo, UInt16 index)
    {
      // Packs the sequence number into the upper 16 bits and the index into the lower 16. For
      // example, seqNo 3 and index 2 give 0x00030002 = 196610. A seqNo of 0x8000 or more sets the
      // sign bit, so the result is negative.
      return (seqNo << 16) | index;
    }

    public static UInt16 GetSeqNo(int seqID)
    {
      // The arithmetic shift keeps sign bits for negative IDs, but the cast to UInt16 drops them.
      // So -1 gives back 65535.
      return (UInt16)(seqID >> 16);
    }

    public static UInt16 GetSeqIndex(int seqID)
    {
      return (UInt16)(seqID & 0xffff);
    }

    /// <summary>
    /// Sets MakeSeqID of an instance DB from source block in order to sort instance DBs within target info
    /// </summary>
    /// <param name="idb">The instance DB</param>
    /// <param name="sourceBlock">The corresponding source block</param>
    public static void SetSequenceIDForIDB(this ICoreObject idb, ICoreObject sourceBlock)
    {
      if(idb == null)
        throw new ArgumentNullException("idb");
      if (sourceBlock == null)
        throw new ArgumentNullException("sourceBlock");

      var expando = idb.GetAttributeSet<IMakeData>();
      var value = sourceBlock.GetAttributeSet<IMakeData>();
      expando.SeqNo = value.SeqNo;
      // The instance DB takes the source block's number and the next index, so it sorts right
      // after its source block. An index of 65535 wraps to 0 because of the ushort cast.
      expando.SeqIndex = (ushort)(value.SeqIndex + 1);
    }

    /// <summary>
    /// Forces backend to recreate sequence. This is done by removing NextCompileSeq from the program info data.
    /// </summary>
    /// <param name="blockOrTarget">An object contained within the given target OR the target itself.</param>
    public static void ForceRecreateMakeSequenceOnTarget(this ICoreObject blockOrTarget)
    {
      blockOrTarget.SetMakeSequenceCount(-1);
    }

    public static int GetMakeSequenceCount(this ICoreObject blockOrTarget)
    {
      return GetProgramInfoData(blockOrTarget).GetAttribute("NextCompileSeq", -1);
    }

    public static void SetMakeSequenceCount(this ICoreObject blockOrTarget, int count)
    {
      // Any negative count stores null, which removes NextCompileSeq. GetMakeSequenceCount then
      // reports -1 again.
      var value = count < 0 ? null : (int?) count;
      GetProgramInfoData(blockOrTarget)?.SetAttribute("NextCompileSeq", value);
    }

    private static IGenericAttributeSet GetProgramInfoData(ICoreObject blockOrTarget)
    {
      if (blockOrTarget == null)
        throw new ArgumentNullException("blockOrTarget");

      var targetInfo = blockOrTarget.GetTargetInfo();
      // Program info expando data takes precedence over the controller target's expando
      // attributes. If neither exists, the result is null. The setter tolerates null via ?., but
      // the getter would throw.
      return targetInfo.ProgramInfo?.GetIECPLExpandoData() ?? targetInfo.ControllerTarget?.GetExpandoAttributes();
    }

    /// <summary>
    /// Create a context to cache System Folder service calls for faster access.
    /// </summary>
    /// <returns>IDisposable caching context</returns>
    public static IDisposable ActivateFolderServiceMakeContextCacheFor(ICoreObject controllerTarget)
    {
      if (controllerTarget == null)
        throw new ArgumentNullException("controllerTarget");

      // If an action context is already active, nothing new is created, so the outer context stays
      // in charge. The caller must dispose the returned object in both cases.
      return ActionContext.Current != null ? OnDispose.DoNothing() : new IECPLSystemFolderServiceCacheContext();
    }

    public static void UpdateMakeInfoAfterUpload(IIECPLObject block, bool forceRecreateMakeSequence)
    {
      if (block == null)
        throw new ArgumentNullException("block");

      var ecplObject   = block.CoreObject;
      var attributeSet = ecplObject.GetAttributeSet<IMakeData>();

      // General flag for upload is set
      attributeSet.Level |= MakeLevel.UploadFromControllerUniversal;
      SetLastInterfaceModified(block);

      if (forceRecreateMakeSequence)
      {
        ecplObject.ForceRecreateMakeSequenceOnTarget();
      }
    }

    /// <summary>
    /// Sets the expando data to determine if interface has been modified after version SW2.4/2.6 SP3
    /// </summary>
    /// <remarks>
    /// This method should be called by frontend after creation of each block
    /// Called if the interface is modified i.e. a member is added / renamed / removed / moved / retyped
    /// </remarks>
    public static void SetLastInterfaceModified(IIECPLObject block)
    {
      if (block == null)
        throw new ArgumentNullException("block");

      var timeStamps = block.TimeStamps;
      block.SetExpandoDataRaw(LastInterfaceModifiedExpandoName, timeStamps.InterfaceModified);
    }

    public static void SetMakeResponsibleOfPDiagBlocks(ICodeBlock block, ProgrammingLanguage lang = default(ProgrammingLanguage))
    {
      if (block == null)
        return;

      if (lang == default(ProgrammingLanguage))
      {
        lang = block.Language;
      }

      // We need both BRIVOBEX destination and source for ProDiag Selective Build
      if(lang == ProgrammingLanguage.BRIVOBEX_PDiagnose_Destination 
         || lang == ProgrammingLanguage.BRIVOBEX_PDiagnose_Source)
      {
        var attributeSet = block.CoreObject.GetAttributeSet<IMakeData>();
        attributeSet.ResponsibleClient = "ProDiag";
      }
    }

    /// <summary>
    /// This method will update sequence id for software units and block folder in the given target info on deleting objects
    /// </summary>
    public static void UpdateSequenceOnDeleting(ICoreObject objectToDelete)
    {
      if (objectToDelete == null)
        throw new ArgumentNullException("objectToDelete");

      // Composite changes are not expected in this case (deleting of library objects not allowed).
      if (objectToDelete.IsInsideLibaryEnvironment())
        return;

      // A full resequence is only needed when the deleted object holds rename-blocking idents.
      if (objectToDelete.GetAttributeSet<IMakeData>().RenameBlockingIdents.IsNotNullOrEmpty())
        ForceRecreateMakeSequenceOnTarget(objectToDelete);
    }

    public static void MarkCallersForMake(this ICoreObject block,
      MakeLevel usageInInterface = MakeLevel.Interface, MakeLevel usagesInBody = MakeLevel.Body,
      bool doNotMarkCallersInSameUnit = false)
    {
      if (block == null)
        throw new ArgumentNullException("block");

      var service = CoreExtensionFacade.Instance;

      // collect unit of the marked block - used for doNotMarkCallersInSameUnit
      ISplSwUnit blockUnit = null;
      if (doNotMarkCallersInSameUnit)
      {
        blockUnit = service.GetUnitService<ISplSwUnitAccessibleElement>(block)?.Unit;
      }

      // Shared across all three passes, so each user gets only one level even when it is reached
      // by several paths. Interface callers are added first, so they keep usageInInterface and are
      // not also set to usagesInBody.
      var markedCallers = new PEHashSet<ICoreObject>();
      // propagate the interface change to all blocks which use the interface
      if (usageInInterface != MakeLevel.None && !IEPCLExtensions.IsFunction(block.GetBlockType()))
      {
        foreach (var caller in InterfaceModelHelper.EnumerateBlocksWhereInterfaceIsUsed(block, false, true, false))
        {
          if (!IsMakeRelevant(blockUnit, caller, service)) 
            continue;

          SetMakeLevel(caller, usageInInterface);
          markedCallers.Add(caller);
        }
      }

      // if marked object is a global variable or data block it's usage in body needs to be marker for Make
      if (usagesInBody != MakeLevel.None)
      {
        var xref = block.GetCommonService<IIdentManagerProgramXRef>();

        foreach (var user in xref.DetermineUsagesOfBlock(block))
        {
          if (!IsMakeRelevant(blockUnit, user, service)) 
            continue;

          // Add returns false for users already marked, so they are not marked again.
          if(markedCallers.Add(user))
            SetMakeLevel(user, usagesInBody);
        }

        // If variable/data block TDT was changed, mark also all variables/data blocks using this TDT
        if (IEPCLExtensions.IsUserTypeData(block))
        {
          // For a user type, every variable or DB typed with it is visited, and the users of those
          // are marked as well.
          foreach (var userTypedVariableOrDB in block.EnumerateLinkedObjects(UserTypeData.DataTypeRefInverse, false))
          {
            foreach (var caller in xref.DetermineUsagesOfPlcTag(userTypedVariableOrDB))
            {
              if (!IsMakeRelevant(blockUnit, caller, service)) 
                continue;

              if (markedCallers.Add(caller))
                SetMakeLevel(caller, usagesInBody);
            }
          }
        }
      }
    }

    private static bool IsMakeRelevant(ISplSwUnit blockUnit, ICoreObject caller, ICoreExtensionFacade coreExtensionFacade)
    {
      // if the marked block is not in a unit, the caller has to be marked for make
      if (blockUnit == null)
        return true;
      var callerUnit = coreExtensionFacade.GetUnitService<ISplSwUnitAccessibleElement>(caller);
      // if the caller is not in a unit, the caller has to be marked for make
      if (callerUnit == null)
        return true;

      // return whether the caller is in another unit than the marked block
      var makeRelevant = blockUnit.Name != callerUnit.Unit.Name;

      return makeRelevant;
    }

    /// <summary>
    /// For S7Proteced (.KN_) blocks, the target system will compile this block again if the .JU_ file is older than the .KN_ file.
    /// We can't perform this check because the .KN_ file is not available in Make. We perform a different check to set this flag:
    /// If the .JN_ file has been written after .KN_ was encrypted, the .KN_ file is known to be up to date. Otherwise it might be out of date.
    /// The real out of date case happens, if the block was uploaded and compiled afterwards on HW.
    /// </summary>
    public static bool IsS7ObjectProtectedOutOfDate(IExpandoAttributeAccess expandoAccess)
    {
      // A missing accessor, a missing attribute or a non-bool value all count as not out of date.
      return (bool?)expandoAccess?.GetExpandoBlockAttribute(KhpOutOfDateExpandoName) == true;
    }

    public static bool IsPLCWithPMSupport(ICoreObject compileBase)
    {
      var ti = compileBase.GetTargetInfo();
      if (ti == null)
        throw new InvalidOperationException("TargetInfo is null");

      switch (ti.PlcScope)
      {
        case PlcScope.GDPlc:
        case PlcScope.S71500:
          {
            return true;
          }
        case PlcScope.S71200:
          {
            var vi = ti.VersionInfo;
            if (vi == null)
              throw new InvalidOperationException($"PlcScope.{nameof(PlcScope.S71200)}: VersionInfo is null");

            // S7-1200 supports this only from firmware V3.0 on. A missing version info throws
            // rather than returning false.
            return vi.CheckVersion(3, 0) >= 0; // S7-1200 V3.0 and higher
          }
        case PlcScope.S7400:
        case PlcScope.S7300:
          {
            return false;
          }
      }
      // Any scope not listed throws, so a new PlcScope value must be added here.
      throw new UnexpectedEnumValueException<PlcScope>(ti.PlcScope);
    }

    public static CompileScope GetCompileScopeForSelectedObjects(IList<ICoreObject> objectsSelectedForCompile, bool isRebuildAll = false)
    {
      var compileScope = new CompileScope();

      // Null and empty selections both give None, and this check comes before the rebuild flag.
      if (objectsSelectedForCompile == null || objectsSelectedForCompile.Count == 0)
      {
        compileScope.Identifier = ScopeIdentifier.None;
        return compileScope;
      }

      if (isRebuildAll)
      {
        compileScope.Identifier = ScopeIdentifier.CompletePLC;
        return compileScope;
      }

      // A complete PLC (controller target + its content) is compiled, when the PLC itself is selected
      if (objectsSelectedForCompile.Count == 1 && objectsSelectedForCompile[0].IsTypeOf(ControllerTargetData.FullName))
      {
        compileScope.Identifier = ScopeIdentifier.CompletePLC;
        return compileScope;
      }

      // When the entry of software units folder is selected, all units of the corresponding PLC are compiled
      if (objectsSelectedForCompile.Count == 1
          && objectsSelectedForCompile[0].IsTypeOf(FolderData.FullName)
          && objectsSelectedForCompile[0].GetCoreSubtype() == "ProgramUnitsFolder")
      {
        compileScope.Identifier = ScopeIdentifier.AllSoftwareUnits;
        return compileScope;
      }

      // When content of the software units folder is selected, the corresponding PLC is compiled.
      if (objectsSelectedForCompile.Count == 2 && objectsSelectedForCompile[0].IsTypeOf(FolderData.FullName) && objectsSelectedForCompile[0].GetCoreSubtype() == "ProgramUnitsFolder" &&
          objectsSelectedForCompile[1].IsTypeOf(FolderData.FullName) && objectsSelectedForCompile[1].GetCoreSubtype() == "ProgramBlocksFolder")
      {
        compileScope.Identifier = ScopeIdentifier.CompletePLC;
        return compileScope;
      }

      // When the selected entry of software units folder is selected together with the entry of block folder, the corresponding PLC is compiled.
      if (objectsSelectedForCompile.Count == 2 && objectsSelectedForCompile[0].IsTypeOf(FolderData.FullName) && objectsSelectedForCompile[0].GetCoreSubtype() == "ProgramBlocksFolder" &&
        objectsSelectedForCompile[1].IsTypeOf(FolderData.FullName) && objectsSelectedForCompile[1].GetCoreSubtype() == "ProgramUnitsFolder")
      {
        compileScope.Identifier = ScopeIdentifier.CompletePLC;
        return compileScope;
      }

      // collect all units and all objects in program block folder!
      var includeBlockFolder = false;
      foreach (var oneScopeObject in objectsSelectedForCompile)
      {
        var baseUnitData = oneScopeObject.GetBaseUnitData();
        if (baseUnitData != null)
        {
          if (baseUnitData.IsTypeOf(UnitData.FullName))
          {
            // Contains keeps each unit in the list once when several selected objects belong to
            // it.
            if (!compileScope.Units.Contains(baseUnitData))
              compileScope.Units.Add(baseUnitData);
          }
          else if (baseUnitData.IsTypeOf(ControllerTargetData.FullName))
          {
            includeBlockFolder = true;
          }
        }
      }

      if (compileScope.Units.Count > 0 && !includeBlockFolder)
      {
        compileScope.Identifier = ScopeIdentifier.SomeUnits;
        return compileScope;
      }

      // Units plus any object under the controller target together count as the whole PLC. The
      // collected units are dropped so that only the identifier matters.
      if (compileScope.Units.Count > 0 && includeBlockFolder)
      {
        compileScope.Units.Clear();
        compileScope.Identifier = ScopeIdentifier.CompletePLC;
        return compileScope;
      }

      if (includeBlockFolder)
      {
        compileScope.Identifier = ScopeIdentifier.ProgramBlocksFolder;
        return compileScope;
      }

      compileScope.Identifier = ScopeIdentifier.None;
      return compileScope;
    }

    public static CompileScope GetCompileScopeForMakeSelection(IMakeSelection makeSelection)
    {
      return GetCompileScopeForSelectedObjects(makeSelection.SelectedObjects, makeSelection.Rebuild);
    }

    public static IList<ICoreObject> GetBaseUnitsForCompileScope(ICoreObject targetCoreObject, CompileScope scope)
    {
      var result = new List<ICoreObject>();

      switch (scope.Identifier)
      {
        case ScopeIdentifier.None:
          // Do nothing
          break;
        case ScopeIdentifier.CompletePLC:
          {
            var unitService = CoreExtensionFacade.Instance.GetUnitService<ISplSwUnitManager>(targetCoreObject);
            if (unitService != null)
            {
              // project using common programming has to collect all units independently of AP
              foreach (var splSwUnit in unitService.GetUnits())
              {
                result.Add(splSwUnit.CoreObject);
              }
            }
            else
            {
              // Without a unit service, the target itself stands for the whole program.
              result.Add(targetCoreObject);
            }
          }
          break;
        case ScopeIdentifier.ProgramBlocksFolder:
          {
            //In this case we still need this targetinfo CO to be able to find all the blocks in the program folder for example
            // But they need to be added to the list
            result.Add(targetCoreObject);
          }
          break;
        case ScopeIdentifier.AllSoftwareUnits:
          {
            var unitService = CoreExtensionFacade.Instance.GetUnitService<ISplSwUnitManager>(targetCoreObject);

            // in case the build actions merging a library the unit list contains a library unit.
            // so this one and all units with same ap are collected
            foreach (var splSwUnit in unitService.GetUnits(true))
            {
              result.Add(splSwUnit.CoreObject);
            }
          }
          break;
        case ScopeIdentifier.SomeUnits:
          {
            result.AddRange(scope.Units);
          }
          break;
        default:
          throw new InvalidOperationException("Unknown compile scope");
      }


      return result;
    }

    public static CompileArtefacts AsCompileArtefacts(this CompileNeededFor flags)
    {
      // These casts depend on both flag enums sharing the same bit values.
      return (CompileArtefacts)flags;
    }

    public static CompileNeededFor AsCompileNeededFor(this CompileArtefacts flags)
    {
      return (CompileNeededFor)flags;
    }

    public static bool HasAnyUnresolvedAbsoluteAccesses(IIdentManager im, IList<IdentCheckResult> checkedIdents)
    {
      // Stays true only if every checked ident is an unresolved DB block reference or a global
      // access with no access objects and an unresolved state. Any other ident ends the loop with
      // false. An empty list gives false.
      bool? result = null;
      foreach (var identCheckResult in checkedIdents)
      {
        var ident = im.Get(identCheckResult.RefId);
        if (ident is IGlobalAccess globalAccess)
        {
          // Unresolved globals with no access objects are skipped and do not change the result.
          if (identCheckResult.IdentState == IdentStates.UnresolvedObjectNotFound && globalAccess.AccessObjects == null)
            continue;

          result = false;
          break;
        }

        if (ident is IDepDBBlock && identCheckResult.IdentState == IdentStates.BlockNotFound)
        {
          result = true;
        }
        else
        {
          result = false;
          break;
        }
      }

      return result == true;
    }

    public static void SetAbsoluteAccessMarker(ICodeBlock block, IIdentManager im = null, bool checkIdentsWithLinkedObjectNotFound = false)
    {
      if (block == null)
        return;

      // The marker is cleared when no absolute access is found, so calling this again keeps it
      // current.
      var hasAccess = HasAbsoluteAccess(im ?? (IIdentManager)block.IdentManager, checkIdentsWithLinkedObjectNotFound);
      block.CoreObject.SetMakeLevel(MakeLevel.AbsoluteAccessReferences, hasAccess);
    }

    private static bool HasAbsoluteAccess(IIdentManager im, bool checkIdentsWithLinkedObjectNotFound = false)
    {
      foreach (var ident in im.EnumerateIdents<IDepDBBlock>())
      {
        // search for absolute data access within accessed data block
        if (ident.GetBlock() == null) // only, if absolute data access
        {
          return true;
        }
      }

      // if there are options (i.e. VersionExport) that we need this, then let them override. 
      // otherwise, its necessary to get round trip and loaded downloads working.
      if (checkIdentsWithLinkedObjectNotFound)
      {
        foreach (var ident in im.EnumerateIdents<ISimaticStorage>())
        {
          if (ident.IdentState.Has(IdentStates.UnresolvedObjectNotFound))
          {
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Create a context to cache the IECPL System Folder service calls for faster access.
    /// </summary>
    private sealed class IECPLSystemFolderServiceCacheContext : ActionContext
    {
      public IECPLSystemFolderServiceCacheContext() : base(null, null)
      {
      }
    }
  }
}
