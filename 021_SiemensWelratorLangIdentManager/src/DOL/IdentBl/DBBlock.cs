/*
 * Models a data block as a type operand: its ReadOnly, Unlinked and NonRetain flags and its
 * InterfaceModified timestamp live in the TempDBBlockData passed to the constructor, and each
 * setter records a change only when the value really differs. CheckInternal compares these cached
 * values with the block's business logic and raises state bits or IdentModified bits.
 * AdaptInternal then consumes those bits to bring the cached values back in line, so it relies on
 * a prior check. AdaptTriggeredByEvent recomputes the state from notifications and queues changes
 * on the dispatcher. For instance blocks, the source block returned by GetSourceBlockOfIDB drives
 * type creation, linkage state and the DataTypeReferenceId kept by UpdateRefIdRefType.
 */
using System;
using System.Collections.Generic;

#region Siemens using statements

using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Block;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;

#endregion

#region Siemens using namespaces aliases

using DependencyAbstraction = Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction;
using Siemens.Welrator.PlcLanguages.IdentManager;

#endregion

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
  [System.Diagnostics.DebuggerDisplay("[DBBlock] {Name}  refId={RefId}  state={IdentState}")]
  internal abstract class DBBlock : TypeOperand, IDBBlockInternal
  {
    /// <summary>
    /// The base class's TempTypeOperandData seen as TempDBBlockData; the cast relies on the data
    /// handed to the constructor being of that type.
    /// </summary>
    protected TempDBBlockData DbBlockData
    {
      get { return (TempDBBlockData)TempTypeOperandData; }
    }

    /// <summary>
    /// Chooses the block whose business logic defines this DB's type: the source block from
    /// GetSourceBlockOfIDB when one exists, otherwise the DB itself. Yields null when GetBlock
    /// returns null or the business logic is not an IIECPLObject.
    /// </summary>
    protected IIECPLObject BlockBlForTypeCreation
    {
      get
      {
        var dbBlockCo = GetBlock();
        if (dbBlockCo == null)
        {
          return null;
        }

        var sourceBlockCo = dbBlockCo.GetSourceBlockOfIDB(false);
        if (sourceBlockCo != null)
        {
          return IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(sourceBlockCo) as IIECPLObject;
        }

        return IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(dbBlockCo) as IIECPLObject;
      }
    }

    internal DBBlock(TempDBBlockData tempDBBlockData)
      : base(tempDBBlockData)
    {
    }

    /// <summary>
    /// Resolves DataTypeReferenceId through the ident manager; yields null when no ident has that
    /// id or the ident is not an ITypeOperand.
    /// </summary>
    public ITypeOperand GetReferencedType()
    {
      return BaseIdentManagerPrivate.Get(((IOperandPrivate)this).DataTypeReferenceId) as ITypeOperand;
    }

    public bool ReadOnly
    {
      get
      {
        return DbBlockData.ReadOnly;
      }
      set
      {
        // Assigning an equal value is a no-op, so no change bit or dirty attribute is set;
        // AdaptInternal and AdaptTriggeredByEvent toggle through this setter to get the change
        // recorded.
        if (DbBlockData.ReadOnly == value)
        {
          return;
        }

        DbBlockData.ReadOnly = value;
        ExtendedChangeTypes |= ExtendedIdentChangeTypes.ReadOnlyChanged;
        DirtyAttributes.SetDirty(DbBlockAttributes.ReadOnly);
      }
    }

    public bool Unlinked
    {
      get
      {
        return DbBlockData.Unlinked;
      }
      set
      {
        // Same rule as ReadOnly: only a real change sets UnlinkedChanged and marks the attribute
        // dirty.
        if (DbBlockData.Unlinked == value)
        {
          return;
        }

        DbBlockData.Unlinked = value;
        ExtendedChangeTypes |= ExtendedIdentChangeTypes.UnlinkedChanged;
        DirtyAttributes.SetDirty(DbBlockAttributes.Unlinked);
      }
    }

    public bool NonRetain
    {
      get
      {
        return DbBlockData.NonRetain;
      }
      set
      {
        // Same rule as ReadOnly: only a real change sets NonRetainChanged and marks the attribute
        // dirty.
        if (DbBlockData.NonRetain == value)
        {
          return;
        }

        DbBlockData.NonRetain = value;
        ExtendedChangeTypes |= ExtendedIdentChangeTypes.NonRetainChanged;
        DirtyAttributes.SetDirty(DbBlockAttributes.NonRetain);
      }
    }

    public DateTime InterfaceModified
    {
      get
      {
        return DbBlockData.InterfaceModified;
      }
      set
      {
        // Compared with exact DateTime equality; any difference, however small, records
        // InterfaceModifiedChanged.
        if (DbBlockData.InterfaceModified != value)
        {
          DbBlockData.InterfaceModified = value;
          ExtendedChangeTypes |= ExtendedIdentChangeTypes.InterfaceModifiedChanged;
          DirtyAttributes.SetDirty(DbBlockAttributes.InterfaceModified);
        }
      }
    }

    public DatablockType TypeOfDB
    {
      get
      {
        // Falls back to DataDB when GetBlockBL does not yield an IDataBlock, so callers get a type
        // even without business logic.
        var datablock = GetBlockBL() as IDataBlock;
        if (datablock != null)
        {
          return datablock.DatablockType.Type;
        }
        else
        {
          return DatablockType.DataDB;
        }
      }
    }

    public bool IsInstance
    {
      get { return InstanceDatablockUtilities.IsInstanceDatablock(GetBlockBL()); }
    }

    public override string GetAbsDispString(Mnemonic mnemonic = Mnemonic.Default)
    {
      // Builds the absolute display string, e.g. Number 5 with BlockType DataBlock gives "%DB5",
      // and any other BlockType gives "%SDB5"; a negative number yields an empty string.
      if (Number < 0)
          return string.Empty;

      return "%" + (BlockType == (BlockClass.DataBlock)? "DB" : "SDB") + Number;
    }

    // When a plc type differs only in its timestamp from the one used in a DB/UDT/MCREP we
    // only want to mark the block if there are no interface differences => compare to lower precision on online plcs
    protected override bool CompareTimeStampsOnUpload(IIECPLTimeStamps iecplTimestamps)
    {
      // Both checks must pass: InterfaceModified compared at online precision, which depends on
      // IsPlusPLC, and the base timestamp comparison.
      return PlcLanguages.BlockLogic.InternalUtilities.CompareTimeStampsWithOnlinePrecision(
        iecplTimestamps.InterfaceModified, InterfaceModified, ((IdentManager.DOL.Workflow.IdentManager) BaseIdentManagerPrivate).IsPlusPLC) && base.CompareTimeStampsOnUpload(iecplTimestamps);
    }

    protected override IdentStates CheckOperandTypeForTypeOperand(ICoreObject blockObj)
    {
      // Without a usable type-creation block (null, or its CoreObject is a TRef), an instance DB
      // reports DBofFBHasNoTimestamp only when its own block exists and is not a TRef, otherwise
      // NotLinked; a non-instance DB always reports NotLinked.
      IIECPLObject blockForTypeCreation = BlockBlForTypeCreation;
      if (blockForTypeCreation == null || (blockForTypeCreation != null && blockForTypeCreation.CoreObject != null && blockForTypeCreation.CoreObject.IsTRef))
      {
        if (IsInstance)
        {
          var dbCO = GetBlock();
          if (dbCO == null || dbCO.IsTRef)
          {
            return IdentStates.NotLinked;
          }
          return IdentStates.DBofFBHasNoTimestamp;
        }
        return IdentStates.NotLinked;
      }

      // we refer to an FB but siemens in handling IDBs of non hybrid fbs, (fbs with s7 and s7 pro IDB code) doesn't set a type 
      // there are to many "clients" of td in that case so we don't set the type, we also shouldn't set the state to valid, but setting the state to mismatch would also be wrong
      // siemens will change to set correct types for fbs in the future versions
      if (IsInstance && (blockForTypeCreation.Blocktype == BlockClass.FunctionBlock || blockForTypeCreation.Blocktype == BlockClass.SystemFunction || blockForTypeCreation.Blocktype == BlockClass.UserFunction))
      {
        return IdentStates.LinkedTypeMismatch;
      }

      // In the remaining case the expected name, rid and type class come from an ImType built for
      // the type-creation block and are compared by CheckType.
      var imType = ImTypeFactory.CreateImTypeForBlockObjectWithTypeSystem(blockForTypeCreation);

      return CheckType(imType.Name, imType.Rid, imType.TypeClass);
    }

    protected override bool LinkedBlockTypeMismatch(IIECPLObject iecplObject)
    {
      // True only for instance DBs whose linked block is a FunctionBlock, SystemFunction or
      // UserFunction; AdaptTriggeredByEvent uses this to set LinkedTypeMismatch.
      if (IsInstance)
      {
        BlockClass blockType = iecplObject.Blocktype;
        if (blockType == BlockClass.FunctionBlock
            || blockType == BlockClass.SystemFunction
            || blockType == BlockClass.UserFunction)
        {
          // we refer to an FB but siemens in handling IDBs of non hybrid fbs, (fbs with s7 and s7 pro IDB code) doesn't set a type 
          // there are to many "clients" of td in that case so we don't set the type, we also shouldn't set the state to valid, but setting the state to mismatch would also be wrong
          // siemens will change to set correct types for fbs in the future versions
          return true;
        }
      }
      return false;
    }

    public override IImType CreateImType()
    {
      var iecplObject = BlockBlForTypeCreation;
      // Yields an undefined type rather than null when there is no type-creation block or its core
      // object is a TRef.
      if (iecplObject == null || iecplObject.CoreObject.IsTRef)
      {
        return ImTypeFactory.CreateUndefType();
      }

      return ImTypeFactory.CreateImTypeForBlockObjectWithTypeSystem(iecplObject);
    }

    internal override void UpdateReference(int oldRefId, int newRefId)
    {
      // Only retargets when the current reference equals oldRefId, so rid changes of unrelated
      // idents leave this DB untouched and the dependency post-processing runs only after a real
      // change.
      if (((IOperandPrivate)this).DataTypeReferenceId != oldRefId)
      {
        return;
      }

      ((IOperandPrivate)this).DataTypeReferenceId = newRefId;
      PostProcessDependencyChange(newRefId);
    }

    internal override void CheckInternal(bool checkDeep = false )
    {
      // The base check runs first; its state bits decide whether the comparisons below are
      // possible at all.
      base.CheckInternal(checkDeep);

      // NotLinked, TRef, NotSupported or MissingInterface leave no block to compare against, so
      // checking stops here.
      if ( ( TempIdentState & ( IdentStates.NotLinked | IdentStates.TRef | IdentStates.NotSupported | IdentStates.MissingInterface ) ) != 0 )
        return;

      // Uses BlockObject, or the block found during the base check when BlockObject is null; a
      // block without business logic is treated as an error.
      var iecplObject = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock( BlockObject ?? RelatedBlockFoundDuringCheck ) as IIECPLObject;
      if ( iecplObject == null )
      {
        throw new IdentManagerException( "Block without BusinessLogic" );
      }

      // A timestamp difference is a state bit, while differing flags only set IdentModified bits
      // (Content3 ReadOnly, Content4 Unlinked, Content6 NonRetain) that AdaptInternal later
      // consumes.
      if ( InterfaceModified != iecplObject.TimeStamps.InterfaceModified )
      {
        TempIdentState |= IdentStates.TimestampMismatch;
      }

      if ( ReadOnly != ((IBlock)iecplObject).GetBlockAttribute( BlockAttribute.ReadOnly ) )
       {
        IdentModifiedState |= IdentModified.Content3;
      }

      if ( Unlinked != ((IBlock)iecplObject).GetBlockAttribute( BlockAttribute.Unlinked ) )
        
      {
        IdentModifiedState |= IdentModified.Content4;
      }

      if ( NonRetain != ((IBlock)iecplObject).GetBlockAttribute( BlockAttribute.NonRetain ) )
        
      {
        IdentModifiedState |= IdentModified.Content6;
      }

      // Non-instance DBs clear the instance-only states and skip the source-block checks below.
      if ( !IsInstance ) // DB
      {
        ResetInvalidInstanceDBStatesForCheck();
        return;
      }

      // A nonzero reference that no longer resolves to a type marks the reference inconsistent;
      // AdaptInternal clears this once GetReferencedType resolves again.
      if (((IOperandPrivate)this).DataTypeReferenceId != 0 && GetReferencedType() == null)
      {
        TempIdentState |= IdentStates.InconsistentDBReference;
      }
      // A missing or TRef source block removes Valid and marks the instance DB as lacking its
      // source's timestamp.
      if ( !DoesParentExist( BlockObject ?? RelatedBlockFoundDuringCheck ) )
      {
        TempIdentState &= ~IdentStates.Valid;
        TempIdentState |= IdentStates.DBofFBHasNoTimestamp;
      }

      // since there can be a valid type operand without any timestamp, if linked. A linked FB can also shortly lead to DBofFBHasNoTimestamp or LinkedDBofDBHasNoTimestamp state
      // which would be wrong though and would then be overwritten in the CheckInternal of the FB. So then check on FBs and DBs if this is the real case
      if ( ( TempIdentState & IdentStates.LinkedTypeMismatch ) == 0 && !IdentManagerInternalHelper.CheckDbOfFbUdtTimestamp( BlockObject ?? RelatedBlockFoundDuringCheck ) )
      {
        // BlockTimestampMismatch is either set or cleared on each pass, so a bit from an earlier
        // check does not linger; with LinkedTypeMismatch present it is cleared.
        TempIdentState |= IdentStates.BlockTimestampMismatch;
      }
      else
      {
        TempIdentState &= ~IdentStates.BlockTimestampMismatch;
      }
    }

    protected override bool IsSupportedBlock(IIECPLObject iecplObject)
    {
      if (!base.IsSupportedBlock(iecplObject))
      {
        return false;
      }

      // RetainArea blocks are not supported when IsPlusPLC is true, even if the base accepts them.
      return !(BlockType == BlockClass.RetainArea && BaseIdentManagerPrivate.IsPlusPLC);
    }

    private void ResetInvalidInstanceDBStatesForCheck()
    {
      // Only these two instance-specific bits are cleared; other bits from the base check stay.
      TempIdentState &= ~IdentStates.BlockTimestampMismatch;
      TempIdentState &= ~IdentStates.DBofFBHasNoTimestamp;
    }

    private bool DoesParentExist( ICoreObject dbCoreObject )
    {
      // True only when the source block exists and is not a TRef.
      ICoreObject fbCoreObject = dbCoreObject.GetSourceBlockOfIDB(false);
      return fbCoreObject != null && !fbCoreObject.IsTRef;
    }

    internal override void AdaptInternal(IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList, bool adaptDeep = false)
    {
      // The base adaption runs first; unlike CheckInternal, NotSupported is not among the states
      // that stop the work below.
      base.AdaptInternal(adaptedIdentList, mergedIdentList, adaptDeep);
      if ((TempIdentState & (IdentStates.NotLinked | IdentStates.TRef | IdentStates.MissingInterface)) != 0)
        return;

      if ( ( TempIdentState & IdentStates.TimestampMismatch ) == IdentStates.TimestampMismatch )
      {
        // Copies the block's timestamp into the cache, clears the bit set by CheckInternal and
        // reports BLTimestampMismatch.
        var iecplObject = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock( BlockObject ) as IIECPLObject;
        if ( iecplObject == null )
        {
          throw new IdentManagerException( "Block without BusinessLogic" );
        }

        InterfaceModified = iecplObject.TimeStamps.InterfaceModified;
        TempIdentState &= ~IdentStates.TimestampMismatch;
        ChangeTypes |= IdentChangeTypes.BLTimestampMismatch;
      }
      // we only have a bool, in case of adapt_DB, so simply toggle the values
      if ( ( IdentModifiedState & IdentModified.Content3 ) != 0 )
      {
        // Going through the setter records ReadOnlyChanged and marks the attribute dirty.
        ReadOnly = !ReadOnly;
      }

      if ( ( IdentModifiedState & IdentModified.Content4 ) != 0 )
      {
        Unlinked = !Unlinked;
      }

      if ( ( IdentModifiedState & IdentModified.Content6 ) != 0 )
      {
        // Unlike ReadOnly and Unlinked, a NonRetain change also reports the broad set of address,
        // symbol and access change types.
        NonRetain = !NonRetain;
        ChangeTypes |= IdentChangeTypes.AddressChanged | IdentChangeTypes.SymbolNameChanged | IdentChangeTypes.SymbolCommentChanged |
                            IdentChangeTypes.GuardedChanged | IdentChangeTypes.WriteProtectedChanged | IdentChangeTypes.ExternalWriteAccessible |
                            IdentChangeTypes.HmiWriteAccessible | IdentChangeTypes.HmiVisible;
      }
      // Clears InconsistentDBReference once the reference resolves again.
      if ( ( TempIdentState & IdentStates.InconsistentDBReference ) == IdentStates.InconsistentDBReference &&
           GetReferencedType() != null )
      {
        TempIdentState &= ~IdentStates.InconsistentDBReference;
      }
    }

    internal override void AdaptFromOnline(Func<BlockClass, int, IIECPLObject> findCurrentUploadedBlock)
    {
      // After the base adaption, the three flags are copied from the matched uploaded block; with
      // no matching IBlock nothing changes, and the setters record only values that differ.
      base.AdaptFromOnline(findCurrentUploadedBlock);
      var block = FoundMatchingBlockInAdaptFromOnline as IBlock;
      if (block == null)
      {
        return;
      }

      ReadOnly = block.GetBlockAttribute(BlockAttribute.ReadOnly);
      Unlinked = block.GetBlockAttribute(BlockAttribute.Unlinked);
      NonRetain = block.GetBlockAttribute(BlockAttribute.NonRetain);
    }

    #region notification

    public override void AdaptTriggeredByEvent(
      IList<NotificationChangeTypes> changes,
      IIdentEventDispatcher myEventDispatcher)
    {
      // On PlcChanged the state is reset and set to NotLinked or TRef when the block is missing or
      // a TRef; in those cases the method notifies if the state differs and returns early.
      var blockObject = BlockObject;
      if (changes.Contains(NotificationChangeTypes.PlcChanged))
      {
        TempIdentState = IdentStates.NoStates;
        if (blockObject == null)
        {
          TempIdentState = IdentStates.NotLinked;
        }
        else if (blockObject.IsTRef)
        {
          TempIdentState = IdentStates.TRef;
        }

        if (TempIdentState != IdentStates.NoStates && TempIdentState != IdentState)
        {
          IdentState = TempIdentState;
          myEventDispatcher.AddChangedIdent(this, NotificationType.ObjectModified,
                                            IdentChangeTypes.AddressChanged | IdentChangeTypes.SymbolNameChanged | IdentChangeTypes.SymbolCommentChanged |
                                            IdentChangeTypes.GuardedChanged | IdentChangeTypes.WriteProtectedChanged | IdentChangeTypes.ExternalWriteAccessible |
                                            IdentChangeTypes.HmiWriteAccessible | IdentChangeTypes.HmiVisible);
        }

        // When the PLC has been switched off now it's time to return, because checking further below isn't possible.
        if (TempIdentState != IdentStates.NoStates)
        {
          return;
        }
      }

      // Without a block object there is nothing to compare, e.g. when PlcChanged was not among the
      // changes and the block is gone.
      if (blockObject == null)
      {
        return;
      }

      var iecplObject = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(blockObject) as IIECPLObject;
      if (iecplObject == null)
      {
        throw new IdentManagerException( "Block without BusinessLogic" );
      }

      // Starts from the current state with the two source-block-dependent bits removed, so they
      // are derived again below.
      var newState = IdentState;
      {
        newState &= ~IdentStates.DBofFBHasNoTimestamp;
        newState &= ~IdentStates.LinkedTypeMismatch;
        // Find the source block of the instance DB and set state.
        ICoreObject fbBlockObject = blockObject.GetSourceBlockOfIDB(false);
        if (fbBlockObject != null)
        {
          // A TRef source block clears the linked and instance states and marks the DB as lacking
          // its source's timestamp.
          if (fbBlockObject.IsTRef)
          {
            // the notification of the PLC happens after the FB is already removed
            newState &= ~IdentStates.Valid;
            newState &= ~IdentStates.LinkedDBofDBHasNoTimestamp;
            newState &= ~IdentStates.InstanceTypeMismatch;
            newState &= ~IdentStates.InstanceNotSupported;
            newState |= IdentStates.DBofFBHasNoTimestamp;
          }
          else
          {
            newState &= ~IdentStates.DBofFBHasNoTimestamp;
            var fbIECPLObject = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(fbBlockObject) as IIECPLObject;
            if (fbIECPLObject == null)
            {
              throw new IdentManagerException( "Block without BusinessLogic" );
            }
            // A linked block of a function-like class marks the DB as mismatched instead of
            // checking its timestamp.
            if (LinkedBlockTypeMismatch(fbIECPLObject))
            {
              newState &= ~IdentStates.Valid;
              //we refer to an FB but siemens doesn't set a type
              newState |= IdentStates.LinkedTypeMismatch;
            }

            // Timestamps are re-checked only for interface, structure or parent changes; other
            // notifications leave BlockTimestampMismatch as it was.
            if ((newState & IdentStates.LinkedTypeMismatch) == 0)
            {
              // For properly link db, the fb called by db must have correct time stamp
              if ( changes.Contains( NotificationChangeTypes.InterfaceModified ) ||
                  changes.Contains( NotificationChangeTypes.StructureModified ) ||
                  changes.Contains( NotificationChangeTypes.ParentObjectChanged ) )
              {
                newState &= ~IdentStates.BlockTimestampMismatch;
                if ( !IdentManagerInternalHelper.CheckDbOfFbUdtTimestamp( blockObject ) )
                {
                  newState &= ~IdentStates.Valid;
                  newState |= IdentStates.BlockTimestampMismatch;
                }
              }
            }
          }
        }
        else if (InstanceDatablockUtilities.IsInstanceDatablock(iecplObject))
        {
          // Here it could have been a valid FB which wasn't found for some reason => therefore DBofFBHasNoValidTimestamp state
          newState &= ~IdentStates.Valid;
          newState |= IdentStates.DBofFBHasNoTimestamp;
        }
      }

      // fallback
      if (newState == IdentStates.NoStates)
      {
        // E.g. a state holding only DBofFBHasNoTimestamp, whose source block is now present with
        // matching type and timestamp, becomes NoStates after the clearing above and turns into
        // Valid here.
        newState |= IdentStates.Valid;
      }

      // Listeners get the address, symbol and access change types and the accumulated
      // ExtendedChangeTypes only when the state actually changed.
      if (IdentState != newState )
      {
        IdentState = newState;
        myEventDispatcher.AddChangedIdent(this, NotificationType.ObjectModified,
                                          IdentChangeTypes.AddressChanged | IdentChangeTypes.SymbolNameChanged | IdentChangeTypes.SymbolCommentChanged |
                                          IdentChangeTypes.GuardedChanged | IdentChangeTypes.WriteProtectedChanged | IdentChangeTypes.ExternalWriteAccessible |
                                          IdentChangeTypes.HmiWriteAccessible | IdentChangeTypes.HmiVisible);
        myEventDispatcher.AddChangedIdent(this, NotificationType.ObjectModified, ExtendedChangeTypes);
      }

      // The base handling runs after the state has been updated here.
      base.AdaptTriggeredByEvent(changes, myEventDispatcher);

      // Timestamp and flag differences are collected into one change set; each flag is a bool that
      // differs from the block, so toggling it matches the block, and the IdentModified bits are
      // set as in CheckInternal.
      var identChangeTypes = IdentChangeTypes.None;
      if (InterfaceModified != iecplObject.TimeStamps.InterfaceModified)
      {
        InterfaceModified = iecplObject.TimeStamps.InterfaceModified;
        identChangeTypes |= IdentChangeTypes.BLTimestampMismatch;
      }

      // the following notification only need one simple update of the properties, on the other notifications they are simply discarded
      if (ReadOnly != ((IBlock)iecplObject).GetBlockAttribute(BlockAttribute.ReadOnly))
      {
        ReadOnly = !ReadOnly;
        identChangeTypes |= IdentChangeTypes.AddressChanged | IdentChangeTypes.SymbolNameChanged | IdentChangeTypes.SymbolCommentChanged |
                            IdentChangeTypes.GuardedChanged | IdentChangeTypes.WriteProtectedChanged | IdentChangeTypes.ExternalWriteAccessible |
                            IdentChangeTypes.HmiWriteAccessible | IdentChangeTypes.HmiVisible;
        IdentModifiedState |= IdentModified.Content3;
      }

      if (Unlinked != ((IBlock)iecplObject).GetBlockAttribute(BlockAttribute.Unlinked))
      {
        Unlinked = !Unlinked;
        identChangeTypes |= IdentChangeTypes.AddressChanged | IdentChangeTypes.SymbolNameChanged | IdentChangeTypes.SymbolCommentChanged |
                            IdentChangeTypes.GuardedChanged | IdentChangeTypes.WriteProtectedChanged | IdentChangeTypes.ExternalWriteAccessible |
                            IdentChangeTypes.HmiWriteAccessible | IdentChangeTypes.HmiVisible;
        IdentModifiedState |= IdentModified.Content4;
      }

      if (NonRetain != ((IBlock)iecplObject).GetBlockAttribute(BlockAttribute.NonRetain))
      {
        NonRetain = !NonRetain;
        identChangeTypes |= IdentChangeTypes.AddressChanged | IdentChangeTypes.SymbolNameChanged | IdentChangeTypes.SymbolCommentChanged |
                            IdentChangeTypes.GuardedChanged | IdentChangeTypes.WriteProtectedChanged | IdentChangeTypes.ExternalWriteAccessible |
                            IdentChangeTypes.HmiWriteAccessible | IdentChangeTypes.HmiVisible;
        IdentModifiedState |= IdentModified.Content6;
      }

      // Sent even when identChangeTypes is None; ExtendedChangeTypes here also carries the bits
      // raised by the setters above.
      myEventDispatcher.AddChangedIdent(this, NotificationType.ObjectModified, identChangeTypes);
      myEventDispatcher.AddChangedIdent(this, NotificationType.ObjectModified, ExtendedChangeTypes);
    }

    #endregion

    internal override bool CheckTimeStamps(IIECPLTimeStamps iecplTimestamps)
    {
      // Extends the base timestamp check with exact equality of InterfaceModified, unlike the
      // lower-precision comparison used on upload.
      return base.CheckTimeStamps(iecplTimestamps) &&
             iecplTimestamps.InterfaceModified == InterfaceModified;
    }
    public override IList<IIdent> GetIdents_ThisIdent_DependsOn(bool withIndexIdents)
    {
      // Adds the referenced type ident to the base dependencies, once, when the reference id is
      // nonzero and resolves.
      var resultList = base.GetIdents_ThisIdent_DependsOn(withIndexIdents);

      IIdent dbIdent = null;
      if (((IOperandPrivate)this).DataTypeReferenceId != 0)
      {
        dbIdent = BaseIdentManagerPrivate.Get(((IOperandPrivate)this).DataTypeReferenceId);
      }
      if (dbIdent != null && !resultList.Contains(dbIdent))
      {
        resultList.Add(dbIdent);
      }

      return resultList;
    }

    /// <summary>
    /// Aligns the data type reference with the instance DB's source block; returns true only when
    /// the reference was set or removed.
    /// </summary>
    internal bool UpdateRefIdRefType()
    {
      var sourceBlockCo = BlockObject.GetSourceBlockOfIDB(false);
      if (sourceBlockCo == null)
      {
        return RemoveDataTypeReference();
      }

      // The source block must be known in the cache; otherwise the reference is dropped.
      var foundType = IdentManagerInternalHelper.FindBlockInCache(BaseIdentManagerPrivate, sourceBlockCo, false);
      if (foundType == null)
      {
        return RemoveDataTypeReference();
      }

      // Symbolic and non-symbolic addressing => Reference could be set to symbolic one after upload
      // This might remove the reference again if we have instance blocks addressed numerically!
      if (((foundType.RefId < 0) != (RefId < 0)))
      {
        // E.g. foundType.RefId -3 and RefId 7 differ in sign, so the reference stays unchanged and
        // false is returned.
        return false;
      }

      // Already pointing at the found type, so nothing changes and false is returned.
      if (((IOperandPrivate)this).DataTypeReferenceId == foundType.RefId)
      {
        return false;
      }

      DataTypeReference = foundType;
      return true;
    }

    private bool RemoveDataTypeReference()
    {
      // No reference is set when the stored id is 0, so callers only see true for a real removal.
      if (DbBlockData.DataTypeReference == 0)
      {
        return false;
      }

      DataTypeReference = null;
      return true;
    }

    public override void Accept(IIdentVisitor tdv)
    {
      // Double dispatch to the visitor's DBBlock overload.
      tdv.Visit_DBBlock(this);
    }
  }
}
