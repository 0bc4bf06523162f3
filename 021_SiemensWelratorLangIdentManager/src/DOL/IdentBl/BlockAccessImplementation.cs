/*
 * Checks and adapts a stored access ident against the block that its type operand points to, so
 * that offset, bit size, remanence, domain, accessibility and state flags stay in line with the
 * current block member. CheckIdent compares the ident with its type operand and member and records
 * each difference as an IdentModifiedState flag or a TempIdentState bit; AdaptIdent later reads
 * those flags, re-resolves the member, applies the new values and clears most flags it has
 * handled. During eventing, ExecuteAdaptTriggeredByEventInternal reads the change types recorded
 * in a reference dispatcher and calls AdaptPerCheckAdapt, which rechecks, adapts, reports adapted
 * and merged idents to its own dispatcher and deletes the merged ones. All state lives on
 * CurrentIdent, which most methods read through the SimaticStorage cast, so the wrapped ident has
 * to be a SimaticStorage.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using AccessModifiers = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.AccessModifier;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
  /// <summary>
  /// Wraps one ident and holds no state of its own; every method reads and writes the flags and
  /// values of CurrentIdent, mostly through its SimaticStorage view.
  /// </summary>
  internal class BlockAccessImplementation
  {
    /// <summary>
    /// The ident is stored as given; no null check is made here, so a null ident fails on the first
    /// member call.
    /// </summary>
    internal BlockAccessImplementation(Interfaces.IBlockAccessImpl ident)
    {
      this.CurrentIdent = ident;
    }

    /// <summary>
    /// Can be replaced after construction; all later calls then work on the new ident.
    /// </summary>
    internal Interfaces.IBlockAccessImpl CurrentIdent { get; set; }

    /// <summary>
    /// Yields null when CurrentIdent is not a SimaticStorage; the methods here dereference it
    /// without a check, so that cast must succeed.
    /// </summary>
    internal SimaticStorage StorageIdent
    {
      get { return this.CurrentIdent as SimaticStorage; }
    }

    /// <summary>
    /// The same ident seen through its private storage interface; it is read only in
    /// CompleteIdentCheckIsRequired, cast there to IIdentPrivate for the state flags.
    /// </summary>
    Interfaces.IWelratorStoragePrivate SimaticStorageIdent
    {
      get
      {
        return this.CurrentIdent as Interfaces.IWelratorStoragePrivate;
      }
    }

    /// <summary>
    /// Recalculates the absolute offset of the ident for the given member and returns whether it
    /// could be set; a null member or an offset result flagged OffsetInvalid returns false and
    /// leaves the ident unchanged.
    /// </summary>
    internal bool UpdateOffsets(Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember member)
    {
      if (member == null)
        return false;

      // Outputs of CalculateOffsets; only bitOffset and hiWord are used, to build AbsOffset.
      uint bitOffset, hiWord;
      DOLExternal.Ident.HasIndex hasIndex;
      // The access objects are turned into path elements and resolved against the member; only the
      // OffsetInvalid bit of the returned state is tested, and the state itself is not kept.
      if ((Siemens.Welrator.Lang.IdentManager.DOL.Utilities.IdentManagerInternalHelper.CalculateOffsets(this.StorageIdent.BaseIdentManagerPrivate,
                                                                 member,
                                                                 DOLInternal.Utilities.IdentManagerStaticHelper.
                                                                   AccessObjects2PathElements(this.StorageIdent.AccessObjects),
                                                                 true,
                                                                 this.StorageIdent.TempIdentState,
                                                                 out bitOffset,
                                                                 out hiWord,
                                                                 out hasIndex) & DOLExternal.Ident.IdentStates.OffsetInvalid) !=
          0)
        return false;



      // Written only after the offset result has been accepted, so a failed calculation never
      // overwrites an earlier AbsOffset.
      this.StorageIdent.AbsOffset = this.StorageIdent.CalculateAbsOffset(bitOffset, hiWord);
      // The access objects are brought in line with the member and the block ident after the new
      // offset is stored.
      this.StorageIdent.AdaptAccessObjects(member, this.CurrentIdent.GetBlockIdent());

      // An access modifier fixes the accessed size, so the bit size is taken from the member only
      // when no modifier is set.
      if (this.StorageIdent.AccessModifier == AccessModifiers.None)
        this.StorageIdent.BitSize = Siemens.Welrator.Lang.IdentManager.DOL.Utilities.IdentManagerInternalHelper.GetBitSizeFromMember(member, this.StorageIdent.AccessedArea);


      // Reached only when a non-null member produced a state without OffsetInvalid.
      return true;
    }

    /// <summary>
    /// Returns true only when both the interface and the structure timestamps of the block equal
    /// those stored on the data type block; a null dtBlock throws ArgumentNullException.
    /// </summary>
    internal bool CheckTimeStampsOfDataTypeBlock(PlcLanguages.BlockLogic.IIECPLTimeStamps iecplTimestamps, DOLInternal.Ident.IDataTypeBlock dtBlock)
    {
      if (dtBlock == null)
        throw new ArgumentNullException("dtBlock");

      return iecplTimestamps.InterfaceModified == dtBlock.InterfaceModified &&
             iecplTimestamps.StructureModified == dtBlock.StructureModified;
    }

    #region Adapt Triggered By Eventing

    /// <summary>
    /// Handles an adapt event; it returns MemberMask when the type operand is missing, the value
    /// from GetIdentChangeTypeForIdentWithoutMemberDuringEventing when it is deleted or adapted,
    /// and otherwise an empty change type after any adapt it runs.
    /// </summary>
    internal DOLExternal.Notification.IdentChangeTypes ExecuteAdaptTriggeredByEventInternal(DOLExternal.Ident.IIdent ident,
                                                                         Notification.Broker.Interfaces.IIdentEventDispatcher refEventDispatcher,
                                                                         Notification.Broker.Interfaces.IIdentEventDispatcher myEventDispatcher)
    {
      // Stays zero on every path except the missing type operand case, where MemberMask is added.
      DOLExternal.Notification.IdentChangeTypes pureChangeTypes = 0;
      // The dispatcher lookup is made only when the event comes from a DepDBBlock or a
      // DataTypeBlock; other sources go straight to the TypeOperand flag test further down.
      if ((ident is DepDBBlock) || (ident is DataTypeBlock))
      {
        var typeOperand = this.CurrentIdent.GetBlockIdent() as TypeOperand;
        // Without a type operand the ident can't be resolved, so it is marked NoTypeOperand and
        // its IdPath is dropped before MemberMask is reported.
        if (typeOperand == null)
        {
          this.StorageIdent.TempIdentState = DOLExternal.Ident.IdentStates.NoTypeOperand;
          pureChangeTypes |= DOLExternal.Notification.IdentChangeTypes.MemberMask;
          this.StorageIdent.IdPath = null;

          return pureChangeTypes;
        }

        // Tests the committed IdentState of the type operand; a deleted or adapted one marks this
        // ident BlockDeleted without any recheck.
        if ((((long) typeOperand.IdentState & (long) DOLExternal.Ident.IdentStates.BlockDeleted) == (long) DOLExternal.Ident.IdentStates.BlockDeleted) ||
            (((long) typeOperand.IdentState & (long) DOLExternal.Ident.IdentStates.TypeOperandAdapted) == (long) DOLExternal.Ident.IdentStates.TypeOperandAdapted))
        {
          this.StorageIdent.TempIdentState = DOLExternal.Ident.IdentStates.BlockDeleted;
          return this.CurrentIdent.GetIdentChangeTypeForIdentWithoutMemberDuringEventing(pureChangeTypes);
        }

        // Only changes that the reference dispatcher recorded for this very ident can start the
        // adapt below.
        if (refEventDispatcher.ChangedIdents.ContainsKey(ident))
        {
          var changeTypes = refEventDispatcher.ChangedIdents[ident].ChangesOfInterest;
          // An adapt runs when the record has all bits of LinkedToVersion, IdPath,
          // LinkedToOtherVersionMask or MemberMask, when this ident is already linked to another
          // version, or when the change types are exactly SymbolicOnly plus SettingsChanged; any
          // further bit fails that last test.
          if (((changeTypes & DOLExternal.Notification.IdentChangeTypes.LinkedToVersion) == DOLExternal.Notification.IdentChangeTypes.LinkedToVersion) ||
              ((changeTypes & DOLExternal.Notification.IdentChangeTypes.IdPath) == DOLExternal.Notification.IdentChangeTypes.IdPath) ||
              ((changeTypes & DOLExternal.Notification.IdentChangeTypes.LinkedToOtherVersionMask) == DOLExternal.Notification.IdentChangeTypes.LinkedToOtherVersionMask) ||
              ((changeTypes & DOLExternal.Notification.IdentChangeTypes.MemberMask) == DOLExternal.Notification.IdentChangeTypes.MemberMask) ||
              (((long) this.StorageIdent.TempIdentState & (long) DOLExternal.Ident.IdentStates.LinkedToOtherVersion) ==
               (long) DOLExternal.Ident.IdentStates.LinkedToOtherVersion) ||
              (changeTypes == (DOLExternal.Notification.IdentChangeTypes.SymbolicOnly | DOLExternal.Notification.IdentChangeTypes.SettingsChanged)))
          {
            // Extra state lent to the type operand for the recheck; it stays NoIdentState unless a
            // version change must be seen.
            DOLExternal.Ident.IdentStates depDBRelevantState = DOLExternal.Ident.IdentStates.NoIdentState;
            // An IdPath change or a link to another version adds LinkedToOtherVersion, so the
            // recheck treats the type operand as relinked.
            if (((changeTypes & DOLExternal.Notification.IdentChangeTypes.IdPath) == DOLExternal.Notification.IdentChangeTypes.IdPath) ||
                ((this.StorageIdent.TempIdentState & DOLExternal.Ident.IdentStates.LinkedToOtherVersion) ==
                 DOLExternal.Ident.IdentStates.LinkedToOtherVersion))
              depDBRelevantState |= DOLExternal.Ident.IdentStates.LinkedToOtherVersion;

            // Adapts first and only then updates the internal references, so the references see
            // the adapted access objects.
            this.AdaptPerCheckAdapt(typeOperand, myEventDispatcher, depDBRelevantState);
            this.StorageIdent.UpdateInternalReferences(myEventDispatcher);
            return pureChangeTypes;
          }
        }
      }

      // Also reached when a DepDBBlock or DataTypeBlock event matched none of the tests above, and
      // for every other event source.
      var myTypeOperand = this.CurrentIdent.GetBlockIdent() as TypeOperand;
      // A pending TypeOperand modification from an earlier check is applied even though the event
      // did not ask for it.
      if ((this.StorageIdent.IdentModifiedState & DOLExternal.Workflow.IdentModified.TypeOperand) != 0)
      {
        this.AdaptPerCheckAdapt(myTypeOperand, myEventDispatcher, DOLExternal.Ident.IdentStates.NoIdentState);
        this.StorageIdent.UpdateInternalReferences(myEventDispatcher);
      }

      return pureChangeTypes;
    }

    /// <summary>
    /// Runs recheck and adapt as one step while AdaptForEventingActive is set on the ident manager,
    /// then reports the results to myEventDispatcher; the flag is reset on both the failure return
    /// and the normal end.
    /// </summary>
    internal void AdaptPerCheckAdapt(TypeOperand typeOperand,
                                     Notification.Broker.Interfaces.IIdentEventDispatcher myEventDispatcher,
                                     DOLExternal.Ident.IdentStates depDBRelevantStateForCheck)
    {
      ((Workflow.Interfaces.IBaseIdentManagerPrivate) ((DOLExternal.Ident.IIdent) this.CurrentIdent).IdentManager).AdaptForEventingActive = true;

      // Keeps the type operand's TempIdentState so that it can be put back after the adapt.
      DOLExternal.Ident.IdentStates defaultState = DOLExternal.Ident.IdentStates.NoIdentState;
      if (typeOperand != null)
      {
        defaultState = typeOperand.TempIdentState;
        // The extra bits are ORed in only for the recheck; they are removed again before the adapt
        // and at the end.
        typeOperand.TempIdentState |= depDBRelevantStateForCheck;
      }

      // If the recheck fails the method returns at once, after the type operand's TempIdentState
      // and AdaptForEventingActive are put back.
      if (!this.CurrentIdent.RecheckIdent(true))
      {
        // The failure exit also runs when no type operand exists; only the eventing flag is reset
        // then.
        if (typeOperand != null)
        {
          typeOperand.TempIdentState = defaultState;
        }
        ((Workflow.Interfaces.IBaseIdentManagerPrivate) ((DOLExternal.Ident.IIdent) this.CurrentIdent).IdentManager).AdaptForEventingActive = false;
        return;
      }

      if (typeOperand != null)
      {
        // For the adapt the type operand's temporary state is set to its committed IdentState, so
        // the saved value and the extra bits are not seen by AdaptIdent.
        typeOperand.TempIdentState = typeOperand.IdentState;
      }

      ((Ident) this.CurrentIdent).IdentIsAlreadyChecked = true;
      // AdaptIdent fills both lists; IdentIsAlreadyChecked is set only for that call and cleared
      // right after it.
      IList<DOLExternal.Ident.IIdent> mergedIdentList = new List<DOLExternal.Ident.IIdent>();
      // Collects idents whose change types must be reported after the adapt.
      IList<DOLExternal.Ident.IIdent> adaptedIdentList = new List<DOLExternal.Ident.IIdent>();
      // Called through CurrentIdent, so an override on the ident can run here.
      this.CurrentIdent.AdaptIdent(adaptedIdentList, mergedIdentList);
      ((Ident) this.CurrentIdent).IdentIsAlreadyChecked = false;

      if (typeOperand != null)
      {
        // Restores the state saved before the recheck, dropping both the committed copy and
        // depDBRelevantStateForCheck.
        typeOperand.TempIdentState = defaultState;
      }

      // The merged list holds pairs, the old ident for compare at an even index and the ident to
      // delete right after it; [A, B, C, D] yields (A, B) and (C, D), so the count must be even or
      // i + 1 runs past the end.
      for (int i = 0; i < mergedIdentList.Count; i += 2)
      {
        DOLExternal.Ident.IIdent oldIdentForCompare = mergedIdentList[i];
        // The item at the odd index is the one that is reported and then removed from the ident
        // manager.
        var identToDelete = mergedIdentList[i + 1] as Ident;

        // The merge is reported before the delete, while the ident still exists in the manager.
        myEventDispatcher.AddMergedIdents(identToDelete, oldIdentForCompare, Automation.ObjectFrame.Notification.NotificationType.Deleted);

        // delete the ident
        ((DOL.Workflow.IdentManager)((DOLExternal.Ident.IIdent)this.CurrentIdent).IdentManager).DeleteIdent(identToDelete, true);
      }

      // Each adapted ident is reported twice, once with its ChangeTypes and once with its
      // ExtendedChangeTypes; after that the manager's CleanUpAfterAdapt runs and the eventing flag
      // is cleared.
      foreach (Ident adaptedIdent in adaptedIdentList)
      {
        // Uses NotificationType.Deleted for both reports, the same type as for merged idents.
        myEventDispatcher.AddChangedIdent(adaptedIdent, Automation.ObjectFrame.Notification.NotificationType.Deleted, adaptedIdent.ChangeTypes);
        myEventDispatcher.AddChangedIdent(adaptedIdent, Automation.ObjectFrame.Notification.NotificationType.Deleted, adaptedIdent.ExtendedChangeTypes);
      }

      ((DOL.Workflow.IdentManager)((DOLExternal.Ident.IIdent)this.CurrentIdent).IdentManager).CleanUpAfterAdapt();
      ((Workflow.Interfaces.IBaseIdentManagerPrivate) ((DOLExternal.Ident.IIdent) this.CurrentIdent).IdentManager).AdaptForEventingActive = false;
    }

    /// <summary>
    /// Handles an undo event by copying a fixed subset of the recorded change types of the source
    /// block to this ident; it reports nothing at all unless the source is a DepDBBlock or a
    /// DataTypeBlock.
    /// </summary>
    internal void ExecuteUndoTriggeredByEventInternal(DOLExternal.Ident.IIdent ident,
                                                     Notification.Broker.Interfaces.IIdentEventDispatcher refEventDispatcher,
                                                     Notification.Broker.Interfaces.IIdentEventDispatcher myEventDispatcher)
    {
      // Only Name, MemberMask and IdPath can end up here; all other recorded bits are dropped.
      DOLExternal.Notification.IdentChangeTypes pureChangeTypes = 0;
      // Only BlockCompared, UnitAccess and AccessedBlock are copied from the extended changes.
      DOLExternal.Notification.ExtendedIdentChangeTypes extendedChangeTypes = 0;
      if ((ident is DepDBBlock) || (ident is DataTypeBlock))
      {
        // When the dispatcher has no record for the source, both values stay zero but are still
        // reported below.
        if (refEventDispatcher.ChangedIdents.ContainsKey(ident))
        {
          // One record gives both the plain and the extended changes of interest.
          Notification.Broker.OverallChangeType overallChangeType = refEventDispatcher.ChangedIdents[ident];
          DOLExternal.Notification.IdentChangeTypes changeTypes = overallChangeType.ChangesOfInterest;
          DOLExternal.Notification.ExtendedIdentChangeTypes extended = overallChangeType.ExtendedChangesOfInterest;
          // Each test below needs all bits of its flag, so a record with only part of a multi-bit
          // value such as MemberMask is not copied.
          if ((changeTypes & DOLExternal.Notification.IdentChangeTypes.Name) == DOLExternal.Notification.IdentChangeTypes.Name)
          {
            pureChangeTypes |= DOLExternal.Notification.IdentChangeTypes.Name;
          }

          // Extended changes use their own enum, so they are gathered apart from pureChangeTypes.
          if ((extended & DOLExternal.Notification.ExtendedIdentChangeTypes.BlockCompared) ==
              DOLExternal.Notification.ExtendedIdentChangeTypes.BlockCompared)
          {
            extendedChangeTypes |= DOLExternal.Notification.ExtendedIdentChangeTypes.BlockCompared;
          }

          // MemberMask is copied only when every bit of the mask is set in the record.
          if ((changeTypes & DOLExternal.Notification.IdentChangeTypes.MemberMask) == DOLExternal.Notification.IdentChangeTypes.MemberMask)
          {
            pureChangeTypes |= DOLExternal.Notification.IdentChangeTypes.MemberMask;
          }

          // A changed IdPath is passed on so that listeners rebuild the ident's path.
          if ((changeTypes & DOLExternal.Notification.IdentChangeTypes.IdPath) == DOLExternal.Notification.IdentChangeTypes.IdPath)
          {
            pureChangeTypes |= DOLExternal.Notification.IdentChangeTypes.IdPath;
          }

          // UnitAccess is copied from the extended record.
          if ((extended & DOLExternal.Notification.ExtendedIdentChangeTypes.UnitAccess) ==
              DOLExternal.Notification.ExtendedIdentChangeTypes.UnitAccess)
          {
            extendedChangeTypes |= DOLExternal.Notification.ExtendedIdentChangeTypes.UnitAccess;
          }

          // AccessedBlock is copied from the extended record.
          if ((extended & DOLExternal.Notification.ExtendedIdentChangeTypes.AccessedBlock) ==
              DOLExternal.Notification.ExtendedIdentChangeTypes.AccessedBlock)
          {
            extendedChangeTypes |= DOLExternal.Notification.ExtendedIdentChangeTypes.AccessedBlock;
          }
        }

        // Both reports use ReUseDeleted and go to myEventDispatcher, even when the change types
        // are empty.
        myEventDispatcher.AddChangedIdent((DOLExternal.Ident.IIdent) this.CurrentIdent, Automation.ObjectFrame.Notification.NotificationType.ReUseDeleted, pureChangeTypes);
        // Passed as a second call because the extended changes use a separate enum.
        myEventDispatcher.AddChangedIdent((DOLExternal.Ident.IIdent) this.CurrentIdent, Automation.ObjectFrame.Notification.NotificationType.ReUseDeleted, extendedChangeTypes);
      }
    }

    #endregion

    /// <summary>
    /// Returns the state that this ident has to take over from its type operand and, on the way,
    /// copies several of the type operand's modifications into this ident's IdentModifiedState;
    /// NoIdentState means nothing blocks the ident.
    /// </summary>
    internal DOLExternal.Ident.IdentStates CheckTypeOperand(Ident typeOperand)
    {
      // Check TypeOperand
      if (typeOperand == null)
      {
        // A missing type operand is a state of its own; no flags are copied in that case.
        return DOLExternal.Ident.IdentStates.NoTypeOperand;
      }
      // DisplayOnly and FamilyName are copied before any early return, so they reach the ident in
      // every non-null case.
      if ((typeOperand.IdentModifiedState & DOLExternal.Workflow.IdentModified.DisplayOnly) ==
          DOLExternal.Workflow.IdentModified.DisplayOnly)
      {
        this.StorageIdent.IdentModifiedState |= DOLExternal.Workflow.IdentModified.DisplayOnly;
      }
      // FamilyName is copied in the same way as DisplayOnly.
      if ((typeOperand.IdentModifiedState & DOLExternal.Workflow.IdentModified.FamilyName) ==
          DOLExternal.Workflow.IdentModified.FamilyName)
      {
        this.StorageIdent.IdentModifiedState |= DOLExternal.Workflow.IdentModified.FamilyName;
      }
      // A deleted or adapted type operand returns at once, so the TypeOperand, IdentOffset,
      // SymbolicOnly and Instance flags below are not set in that case.
      if ((typeOperand.TempIdentState & DOLExternal.Ident.IdentStates.BlockDeleted) == DOLExternal.Ident.IdentStates.BlockDeleted ||
          (typeOperand.TempIdentState & DOLExternal.Ident.IdentStates.TypeOperandAdapted) == DOLExternal.Ident.IdentStates.TypeOperandAdapted)
      {
        // TypeOperand is already deleted so all ident information still usable
        DOLExternal.Ident.IdentStates tempIdentState = DOLExternal.Ident.IdentStates.BlockDeleted; // Block deleted because type operand deleted

        // A changed access object name on a deleted type operand is handed on as a LinkedToVersion
        // modification.
        if ((typeOperand.TempIdentState & DOLExternal.Ident.IdentStates.AccessObjectNameChanged) ==
            DOLExternal.Ident.IdentStates.AccessObjectNameChanged)
        {
          this.StorageIdent.IdentModifiedState |= DOLExternal.Workflow.IdentModified.LinkedToVersion;
        }

        // RevisionDeleted is returned together with BlockDeleted, for example BlockDeleted |
        // RevisionDeleted.
        if ((typeOperand.TempIdentState & DOLExternal.Ident.IdentStates.RevisionDeleted) ==
            DOLExternal.Ident.IdentStates.RevisionDeleted)
        {
          tempIdentState |= DOLExternal.Ident.IdentStates.RevisionDeleted;
        }

        // This value is never plain NoIdentState, since BlockDeleted is always part of it.
        return tempIdentState;
      }

      // A missing interface in the temporary state is returned alone and ends the checks.
      if ((typeOperand.TempIdentState & DOLExternal.Ident.IdentStates.InterfaceDoesNotExists) ==
          DOLExternal.Ident.IdentStates.InterfaceDoesNotExists)
      {
        // None of the later modification flags are set for this state.
        return DOLExternal.Ident.IdentStates.InterfaceDoesNotExists;
      }
      // A type operand linked to another block, or one whose committed state has no interface,
      // flags TypeOperand so that the member is looked up again.
      if (!((Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces.ITypeOperandPrivate)typeOperand).IsStillLinkedToTheSameBlock || ((typeOperand.IdentState & DOLExternal.Ident.IdentStates.InterfaceDoesNotExists) ==
                                                                                DOLExternal.Ident.IdentStates.InterfaceDoesNotExists))
      {
        this.StorageIdent.IdentModifiedState |= DOLExternal.Workflow.IdentModified.TypeOperand;
      }

      // An indexed type operand asks for the offset to be recalculated.
      if ((typeOperand.TempIdentState & DOLExternal.Ident.IdentStates.Indexed) == DOLExternal.Ident.IdentStates.Indexed)
      {
        this.StorageIdent.IdentModifiedState |= DOLExternal.Workflow.IdentModified.IdentOffset;
      }
      // Taken only when LinkedToOtherVersion comes with at least one other bit and the ident has
      // access objects; for example LinkedToOtherVersion | Indexed passes, while
      // LinkedToOtherVersion alone does not.
      if ((((typeOperand.TempIdentState & DOLExternal.Ident.IdentStates.LinkedToOtherVersion) ==
           DOLExternal.Ident.IdentStates.LinkedToOtherVersion) && typeOperand.TempIdentState != DOLExternal.Ident.IdentStates.LinkedToOtherVersion) &&
          this.StorageIdent.AccessObjects != null)
      {
        // Offset, domain, remanence and accessibility are all flagged, so AdaptIdent re-reads them
        // from the member of the other version.
        this.StorageIdent.IdentModifiedState |= DOLExternal.Workflow.IdentModified.IdentOffset | DOLExternal.Workflow.IdentModified.Domain | DOLExternal.Workflow.IdentModified.Remanence | DOLExternal.Workflow.IdentModified.Accessibility;
        // The returned Compared and AccessObjectNameChanged bits make the caller treat the ident
        // as a changed comparison with a renamed access object.
        return DOLExternal.Ident.IdentStates.Compared | DOLExternal.Ident.IdentStates.AccessObjectNameChanged;
      }

      // Casts to TypeOperand, so a type operand of another Ident kind would throw
      // InvalidCastException here.
      if (this.StorageIdent.IsSymbolicOnly != Siemens.Welrator.Lang.IdentManager.DOL.Utilities.IdentManagerInternalHelper.IsSymbolicOnlyBlock(((TypeOperand) typeOperand).GetBlock()))
      {
        this.StorageIdent.IdentModifiedState |= DOLExternal.Workflow.IdentModified.SymbolicOnly;
      }
      // Any Instance modification on the type operand is copied to the ident.
      if ((typeOperand.IdentModifiedState & DOLExternal.Workflow.IdentModified.Instance) != 0)
      {
        this.StorageIdent.IdentModifiedState |= DOLExternal.Workflow.IdentModified.Instance;
      }

      // Reached only when none of the blocking states applied.
      return DOLExternal.Ident.IdentStates.NoIdentState;
    }

    /// <summary>
    /// Compares the ident with its type operand and member and records differences in
    /// IdentModifiedState and TempIdentState for a later AdaptIdent; checkDeep forces a full member
    /// check and also replaces the accumulated temporary state with the type operand state.
    /// </summary>
    internal void CheckIdent(bool checkDeep)
    {
      // Index name and value are checked first, so their modifications are recorded even when the
      // method returns early.
      this.StorageIdent.IdentModifiedState |= this.StorageIdent.CheckIndexNameAndValue();

      // The access modifier is checked against the CPU before the type operand is known.
      this.StorageIdent.CheckAccessModifierOnCpu();

      // Check TypeOperand
      TypeOperand typeOperand = this.CurrentIdent.GetBlockIdent() as TypeOperand;
      // Without a type operand the state is taken from the ident, and no member check is done.
      if (typeOperand == null)
      {
        // Replaces the temporary state instead of adding to it.
        this.StorageIdent.TempIdentState = this.CurrentIdent.GetTempIdentStateIfNoTypeOperandExists();
        return;
      }

      // Called through CurrentIdent, so an override on the ident can supply the type operand
      // state.
      DOLExternal.Ident.IdentStates typeOperandState = this.CurrentIdent.CheckTypeOperand(typeOperand);
      // When the type operand does not list this ident's RefId among its dependants, NoTypeOperand
      // is added; otherwise the bit is removed even if CheckTypeOperand returned it.
      if (!typeOperand.IdentRefIDs_ThatAreDependendOn_ThisIdent.Contains(((DOLExternal.Ident.IIdent) this.CurrentIdent).RefId))
      {
        typeOperandState |= DOLExternal.Ident.IdentStates.NoTypeOperand;
      }
      else
      {
        typeOperandState &= ~DOLExternal.Ident.IdentStates.NoTypeOperand;
      }

      // Read once here and reused both for the early exit and for CompleteIdentCheckIsRequired.
      bool isStillTheSameBlock = typeOperand.IsStillLinkedToTheSameBlock;
      // Stops early only for a blocking state on a changed block, and only for a shallow check or
      // a deleted or adapted type operand; with checkDeep, Compared and a changed block the check
      // goes on.
      if ((typeOperandState != DOLExternal.Ident.IdentStates.NoIdentState) &&
          (!checkDeep || ((typeOperandState & DOLExternal.Ident.IdentStates.BlockDeleted) != 0) || ((typeOperandState & DOLExternal.Ident.IdentStates.TypeOperandAdapted) != 0)) && !isStillTheSameBlock)
      {
        // Compared for exact equality, so BlockDeleted | RevisionDeleted falls to the last branch
        // and is ORed in.
        if (typeOperandState == DOLExternal.Ident.IdentStates.BlockDeleted)
        {
          this.StorageIdent.TempIdentState = DOLExternal.Ident.IdentStates.BlockDeleted;
        }
        else if ((typeOperandState & DOLExternal.Ident.IdentStates.InterfaceDoesNotExists) != 0)
        {
          // A BlockDeleted bit already present is kept next to InterfaceDoesNotExists; all other
          // bits are dropped.
          if (this.StorageIdent.TempIdentState.HasFlag(DOLExternal.Ident.IdentStates.BlockDeleted))
            this.StorageIdent.TempIdentState = DOLExternal.Ident.IdentStates.InterfaceDoesNotExists | DOLExternal.Ident.IdentStates.BlockDeleted;
          else
            this.StorageIdent.TempIdentState = DOLExternal.Ident.IdentStates.InterfaceDoesNotExists;
        }
        else
        {
          // Other blocking states are added to what the ident already has.
          this.StorageIdent.TempIdentState |= typeOperandState;
        }

        // HorizontalType is raised only when the committed state is neither deleted nor adapted;
        // AdaptIdent turns it into UnitAccess, MemberMask and IdPath changes.
        if ((this.StorageIdent.IdentState & DOLExternal.Ident.IdentStates.BlockDeleted) == 0 &&
            (this.StorageIdent.IdentState & DOLExternal.Ident.IdentStates.TypeOperandAdapted) == 0)
        {
          this.StorageIdent.IdentModifiedState |= DOLExternal.Workflow.IdentModified.HorizontalType;
        }
        // No member lookup is made after a blocking state.
        return;
      }

      // A deep check starts from the type operand state alone; a shallow check keeps the bits
      // gathered so far.
      if (checkDeep)
      {
        this.StorageIdent.TempIdentState = typeOperandState;
      }
      // The unit checks see the type operand's temporary state and the ident's current temporary
      // state.
      this.StorageIdent.TempIdentState = ValidateUnitAccess(typeOperand, typeOperand.TempIdentState, this.StorageIdent, this.StorageIdent.TempIdentState);

      // The type operand name held in the access objects is checked before the timestamps are
      // read.
      this.CurrentIdent.CheckTypeOperandNameInAccessObject(typeOperand);

      // Null when the type operand has no block logic object; CompleteIdentCheckIsRequired then
      // asks for a full check.
      PlcLanguages.BlockLogic.IIECPLTimeStamps iecplTimestamps = typeOperand.GetBlockBL()?.TimeStamps;

      // The ident's offsets were invalid but the block now reports valid ones, so the invalid bit
      // is dropped and a recalculation is flagged.
      if ((DOLExternal.Ident.IdentStates.OffsetInvalid & this.StorageIdent.TempIdentState) != 0 && iecplTimestamps != null && iecplTimestamps.OffsetsValid)
      {
        this.StorageIdent.TempIdentState &= ~(DOLExternal.Ident.IdentStates.OffsetInvalid);
        this.StorageIdent.IdentModifiedState |= DOLExternal.Workflow.IdentModified.IdentOffset;

        // A bit size of zero means none was ever stored, so it is flagged for recalculation as
        // well.
        if (this.StorageIdent.BitSize == 0)
        {
          this.StorageIdent.IdentModifiedState |= DOLExternal.Workflow.IdentModified.IdentBitSize;
        }
      }

      // The index is checked before the decision on a full check, so its result counts in both
      // cases.
      this.StorageIdent.CheckIndex();

      // When no full check is needed, only the state is flagged for commit and the member is not
      // looked up.
      if (!CompleteIdentCheckIsRequired(checkDeep, iecplTimestamps, typeOperand, isStillTheSameBlock))
      {
        this.StorageIdent.IdentModifiedState |= DOLExternal.Workflow.IdentModified.IdentState;
        return;
      }

      // TempMember is cleared first, so it stays null on every return before a member is accepted.
      Welrator.PlcLanguages.Public.BlockInterface.IMember member = null;
      this.StorageIdent.TempMember = null;
      // A missing interface skips both lookups, and member stays null.
      if (!this.StorageIdent.TempIdentState.HasFlag(DOLExternal.Ident.IdentStates.InterfaceDoesNotExists))
      {
        // A pending TypeOperand modification skips the lookup by IdPath, since that path may point
        // into the old block.
        if (!this.StorageIdent.IdentModifiedState.HasFlag(DOLExternal.Workflow.IdentModified.TypeOperand))
          member = this.StorageIdent.GetMember();
        // The name lookup is the fallback; a hit, or a miss while an IdPath is stored, flags
        // TypeOperand so that AdaptIdent re-resolves the member.
        if (member == null)
        {
          member = this.StorageIdent.GetMemberByName();
          if (member != null)
            this.StorageIdent.IdentModifiedState |= DOLExternal.Workflow.IdentModified.TypeOperand;
          else if (this.StorageIdent.IdPath != null && this.StorageIdent.IdPath.Length > 0)
            this.StorageIdent.IdentModifiedState |= DOLExternal.Workflow.IdentModified.TypeOperand;
        }
      }

      // Without a member the ident cannot be resolved, and the state set here depends on whether
      // it has access objects.
      if (member == null)
      {
        // An ident without access objects refers to the block itself.
        if (this.StorageIdent.AccessObjects == null)
        {
          DOLExternal.Ident.IdentStates identState;
          // A symbolic-only block gives SymbolicOnly; any other block gives BlockDeleted, plus
          // InterfaceDoesNotExists when that bit was set.
          if (Siemens.Welrator.Lang.IdentManager.DOL.Utilities.IdentManagerInternalHelper.IsSymbolicOnlyBlock(typeOperand.GetBlock()))
          {
            identState = DOLExternal.Ident.IdentStates.SymbolicOnly;
          }
          else
          {
            identState = DOLExternal.Ident.IdentStates.BlockDeleted;
            if (this.StorageIdent.TempIdentState.HasFlag(DOLExternal.Ident.IdentStates.InterfaceDoesNotExists))
            {
              identState |= DOLExternal.Ident.IdentStates.InterfaceDoesNotExists;
            }
          }
          // Only the unit states of the old temporary state are kept; all other bits are replaced.
          this.StorageIdent.TempIdentState = identState | this.StorageIdent.TempIdentState.UnitStates();
        }
        else
        {
          // With access objects but no member, the temporary state becomes BlockDeleted alone and
          // every other bit is dropped.
          this.StorageIdent.TempIdentState = DOLExternal.Ident.IdentStates.BlockDeleted;
        }
        return;
      }

      // Member found

      this.StorageIdent.TempIdentState &= ~DOLExternal.Ident.IdentStates.BlockDeleted;

      // An invalid access ends the check before TempMember is set, so later steps don't see the
      // member.
      if ((this.StorageIdent.TempIdentState & DOLExternal.Ident.IdentStates.AccessInvalid) != 0)
        return;

      // Kept on the ident so that later steps can use it without another lookup.
      this.StorageIdent.TempMember = member;
      // The access objects are checked against the found member before the type check.
      this.StorageIdent.CheckAccessObjects(member, typeOperand);

      // Checks the data type against the member without adapting it, as the second argument is
      // false.
      this.StorageIdent.SwTypeCheckAdapt(member, false);

      // Check ermitteln der FehlerFlags des Blocks
      this.StorageIdent.TempIdentState |= DependencyAbstraction.Member.BlockInterfaceHelper.GetBasicInterfaceErrors(member);

      // Invalid offsets of the type operand are passed on, and OffsetValid is cleared so the two
      // bits don't both stay set.
      if ((typeOperand.TempIdentState & DOLExternal.Ident.IdentStates.OffsetInvalid) == DOLExternal.Ident.IdentStates.OffsetInvalid)
      {
        this.StorageIdent.TempIdentState |= DOLExternal.Ident.IdentStates.OffsetInvalid;
        this.StorageIdent.TempIdentState &= ~DOLExternal.Ident.IdentStates.OffsetValid;
      }
      else if (this.StorageIdent.AccessObjects != null)
      {
        // Replaces the temporary state with the CalculateOffsets result; it runs only when the
        // ident has access objects.
        this.StorageIdent.TempIdentState = Siemens.Welrator.Lang.IdentManager.DOL.Utilities.IdentManagerInternalHelper.CalculateOffsets(this.StorageIdent.BaseIdentManagerPrivate,
                                                                                  member,
                                                                                  DOLInternal.Utilities.IdentManagerStaticHelper.
                                                                                    AccessObjects2PathElements(this.StorageIdent.
                                                                                            AccessObjects),
                                                                                  true,
                                                                                  this.StorageIdent.TempIdentState,
                                                                                  out uint bitOffset,
                                                                                  out uint hiWord,
                                                                                  out DOLExternal.Ident.HasIndex hasIndex);

        // A new absolute offset that differs from the stored one marks the ident Indexed and flags
        // IdentOffset for AdaptIdent.
        if (this.StorageIdent.AbsOffset != this.StorageIdent.CalculateAbsOffset(bitOffset, hiWord))
        {
          this.StorageIdent.TempIdentState |= DOLExternal.Ident.IdentStates.Indexed;
          this.StorageIdent.IdentModifiedState |= DOLExternal.Workflow.IdentModified.IdentOffset;
        }

        // With an access modifier the size is fixed, so the member's bit size is compared only
        // when no modifier is set.
        if (this.StorageIdent.AccessModifier == AccessModifiers.None)
        {
          if (this.StorageIdent.BitSize !=
              Siemens.Welrator.Lang.IdentManager.DOL.Utilities.IdentManagerInternalHelper.GetBitSizeFromMember(member,
                                                                 Welrator.PlcLanguages.Public.BlockInterface.MemberUtilities.GetRemanenceForCompiler(member)))
          {
            // AdaptIdent then sets BitSize through GetBitSize.
            this.StorageIdent.IdentModifiedState |= DOLExternal.Workflow.IdentModified.IdentBitSize;
          }
        }
        // Cleared after the recalculation in every case, even when CalculateOffsets returned it.
        this.StorageIdent.TempIdentState &= ~DOLExternal.Ident.IdentStates.OffsetInvalid;
      }

      // Each difference between block or member and the stored value below only sets a flag; the
      // values are changed in AdaptIdent.
      if (Siemens.Welrator.Lang.IdentManager.DOL.Utilities.IdentManagerInternalHelper.IsSymbolicOnlyBlock(typeOperand.GetBlock()) != this.StorageIdent.IsSymbolicOnly)
      {
        this.StorageIdent.IdentModifiedState |= DOLExternal.Workflow.IdentModified.SymbolicOnly;
      }
      // A different parent statement is recorded as a Domain modification.
      if (Siemens.Welrator.Lang.IdentManager.DOL.Utilities.IdentManagerInternalHelper.GetParentSpecificStatement(member, typeOperand) !=
          this.StorageIdent.ParentSpecificStatement)
      {
        this.StorageIdent.IdentModifiedState |= DOLExternal.Workflow.IdentModified.Domain;
      }
      // A different member accessibility is flagged for AdaptIdent.
      if (member.Accessibility != this.StorageIdent.Accessibility)
      {
        this.StorageIdent.IdentModifiedState |= DOLExternal.Workflow.IdentModified.Accessibility;
      }
      // The read-only state is compared and flagged by the storage itself.
      this.StorageIdent.CheckReadOnlyStateAndSetIdentModified(member);
      // A remanence that differs from AccessedArea is flagged as Remanence.
      if (BlockAccess.GetRemanence(member, typeOperand) != this.StorageIdent.AccessedArea)
      {
        this.StorageIdent.IdentModifiedState |= DOLExternal.Workflow.IdentModified.Remanence;
      }
    }

    /// <summary>
    /// Returns true at the first reason that calls for a full member check, in the order listed;
    /// when none applies, only a change of the linked block still needs one.
    /// </summary>
    internal bool CompleteIdentCheckIsRequired(bool checkDeep,
                                              PlcLanguages.BlockLogic.IIECPLTimeStamps iecplTimestamps,
                                              Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces.ITypeOperandPrivate typeOperand,
                                              bool isStillTheSameBlock)
    {
      // check if a complete check is necessary
      //   - override if FullCheck is explicit requested i.e. by eventing
      //   - or the block is of symbolic kind and so it may contain a recursive structure
      //   - or invalid offsets had been fixed, so we have to determine a new synbol
      //   - or TypeOperand was recalculated, so we have to determine a new block
      //   - or the block changed the linking state to versions => RefID may have changed
      //   - or TimeStamp  differs, i.e. block changed
      if (iecplTimestamps == null)
      {
        // No timestamps to compare, so a full check is the only choice.
        return true;
      }

      // Differing timestamps mean the block has changed since the ident was checked.
      if (!CurrentIdent.CheckTimeStamps(iecplTimestamps))
      {
        return true;
      }

      // A deleted ident is checked fully so that it can be found again.
      if ((((DOL.IdentBl.Interfaces.IIdentPrivate) SimaticStorageIdent).TempIdentState & DOLExternal.Ident.IdentStates.BlockDeleted) ==
          DOLExternal.Ident.IdentStates.BlockDeleted)
      {
        return true;
      }
      // A compared ident is checked fully as well.
      if ((((DOL.IdentBl.Interfaces.IIdentPrivate) SimaticStorageIdent).TempIdentState & DOLExternal.Ident.IdentStates.Compared) ==
          DOLExternal.Ident.IdentStates.Compared)
      {
        return true;
      }
      // An explicit deep check wins over all the remaining tests.
      if (checkDeep)
      {
        return true;
      }

      // A pending SymbolicOnly modification needs the member data again.
      if ((((DOL.IdentBl.Interfaces.IIdentPrivate) SimaticStorageIdent).IdentModifiedState & DOLExternal.Workflow.IdentModified.SymbolicOnly) ==
          DOLExternal.Workflow.IdentModified.SymbolicOnly)
      {
        return true;
      }
      // An indexed type operand needs new offsets.
      if ((((Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces.IIdentPrivate)typeOperand).TempIdentState & DOLExternal.Ident.IdentStates.Indexed) ==
          DOLExternal.Ident.IdentStates.Indexed)
      {
        return true;
      }
      // A compared type operand needs a full check of the ident.
      if ((((Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces.IIdentPrivate)typeOperand).TempIdentState & DOLExternal.Ident.IdentStates.Compared) ==
          DOLExternal.Ident.IdentStates.Compared)
      {
        return true;
      }
      // Offsets that became valid on the type operand need a full check.
      if (TypeOperandGotOffsets(typeOperand))
      {
        return true;
      }
      // Reached only when every test above failed; a link to another block is then the last
      // reason.
      return !isStillTheSameBlock;
    }

    /// <summary>
    /// True when the committed state has OffsetInvalid but the temporary state no longer has it;
    /// for example IdentState = OffsetInvalid with TempIdentState = NoIdentState gives true.
    /// </summary>
    private bool TypeOperandGotOffsets(Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces.ITypeOperandPrivate typeOperand)
    {
      return ((((DOL.IdentBl.Interfaces.IIdentPrivate) typeOperand).IdentState & DOLExternal.Ident.IdentStates.OffsetInvalid) ==
              DOLExternal.Ident.IdentStates.OffsetInvalid) && ((((DOL.IdentBl.Interfaces.IIdentPrivate)typeOperand).TempIdentState & DOLExternal.Ident.IdentStates.OffsetInvalid) !=
                                                              DOLExternal.Ident.IdentStates.OffsetInvalid);
    }

    /// <summary>
    /// Applies the modifications that CheckIdent recorded: it re-resolves the member, updates
    /// offset, remanence, bit size, domain, accessibility and read-only state, and collects change
    /// types; idents it adapts or merges are added to the two lists, and adaptDeep overrides both
    /// early exits.
    /// </summary>
    internal void AdaptIdent(IList<DOLExternal.Ident.IIdent> adaptedIdentList,
                                IList<DOLExternal.Ident.IIdent> mergedIdentList,
                                bool adaptDeep = false)
    {
      // check the result of the changess of the ident before we start the adapt process

      if ((this.StorageIdent.IdentModifiedState & DOLExternal.Workflow.IdentModified.Name) != 0)
      {
        // Name and ModifyTypeOperand are left out of the saved flags, so they are not merged back
        // after the deep check.
        DOLExternal.Workflow.IdentModified filteredModifiedState = (this.StorageIdent.IdentModifiedState & ~(DOLExternal.Workflow.IdentModified.Name | DOLExternal.Workflow.IdentModified.ModifyTypeOperand));

        // deep check
        this.StorageIdent.Check(true, true);

        // deep check could change the ident modified state thus save the check in the temporary ident modified state
        this.StorageIdent.ChangeTypes |= DOLExternal.Notification.IdentChangeTypes.Name; // adapt the changetypes
        // A name change is also reported as a block compare.
        this.StorageIdent.ExtendedChangeTypes |= DOLExternal.Notification.ExtendedIdentChangeTypes.BlockCompared;

        // Only a non-empty saved value is merged back.
        if (filteredModifiedState != 0)
        {
          // merge again
          this.StorageIdent.IdentModifiedState |= filteredModifiedState;
        }
      }

      // HorizontalType from CheckIdent is turned into UnitAccess, MemberMask and IdPath changes;
      // the flag itself is not cleared here.
      if (this.StorageIdent.IdentModifiedState.HasFlag(DOLExternal.Workflow.IdentModified.HorizontalType))
      {
        this.StorageIdent.ExtendedChangeTypes |= DOLExternal.Notification.ExtendedIdentChangeTypes.UnitAccess;
        this.StorageIdent.ChangeTypes |= (DOLExternal.Notification.IdentChangeTypes.MemberMask | DOLExternal.Notification.IdentChangeTypes.IdPath);
      }

      // A merge is handled here only when no access object was renamed; a renamed one is merged
      // further down, after the member is known.
      if ((this.StorageIdent.IdentModifiedState & (DOLExternal.Workflow.IdentModified.Merged)) !=
          0 && (this.StorageIdent.TempIdentState & (DOLExternal.Ident.IdentStates.AccessObjectNameChanged)) == 0)
      {
        this.StorageIdent.CheckForMergeAfterNameChange(adaptedIdentList, mergedIdentList, true);
        this.StorageIdent.ChangeTypes |= DOLExternal.Notification.IdentChangeTypes.SymbolicOnly; // adapt the changetypes
        this.StorageIdent.ExtendedChangeTypes |= DOLExternal.Notification.ExtendedIdentChangeTypes.InternalReferences;
      }

      // Null when the block ident isn't a TypeOperand; the unit check below and CheckTypeOperand
      // both accept null.
      TypeOperand typeOperand = this.CurrentIdent.GetBlockIdent() as TypeOperand;
      // Dropping the IdPath makes the later lookups use the member name instead of the old path.
      if ((this.StorageIdent.IdentModifiedState & DOLExternal.Workflow.IdentModified.TypeOperand) != 0)
      {
        this.StorageIdent.IdPath = null;
      }

      // Called before the display and unit checks, so they see the adapted name.
      this.CurrentIdent.AdaptTypeOperandName(typeOperand, adaptedIdentList, mergedIdentList);

      // check symbolic admin tag changed
      this.StorageIdent.HandleDisplayChange();

      // A null type operand is passed with NoIdentState, and ValidateUnitAccess then returns the
      // current state unchanged.
      this.StorageIdent.TempIdentState = ValidateUnitAccess(typeOperand, typeOperand?.TempIdentState ?? DOLExternal.Ident.IdentStates.NoIdentState, StorageIdent, this.StorageIdent.TempIdentState);

      // Display-only changes are reported only for an ident with access objects.
      if ((this.StorageIdent.AccessObjects != null) && ((this.StorageIdent.IdentModifiedState & DOLExternal.Workflow.IdentModified.DisplayOnly) == DOLExternal.Workflow.IdentModified.DisplayOnly))
      {
        // only if the ident is assigned to a block
        this.StorageIdent.ChangeTypes |= DOLExternal.Notification.IdentChangeTypes.SymbolicOnly;
        this.StorageIdent.ExtendedChangeTypes |= DOLExternal.Notification.ExtendedIdentChangeTypes.InternalReferences;
      }

      // DisplayOnly is cleared after it has been reported, whether or not it was set.
      this.StorageIdent.IdentModifiedState &= ~DOLExternal.Workflow.IdentModified.DisplayOnly;

      // A null type operand returns NoTypeOperand here, so without adaptDeep the method stops for
      // it; the later steps assume a type operand.
      DOLExternal.Ident.IdentStates typeOperandState = this.CurrentIdent.CheckTypeOperand(typeOperand);
      // A blocking state is added to the ident and ends the adapt unless adaptDeep is set.
      if (typeOperandState != DOLExternal.Ident.IdentStates.NoIdentState && !adaptDeep)
      {
        this.StorageIdent.TempIdentState |= typeOperandState;
        return;
      }

      // Read before the index handling, which may change the temporary state.
      bool accessObjectNameChanged = this.StorageIdent.TempIdentState.HasFlag(DOLExternal.Ident.IdentStates.AccessObjectNameChanged);

      // True only when a new index or pointer syntax was pending and is now resolved.
      bool IndexStateChanged = false;
      // Tested with > 0 on the masked value, so either bit starts the index handling.
      if ((this.StorageIdent.TempIdentState & DOLExternal.Ident.IdentStates.NewIndex) > 0 || (this.StorageIdent.TempIdentState & DOLExternal.Ident.IdentStates.NewPointerSyntax) > 0)
      {
        // The Name change type is added only when the type operand is being modified.
        if ((this.StorageIdent.IdentModifiedState & DOLExternal.Workflow.IdentModified.ModifyTypeOperand) != 0)
        {
          this.StorageIdent.ChangeTypes |= DOLExternal.Notification.IdentChangeTypes.Name; // adapt the changetypes
        }

        this.StorageIdent.TempIdentState &= ~(DOLExternal.Ident.IdentStates.NewIndex | DOLExternal.Ident.IdentStates.NewPointerSyntax); // only adapt the change type once
        // The index state is worked out again from the access objects right after the old bits are
        // removed.
        this.StorageIdent.TempIdentState |= Siemens.Welrator.Lang.IdentManager.DOL.Utilities.IdentManagerInternalHelper.CheckIndexState(this.StorageIdent.AccessObjects, this.StorageIdent.BaseIdentManagerPrivate, false);

        // The index counts as changed only when neither NewIndex nor NewPointerSyntax comes back
        // from the recheck.
        IndexStateChanged = !this.StorageIdent.TempIdentState.HasFlag(DOLExternal.Ident.IdentStates.NewIndex) &&
                            !this.StorageIdent.TempIdentState.HasFlag(DOLExternal.Ident.IdentStates.NewPointerSyntax);
      }

      if (IndexStateChanged)
      {
        // An internal check runs only after a resolved index change.
        this.StorageIdent.CheckInternal(true);
      }

      // update the symbolic flag of the blocks if the ctag was changed
      if (typeOperand != null)
      {
        // The stored value is inverted rather than copied from the block, and the SymbolicOnly
        // modification flag is not cleared here.
        if ((this.StorageIdent.IdentModifiedState & DOLExternal.Workflow.IdentModified.SymbolicOnly) != 0 ||
            Siemens.Welrator.Lang.IdentManager.DOL.Utilities.IdentManagerInternalHelper.IsSymbolicOnlyBlock(typeOperand.GetBlock()) != this.StorageIdent.IsSymbolicOnly)
        {
          this.StorageIdent.IsSymbolicOnly = !this.StorageIdent.IsSymbolicOnly;
          // A change of the symbolic state is reported as a member change.
          this.StorageIdent.ChangeTypes |= DOLExternal.Notification.IdentChangeTypes.MemberMask;
        }
      }

      // Quick exit when the only pending modification is the state itself and the ident is not
      // deleted or renamed; adaptDeep skips it.
      if (this.StorageIdent.IdentModifiedState == DOLExternal.Workflow.IdentModified.IdentState &&
          (this.StorageIdent.TempIdentState & DOLExternal.Ident.IdentStates.BlockDeleted) != DOLExternal.Ident.IdentStates.BlockDeleted
          && (this.StorageIdent.TempIdentState & DOLExternal.Ident.IdentStates.AccessObjectNameChanged) !=
          DOLExternal.Ident.IdentStates.AccessObjectNameChanged &&
          (this.StorageIdent.IdentModifiedState & DOLExternal.Workflow.IdentModified.IdentOffset) !=
          DOLExternal.Workflow.IdentModified.IdentOffset
          && !adaptDeep)
      {
        return;
      }

      // from here the typeOperand isn't null until the end, so use this informations for the next steps

      Welrator.PlcLanguages.Public.BlockInterface.IMember member;
      // A pending TypeOperand modification on an ident with access objects resolves the member
      // again by name and may add entries to mergedIdentList.
      if ((this.StorageIdent.IdentModifiedState & (DOLExternal.Workflow.IdentModified.TypeOperand)) ==
          DOLExternal.Workflow.IdentModified.TypeOperand && this.StorageIdent.AccessObjects != null)
      {
        // The name lookup also adapts the access objects it walks through.
        member = this.StorageIdent.GetMemberByNameAndAdaptAccessObjects(mergedIdentList);
        if (member != null)
        {
          // The new IdPath is taken from the found member's ID.
          this.StorageIdent.IdPath = ((Welrator.PlcLanguages.Public.BlockInterface.IMemberBase) member).MemberID.IdPathArray;
          // A deep check without a full recheck follows the new path, and the change types for the
          // new IdPath are merged below.
          this.StorageIdent.Check(true, false);

          Notification.Broker.OverallChangeType idPathChange = this.StorageIdent.GetIdentChangeTypeForNewIdPath();
          this.StorageIdent.ChangeTypes |= idPathChange.ChangesOfInterest;
          this.StorageIdent.ExtendedChangeTypes |= idPathChange.ExtendedChangesOfInterest;
        }
        else
        {
          // No member by name means the target is gone, so the IdPath is dropped and the state
          // becomes BlockDeleted alone.
          this.StorageIdent.IdPath = null;
          this.StorageIdent.TempIdentState = DOLExternal.Ident.IdentStates.BlockDeleted;
          return;
        }
      }
      else
      {
        // Without a pending TypeOperand modification the member comes from the stored path, and it
        // may be null.
        member = this.StorageIdent.GetMember();
      }

      // A LinkedToVersion modification makes the access objects be checked against the member
      // first.
      if ((this.StorageIdent.IdentModifiedState & DOLExternal.Workflow.IdentModified.LinkedToVersion) != 0)
      {
        this.StorageIdent.CheckAccessObjects(member, typeOperand);
      }

      // Adapts the access objects with the member found so far, which may be null.
      this.StorageIdent.AdaptAccessObjects(member, typeOperand);

      // Set when a deleted ident is found again by name below.
      bool memberFoundByName = false;
      // With no member and no access objects, the ident is an absolute or symbolic-only access on
      // the block itself.
      if (member == null)
      {
        if (this.StorageIdent.AccessObjects == null || this.StorageIdent.AccessObjects.Length == 0)
        {
          // Only a null array counts as symbolic-only here; an empty array on a symbolic-only
          // block goes on to the absolute adaptation.
          if (Siemens.Welrator.Lang.IdentManager.DOL.Utilities.IdentManagerInternalHelper.IsSymbolicOnlyBlock(typeOperand.GetBlock()) && this.StorageIdent.AccessObjects == null)
          {
            // The unit states of the old temporary state are kept.
            this.StorageIdent.TempIdentState = DOLExternal.Ident.IdentStates.SymbolicOnly | this.StorageIdent.TempIdentState.UnitStates();
            return;
          }

          ((BlockAccess) this.CurrentIdent).AdaptAbsoluteAccess(typeOperand, mergedIdentList);
          // The absolute path ends the adapt; BlockAccess handles it and may add merged idents.
          return;
        }
      }

      // A deleted ident is looked up again by name; a miss ends the adapt with the state
      // unchanged.
      if ((this.StorageIdent.TempIdentState & DOLExternal.Ident.IdentStates.BlockDeleted) == DOLExternal.Ident.IdentStates.BlockDeleted)
      {
        member = this.StorageIdent.GetMemberByNameAndAdaptAccessObjects(mergedIdentList);
        // On a hit the deleted bit is removed and the new IdPath is reported.
        if (member != null)
        {
          this.StorageIdent.TempIdentState &= ~DOLExternal.Ident.IdentStates.BlockDeleted;
          this.StorageIdent.IdPath = ((Welrator.PlcLanguages.Public.BlockInterface.IMemberBase) member).MemberID.IdPathArray;
          this.StorageIdent.ChangeTypes |= DOLExternal.Notification.IdentChangeTypes.IdPath;
          // A shallow recheck follows the revived ident.
          this.CurrentIdent.RecheckIdent(false);
          memberFoundByName = true;
        }
        else
        {
          return;
        }
      }

      // Still no member with access objects present and not deleted; nothing more can be adapted.
      if (member == null)
      {
        return;
      }

      // A pending new index is checked against the member.
      if ((this.StorageIdent.TempIdentState & DOLExternal.Ident.IdentStates.NewIndex) == DOLExternal.Ident.IdentStates.NewIndex)
      {
        this.StorageIdent.CheckIndex();
      }

      // The access objects are adapted a second time, this time for the member found by name.
      if (memberFoundByName)
      {
        this.StorageIdent.AdaptAccessObjects(member, typeOperand);
      }

      // Check ermitteln der FehlerFlags des Blocks
      DOLExternal.Ident.IdentStates additionalIdentState = DependencyAbstraction.Member.BlockInterfaceHelper.GetBasicInterfaceErrors(member);

      // A rename seen before the index handling or set now both lead to a merge check.
      if (accessObjectNameChanged || (this.StorageIdent.TempIdentState & DOLExternal.Ident.IdentStates.AccessObjectNameChanged) ==
          DOLExternal.Ident.IdentStates.AccessObjectNameChanged)
      {
        this.StorageIdent.CheckForMergeAfterNameChange(adaptedIdentList, mergedIdentList, true);

        // AccessObjectNameChanged from the interface errors is added after the merge check.
        if (((additionalIdentState & DOLExternal.Ident.IdentStates.AccessObjectNameChanged) ==
             DOLExternal.Ident.IdentStates.AccessObjectNameChanged))
        {
          this.StorageIdent.TempIdentState |= DOLExternal.Ident.IdentStates.AccessObjectNameChanged;
        }
      }

      // The type is adapted for an interface modification, or when the ident or the interface
      // errors report Compared.
      if ((this.StorageIdent.IdentModifiedState & DOLExternal.Workflow.IdentModified.Interface) != DOLExternal.Workflow.IdentModified.NoModification
          || (this.StorageIdent.TempIdentState & DOLExternal.Ident.IdentStates.Compared) ==
          DOLExternal.Ident.IdentStates.Compared
          || (additionalIdentState & DOLExternal.Ident.IdentStates.Compared) ==
          DOLExternal.Ident.IdentStates.Compared)
      {
        // The second argument true lets SwTypeCheckAdapt change the type, unlike the check in
        // CheckIdent.
        this.StorageIdent.SwTypeCheckAdapt(member, true);

        // Compared from the interface errors is kept on the ident after the type adapt.
        if ((additionalIdentState & DOLExternal.Ident.IdentStates.Compared) ==
            DOLExternal.Ident.IdentStates.Compared)
        {
          this.StorageIdent.TempIdentState |= DOLExternal.Ident.IdentStates.Compared;
        }
      }

      // IdentOffset is cleared in both branches below, so it is not applied twice.
      if ((this.StorageIdent.IdentModifiedState & DOLExternal.Workflow.IdentModified.IdentOffset) == DOLExternal.Workflow.IdentModified.IdentOffset)
      {
        // New offsets are computed only when the type operand's offsets are valid.
        if ((typeOperand.TempIdentState & DOLExternal.Ident.IdentStates.OffsetInvalid) == 0)
        {
          // Replaces the temporary state with the CalculateOffsets result before AbsOffset is set.
          this.StorageIdent.TempIdentState = Siemens.Welrator.Lang.IdentManager.DOL.Utilities.IdentManagerInternalHelper.CalculateOffsets(this.StorageIdent.BaseIdentManagerPrivate,
                                                                                  member,
                                                                                  DOLInternal.Utilities.IdentManagerStaticHelper.
                                                                                    AccessObjects2PathElements(this.StorageIdent.
                                                                                            AccessObjects),
                                                                                  true,
                                                                                  this.StorageIdent.TempIdentState,
                                                                                  out uint bitOffset,
                                                                                  out uint hiWord,
                                                                                  out DOLExternal.Ident.HasIndex hasIndex);
          // Set without comparing with the old value, unlike CheckIdent.
          this.StorageIdent.AbsOffset = this.StorageIdent.CalculateAbsOffset(bitOffset, hiWord);
          this.StorageIdent.IdentModifiedState &= ~DOLExternal.Workflow.IdentModified.IdentOffset;
          // A new offset is reported as a Name change.
          this.StorageIdent.ChangeTypes |= DOLExternal.Notification.IdentChangeTypes.Name; // adapt the changetypes
          // The bit size is taken from the member only without an access modifier.
          if (this.StorageIdent.AccessModifier == AccessModifiers.None)
          {
            this.StorageIdent.BitSize = Siemens.Welrator.Lang.IdentManager.DOL.Utilities.IdentManagerInternalHelper.GetBitSizeFromMember(member, this.StorageIdent.AccessedArea);
          }
        }
        else
        {
          // Invalid offsets on the type operand mark the ident OffsetInvalid and remove
          // OffsetValid.
          this.StorageIdent.IdentModifiedState &= ~DOLExternal.Workflow.IdentModified.IdentOffset;
          this.StorageIdent.TempIdentState &= ~DOLExternal.Ident.IdentStates.OffsetValid;
          this.StorageIdent.TempIdentState |= DOLExternal.Ident.IdentStates.OffsetInvalid;
        }
      }

      // The accessed area is set from the member and the type operand, then the flag is cleared.
      if ((this.StorageIdent.IdentModifiedState & DOLExternal.Workflow.IdentModified.Remanence) == DOLExternal.Workflow.IdentModified.Remanence)
      {
        this.StorageIdent.AccessedArea = BlockAccess.GetRemanence(member, typeOperand);
        this.StorageIdent.IdentModifiedState &= ~DOLExternal.Workflow.IdentModified.Remanence;
      }

      // IdentBitSize is not cleared here; GetBitSize gives priority to the access modifier.
      if (this.StorageIdent.IdentModifiedState.HasFlag(DOLExternal.Workflow.IdentModified.IdentBitSize))
      {
        // An access modifier gives the size of its own; otherwise the member size for the
        // AccessedArea set above is used.
        this.StorageIdent.BitSize = GetBitSize(member);
      }

      // The access modifier is checked against the CPU again after the bit size may have changed.
      this.StorageIdent.CheckAccessModifierOnCpu();

      // The parent statement is read again and the Domain flag is cleared.
      if ((this.StorageIdent.IdentModifiedState & DOLExternal.Workflow.IdentModified.Domain) == DOLExternal.Workflow.IdentModified.Domain)
      {
        this.StorageIdent.ParentSpecificStatement = Siemens.Welrator.Lang.IdentManager.DOL.Utilities.IdentManagerInternalHelper.GetParentSpecificStatement(member, typeOperand);
        this.StorageIdent.IdentModifiedState &= ~DOLExternal.Workflow.IdentModified.Domain;
      }
      
      // The accessibility is copied from the member.
      if ((this.StorageIdent.IdentModifiedState & DOLExternal.Workflow.IdentModified.Accessibility) == DOLExternal.Workflow.IdentModified.Accessibility)
      {
        this.StorageIdent.Accessibility = member.Accessibility;
        // Here the Accessibility flag is cleared, so it does not stay set after this block.
        this.StorageIdent.IdentModifiedState &= ~DOLExternal.Workflow.IdentModified.Accessibility;
      }

      // The read-only state is taken from the member's code, and the flag is not cleared here.
      if (this.StorageIdent.IdentModifiedState.HasFlag(DOLExternal.Workflow.IdentModified.MasterRevisionRefComparator))
      {
        this.StorageIdent.IsReadOnly = member.IsCodeReadOnly();
      }

      // nachträglich die Flags des bereits bekannten Members anpassen
      DereferenceValidator dereferenceValidator = new DereferenceValidator();
      // The dereference flags are worked out from the base access objects and the final member and
      // are added to the state.
      this.StorageIdent.TempIdentState |= dereferenceValidator.ValidateDerefFlagsForAccessObjects(this.StorageIdent.BaseAccessObjects, member);
    }

    /// <summary>
    /// Null when the ident has no block ident.
    /// </summary>
    internal Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMemberDataView GetMemberRoot()
    {
      return this.CurrentIdent.GetBlockIdent()?.GetMemberDataView();
    }

    /// <summary>
    /// Null when the ident has no block ident.
    /// </summary>
    internal ICoreObject GetBlock()
    {
      return this.CurrentIdent.GetBlockIdent()?.GetBlock();
    }

    /// <summary>
    /// Returns the bit size given by the access modifier when one is set, and otherwise the
    /// member's size for the current AccessedArea.
    /// </summary>
    uint GetBitSize(Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember member)
    {
      if (!this.StorageIdent.AccessModifier.IsSet())
        return Siemens.Welrator.Lang.IdentManager.DOL.Utilities.IdentManagerInternalHelper.GetBitSizeFromMember(member, this.StorageIdent.AccessedArea);

      return this.StorageIdent.AccessModifier.ToBitSize();
    }

    /// <summary>
    /// Returns initialIdentStates with the unit checks applied; without a type operand or a usable
    /// unit service the value is returned unchanged.
    /// </summary>
    internal DOLExternal.Ident.IdentStates ValidateUnitAccess(TypeOperand typeOperand,
                                                              DOLExternal.Ident.IdentStates typeOperandState,
                                                              SimaticStorage simStorage,
                                                              DOLExternal.Ident.IdentStates initialIdentStates)
    {
      // Every return passes on this value or a value derived from it.
      var result = initialIdentStates;

      if (typeOperand == null)
      {
        return result;
      }

      // The unit service comes from the type operand's ident manager context.
      DOL.DependencyAbstraction.Unit.Interfaces.IImUnitService unitService = typeOperand.BaseIdentManagerPrivate.Context.UnitService;

      // A unit service that can't be used leaves the state as it is.
      if (!unitService.CanBeUsed)
      {
        return result;
      }

      // A missing interface leaves nothing to validate, so invalid unit states are removed and
      // InterfaceDoesNotExists is added.
      if (typeOperandState.HasFlag(DOLExternal.Ident.IdentStates.InterfaceDoesNotExists))
      {
        // The returned value keeps no unit state that the service counts as invalid.
        return unitService.RemoveInvalidUnitStates(result) | DOLExternal.Ident.IdentStates.InterfaceDoesNotExists;
      }

      // The type operand's block is checked first, through the ident's own implementation.
      result = this.CurrentIdent.ValidateUnitAccessOfTypeOperand(typeOperand.GetBlock().GetIECPLObject(), result);

      // A violation at block level ends the checks, so the member is not checked.
      if (unitService.ContainsUnitAccessViolation(result))
      {
        return result;
      }

      // Without a storage ident only the block-level result is returned.
      if (simStorage == null)
      {
        return result;
      }

      // The last check uses the storage's current member.
      return unitService.ValidateUnitAccess(simStorage.GetMember(), result);
    }
  }
}
