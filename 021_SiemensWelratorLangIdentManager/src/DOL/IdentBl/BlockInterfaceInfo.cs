/*
 * Keeps one ident that records the interface of a called code block. It holds a reference to a
 * type operand, the block's call parameter list, three modification timestamps, the block class
 * and a creation id, all stored in a backing data object whose changed attributes are marked
 * dirty. CheckInternal compares the stored timestamps and parameter types with the live block and
 * records the result as flags in TempIdentState. AdaptInternal acts on those flags to refresh
 * timestamps and parameters and to merge duplicate idents. AdaptTriggeredByEventInternal does a
 * similar comparison when the referenced operand changes and reports change types to an event
 * dispatcher, while static helpers rebuild parameter lists from stored data and decide which
 * parameters need an actual value.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Linq;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.ObjectFrame.Notification;
  using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
  using Siemens.Welrator.Lang.Block.DOLExternal;
  using Siemens.Welrator.Lang.Block.DOLPrivate;
  using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
  using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
  using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
  using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
  using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Functional.Interfaces;
  using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
  using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
  using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
  using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
  using Siemens.Welrator.Lang.IdentManager.DOLInternal.Storage;
  using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
  using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
  using Siemens.Welrator.Lang.Model.Idents;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
  using Siemens.Welrator.PlcLanguages.BlockLogic;
  using Siemens.Welrator.PlcLanguages.Common;
  using Siemens.Welrator.PlcLanguages.IdentManager;
  using Siemens.Welrator.PlcLanguages.PLInterface;
  using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
  using Siemens.Welrator.PlcLanguages.Utilities;
  using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Enums;
  
  using PlcAreas = Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea;
  using PlcSections = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;
  using PlcTypes = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;

  /// <summary>
  /// The ident's data object is always used as a TempBlockInterfaceInfoData. Every setter writes
  /// through to it and marks its attribute dirty. The change-detecting setters also OR a flag into
  /// ExtendedChangeTypes.
  /// </summary>
  [DebuggerDisplay("[BlockInterfaceInfo] {Name}  refId={RefId}  state={IdentState}")]
  internal sealed class BlockInterfaceInfo : Ident, IBlockInterfaceInfoPrivate
    {
    /// <summary>
    /// Get the parameter infos of the block interface
    /// </summary>
    public List<IBlockParameterInfo> BlockParameterInfos
      {
      get
        { return this.BlockInterfaceInfoData.BlockParameterInfoList; }
      set
        {
        this.BlockInterfaceInfoData.BlockParameterInfoList = value;
        // The attribute is marked dirty on every assignment, even when the same list is assigned
        // back. UpdateIdPaths relies on that self-assignment to flag in-place edits of the
        // parameter infos.
        this.DirtyAttributes.SetDirty(BlockInterfaceInfoAttributes.BlockParameterInfo);
        }
      }
    
    /// <summary>
    /// Returns the TypeOperandRefId from the data object
    /// </summary>
    public int TypeOperandRefId 
      {
      get
        {
        // Only a non-temporary ident runs CheckForLinkToTemporaryIdent on the stored reference
        // before returning it. A temporary ident gets the id back unchecked.
        if (this.IsTemporaryIdent == false)
          {
          this.CheckForLinkToTemporaryIdent(this.BlockInterfaceInfoData.TypeOperandRefId);
          }
        return this.BlockInterfaceInfoData.TypeOperandRefId; 
        }
      set
        { 
        // There is no equality check here, so the attribute is marked dirty on every write, and no
        // extended change type is raised.
        this.BlockInterfaceInfoData.TypeOperandRefId = value;
        this.DirtyAttributes.SetDirty(BlockInterfaceInfoAttributes.TypeOperandRefId); 
        }
      }
    
    /// <summary>
    /// ParameterModified
    /// </summary>
    public DateTime ParameterModified                                                
      {                                                                       
      get                                                                     
        { return this.BlockInterfaceInfoData.ParameterModified; }                            
      set                                                                     
        {
        // The timestamp setters act only on a real change. Assigning the current value leaves
        // ExtendedChangeTypes and the dirty attributes untouched.
        if (this.BlockInterfaceInfoData.ParameterModified != value)                       
          {
          this.BlockInterfaceInfoData.ParameterModified = value;                          
          this.ExtendedChangeTypes |= ExtendedIdentChangeTypes.TimestampParameter;          
          this.DirtyAttributes.SetDirty(BlockInterfaceInfoAttributes.ParameterModified); 
          }
        }                                                                     
      }                                                                       
    
    /// <summary>
    /// StructureModified
    /// </summary>
    public DateTime StructureModified                                                
      {                                                                       
      get                                                                     
        { return this.BlockInterfaceInfoData.StructureModified; }                            
      set                                                                     
        {
        if (this.BlockInterfaceInfoData.StructureModified != value)                       
          {
          this.BlockInterfaceInfoData.StructureModified = value;                          
          this.ExtendedChangeTypes |= ExtendedIdentChangeTypes.TimestampStructure;               
          this.DirtyAttributes.SetDirty(BlockInterfaceInfoAttributes.StructureModified);         
          }
        }                                                                     
      }                                                                       
    
    /// <summary>
    /// InterfaceModified
    /// </summary>
    public DateTime InterfaceModified                                                
      {                                                                       
      get                                                                     
        { return this.BlockInterfaceInfoData.InterfaceModified; }                            
      set                                                                     
        {
        if (this.BlockInterfaceInfoData.InterfaceModified == value)                               
          {                                                                   
          return;                                                             
          }                                                                   
        this.BlockInterfaceInfoData.InterfaceModified = value;                                  
        this.ExtendedChangeTypes |= ExtendedIdentChangeTypes.TimestampInterface;                 
        this.DirtyAttributes.SetDirty(BlockInterfaceInfoAttributes.InterfaceModified);           
        }                                                                     
      }

    /// <summary>
    /// This cast assumes the IdentData passed to the constructor is a TempBlockInterfaceInfoData.
    /// Any other data object would raise InvalidCastException here.
    /// </summary>
    private TempBlockInterfaceInfoData BlockInterfaceInfoData
      {
      get
        { return (TempBlockInterfaceInfoData)this.IdentData; }
      }

    /// <summary>
    /// Get the TypeOperand of this ident
    /// </summary>
    public ITypeOperand TypeOperand
      {
      get
        {
        ITypeOperand typeOperand = null;
        // The id is resolved through the ident manager. If nothing is found, or the result is not
        // an ITypeOperand, the property yields null.
        var operand = this.BaseIdentManagerPrivate.Get(this.TypeOperandRefId);
        if (operand != null)
          {
          typeOperand = operand as ITypeOperand;
          }
        return typeOperand;
        }
      }

    /// <summary>
    /// Gets the Symbol Information-Request parameters of the typeOperand.
    /// </summary>
    /// <returns>The symbol information request flags</returns>
    public UInt16 GetSymbolInformationRequested()
      {
      var codeBlockOperand = this.TypeOperand as ICodeBlockOperand;
      // This yields 0 when the operand is missing or is not a code block operand, which
      // GetSymbolInfoPointer treats as "nothing requested".
      return codeBlockOperand == null ? (UInt16)0 : codeBlockOperand.SymbolInformationRequested;
      }

    /// <summary>
    /// Gets the piece of memory reserved for the symbol information request
    /// </summary>
    /// <returns>The pointer of the BlockInterfaceStorable object reserved for the request</returns>
    public Int32 GetSymbolInfoPointer()
      {
      this.EnsureNotInReadOnlyMode();
      
        // -1 marks "no request". A pointer is looked up only when some request flag is set.
        if (this.GetSymbolInformationRequested() == 0)
          {
          return -1;
          }
        return this.GetBlockInterfacePointer(TypeOfSymbolInformation.SymbolInformationRequested);
      }

    /// <summary>
    /// Gets the count of path elements requested as no optimized access access idpath
    /// </summary>
    /// <returns>The requested length of the access ID path</returns>
    public UInt32 GetCurrentNumberOfSymbolInformationPathRequested()
      {
      var codeBlockOperand = this.TypeOperand as ICodeBlockOperand;
      // The count is 0 when the operand is not a code block operand, and GetSymbolInfoPathPointer
      // then returns -1.
      return (UInt32)(codeBlockOperand == null ? 0 : codeBlockOperand.SymbolInformationPathRequested);
      }

    /// <summary>
    /// gets the piece of memory reserved for the symbol information path request
    /// </summary>
    /// <returns>The pointer of the BlockInterfaceStorable object reserved for the request</returns>
    public Int32 GetSymbolInfoPathPointer()
      {
      this.EnsureNotInReadOnlyMode();
      
        if (this.GetCurrentNumberOfSymbolInformationPathRequested() == 0)
          {
          return -1;
          }
        return this.GetBlockInterfacePointer(TypeOfSymbolInformation.SymbolInformationPathRequested);
      }

    /// <summary>
    /// Gets or sets the type of the block
    /// </summary>
    public BlockClass BlockType
      {
      get
        { return this.BlockInterfaceInfoData.BlockType; }
      set
        {
        // The change flag and dirty mark are raised only when the block class actually differs.
        if (this.BlockInterfaceInfoData.BlockType == value)
          {
          return;
          }
        this.BlockInterfaceInfoData.BlockType = value;
        this.ExtendedChangeTypes |= ExtendedIdentChangeTypes.BlockType;
        this.DirtyAttributes.SetDirty(BlockInterfaceInfoAttributes.BlockType); 
        }
      }

    /// <summary>
    /// Gets or sets the creationId of the referenced block
    /// </summary>
    public Int64 CreationId
      {
      get
        {
        return this.BlockInterfaceInfoData.CreationId;
        }
      set
        {
        // An unchanged creation id is ignored. A changed one raises TimestampCreationId in the
        // extended change types.
        if (this.BlockInterfaceInfoData.CreationId == value)
          {
          return;
          }
        this.BlockInterfaceInfoData.CreationId = value;
        this.ExtendedChangeTypes |= ExtendedIdentChangeTypes.TimestampCreationId;
        this.DirtyAttributes.SetDirty(BlockInterfaceInfoAttributes.CreationId);
        }
      }

    /// <summary>
    /// Fixes the business-logic kind of this ident. All stored values stay in the passed data
    /// object.
    /// </summary>
    internal BlockInterfaceInfo(TempBlockInterfaceInfoData tempBlockInterfaceInfoData) : base(tempBlockInterfaceInfoData)
      {
      this.IdentBl = IdentBusinessLogics.BlockInterfaceInfo;
      }

    /// <summary>
    /// Refreshes this ident from the called block, but only while its stored parameter and
    /// structure timestamps still match the block's. It throws when there is no type operand. It
    /// returns without change for an operand that is not a CodeBlockOperand, or for a missing or
    /// IsTRef block.
    /// </summary>
    internal override void AdaptFromOnline(Func<BlockClass, int, IIECPLObject> func)
      {
      if (this.TypeOperand == null)
        {
        throw new IdentManagerException("The TypeOperand of the CodeBlock can not be null in AdaptFromOnline.");
        }

      var codeBlockOperand = this.TypeOperand as CodeBlockOperand;
      if (codeBlockOperand == null)
        {
        return;
        }

      var block = codeBlockOperand.GetBlock();
      if (block == null || block.IsTRef)
        {
        return;
        }

      // If the block has no IECPL object, the null-object timestamps copy this ident's own values,
      // so both comparisons below match and the refresh goes ahead.
      var timeSTamps = this.GetTimeStampsOfBlock(this.GetCalledBlock());
      
      if (this.ParameterModified != timeSTamps.ParameterModified)
        {
        return;
        }

      if (this.StructureModified != timeSTamps.StructureModified)
        {
        return;
        }

      // The interface timestamp is adopted and the parameter list is rebuilt before the
      // business-logic object is looked up. So these two updates stand even when the lookup below
      // fails and the creation id and failsafe flag keep their old values.
      this.InterfaceModified = timeSTamps.InterfaceModified;
      this.UpdateParameters();

      var iecplObject = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(block) as IIECPLObject;

      if (iecplObject == null)
        {
        return;
        }
        
      this.CreationId = iecplObject.CreationID;
        
      // The cast to Workflow.IdentManager raises InvalidCastException if the ident manager is
      // another implementation.
      this.FailSafe = ((Workflow.IdentManager)this.BaseIdentManagerPrivate).IsFailsafeBlock(iecplObject as IBlock);
      }

    internal override void RemoveReferenceToOtherIdent()
      {
      // Dropping the reference goes through the setter, so the cleared id is also marked dirty.
      this.TypeOperandRefId = 0;
      }

    /// <summary>
    /// Only a reference equal to oldRefId is redirected. ReferenceOfBlockInterfaceInfo then makes
    /// the next AdaptInternal look for a duplicate ident on the same block.
    /// </summary>
    internal override void UpdateReference(int oldRefId, int newRefId)
      {
      if (TypeOperandRefId == oldRefId)
        {
        TypeOperandRefId = newRefId;
        this.IdentModifiedState |= IdentModified.ReferenceOfBlockInterfaceInfo;
        this.PostProcessDependencyChange(newRefId);
        }
      }

    /// <summary>
    /// Moves this ident's registration on the referenced code block operand from the old ref id to
    /// the new one. Nothing happens when the operand is missing or is not a CodeBlockOperand.
    /// </summary>
    internal override void UpdateInternalReferencesToThisIdent(int oldRefId, int newRefId)
      {
      var typeOperand = this.BaseIdentManagerPrivate.Get(TypeOperandRefId) as CodeBlockOperand;
      
      if (typeOperand == null)
        {
        return;
        }
      
      typeOperand.RemoveInternalReference(oldRefId);
      typeOperand.AddInternalReference(newRefId);
      }

    /// <summary>
    /// Works only on TempIdentState and IdentModifiedState, leaving the stored timestamps,
    /// parameters and creation id as they are. AdaptInternal later reads the flags set here.
    /// checkDeep forces the parameter type comparison even when the interface timestamp matches.
    /// </summary>
    internal override void CheckInternal(bool checkDeep = false)
      {
      var typeOperand = this.BaseIdentManagerPrivate.Get(TypeOperandRefId) as TypeOperand;

      // A missing, corrupt or runtime-blocked operand replaces the whole temporary state, dropping
      // every earlier flag, and ends the check.
      if (typeOperand == null || typeOperand.TempIdentState.HasFlag(IdentStates.IdentCorrupt) || typeOperand.TempIdentState.HasFlag(IdentStates.PreventRunTimeAccess))
        {
        // The operand's NeedsCorrectSymbolInformation flag is the only one carried over into the
        // corrupt state.
        if (typeOperand != null && typeOperand.TempIdentState.HasFlag(IdentStates.NeedsCorrectSymbolInformation))
          {
          this.TempIdentState = IdentStates.IdentCorrupt | IdentStates.NeedsCorrectSymbolInformation;
          return;
          }
        this.TempIdentState = IdentStates.IdentCorrupt;
        return;
        }

      // A usable operand clears both corruption flags before the other checks run.
      this.TempIdentState &= ~IdentStates.IdentCorrupt;
      this.TempIdentState &= ~IdentStates.NeedsCorrectSymbolInformation;

      var cb = typeOperand.GetBlock();

      // When the operand has no block, the block is searched by block type and number in the
      // external context, and only the first result is used.
      if (cb == null)
        {
        IdentStates identState;
        
        cb = IdentManagerInternalHelper.FindBlock(this.BaseIdentManagerPrivate.ExternalContext.ContextObject,
          this.BaseIdentManagerPrivate.HasOnlineParent, typeOperand.BlockType, 
          typeOperand.Number, false, false, out identState)[0];
        }
      
      // Stale unit states are removed first. Then the operand's invalid unit states are copied in
      // when it has a unit access violation, so this ident shows the operand's unit problems.
      this.TempIdentState = this.BaseIdentManagerPrivate.Context.UnitService.RemoveInvalidUnitStates(this.TempIdentState);
      
      if (this.BaseIdentManagerPrivate.Context.UnitService.ContainsUnitAccessViolation(typeOperand.TempIdentState))
        {
        this.TempIdentState &= ~IdentStates.None;
        this.TempIdentState |= this.BaseIdentManagerPrivate.Context.UnitService.ExtractInvalidUnitStates(typeOperand.TempIdentState);
        }

      // Each of the three timestamp flags is set on a mismatch and cleared on a match. With no
      // block at all, the null-object timestamps equal this ident's own, so all three are cleared.
      this.CheckTimeStampsAndSetTempIdentState(cb);
      
      if (!this.TempIdentState.HasFlag(IdentStates.ParameterModified))
        {
        // While the parameter timestamp matches, a stored parameter with a null or empty IdPath
        // marks BlockParameters, which makes AdaptInternal rebuild the list.
        if (this.BlockParameterInfos != null && BlockParameterInfos.Count > 0)
          {
          // Definitivly a workaround, we receive sometimes BlockParameterInfoList with elements with no idPath  
          if (BlockParameterInfos.Any(x => (x.IdPath?.Length ?? 0) == 0))
            {
            this.IdentModifiedState |= IdentModified.BlockParameters;
            }
          }
        }

      if (!this.TempIdentState.HasFlag(IdentStates.ParameterModified))
        {
        // A creation id of 0 marks the workaround flag. AdaptInternal then copies the block type
        // and creation id from the operand.
        if(this.CreationId == 0)
          {
          this.IdentModifiedState |= IdentModified.WorkaroundCreationIdOfCallInTempStateWasNull;
          }
        }


      // Parameter types are compared only when the parameter timestamp matches and either the
      // interface timestamp differed or a deep check was asked for. A mismatch adds
      // CallParametersModified.
      if (!this.TempIdentState.HasFlag(IdentStates.ParameterModified) && (this.TempIdentState.HasFlag(IdentStates.InterfaceModified) || checkDeep))
        {
        this.TempIdentState |= this.CheckBlockParameterInfoTypeNamesAndNumbersAndSetTempIdentState();
        }
      
      // A stored creation id of 0 never counts as a mismatch here. For example, stored 7 against
      // operand 42 is flagged, but stored 0 against 42 is not; that case goes through the
      // workaround flag instead.
      if (typeOperand.TempIdentState.HasFlag(IdentStates.CreationIdRemainsInvalid) || (typeOperand.CreationId != this.CreationId && this.CreationId != 0))
        {
        this.TempIdentState |= IdentStates.CreationIdRemainsInvalid;
        }

      // The anomaly flag mirrors the operand's: it is set when the operand has it and cleared
      // otherwise.
      if (typeOperand.TempIdentState.HasFlag(IdentStates.IdentModifiedByAnomaly))
        {
        this.TempIdentState |= IdentStates.IdentModifiedByAnomaly;
        }
      else
        {
        this.TempIdentState &= ~IdentStates.IdentModifiedByAnomaly;
        }
      }

    /// <summary>
    /// Applies the flags left by CheckInternal in a fixed order: timestamps, parameter rebuild,
    /// cross-target id path reset, creation id repair, then the duplicate merge. Merged idents are
    /// collected into mergedIdentList.
    /// </summary>
    internal override void AdaptInternal(IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList, bool adaptDeep = false)
      {
      var typeOperand = this.BaseIdentManagerPrivate.Get(this.TypeOperandRefId) as TypeOperand;

      // A missing operand overwrites IdentState with ReferencedIdentMissing and skips every later
      // step.
      if (typeOperand == null)
        {
        this.IdentState = IdentStates.ReferencedIdentMissing;
        this.ChangeTypes |= IdentChangeTypes.ShowStateLostFlag;
        return;
        }
        
      this.HandleTimeStampsInAdaptInternal();

      // The BlockParameters flag in IdentModifiedState is left set here. CallParametersModified is
      // cleared once it has been turned into change types.
      if (this.IdentModifiedState.HasFlag(IdentModified.BlockParameters) || this.TempIdentState.HasFlag(IdentStates.CallParametersModified))
        {
        this.UpdateParameters();
        
        if (this.TempIdentState.HasFlag(IdentStates.CallParametersModified))
          {
          this.TempIdentState &= ~IdentStates.CallParametersModified;
          this.ChangeTypes |= IdentChangeTypes.CallParametersModified;
          this.ExtendedChangeTypes |= ExtendedIdentChangeTypes.BlockType;
          }
        }

      if (this.BaseIdentManagerPrivate.Context.IdentManagerRoot.GetCrossTargetCopyFlag_OnIdentContainer()
              == CrossTargetCopyState.IdentContainerWasCopiedCrossingTargets && 
              this.TempIdentState.HasFlag(IdentStates.ParameterModified))
        {
        // After a copy across targets with a changed parameter timestamp, every stored IdPath
        // becomes an empty array rather than null.
        foreach (var bpi in this.BlockParameterInfos)
          {
          // Version compatibility: The SourceIdPath must not be set within its original ident manager to avoid "wrong addressing and (V1320 vs higher) compatibility issues
          ((IBlockParameterInfoPrivate)bpi).IdPath = new uint[0];
          }
        }

      // This fills in a creation id of 0, which CheckInternal flagged, along with the block type,
      // from the operand.
      if (this.IdentModifiedState.HasFlag(IdentModified.WorkaroundCreationIdOfCallInTempStateWasNull))
        {
        this.BlockType = typeOperand.BlockType;
        this.CreationId = typeOperand.CreationId;
        }

      // There are three outcomes. Equal ids clear the flag. If the ids differ and the parameter
      // timestamp matches, the operand's id is adopted and the reference is marked for the
      // duplicate check. If the ids differ and the parameter timestamp changed, the flag stays and
      // state loss is shown.
      if (this.TempIdentState.HasFlag(IdentStates.CreationIdRemainsInvalid))
        {
        if (this.CreationId == typeOperand.CreationId)
          {
          this.TempIdentState &= ~IdentStates.CreationIdRemainsInvalid;
          }
        else if (!this.TempIdentState.HasFlag(IdentStates.ParameterModified))
          {
          this.CreationId = typeOperand.CreationId;
          this.TempIdentState &= ~IdentStates.CreationIdRemainsInvalid;
          this.IdentModifiedState |= IdentModified.ReferenceOfBlockInterfaceInfo;
          }
        else
          {
          this.ChangeTypes |= IdentChangeTypes.ShowStateLostFlag;
          }
        }

      // The reference flag is cleared only when a duplicate was found and merged, so otherwise it
      // stays for a later pass.
      if (this.IdentModifiedState.HasFlag(IdentModified.ReferenceOfBlockInterfaceInfo))
        {
        var tempBlockInterfaceInfo = this.CheckForMultipleBlockInterfaceIdentOnReferencedBlock();
        if (tempBlockInterfaceInfo != null)
          {
          this.MergeIdent(tempBlockInterfaceInfo, mergedIdentList, true, true);
          this.IdentModifiedState &= ~IdentModified.ReferenceOfBlockInterfaceInfo;
          }
        }
      }
    
    /// <summary>
    /// Adopts only the operand's creation id. It acts only when CreationIdRemainsInvalid is the
    /// sole temporary flag, because the comparison is an exact equality and any extra bit makes it
    /// return None. CheckModules is returned only after the id was taken over.
    /// </summary>
    internal override SyntaxCheckReason AdaptCreationIdOnly()
      {
      if (this.TempIdentState != IdentStates.CreationIdRemainsInvalid)
        {
        return SyntaxCheckReason.None;
        }
      
      var typeOperand = this.BaseIdentManagerPrivate.Get(TypeOperandRefId) as TypeOperand;
      if (typeOperand == null)
        {
        return SyntaxCheckReason.None;
        }
      this.CreationId = typeOperand.CreationId;
      return SyntaxCheckReason.CheckModules;
      }

    public override void AdaptTriggeredByEventInternal(IIdent ident, IIdentEventDispatcher refEventDispatcher, IIdentEventDispatcher myEventDispatcher)
      {
      // The base handling runs first, so a deleted ident still gets it but nothing from this
      // class.
      base.AdaptTriggeredByEventInternal(ident, refEventDispatcher, myEventDispatcher);

      if (this.IsDeleted)
        {
        return;
        }
      
      IdentChangeTypes changeTypes = IdentChangeTypes.None;
      TypeOperand typeOperand = ident as TypeOperand;

      // An unusable operand replaces the state with IdentCorrupt. Notifications are posted only on
      // the transition into corruption, so an ident that is already corrupt posts nothing.
      if (typeOperand == null || typeOperand.IdentState.HasFlag(IdentStates.IdentCorrupt) || typeOperand.IdentState.HasFlag(IdentStates.PreventRunTimeAccess))
        {
        if ((this.IdentState & IdentStates.IdentCorrupt) == 0)
          {
          this.IdentState = IdentStates.IdentCorrupt;
          changeTypes |= IdentChangeTypes.ShowStateLostFlag;
          myEventDispatcher.AddChangedIdent(this, NotificationType.Change, changeTypes);
          myEventDispatcher.AddChangedIdent(this, NotificationType.Change, this.ExtendedChangeTypes);
          }
        return;
        }

      this.IdentState &= ~IdentStates.IdentCorrupt;

      // The returned change types tell the later steps whether the parameter or interface
      // timestamp moved.
      var iecplTimeStamps = this.GetTimeStampsOfBlock(this.GetCalledBlock());
      IdentChangeTypes timstampsChangeTypes = this.AdaptTimeStampsDuringEventing(iecplTimeStamps);

      changeTypes |= timstampsChangeTypes;

      //CommitIds handling
      bool parameterRefCommitIdJump = false;
      if (refEventDispatcher.ChangedIdents.ContainsKey(ident))
        {
        // This counts as a commit-id jump only when the operand's changes of interest are exactly
        // these five flags together. A subset or a superset does not count.
        parameterRefCommitIdJump = refEventDispatcher.ChangedIdents[ident].ChangesOfInterest == (IdentChangeTypes.Delete | IdentChangeTypes.Rename | IdentChangeTypes.ChangeCommitId | IdentChangeTypes.ShowStateLostFlag | IdentChangeTypes.ShowStateRestoredFlag);
        }

      // && binds tighter than ||, so this reads: jump, or (ids differ and the stored id is not 0).
      if (parameterRefCommitIdJump || typeOperand.CreationId != this.CreationId && this.CreationId != 0)
        {
        var codeBlockOperandReference = typeOperand as CodeBlockOperand;
        
        // The operand's creation id is adopted only when the ids really differ and both the
        // parameter and structure timestamps equal the operand's. In every other case, including a
        // jump with equal ids, the id is marked as remaining invalid.
        if (codeBlockOperandReference != null && typeOperand.CreationId != this.CreationId && CreationId != 0 && codeBlockOperandReference.ParameterModified == this.ParameterModified && codeBlockOperandReference.StructureModified == this.StructureModified)
          {
          this.CreationId = codeBlockOperandReference.CreationId;
          this.ChangeTypes |= IdentChangeTypes.ChangeCommitId;
          }
        else
          {
          this.IdentState &= ~IdentStates.None;
          this.IdentState |= IdentStates.CreationIdRemainsInvalid;
          }
       
       // State loss is reported whichever branch ran.
       changeTypes |= IdentChangeTypes.ShowStateLostFlag;
       }

      // Duplicates are looked for only when the operand was merged in this round of events.
      if (refEventDispatcher.MergedIdents.ContainsKey(ident))
        {
        var tempBlockInterfaceInfo = this.CheckForMultipleBlockInterfaceIdentOnReferencedBlock();
        if (tempBlockInterfaceInfo != null)
          {
          this.MergeIdent(tempBlockInterfaceInfo, myEventDispatcher);
          }
        }


      // Unit-state cleanup works on a copy. It is written back and reported only if it changed
      // something.
      var cleanupIdentState = this.IdentState;
      cleanupIdentState = this.BaseIdentManagerPrivate.Context.UnitService.RemoveInvalidUnitStates(cleanupIdentState);
      
      if (this.BaseIdentManagerPrivate.Context.UnitService.ContainsUnitAccessViolation(typeOperand.IdentState))
        {
        cleanupIdentState &= ~IdentStates.None;
        cleanupIdentState |= this.BaseIdentManagerPrivate.Context.UnitService.ExtractInvalidUnitStates(typeOperand.IdentState);
        }

      if (cleanupIdentState != this.IdentState)
        {
        this.IdentState = cleanupIdentState;
        changeTypes |= IdentChangeTypes.ShowStateLostFlag;
        }
      
      // A state that has become Nothing after clearing is normalised to None and reported.
      if (this.IdentState == IdentStates.Nothing)
        {
        this.IdentState = IdentStates.None;
        changeTypes |= IdentChangeTypes.ShowStateLostFlag;
        }

      // Parameter checks are skipped while the parameter timestamp differs or the creation id is
      // still invalid.
      if (!this.IdentState.HasFlag(IdentStates.ParameterModified) && !this.IdentState.HasFlag(IdentStates.CreationIdRemainsInvalid))
        {
        // If the interface moved without a parameter change, the stored types are compared with
        // the block's call parameters, and the list is rebuilt only on a mismatch.
        if (!timstampsChangeTypes.HasFlag(IdentChangeTypes.ParameterModified) && timstampsChangeTypes.HasFlag(IdentChangeTypes.InterfaceModified))
          {
          // Block is the not parametrized instance, we call presettings like changing the code block number, comment etc.. 
          var blockParameterInfoCheckState = this.CheckBlockParameterInfoTypeNamesAndNumbersAndSetTempIdentState();

          if (blockParameterInfoCheckState.HasFlag(IdentStates.CallParametersModified))
            {
            this.UpdateParameters();
            changeTypes |= IdentChangeTypes.CallParametersModified;
            this.ExtendedChangeTypes |= ExtendedIdentChangeTypes.BlockType;
            }
          }
        if(this.BlockParameterInfos != null && this.BlockParameterInfos.Count > 0)
          {
          // Definitivly a workaround, we receive sometimes BlockParameterInfoList with elements with no idPath  
          if (BlockParameterInfos[0].IdPath == null || BlockParameterInfos[0].IdPath.Length == 0)
            {
            this.UpdateParameters();
            }
          }
        }

      // The anomaly flag follows the operand's, and a change is reported as state loss.
      var finalIdentCorruptState = typeOperand.IdentState.HasFlag(IdentStates.IdentModifiedByAnomaly) ? this.IdentState.AddState(IdentStates.IdentModifiedByAnomaly) : this.IdentState.RemoveState(IdentStates.IdentModifiedByAnomaly);
      if (finalIdentCorruptState != this.IdentState)
        {
        this.IdentState = finalIdentCorruptState;
        changeTypes |= IdentChangeTypes.ShowStateLostFlag;        
        }

      // Two notifications are always posted at the end, one with the collected change types and
      // one with ExtendedChangeTypes, even when nothing changed.
      myEventDispatcher.AddChangedIdent(this, NotificationType.Change, changeTypes);
      myEventDispatcher.AddChangedIdent(this, NotificationType.Change, this.ExtendedChangeTypes);
      }

    public override IList<IIdent> GetIdents_ThisIdent_DependsOn(bool withIndexIdents)
      {
      var result = base.GetIdents_ThisIdent_DependsOn(withIndexIdents);
      var typeOperand = this.BaseIdentManagerPrivate.Get(TypeOperandRefId);
      // The type operand is added to the base dependency list at most once.
      if (typeOperand != null && !result.Contains(typeOperand))
        {
        result.Add(typeOperand);
        }
      return result;
      }

    public override string GetDisplay(IdentDisplayStringStrategies strategy)
      {
      // The display text comes from the referenced operand, and an empty string is returned when
      // the operand does not implement IIdentPrivate.
      if(this.TypeOperand is IIdentPrivate)
        {return ((IIdentPrivate) this.TypeOperand).GetDisplay(strategy);}

      return string.Empty;
      }

    /// <summary>
    /// Scans the idents that depend on the same code block operand and returns the first other
    /// BlockInterfaceInfo that passes IsMultipleBlockInterfaceInfoIdent, or null if none does.
    /// </summary>
    internal BlockInterfaceInfo CheckForMultipleBlockInterfaceIdentOnReferencedBlock()
      {
      var typeOperand = this.BaseIdentManagerPrivate.Get(TypeOperandRefId) as CodeBlockOperand;
      
      if (typeOperand == null)
        {
        return null;
        }

      foreach (var refId in typeOperand.IdentRefIDs_ThatAreDependendOn_ThisIdent)
        {
        var ident = this.BaseIdentManagerPrivate.Get(refId);
        var blockInterfaceInfo = ident as BlockInterfaceInfo;
        
        if (blockInterfaceInfo != null && this.IsMultipleBlockInterfaceInfoIdent(blockInterfaceInfo))
          {
          return blockInterfaceInfo;
          }
        }
      return null;
      }

    /// <summary>
    /// Two idents count as duplicates when they have different ref ids but the same operand,
    /// parameter and structure timestamps, creation id and parameter count. The interface timestamp
    /// and the parameter contents are not compared.
    /// </summary>
    internal bool IsMultipleBlockInterfaceInfoIdent(BlockInterfaceInfo blockInterfaceInfo)
      {
      return blockInterfaceInfo.RefId != this.RefId && blockInterfaceInfo.TypeOperandRefId == this.TypeOperandRefId && blockInterfaceInfo.ParameterModified == this.ParameterModified && blockInterfaceInfo.StructureModified == this.StructureModified && blockInterfaceInfo.CreationId == this.CreationId && blockInterfaceInfo.BlockParameterInfos.Count == this.BlockParameterInfos.Count;
      }

    /// <summary>
    /// The ParameterModified flag changes only on a transition. It is set when the timestamps
    /// differ and the flag is clear, and cleared when they match and the flag is set. The stored
    /// parameter timestamp itself is never adopted here, while the structure and interface
    /// timestamps are copied straight from the block.
    /// </summary>
    private IdentChangeTypes AdaptTimeStampsDuringEventing(IIECPLTimeStamps iecplTimestamps)
      {
      IdentChangeTypes changeTypes = IdentChangeTypes.None;

      if (this.ParameterModified != iecplTimestamps.ParameterModified && (this.IdentState & IdentStates.ParameterModified) == 0)
        {
        this.IdentState &= ~IdentStates.None;
        this.IdentState |= IdentStates.ParameterModified;
        changeTypes |= IdentChangeTypes.ShowStateLostFlag;
        }
      else if (this.ParameterModified == iecplTimestamps.ParameterModified && (this.IdentState & IdentStates.ParameterModified) != 0)
        {
        this.IdentState &= ~IdentStates.ParameterModified;
        if (this.IdentState == IdentStates.Nothing)
          {
          this.IdentState = IdentStates.None;
          }
          
        changeTypes |= IdentChangeTypes.ShowStateLostFlag;
        }

      if (this.StructureModified != iecplTimestamps.StructureModified)
        {
        this.StructureModified = iecplTimestamps.StructureModified;
        changeTypes |= IdentChangeTypes.ShowStateLostFlag;
        }

      if (this.InterfaceModified != iecplTimestamps.InterfaceModified)
        {
        this.InterfaceModified = iecplTimestamps.InterfaceModified;
        changeTypes |= IdentChangeTypes.InterfaceModified;
        }
        
      return changeTypes;
      }

    /// <summary>
    /// Updates the id path of all its block parameter infos. 
    /// </summary>
    public void UpdateIdPaths()
      {
      // Id paths stay untouched while the creation id is marked invalid in IdentState.
      if(this.IdentState.HasFlag(IdentStates.CreationIdRemainsInvalid))
        {return;}
      
      foreach (var currentInfo in this.BlockParameterInfos)
        {
        ((IBlockParameterInfoPrivate)currentInfo).UpdateIdPath();
        }

      // Assigning the list back goes through the setter, which marks the parameter attribute
      // dirty.
      this.BlockParameterInfos = this.BlockParameterInfos  ;// send notifications
      }

    /// <summary>
    /// Each flag is decided on its own. For example, if only the interface timestamp differs, only
    /// InterfaceModified is set and the other two are cleared.
    /// </summary>
    private void CheckTimeStampsAndSetTempIdentState(ICoreObject block)
      {
      var iecplTimeStamps = this.GetTimeStampsOfBlock(block);

      if (this.ParameterModified != iecplTimeStamps.ParameterModified)
        {
        this.TempIdentState |= IdentStates.ParameterModified;
        }
      else
        {
        this.TempIdentState &= ~IdentStates.ParameterModified;
        }

      if (this.StructureModified != iecplTimeStamps.StructureModified)
        {
        this.TempIdentState |= IdentStates.StructureModified;
        }
      else
        {
        this.TempIdentState &= ~IdentStates.StructureModified;
        }

      if (this.InterfaceModified != iecplTimeStamps.InterfaceModified)
        {
        this.TempIdentState |= IdentStates.InterfaceModified;
        }
      else
        {
        this.TempIdentState &= ~IdentStates.InterfaceModified;
        }
      }

    /// <summary>
    /// Structure and interface timestamps are adopted and their flags cleared. The parameter
    /// timestamp is never adopted: its temporary flag stays, and a change type is raised only when
    /// IdentState does not already carry ParameterModified.
    /// </summary>
    private void HandleTimeStampsInAdaptInternal()
      {
      var iecplTimeStamps = GetTimeStampsOfBlock(this.GetCalledBlock());

      if (this.TempIdentState.HasFlag(IdentStates.StructureModified))
        {
        this.StructureModified = iecplTimeStamps.StructureModified;
        this.TempIdentState &= ~IdentStates.StructureModified;
        this.ChangeTypes = ChangeTypes | IdentChangeTypes.ShowStateLostFlag;
        }

      if (this.TempIdentState.HasFlag(IdentStates.InterfaceModified))
        {
        this.InterfaceModified = iecplTimeStamps.InterfaceModified;
        this.TempIdentState &= ~IdentStates.InterfaceModified;
        this.ChangeTypes = ChangeTypes | IdentChangeTypes.InterfaceModified;
        }

      if (this.TempIdentState.HasFlag(IdentStates.ParameterModified) && !this.IdentState.HasFlag(IdentStates.ParameterModified))
        {
        this.ChangeTypes = ChangeTypes | IdentChangeTypes.ParameterModified;
        }
      }

    internal ICoreObject GetCalledBlock()
      {
      // This returns null when the operand is missing or is not a CodeBlockOperand.
      return (this.TypeOperand as CodeBlockOperand)?.GetBlock();
      }

    private IIECPLTimeStamps GetTimeStampsOfBlock(ICoreObject block)
      {
      // Without a block or IECPL object, a null object that copies this ident's own timestamps is
      // returned, so every comparison against it reports "unchanged".
      return (block == null ? null : IecplUtilities.GetIECPLObject(block)?.TimeStamps) ?? this.GetTimeStampNullObject();
      }

    private IIECPLTimeStamps GetTimeStampNullObject()
      {
      return new IecplTimeStampNullObject
        {
        InterfaceModified = this.InterfaceModified,
        ParameterModified = this.ParameterModified,
        StructureModified = this.StructureModified
        };
      }

    public bool HasMatchingTimestamps()
      {
      var iecplTimeStamps = this.GetTimeStampsOfBlock(this.GetCalledBlock());
      // Only the structure and parameter timestamps are compared. A changed interface timestamp
      // alone still counts as matching.
      return iecplTimeStamps.StructureModified == this.StructureModified && iecplTimeStamps.ParameterModified == this.ParameterModified;
      }

    /// <summary>
    /// Always assigns a new list. It is empty, not null, when the block is invalid or has no member
    /// data view. Each entry's required flag comes from IsParameterRequired, using the member's
    /// type class and section and the callee's type class.
    /// </summary>
    internal void UpdateParameters()
      {
      var parameters = new List<IBlockParameterInfo>();
      var enumeration = this.GetCallParametersOfBlockInterface();
      
      if (enumeration != null)
        {
        var typeClass = this.TypeOperand.Type.TypeClass;
        foreach (var member in enumeration)
          {
          // The section comparison relies on enum order. Sections up to
          // VirtualParameterWithProxyList, plus the two other proxy-list sections, abort the whole
          // rebuild with an exception, so no partial list is assigned.
          if (member.Section <= PlcSections.VirtualParameterWithProxyList || member.Section == PlcSections.ConstantWithProxyList || member.Section == PlcSections.ParameterWithProxyList)
            {
            throw new IdentManagerException("We got the IMember from the BIS-CallParameterNavigator, but the value of the IMember.Section is always invalid. Got section: " + member.Section + ", Parameter name: " + member.Name);
            }
          
          parameters.Add(new BlockParameterInfo(member, 
            IsParameterRequired(ImTypeFactory.CreateImTypeForMember(member).TypeClass,
            member.GetRemanenceForCompiler(), member.Section, typeClass), this));
          }
        }
      this.BlockParameterInfos = parameters;
      }

    private IEnumerable<IMember> GetCallParametersOfBlockInterface()
      {
      // An invalid block yields null, which callers treat as "no call parameters available".
      if(this.TypeOperand.GetBlock().IsInvalidCoreObject())
        { return null;}

      var memberDataView = this.TypeOperand.GetMemberDataView();
      if (memberDataView != null)
        {
        return memberDataView.CallParameters();
        }
      return null;
      }

    /// <summary>
    /// Walks the stored parameter infos and the current call parameters side by side in order. It
    /// returns CallParametersModified at the first pair whose type differs, and 0 when every pair
    /// matches or when no call parameters can be read.
    /// </summary>
    private IdentStates CheckBlockParameterInfoTypeNamesAndNumbersAndSetTempIdentState()
      {
      IdentStates tempIdentStateFlags = 0;

      var callParametersOfBlockInterface = this.GetCallParametersOfBlockInterface();

      if (callParametersOfBlockInterface == null)
        {
        return tempIdentStateFlags;
        }
      
      using (var enumeratorCallParametersOfBlockInterface = callParametersOfBlockInterface.GetEnumerator())
        {
        foreach (var blockParameterInfo in this.BlockParameterInfos)
          {
          enumeratorCallParametersOfBlockInterface.MoveNext();

          if (this.TypeNameAndNumberOfCallParametersAreNotEqual(blockParameterInfo, enumeratorCallParametersOfBlockInterface.Current))
            {
            tempIdentStateFlags |= IdentStates.CallParametersModified;
            break;
            }
          }
        }
      return tempIdentStateFlags;
      }

    private bool TypeNameAndNumberOfCallParametersAreNotEqual(IBlockParameterInfo blockParameterInfo, IMember current)
      {
      var imType = ImTypeFactory.CreateImTypeForMember(current);
      // A pair differs when either the type name or the type Rid differs.
      return blockParameterInfo.Type.Name != imType.Name || !(blockParameterInfo.Type.Rid == imType.Rid);
      }

    /// <summary>
    /// Rebuilds parameter infos from stored data. A null array gives null, not an empty list, and
    /// each entry is created without a parent, which SetParentOfBlockParameters fills in later.
    /// </summary>
    internal static List<IBlockParameterInfo> GetBlockParameterInfoList(ArrayOfBlockParameterInfos arrayOfBlockParameterInfoData)
      {
      if(arrayOfBlockParameterInfoData == null)
        {return null;}
        
      var result = new List<IBlockParameterInfo>();
      foreach (IBlockParameterInfoData blockParameterInfo in arrayOfBlockParameterInfoData)
        {
        result.Add(new BlockParameterInfo(blockParameterInfo.Name, 
          blockParameterInfo.GenericName, blockParameterInfo.Section.ToInterfaceSection(), 
          ImTypeFactory.CreateImTypeFromOperandSoftwareType(blockParameterInfo.Type), 
          blockParameterInfo.Area.ToInterfaceArea(), blockParameterInfo.IsRequired, 
          blockParameterInfo.Flags.ToInterfaceFlags(), blockParameterInfo.IdPath.GetUIntArray(), null));
        }
      return result;
      }

    private Int32 GetBlockInterfacePointer(TypeOfSymbolInformation bisPointer)
      {
      // -1 is returned for an operand that is not a code block operand, and also for an unknown
      // request kind.
      var operand = this.TypeOperand as ICodeBlockOperand;
        if (operand == null)
          {
          return -1;
          }
  
        var blockMemoryLayout = operand.GetMemberDataView().BlockMemoryLayout;
        switch (bisPointer)
          {
          case TypeOfSymbolInformation.SymbolInformationRequested:
            return blockMemoryLayout.SymbolInfoPointer;

          case TypeOfSymbolInformation.SymbolInformationPathRequested:
            return blockMemoryLayout.SymbolInfoPathPointer;
          }

        return -1;
      }
    
    /// <summary>
    /// For example, a callee of class S7_ANY makes every parameter required, and a VARIANT operand
    /// is always required. An INT in the Output area is not required, and Input or InOut parameters
    /// are decided by IsActualParameterRequired.
    /// </summary>
    internal static bool IsParameterRequired(PlcTypes opType, PlcAreas area, PlcSections section, PlcTypes calleeType)
      {
      if (calleeType == PlcTypes.S7_ANY || calleeType == PlcTypes.HW_ANY)
        {
        return true;
        }
  
      if (opType == PlcTypes.VARIANT || opType == PlcTypes.POINTER || opType == PlcTypes.ANY)
        {
        return true;
        }
  
      if (area == PlcAreas.InOut || area == PlcAreas.Input)
        {
        if (IsActualParameterRequired(section, opType))
          {
          return true;
          }
        }

      return false;
      }

      /// <summary>
      /// For example, a STRING in ConstantParameter is required but a STRING in any other section
      /// is not, a BLOCK_FC is required in every section, and a system data type is required only
      /// as a constant parameter. All other types are not required.
      /// </summary>
      private static bool IsActualParameterRequired(PlcSections sec, PlcTypes type)
        {
        switch (type)
          {
          case PlcTypes.UDT:
          case PlcTypes.ARRAY:
          case PlcTypes.STRING:
          case PlcTypes.STRING_VARSIZE:
          case PlcTypes.POINTER:
          case PlcTypes.ANY:
          case PlcTypes.STRUCT:
          case PlcTypes.HARDWARE_DATA_TYPE:
          case PlcTypes.END_OF_LIST_MARKER:
            return sec == PlcSections.ConstantParameter;
  
          case PlcTypes.BLOCK_FB:
          case PlcTypes.BLOCK_FC:
          case PlcTypes.DB_BLOCK_FB:
            return true;

          default:
            if (type.IsSystemDataType())
              {
              return sec == PlcSections.ConstantParameter;
              }
            break;
          }

        return false;
        }

    /// <summary>
    /// Links each stored parameter info back to this ident. A null list is left alone, which covers
    /// the null that GetBlockParameterInfoList returns for missing data.
    /// </summary>
    public void SetParentOfBlockParameters()
      {
      if (this.BlockParameterInfos == null)
        {return;}
        
      foreach (var blockParameterInfo in this.BlockParameterInfos)
        {
        ((IBlockParameterInfoPrivate) blockParameterInfo).SetParentBlockInterfaceInfo(this);
        }
      }

    /// <summary>
    /// Double dispatch: the visitor receives this ident through its BlockInterfaceInfo-specific
    /// overload.
    /// </summary>
    public override void Accept(IIdentVisitor tdv)
      {tdv.Visit_BlockInterfaceInfo(this);}
    }
}
