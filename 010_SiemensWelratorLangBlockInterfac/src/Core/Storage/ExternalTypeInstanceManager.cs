using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockInterface.Compile.Offsets;
using Siemens.Welrator.Lang.BlockInterface.Core.EventHandling;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Diagnostics;
using Siemens.Welrator.Lang.BlockInterface.Online;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Toolbox.DotNet;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using DataFlags = Siemens.Welrator.Lang.Model.Structures.InterfaceLibraryFlag;

// ReSharper disable once CheckNamespace
namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
  /// <summary>
  /// type instances refers to other macs (which encapsulates a type).
  /// </summary>
  [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Code complexity limited to support the best performance.")]
  internal sealed class ExternalTypeInstanceManager : ExternalTypeManager, IExternalTypeInstanceManager
  {
    private OffsetRealmSizes m_MultiFBsSize;
    private UInt16 m_MultiFbCount;
    public int MultiFBCount
    {
      get { return m_MultiFbCount; }
      set 
      { 
        // The value is truncated to UInt16. A count of zero resets the accumulated multi-FB sizes,
        // so the next layout starts from an empty realm.
        m_MultiFbCount = (UInt16)value;
        if (value == 0)
        {
          m_MultiFBsSize = new OffsetRealmSizes();
        }
      }
    }

    public bool HasMultiFBs
    {
      get { return MultiFBCount != 0; }
    }

    public OffsetRealmSizes MultiFBsSize
    {
      get { return m_MultiFBsSize; }
      set { m_MultiFBsSize = value; }
    }

    public ExternalTypeInstanceManager(IXmlPartRoot rootPart)
      : base(rootPart, new List<IExternalType>(), new PEDictionary<MemberID, Usage>())
    {
    }

    public ExternalTypeInstanceManager(IXmlPartRoot rootPart, IList<IExternalType> externals, IDictionary<MemberID, Usage> allUsages)
      : base(rootPart, externals, allUsages)
    {
    }

    public override string ToString()
    {
      return "EPM externals=" + ExternalTypeCount.ToString();
    }

    public override IXmlPartRoot GetSubPart(IExternalType et, bool setMemberContext)
    {
      var result = (XmlPartRoot)StorageRootPart.GetSubPart(et.SubPartIndex);
      if (setMemberContext && result != null && result.MemberContext == null)
      {
        var line = ExternalsManagerUtilities.FindLine(StorageRootPart, et.Usages[0].MemberID);
        if (line != null)
        {
          result.MemberContext = line.GetChildMemberContext(result);
        }
      }
      return result;
    }

    internal IXmlPartBase GetSubPart(int fixedIndex)
    {
      return StorageRootPart.GetSubPart(fixedIndex);
    }

    public IExternalType ReplaceSubPart(IExternalType et, ICoreObject newExternalRoot)
    {
      // The subpart is replaced in the model first. An ArgumentException from that step means the
      // new root is already linked, and it is then merged with the type reference that owns it.
      GetFreeVersionElement(et);
      ICoreObject origRoot;
      try
      {
        origRoot = ModelHelper.SetPartAt(StorageRootPart.PartCoreObject, et.SubPartIndex, newExternalRoot, true);
        IXmlPartRoot subStorage = (XmlPartRoot)StorageRootPart.AddPart(et.SubPartIndex, newExternalRoot);
        et.SetSubPart(subStorage);
        // Let live objects of type instance DBs keep pointing to this top-level part.
        XmlPartRoot.OnExternalRootReplaced(StorageRootPart.PartCoreObject, et.SubPartIndex, newExternalRoot);
      }
      catch (ArgumentException)
      {
        origRoot = MergeExternalTypes(ref et, newExternalRoot);
        if (origRoot.IsDeleted)
        {
          // no further action but avoids going into this catch block with IsValid==false
          // with TIA 9.0 the object can be deleted if an autoreconnect happens
          return et;
        }
      }
      // there is no need to keep references to old type
      VersionElementWorkflowHandler.Instance.ReleaseVersionElement(origRoot);
      return et;
    }

    private ICoreObject MergeExternalTypes(ref IExternalType et, ICoreObject newExternalRoot)
    {
      ICoreObject origRoot;
      using (ICoreObjectCollection parts = InterfaceModelHelper.GetParts(StorageRootPart.PartCoreObject))
      {
        origRoot = parts[et.SubPartIndex];
      }

      // The link to the old root is removed before merging, so that the storage no longer uses it
      // once the references are joined.
      StorageRootPart.PartCoreObject.RemoveLink(InterfaceVersionRootData.UsedParts, origRoot);

      et = MergeExternalTypes(et.SubPartIndex, newExternalRoot);
      if (et == null)
      {
        throw new BlockInterfaceException(string.Format("{0}: cannot merge root part of {1}", Declaration, newExternalRoot.GetName()));
      }
      return origRoot;
    }

    public override IExternalType GetExternalTypeRef(ICoreObject externalType, PlcLanguages.Public.BlockInterface.LibBlockRef libRef = null)
    {
      foreach (IExternalType et in ExternalTypes)
      {
        // A match is tried three ways in turn: the same block, the same library reference, and
        // finally the block resolved from the stored root part.
        if (et.Block == externalType)
        {
          return et;
        }
        if (libRef != null && libRef == et.LibRef)
        {
          et.Block = externalType; // pick up the latest version of a further downloaded MFB
          return et;
        }
        // as this methods is also used in the case of a changing occurrence of an external block (see AdaptFromOnline)'
        // et.Dependent/IBL will be updated only later ...
        var externalTypeRoot = GetSubPart(et.SubPartIndex)?.PartCoreObject;
        if (externalTypeRoot != null)
        {
          // ... hence it's necessary to do comparison via root to gain the whole match info.
          var dependent = InterfaceModelHelper.GetDependentBlockFromRoot(externalTypeRoot, Declaration.CoreObject);
          if (dependent == externalType)
          {
            et.Block = externalType; // pick up the latest version of a further downloaded MFB
            return et;
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Moving to an occupied index swaps the two parts: the clashing part takes the old index, and
    /// its parent line's RefId is rewritten to match.
    /// </summary>
    public override void SetSubPartIndex(IXmlPartLine line, int subPartIndex)
    {
      if (line.RefId == subPartIndex)
      {
        return; // nothing to do
      }

      var oldIndex = line.RefId;
      var newClashingSubPart = StorageRootPart.GetSubPart(subPartIndex);
      if (newClashingSubPart != null)
      {
        StorageRootPart.RemoveExternalPartAt(subPartIndex, false);
      }
      // The part at the old index is removed before it is inserted at the new one, so the old slot
      // becomes free for the swap below.
      var externalType = StorageRootPart.RemoveExternalPartAt(line.RefId, false);
      StorageRootPart.InsertPart(externalType, subPartIndex);
      var et = GetExternalTypeRef(oldIndex);
      et.SubPartIndex = (short)subPartIndex;
      line.RefId = et.SubPartIndex;

      if (newClashingSubPart != null)
      {
        ModelHelper.SetPartAt(StorageRootPart.PartCoreObject, oldIndex, newClashingSubPart.PartCoreObject);
        StorageRootPart.AddPart(oldIndex, newClashingSubPart);
        var structurePart = newClashingSubPart as IXmlStructurePart;
        if (structurePart != null)
        {
          structurePart.ParentLine.RefId = oldIndex;
        }
      }
    }

    [SuppressMessage("Microsoft.Contracts", "CC1051", Justification = "Checking shall remain in release code")]
    public void VerifyExternalParts()
    {
      var xmlPartRoot = StorageRootPart;
      var index = 0;
      foreach (var enumerable in xmlPartRoot.SubParts)
      {
        if (enumerable is XmlPartRoot)
        {
          var et = GetExternalTypeRef(index);
          if (et == null)
          {
            throw new BlockInterfaceException(
              xmlPartRoot.Declaration + ": missing ExternalTypeRef for part " + enumerable + " at index " + index);
          }
        }
        index++;
      }
    }

    protected override IExternalType CreateTypeRef(ICoreObject externalType)
    {
      var prepared = PrepareExternalType(externalType);

      // The index must not already belong to a known type reference; a clash here means the
      // storage and the type list disagree, so it throws instead of overwriting.
      var newIndex = StorageRootPart.GetNextFreeSubPartIndex(false);
      foreach (var et in ExternalTypes)
      {
        if (et.SubPartIndex == newIndex)
        {
          throw new InvalidOperationException(
            $"{Declaration.Name}: SubPart index '{newIndex}' for '{externalType.GetName()}' is already used by type '{et.Name}'");
        }
      }

      StorageRootPart.InsertPart(prepared, newIndex);
      var result = new ExternalTypeInstance(this, externalType, (XmlPartRoot)GetSubPart(newIndex), newIndex);
      // A type with no library reference needs an explicit build dependency on the external block.
      if (result.LibRef == null)
      {
        // [Bug 255178] sync logic to handle (know-how protected) PLC library types like System library types
        //   (compare DeleteAttribute:IIC)
        var iec = StorageManager.Declaration.BlockLogicObject as IIECPLObject;
        iec.PLC.Services.Get<Siemens.Welrator.Lang.Make.IMakeInternal>().AddDependency(iec.CoreObject, externalType);
      }

      return result;
    }

    protected override ITypeDataPrivate GetTypeData(IXmlPartLine line)
    {
      var result = base.GetTypeData(line);
      switch (result.ReferenceKind)
      {
        default:
          // access SDTs from system library
          if (!TypeDataFactory.Instance.TryResolveLibBlock(line.Context, result.ReferenceKind.ToString(), out result))
          {
            throw new NotSupportedException("missing reference SDTs in system library");
          }
          break;
        case ReferenceKind.None:
          break;
        case ReferenceKind.NonPersistent:
          throw new NotSupportedException("trying to add a reference SDT for a non persistent reference");
      }
      return result;
    }

    protected override void SetSubPartIndex(IXmlPartLine line, short subPartIndex)
    {
      if (line.TypeData.ReferenceKind == ReferenceKind.None)
      {
          line.RefId = subPartIndex;
      }
        else
        {
           line.ImplementationRefId = subPartIndex;
      }
    }

    public override Usage AddUsage(IExternalType et, IXmlPartLine line)
    {
      var result = base.AddUsage(et, line);
      var section = line.Section;
      if ((et.Usages.Count > 1) && !Utilities.InsideNoCopySection(section) && (Declaration.BlockTypeFamily == DOLInternal.Block.BlockTypeFamily.FunctionBlock))

      {
        // For a function block whose new usage lies outside a no-copy section, the usage just
        // added is moved to the front, because later code treats Usages[0] as the reference usage
        // (member context, section choice, line lookup).
        var fbUsage = et.Usages.Pop();
        et.Usages.Insert(0, fbUsage);
      }
      // Only static multi-FB usages are counted; RemoveUsage decrements under the same condition
      // so that the count stays matched.
      if (et.IsMultiFB && (section == Section.Static))
      {
        ++MultiFBCount;
      }
      if (section == Section.Static || section == Section.Constant)
      {
        if (!Declaration.IsFailsafe &&
            !line.TypeData.IsType(Lang.Types.DOLExternal.TypeSystem.TypeClass.PLINT) &&
            et.GetSubPart(false).HasSetPoint)
        {
          result.HasSetPoint = true;
        }
      }

      if (BlockInterfaceContext.IsCreateSysLibActive && !et.IsMultiFB)
      {
        // [Bug 255178] Allow type propagation for PLC types while creating system library. 
        // For setting the known-how-protected flag in a struct, it's additionally checked, whether all fields are marked with the known-how-protected flag
        line.MemberFlags |= et.SubPart.Data.MemberFlags & (DOLInternal.Members.MemberFlags.FlagKHPDeclared | DOLInternal.Members.MemberFlags.FlagKHPImplSourceIsProtected);
      }
      // MinValue means the external type has never had offsets computed, so an offsets-missing
      // error is recorded for it.
      if (et.OffsetRelevantModified == DateTime.MinValue)
      {
        SetError(et, CompilerErrorFactory.CreateOffsetsMissingError(ExternalsManagerUtilities.GetExternalDeclaration(et, StorageManager)),
                       true, false);
      }

      return result;
    }

    private ICoreObject PrepareExternalType(ICoreObject externalType)
    {
      // Offsets of the external type are computed first when they are not valid, so that the root
      // part taken from it already holds usable offsets.
      if (!Utilities.OffsetsValid(externalType))
      {
        using (BlockInterfaceContext.RequireTransaction())
        {
          var dependent = Utilities.GetDeclaration(externalType);
          dependent.Update(MemberProperty.Offset, false);
        }
      }

      var newRoot = InterfaceModelHelper.GetRootPart(externalType);
      VersionElementWorkflowHandler.Instance.LockVersionElement(newRoot, null);

      // An online transient storage must point to a transient root as well, so a persistent root
      // is swapped for its transient counterpart.
      if (!Declaration.IsScopeOffline && StorageRootPart.PartCoreObject.IsTransient && !newRoot.IsTransient)
      {
        newRoot = XmlPartBase.GetOrCreateTransientRoot(newRoot);
      }
      return newRoot;
    }

    public override Usage RemoveUsage(MemberID memberId)
    {
      Usage ur;
      if (!Usages.TryGetValue(memberId, out ur))
      {
        throw new ArgumentException(string.Format("{0}: no external type found for {1}",
                                                   Declaration,
                                                   memberId), "memberId");
      }

      // This mirrors the increment in AddUsage; the HasMultiFBs check keeps the UInt16 counter
      // from wrapping below zero.
      if ((ur.ExternalType.IsMultiFB) && (ur.Section == Section.Static))
      {
        if (HasMultiFBs)
        {
          --MultiFBCount;
        }
      }

      return base.RemoveUsage(memberId);
    }

    protected override void RemoveExternalType(IExternalType et)
    {
      StorageRootPart.RemoveExternalPartAt(et.SubPartIndex, true);
      base.RemoveExternalType(et);
    }

    public override void UpdateTimestamps(UpdateKind updateKind)
    {
      var blockInterface = Declaration;
      if (updateKind != UpdateKind.None && StorageManager.BlockTimestamps.IsLocked)
      {
        throw new BlockInterfaceException(blockInterface + ": cannot update offset timestamps!!?  Lock active.");
      }

      HandleUpdateInTempSection(updateKind);

      // Temp-section kinds were already applied by HandleUpdateInTempSection, so strip them here;
      // otherwise HandleNormalUpdate would also see them and update the timestamps a second time.
      updateKind = updateKind & ~(UpdateKind.TempValue | UpdateKind.TempProperty | UpdateKind.StructureLocal);

      // Is it the first time that external types have been modified?
      if (updateKind.Has(UpdateKind.ExternalRenumbered) || updateKind.Has(UpdateKind.NewVersion) || updateKind.Has(UpdateKind.ExternalModified))
      {
        blockInterface.BlockLogicObject.BuildInfo.SetMakeBody(false);
        StorageManager.UpdateTimeStamps(Siemens.Welrator.PlcLanguages.BlockLogic.Timestamps.ExternalTypes);
        // Property is added on purpose, so that the later HandleNormalUpdate records an external
        // type update even when no other kind remains.
        updateKind |= UpdateKind.Property; // Force signlist update
      }
      if (updateKind.Has(UpdateKind.ExternalPotentialRenumbered))
      {
        blockInterface.BlockLogicObject.BuildInfo.SetMakeBody(false);
      }
      if (updateKind.Has(UpdateKind.ForceValueUpdate))
      {
        blockInterface.UpdateTimeStamps(DeclarationChanges.Value, Section.Constant, null);
      }
      // Clear the flags handled above so that HandleNormalUpdate's switch sees only the remaining
      // kind; a combined value that matches no case falls to the default branch and is treated as
      // a type change.
      updateKind = updateKind & ~(UpdateKind.ExternalPotentialRenumbered | UpdateKind.NewVersion | UpdateKind.ExternalRenumbered |
                                 UpdateKind.ForceValueUpdate | UpdateKind.ExternalModified);

      HandleNormalUpdate(updateKind);
    }

    private void HandleNormalUpdate(UpdateKind updateKind)
    {
      DeclarationChanges change;
      Section section = Section.Constant;
      switch (updateKind)
      {
        case UpdateKind.Value:
          var typeFamily = Declaration.BlockTypeFamily;
          // Data-type DBs and global DBs record a value change of an external type as an offset
          // update rather than a value change.
          bool isImmutable = typeFamily == DOLInternal.Block.BlockTypeFamily.DataTypeDB || typeFamily == DOLInternal.Block.BlockTypeFamily.GlobalDB;
          change = isImmutable ? DeclarationChanges.UpdateExternalTypeOffsets : DeclarationChanges.Value;
          break;
        // Any kind not named below, including combined flags, is treated as a type change in the
        // In section.
        default:
          change = DeclarationChanges.Type;
          section = Section.In;
          break;
        case UpdateKind.Name:
          change = DeclarationChanges.Name;
          break;
        case UpdateKind.Offsets:
          change = DeclarationChanges.UpdateExternalTypeOffsets;
          break;
        case UpdateKind.Property:
          change = DeclarationChanges.UpdateExternalType;
          break;
        case UpdateKind.None:
          return;
      }
      Declaration.UpdateTimeStamps(change, section, null);
    }

    private void HandleUpdateInTempSection(UpdateKind updateKind)
    {
      // Only the StructureLocal bits are looked at, so a value that holds more than one of these
      // bits matches a single case at most; a mix of bits that equals none of the cases changes
      // nothing.
      switch (updateKind & UpdateKind.StructureLocal)
      {
        case UpdateKind.TempValue:
        Declaration.UpdateTimeStamps(DeclarationChanges.Value, Section.Temp, null);
        break;

        case UpdateKind.TempProperty:
        Declaration.UpdateTimeStamps(DeclarationChanges.UpdateExternalType, Section.Temp, null);
        break;

        case UpdateKind.StructureLocal:
        Declaration.UpdateTimeStamps(DeclarationChanges.Type, Section.Temp, null);
        break;
      }
    }

    public void AllocateMultiFB(ILine multiFB, String traceInfo)
    {
      var ur = GetUsage(multiFB);
      var offsets = new MultiFBOffsets
      {
        LineId = multiFB.Id,
        m_VolatileRealm = m_MultiFBsSize.m_VolatileRealmBitSize.RoundUp64(),
        m_Size = ur.ExternalType.MultiFBSize,
      };
      if (Utilities.Has(offsets.m_Size.m_RetainTypeFlags, DOLInternal.Types.TypeFlags.ByteBool)
        && !Declaration.Features.SupportsByteBool)
      {
        offsets.m_Size.m_RetainTypeFlags &= ~DOLInternal.Types.TypeFlags.ByteBool;
      }
      // The retain offset is aligned to a word when the type has no retain data and to 64 bits
      // otherwise; for example, a running size of 70 bits becomes 80 in the first case and 128 in
      // the second.
      var realm = m_MultiFBsSize.m_RetainRealmBitSize;
      realm = offsets.m_Size.m_RetainRealmBitSize == 0 ? realm.RoundUpWord() : realm.RoundUp64();
      offsets.m_RetainRealm = realm;
      ur.UpdateOffsets(offsets);
      m_MultiFBsSize.Extend(offsets, multiFB.TypeData.ArrayDimensions);
    }

    public bool AllocateMultiFB(ILine multiFB, ref OffsetRealmSizes size, int baseRetainMultiFBs, int baseVolatileMultiFBs)
    {
      var ur = GetUsage(multiFB);
      var offsets = new MultiFBOffsets
      {
        LineId = multiFB.Id,
        m_VolatileRealm = size.m_VolatileRealmBitSize.RoundUp64(),
        m_Size = ur.ExternalType.MultiFBSize,
      };
      // MultiFB: ensure ClassicRealmBitSize is set to 0 since it is converted later in ConvertMultiFB
      // Diag table should display 0 elements used since it really does not use any classic memory
      if (offsets.m_Size.m_ClassicRealmBitSize != 0)
      {
        return false;
      }

      var realm = size.m_RetainRealmBitSize;
      realm = offsets.m_Size.m_RetainRealmBitSize == 0 ? realm.RoundUpWord() : realm.RoundUp64();
      offsets.m_RetainRealm = realm;
      size.Extend(offsets, multiFB.TypeData.ArrayDimensions);
      // The start offsets are made relative to the given bases only after Extend has grown the
      // total size from their absolute values.
      offsets.m_RetainRealm -= baseRetainMultiFBs;
      offsets.m_VolatileRealm -= baseVolatileMultiFBs;
      ur.UpdateOffsets(offsets);
      SetDirty();

      return true;
    }

    public bool RemoveUsagesAndReferencesToMissingExternalParts()
    {
      // Broken references are collected first and removed afterwards, because the removal changes
      // ExternalTypes while it is being enumerated.
      var brokenTypeRefs = new List<IExternalType>();
      foreach (var externalTypeRef in ExternalTypes)
      {
        var subPart = externalTypeRef.GetSubPart(false)?.PartCoreObject;
        if (subPart == null)
        {
          brokenTypeRefs.Add(externalTypeRef);
        }
      }

      if (brokenTypeRefs.Count == 0)
      {
        return false;
      }

      using (Declaration.Transaction())
      {
        RemoveExternalTypeReferences(brokenTypeRefs);
        UpdateTimestamps(UpdateKind.Structure);
        return true;
      }
    }

    /// <summary>
    /// Like <see cref="RemoveExternalTypes"/>, except that usages are deleted and affected and lines are invalidated.
    /// </summary>
    /// <param name="externalTypeRefs">the collection of dependencies that is to be removed</param>
    private void RemoveExternalTypeReferences(IList<IExternalType> externalTypeRefs)
    {
      foreach (var externalTypeRef in externalTypeRefs)
      {
        // At first: clean up ExternalType and Usages because the event "OnExternalConsistencyChanged" below might cause DB guard to trigger ConvertToLegacy
        ResetUsagesOf(externalTypeRef);
        OnExternalConsistencyChanged(externalTypeRef, false, null); // disconnects dependent
        RemoveExternalType(externalTypeRef); // delete old storage
      }
    }

    private void ResetUsagesOf(IExternalType externalType)
    {
      var structuralView = Declaration.CreateStructuralView(ViewElements.All);

      foreach (var ur in externalType.Usages)
      {
        var member = structuralView.Find(ur.MemberID);
        var line = Utilities.GetLine(member);
        var error = CompilerErrorFactory.CreateTypeError("MsgTypeUnknown", line.TypeData.DisplayName);
        InvalidateLine(line, (IMemberPrivate)member, error);
      }
    }

    private void InvalidateLine(IXmlPartLine line, IMemberPrivate member, CompilerMessage error)
    {
      // The internal IDs are recomputed because they were derived from the type that is now
      // missing; RefId -1 then marks the line as having no external type.
      line.ContainingPart.ChangeInternalID(line); // InternalId was calculated with respect to the missing dependency. Update it.
      line.ChangeInternalID(member);
      line.RefId = -1; // Invalidate Id of external type.
      line.SetTypeError(error);
      line.InvalidateType(error);
    }

    /// <summary>
    /// Checks if blocks are missing, name has changed and so forth.
    /// </summary>
    /// <returns>true, if any references were found broken</returns>
    /// <param name="isKnowHowProtected">suppresses ExternalRenamed</param>
    public bool InitialExternalChecks(bool isKnowHowProtected)
    {
      var updateKind = UpdateKind.None;

      using (Declaration.Transaction())
      {
        foreach (var et in ExternalTypes)
        {
          // at first make sure that external dependency is set
          if (!ModelHelper.IsValidObject(et.Block))
          {
            // sometimes et.Block is not set correctly. It says null, but actually
            // the external dependency is valid and can be retrieved.
            var rootPart = et.SubPart?.PartCoreObject;
            // With no stored root part the block cannot be recovered, so the type is skipped and
            // its name and library checks are not run.
            if (rootPart == null)
            {
              continue;
            }

            et.Block = InterfaceModelHelper.GetDependentBlockFromRoot(rootPart, Declaration.CoreObject);
          }

          if (et.LibRef != null)
          {
            CheckLibVersion(et);
          }
          else if (HasNameChanged(et) || HasNamespaceChanged(et))
          {
            if (!isKnowHowProtected)
            {
              updateKind |= AdaptToChangedBlockName(et);
            }
          }
        }
      }

      if (updateKind == UpdateKind.None)
      {
        return false;
      }

      // changed names or missing external types need immediate handling because
      // of possible modification of interface date by upgrading or retrieving types
      UpdateTimestamps(updateKind);
      StorageManager.RefreshConsistencyChecker();
      return true;
    }

    [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreUnnecessaryMethodCallResults", MessageId = "Siemens.Simatic.Lang.BlockInterface.CompilerErrorFactory.CreateLibraryVersionConflictError(Siemens.Simatic.Lang.BlockInterface.Declaration)", Justification = "incorrect"), SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "TIA 13 code analysis")]
    public CompilerMessage CheckLibVersion(IExternalType et, bool updateCompatible = true)
    {
      // Only multi-FB types carry a library version that is checked; every other type gives no
      // message.
      if (!et.IsMultiFB)
      {
        return null;
      }

      var plcInfo = Declaration.PLC;
      var lib = et.SubPart.PartCoreObject.GetAttributeSet<IInterfaceLibraryData>();
      var validationResult = ModelHelper.CheckElementVersion(lib, plcInfo);
      if (validationResult == PlcLibrary.DOLExternal.ValidationResult.Latest)
      {
        ResetError(et);
        return null;
      }

      if (validationResult == PlcLibrary.DOLExternal.ValidationResult.Compatible)
      {
        // When updateCompatible is false, a compatible version is left as it is; otherwise it is
        // copied into the project and the subpart is swapped for the copy.
        if (!updateCompatible)
        {
          return null;
        }

        var plcClone = InterfaceModelHelper.CopyLibElementToProject(lib, plcInfo);
        ReplaceSubPart(et, InterfaceModelHelper.GetRootPart(plcClone.CoreObject));
        // The section of the first usage decides which timestamp section is updated.
        var section = Utilities.InsideNoCopySection(et.Usages[0].Section) ? Section.Temp : Section.Constant;
        Declaration.UpdateTimeStamps(DeclarationChanges.UpdateExternalType, section, null);
        return null;
      }

      return SetLibraryVersionConflictError(et);
    }

    public override bool MergedExternalsDetected(ICoreObject externalRoot)
    {
      var et = GetExternalType(externalRoot);
      if (et == null)
      {
        return false;
      }

      using (Declaration.Transaction())
      {
        var rightDependent = InterfaceModelHelper.GetLinkedBlock(externalRoot);
        et.Block = rightDependent;
        return MergedExternalsDetected(et, rightDependent);
      }
    }

    protected override IExternalType GetExternalType(ICoreObject externalType)
    {
      using (var xmlSubPartsCoreObj = InterfaceModelHelper.GetParts(StorageRootPart.PartCoreObject))
      {
        var index = xmlSubPartsCoreObj.IndexOf(externalType);
        return index < 0 ? null : GetExternalTypeRef(index);
      }
    }

    protected override ValueTuple<UpdateKind, ICoreObject> AdaptToChangedBlockNameInternal(IExternalType et, bool checkingOnly = false)
    {
      var updateKind = base.AdaptToChangedBlockNameInternal(et, checkingOnly).Item1;
      if (updateKind == UpdateKind.None || checkingOnly)
      {
        return new ValueTuple<UpdateKind, ICoreObject>(updateKind, null);
      }

      var adaptedRootPart = AdaptExternalRootPart(et);
      return new ValueTuple<UpdateKind, ICoreObject>(updateKind, adaptedRootPart);
    }

    /// <summary>
    /// Adapt older working with newer interface.
    /// This is the case for the migration of open blocks to a new compiler architecture.
    /// </summary>
    /// <param name="et"></param>
    /// <returns>null if no change was performed, otherwise the block that represents the interface used</returns>
    private ICoreObject AdaptExternalRootPart(IExternalType et)
    {
      var subPart = et.SubPart;
      var blockRoot = InterfaceModelHelper.GetRootPart(et.Block);
      // 1. Optimization
      if (subPart.PartCoreObject == blockRoot || blockRoot == null)
      {
        return null;
      }

      var oldVersion = subPart.VersionData;
      var newVersion = InterfaceModelHelper.GetRootData(blockRoot);
      // The root is adopted only when the interface timestamp and block RID both match, that is,
      // when both roots describe the same interface.
      if (oldVersion.InterfaceModified != et.Block.GetAttributeSet<ITimestampData>().InterfaceModified || oldVersion.BlockRID != newVersion.BlockRID)
      {
        return null;
      }

      // STL interfaces linked to a library may adopt the new root only if the block depends on the
      // same copy version element.
      if (StorageRootPart.Has(InterfaceContext.STL) && !CanAdaptTypeLibDependency(Declaration.CoreObject, et.Block))
      {
        return null;
      }
      // the used APIs require 'open, locked, and AsChangeHost' 
      VersionElementWorkflowHandler.Instance.LockVersionElement(blockRoot, et.Block);
      ReplaceSubPart(et, blockRoot);
      return blockRoot;
    }

    private static bool CanAdaptTypeLibDependency(ICoreObject block, ICoreObject dependency)
    {
      var copyVersionElement = InterfaceModelHelper.GetCopyVersionElement(block, true);
      if (copyVersionElement.GetAttributeSet<ICoreLibObjectAttributes>().State == CoreLibObjectState.NotLinked)
      {
        return true;
      }
      var copyVersionElement1 = InterfaceModelHelper.GetCopyVersionElement(dependency);
      return InterfaceModelHelper.DependsOnCopyVersionElement(copyVersionElement, copyVersionElement1);
    }

    public void AdaptFromOnline(IDeclaration decl)
    {
      if (decl.IsInstanceDB)
      {
        var sourceBlock = decl.CoreObject.GetSourceBlockOfIDB();
        if (sourceBlock != null)
        {
          SetBlockToVersionLinkForSourceOfInstanceDb(sourceBlock, StorageManager.Root, StorageManager.RealRootObject);
        }
      }
    }

    private void SetBlockToVersionLinkForSourceOfInstanceDb(ICoreObject sourceBlock, IXmlPartRoot prevSourceRoot, ICoreObject idbRoot)
    {
      ICoreObject newSourceRoot = InterfaceModelHelper.GetRootPart(sourceBlock);
      if (prevSourceRoot == null)
      {
        ModelHelper.SetPartAt(idbRoot, 0, newSourceRoot, true);
        StorageRootPart.AddPart(0, newSourceRoot);
        return;
      }

      ICoreObject prevSource = prevSourceRoot.PartCoreObject;
      // don't mistake source DB (on move, PEC changes block to source DB) for modification of idb
      if (newSourceRoot != prevSource && newSourceRoot != null && newSourceRoot.GetName() == prevSource.GetName())
      {
        ModelHelper.SetPartAt(idbRoot, 0, newSourceRoot, true);  //  extend link from idb to source via part delegation

        // 1. set up, 2. tear down to avoid too early tearDown and setUp in transient state without a user transaction.
        //    Note: the 'setUp' takes place when the BI of the SourceDb is active (BL is set) i.e. if it's loaded by a symbolic guarded read access ('codeSource.set') 
        prevSourceRoot.ReplacePartCoreObject(newSourceRoot); // delete link from VTB to former instDb root.

        VersionElementWorkflowHandler.Instance.ReleaseVersionElement(prevSource);
        return;
      }

      if (newSourceRoot != null && newSourceRoot.IsRootFromSysLib())
      {
        return; // As with TIA only an empty version can be downloaded (-> links VTB-OTS)
      }

      // Note: on moving the old source (but not off-scope) the new source is an empty V1.
      bool noSourceAvailable = prevSource.HasLinks(InterfaceVersionRootData.VersionElementToBlock)
                               || prevSource.HasLinks(InterfaceVersionRootData.UsedByLibraryBlocks)
                               || prevSource.IsRootFromSysLib();
      if (!noSourceAvailable)
      {
        // For the moment the downloaded source is preferred because the SD is moved, too.
        sourceBlock.SetBlockToVersionElementLink(prevSource);
      }
    }

    public void CleanupLibBlocksAfterPlcMigration(IList<PlcLanguages.Public.BlockInterface.LibBlockRef> multiFbTypes)
    {
      if (multiFbTypes == null || multiFbTypes.Count == 0)
      {
        return;
      }

      using (Declaration.Transaction())
      {
        // Only types that have a library reference take part; Add throws if two types share the
        // same reference.
        var externalTypes = new PEDictionary<PlcLanguages.Public.BlockInterface.LibBlockRef, IExternalType>();
        foreach (var et in ExternalTypes)
        {
          if (et.LibRef != null)
          {
            externalTypes.Add(et.LibRef, et);
          }
        }

        var plcInfo = Declaration.PLC;
        foreach (var typesLibRef in multiFbTypes)
        {
          IExternalType oldEt;

          if (externalTypes.TryGetValue(typesLibRef, out oldEt))
          {
            var lib = oldEt.SubPart.PartCoreObject.GetAttributeSet<IInterfaceLibraryData>();
            var plcClone = InterfaceModelHelper.CopyLibElementToProject(lib, plcInfo);
            var newLibRef = plcClone == null ? null : PlcLanguages.Public.BlockInterface.LibBlockRef.Retrieve(plcClone.CoreObject);

            if ((newLibRef != null) && externalTypes.TryGetValue(newLibRef, out var newEt))
            {
              MergeExternalTypes(oldEt, newEt);
            }
          }
        }
      }
    }

    /// <summary>
    /// Replaces external reference pointing to same subpart with another one,
    /// transfering local usages.
    /// Note: First variant has preference
    /// </summary>
    /// <param name="pos">The position.</param>
    /// <param name="newSubPart">New sub part that should be added.</param>
    /// <returns></returns>
    public IExternalType MergeExternalTypes(int pos, ICoreObject newSubPart)
    {
      if (newSubPart == null)
      {
        throw new ArgumentNullException("newSubPart");
      }

      // The loop stops as soon as both the type at pos and the other type that already uses
      // newSubPart are found; the type at pos is merged into that other type.
      IExternalType localEt = null; // trigger transferring local usage
      IExternalType et = null; // remove external parts
      foreach (var externalTypeRef in ExternalTypes)
      {
        if (pos == externalTypeRef.SubPartIndex)
        {
          localEt = externalTypeRef;
          if (et != null)
          {
            break;
          }
          continue;
        }

        var subRoot = GetSubPart(externalTypeRef.SubPartIndex)?.PartCoreObject;
        if (subRoot == newSubPart)
        {
          et = externalTypeRef;
          if (localEt != null)
          {
            break;
          }
        }
      }

      if (localEt == null)
      {
        throw new ArgumentException(string.Format("{0}: no external reference found at {1}", Declaration, pos), "pos");
      }
      // A null result means no other type uses newSubPart, so there is nothing to merge; callers
      // treat this as a merge failure.
      if (et == null)
      {
        return null;
      }
      if (et.Block == null)
      {
        et.Block = InterfaceModelHelper.GetDependentBlockFromRoot(newSubPart, Declaration.CoreObject);
      }

      using (Declaration.Transaction())
      {
        MergeExternalTypes(localEt, et);
      }

      return et;
    }

    public IIECPLObject CopyLibElementWithTypeGuidToProject(IInterfaceLibraryData libData)
    {
      var et = ExternalTypes.First(e => e.SubPart.PartCoreObject == libData.CoreObject);
      return CopyLibElementWithTypeGuidToProject(et, libData, false);
    }

    public IIECPLObject CopyLibElementWithTypeGuidToProject(IExternalType et, IInterfaceLibraryData libData, bool exactTypeGuid = true)
    {
      if (et == null)
      {
        throw new ArgumentNullException("et");
      }

      var plcInfo = Declaration.PLC;
      if (libData.Flags.Has(DataFlags.NotRetrieved))
      {
        // Usages[0] must exist, because the library reference is read from the first usage's line.
        var line = Declaration.LookupPath(et.Usages[0].MemberID);
        var libRef = line.TypeData.LibBlockRef;
        var libBlkGuid = libRef.InstrTypeGuid;

        if (libBlkGuid.IsValid)
        {
          // [TC-37572] If PLC has a different version of this type, we cannot use
          //   it because the types are met incompatible in open (non-frozen) blocks. 
          var plcClone = plcInfo.PlcLibrary.CopyToPlc(libBlkGuid)?.ConcretePart;
          if (plcClone != null)
          {
            return plcClone;
          }
          // When an exact type match is required and no copy of the same version exists, null is
          // returned instead of copying another version.
          if (exactTypeGuid) // exact type match required
          {
            return null;
          }
        }
      }

      return InterfaceModelHelper.CopyLibElementToProject(libData, plcInfo);
    }

    /// <summary>
    /// Changes the type of all usages of external type 'externalType' to unknown.
    /// It depends on 'interfaceValidity' whether the members become invalid (E/S) or
    /// whether the old external type is checked against it's extensions (M).
    /// Note: Only call with transaction.
    /// </summary>
    /// <param name="externalType">external type</param>
    /// <param name="interfaceValidity">strategy</param>
    /// <returns></returns>
    public bool InvalidateExternalType(IExternalType externalType, InterfaceValidity interfaceValidity)
    {
      if (externalType == null)
      {
        throw new ArgumentNullException("externalType");
      }
      if (!ExternalTypes.Contains(externalType))
      {
        throw new ArgumentException("type does not belong to manager", "externalType");
      }

      var eventBroker = Declaration.EventBroker;
      var setPoints = StorageManager.GetSetPoints();

      var view = Declaration.CreateStructuralView(ViewElements.All);
      bool flushed = false;
      // The usages are copied because RemoveUsage changes the collection inside the loop.
      var usages = new List<Usage>(externalType.Usages);
      foreach (var ur in usages)
      {
        var member = (IMemberPrivate)view.Find(ur.MemberID);
        var line = member.GetLine();
        CompilerMessage error;
        if (interfaceValidity == InterfaceValidity.ExternalCheckRequired)
        {
          var memberImpl = (Member)member;
          var typeData = memberImpl.TypeDataPrivate;
          // do not use externalType, because the type is set to invalid
          error = Declaration.StorageManager.TypeValidator.CheckAgainstExtensions(memberImpl, typeData);
          if (error == null)
          {
            // The member passes the extension check, so its line keeps the type and its usage.
            continue; // external type can still be used -> do not change line
          }
        }
        else // invalidate interface (apply delta reference semantics)
        {
          var localizedName = (ur.Section == Section.Static) ? "MsgTypeNotSupportedAsMultiinstance" : "MsgTypeNotSupportedAsParameterInstance";

          error = CompilerErrorFactory.CreateTypeError(localizedName, line.TypeData.DisplayName);
        }

        // Collected events are flushed once, before the first internal ID changes, so that
        // listeners receive them with the IDs still valid.
        if (!flushed)
        {
          flushed = true;
          eventBroker.FireCollectedEventsBeforeIdChange(MemberID.Root);
        }
        setPoints.DeleteLocalSetPoints(line);
        InvalidateLine(line, member, error);
        var args = new ChangedEventArgsEx(Declaration, line.MemberID, MemberProperty.Type, EventCause.Type, null, null);
        eventBroker.RaiseChangedEvent(args);
        RemoveUsage(ur.MemberID);
      }

      // Timestamps are updated only when at least one line was invalidated.
      if (flushed)
      {
        UpdateTimestamps(UpdateKind.Structure);
      }

      return flushed;
    }
  }
}
