/*
 * Represents an ident that reaches a block through its type operand, the block ident whose
 * reference id is kept in the temporary data. Checking, adapting, undo, offsets, member root and
 * block lookup are forwarded to a BlockAccessImplementation, which the constructor creates with
 * this instance. The main local logic reacts to events from a DepDBBlock or DataTypeBlock ident.
 * It copies a renamed block name into the first access object, may merge this ident into an
 * existing ident with the same path, and carries usage changes over. It then recomputes
 * TempIdentState and IdentState and reports the changes to the event dispatcher. Location edits
 * first reject read-only mode and then run inside an ident manager transaction.
 */
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DACPrivate;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.ObjectFrame;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Resources;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    /// <summary>
    /// Ident data is a TempBlockAccessData, which adds the type operand reference id to the storage
    /// data. Subclasses can override AdaptAbsoluteAccess, CheckTimeStamps and RecheckIdent to
    /// change the shared behaviour.
    /// </summary>
    internal abstract class BlockAccess : 
        SimaticStorage, 
        Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IBlockAccess,
        IBlockAccessImpl
    {
        /// <summary>
        /// The helper holds this instance as its back reference. Replacing it through the internal
        /// setter redirects every call that is forwarded to it.
        /// </summary>
        internal BlockAccessImplementation GeneralBlockAccessImpl
        {
            get;
            set;
        }

        /// <summary>
        /// Hides the base property by casting IdentData. This works as long as IdentData is a
        /// TempBlockAccessData, which is what the constructor receives and what GetTempData
        /// produces.
        /// </summary>
        protected new TempBlockAccessData BlockAccessData
        {
            get { return (TempBlockAccessData)IdentData; }
        }

        internal BlockAccess( TempBlockAccessData tempBlockAccess )
            : base( tempBlockAccess )
        {
            GeneralBlockAccessImpl = new BlockAccessImplementation( this );
        }

        #region IBlockAccess Members

        /// <summary>
        /// Sets NameCheckRequired when the first access object's name differs from the type
        /// operand's name, or when the operand itself needs a name check. For example, with access
        /// object "A" and operand "B" the flag is set. If NoContext is also set, the ident is
        /// marked as modified by its type operand. LocalDependencies on the operand are carried
        /// over.
        /// </summary>
        public void CheckTypeOperandNameInAccessObject( TypeOperand typeOperand )
        {
            if ( this.AccessObjects != null &&
                this.AccessObjects.Length >= 1 )
            {
                if ( !this.AccessObjects[ 0 ].Name.Equals( typeOperand.Name ) ||
                    ( typeOperand.TempIdentState & IdentStates.NameCheckRequired ) != 0 )
                {
                    this.TempIdentState |= IdentStates.NameCheckRequired;
                }
            }

            // Uses the state after the step above, so a mismatch found there already counts here.
            if ( ( this.TempIdentState & IdentStates.NoContext ) != 0 &&
                 ( this.TempIdentState & IdentStates.NameCheckRequired ) != 0 )
            {
                this.IdentModifiedState |= IdentModified.TypeOperand;
            }

            if ( ( typeOperand.IdentModifiedState & IdentModified.LocalDependencies ) == IdentModified.LocalDependencies )
            {
                this.IdentModifiedState |= IdentModified.LocalDependencies;
            }
        }

        /// <summary>
        /// Reference id of the block type operand. GetBlockIdent resolves it through the ident
        /// manager.
        /// </summary>
        public int BlockIdentRefID
        {
            get 
            {
                return this.BlockAccessData.TypeOperandRefID; 
            }
            internal set
            {
                // For a persistent ident, the new target is passed to CheckForLinkToTemporaryIdent
                // before it is stored.
                if ( !IsTemporaryIdent )
                {
                    this.CheckForLinkToTemporaryIdent( value );
                }
                
                this.BlockAccessData.TypeOperandRefID = value;
                // Records the reference change among this ident's dirty attributes.
                this.DirtyAttributes.SetDirty(DACPrivate.DataAbstraction.BlockAttributes.BlockIdentRefId);
            }
        }

        public Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates ValidateUnitAccessOfTypeOperand(
            Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject blockObject, 
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates initialIdentState)
        {
            // Leaves unit validation entirely to the context's unit service.
            return m_IdentManager.Context.UnitService.ValidateUnitAccess(blockObject, initialIdentState);
        }

        public Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates GetTempIdentStateIfNoTypeOperandExists()
        {
            // Returns NoTypeOperand regardless of the ident's own state.
            return Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.NoTypeOperand;
        }

        public ITypeOperand GetBlockIdent()
        { 
            // The explicit cast passes a null result through unchanged. A resolved ident that is
            // not an ITypeOperand makes the cast throw.
            return (ITypeOperand)((IIdent)this).IdentManager.Get( BlockIdentRefID );
        }

        public virtual bool CheckTimeStamps( IIECPLTimeStamps iecplTimestamps )
        {
            // The block ident is handed over only when it is a data type block; otherwise null is
            // passed.
            return GeneralBlockAccessImpl.CheckTimeStampsOfDataTypeBlock( iecplTimestamps, GetBlockIdent() as IDataTypeBlock );
        }

        public Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates CheckTypeOperand(Ident typeOperand)
        {
            return GeneralBlockAccessImpl.CheckTypeOperand(typeOperand);
        }

        public void AdaptTypeOperandName( TypeOperand typeOperand, 
            IList<IIdent> adaptedIdentList, 
            IList<IIdent> mergedIdentList )
        {
            // The rename needs an access object to work on.
            if ( ( this.AccessObjects == null ) ||
                    ( this.AccessObjects.Length == 0 )
               )
                return;            

            // The name is copied only when it differs and the ident was marked as modified by its
            // type operand, which CheckTypeOperandNameInAccessObject does for an ident without
            // context.
            if ( this.AccessObjects[ 0 ].Name == typeOperand.Name ||
                ( this.IdentModifiedState & IdentModified.TypeOperand ) == 0
               )
                return;
            ((AccessObject)AccessObjects[ 0 ]).Name = typeOperand.Name;
            // After the rename this ident may share its path with another ident, so the merge
            // check runs before the change flags are set.
            CheckForMergeAfterNameChange(adaptedIdentList, mergedIdentList, false);
            // Assigning the array to itself makes the property setter run again after its first
            // element was changed in place.
            AccessObjects = AccessObjects;
            ChangeTypes |= IdentChangeTypes.Name;
            ExtendedChangeTypes|= ExtendedIdentChangeTypes.AccessObjects;
        }

        /// <summary>
        /// By default the recheck always succeeds; subclasses can override it.
        /// </summary>
        public virtual bool RecheckIdent(bool eventing)
        {
            return true;
        }      
    
        #endregion

        public void AdaptIdent( IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList )
        {
            this.Adapt( adaptedIdentList, mergedIdentList, false );
        }

        /// <summary>
        /// An ident with context reports every change and also flags the state of idents to
        /// compile. An ident without context reports only state changes.
        /// </summary>
        public IdentChangeTypes GetIdentChangeTypeForIdentWithoutMemberDuringEventing( IdentChangeTypes identChange )
        {
            if ( !IdentState.HasFlag( IdentStates.NoContext ) )
            {
                identChange |= IdentChangeTypes.AllChanges;
                ExtendedChangeTypes |= ExtendedIdentChangeTypes.StateOfIdentsToCompile;
            }
            else
            {
                identChange |= IdentChangeTypes.AllIdentStatesChanged;
            }

            return identChange;
        }

        /// <summary>
        /// The type class comes from the second access object, the one after the block name. With
        /// fewer than two access objects the result is BadVector.
        /// </summary>
        public override TypeClass TopType
        {
            get
            {
                if ( this.AccessObjects != null && 
                     this.AccessObjects.Length > 1 )
                    return this.AccessObjects[ 1 ].Type.TypeClass;
                return TypeClass.BadVector;
            }
        }

        #region internal methods

        internal override void CheckInternal( bool checkDeep = false)
        {
            GeneralBlockAccessImpl.CheckIdent( checkDeep );
        }

        internal override void AdaptInternal( IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList, bool adaptDeep = false )
        {
            GeneralBlockAccessImpl.AdaptIdent( adaptedIdentList, mergedIdentList, adaptDeep );
        }

        /// <summary>
        /// Revalidates unit access against the block ident, using NoState when there is none. A
        /// NoState result becomes Unchecked, so the ident never ends up stateless. Both states are
        /// updated and both change sets are reported only when the state actually differs.
        /// </summary>
        public override void AdaptTriggeredByEvent( IList<NotificationChangeTypes> changes, IIdentEventDispatcher myEventDispatcher )
        {
            TypeOperand blockIdent = GetBlockIdent() as TypeOperand;
            IdentStates validIdentState = GeneralBlockAccessImpl.ValidateUnitAccess( blockIdent, null == blockIdent ? IdentStates.NoState : blockIdent.IdentState, this, this.IdentState );
            if ( IdentStates.NoState == validIdentState )
            {
                validIdentState = IdentStates.Unchecked;
            }
            if ( validIdentState != IdentState )
            {
                IdentState = validIdentState;
                TempIdentState = validIdentState;
                myEventDispatcher.AddChangedIdent( this, NotificationType.ChangedFromCompiler, IdentChangeTypes.AllIdentStatesChanged );
                myEventDispatcher.AddChangedIdent( this, NotificationType.ChangedFromCompiler, ExtendedChangeTypes );
            }
        }

        public override void AdaptTriggeredByEventInternal( IIdent ident, IIdentEventDispatcher refEventDispatcher, 
                                                           IIdentEventDispatcher myEventDispatcher )
        {
            // The base handling runs before this ident collects its own changes.
            base.AdaptTriggeredByEventInternal( ident, refEventDispatcher, myEventDispatcher );

            IdentChangeTypes changeTypes = IdentChangeTypes.None;

            // remember my own old data
            TempIdentState |= IdentState;

            // The helper's change types are merged into the set that is reported at the end.
            changeTypes |= GeneralBlockAccessImpl.ExecuteAdaptTriggeredByEventInternal( ident, refEventDispatcher,
                                                                                       myEventDispatcher );
            // If the helper deleted this ident, nothing further is adapted or reported.
            if ( IsDeleted )
            {
                return;
            }

            // every block access depends on type operand, ident state dependent on block ident
            if ( ident.GetType() == typeof (DepDBBlock) || ident.GetType() == typeof (DataTypeBlock) )
            {
                TypeOperand blockIdent = GetBlockIdent() as TypeOperand;
                bool hasBlockChanged = false;
                if ( blockIdent != null )
                {
                    bool hasNoContext = blockIdent.IdentState.HasFlag( IdentStates.NoContext );
                    bool isUnitChecked = blockIdent.IdentState.HasFlag( IdentStates.UnitChecked );
                    bool isSpecificIdentChanged = refEventDispatcher.ChangedIdents.ContainsKey( ident );

                    // Only a block ident that has context, is not unit-checked and is listed among
                    // the referencing dispatcher's changed idents is processed. The ContainsKey
                    // check guards the dictionary lookup on the next line.
                    if ( ( hasNoContext == false ) && ( isUnitChecked == false ) && isSpecificIdentChanged )
                    {
                        IdentChangeTypes refChangeTypes = refEventDispatcher.ChangedIdents[ ident ].ChangesOfInterest;

                        if ( ( refChangeTypes & IdentChangeTypes.Name ) == IdentChangeTypes.Name )
                        {
                            // name change for block type operatnd changes the ident name, too
                            if ( this.AccessObjects != null && this.AccessObjects.Length > 0 && this.AccessObjects[ 0 ].Name != blockIdent.Name )
                            {
                                ((AccessObject)AccessObjects[ 0 ]).Name = blockIdent.Name;
                                AccessObjects = AccessObjects;
                                changeTypes |= IdentChangeTypes.Name;
                                ExtendedChangeTypes |= ExtendedIdentChangeTypes.AccessObjects;
                                ((IIdentAdministrationFacade)IdentDictionaryFacade).Remove(this);
                                // This ident was just removed from the dictionary, so looking up
                                // its new path finds only other idents. If one exists, it absorbs
                                // this ident, the merge is reported, references are updated and
                                // processing stops. Otherwise this ident is added back under its
                                // new name.
                                IBaseAccessObject[] accessObjects = AccessObjects;
                                PathElement[] elements = IdentManagerStaticHelper.AccessObjects2PathElements(accessObjects);
                                var identToMerge = GetIdentToMerge( elements, Scope, AccessModifier ) as Ident;
                                if (identToMerge != null && identToMerge.RefId != RefId )
                                {
                                    identToMerge.MergeIdent( this, new List<IIdent>(), true, true );
                                    myEventDispatcher.AddMergedIdents( this, identToMerge, NotificationType.ChangedFromCompiler );
                                    UpdateInternalReferences( myEventDispatcher );
                                    return;
                                }
                                ((IIdentAdministrationFacade)IdentDictionaryFacade).Add(this); 
                            }
                            // Local dependencies on the block ident report a name change even when
                            // the access object name was already equal.
                            if ( null != this.AccessObjects && ( blockIdent.IdentModifiedState & IdentModified.LocalDependencies ) == IdentModified.LocalDependencies )
                            {
                                changeTypes |= IdentChangeTypes.Name;
                                ExtendedChangeTypes |= ExtendedIdentChangeTypes.AccessObjects;
                            }
                        }

                        // Usage changes are carried over only when the block change is neither a
                        // full change nor a full state change, since those are reported through
                        // other flags.
                        if ( ( refChangeTypes & IdentChangeTypes.AllChanges ) != IdentChangeTypes.AllChanges &&
                             ( refChangeTypes & IdentChangeTypes.AllIdentStatesChanged ) != IdentChangeTypes.AllIdentStatesChanged &&
                             ( refChangeTypes & IdentChangeTypes.Usage ) == IdentChangeTypes.Usage )
                        {
                            changeTypes |= IdentChangeTypes.Usage;
                            ExtendedChangeTypes |= ExtendedIdentChangeTypes.IdentData;
                            // check access objects
                            if ( null == this.AccessObjects || this.AccessObjects.Length == 0 )
                            {
                                // Without access objects, AdaptAbsoluteAccess fills this list.
                                IList<IIdent> mergedIdentList = new List<IIdent>();
                                AdaptAbsoluteAccess( blockIdent, mergedIdentList );

                                // The list holds pairs: the even index is the ident to keep and
                                // the next entry is its match. Each match is reported as merged
                                // into its partner and then deleted.
                                for ( int i = 0; i < mergedIdentList.Count; i += 2 )
                                {
                                    IIdent refIdent = mergedIdentList[ i ];
                                    var matchingIdent = mergedIdentList[ i + 1 ] as Ident;
                                    myEventDispatcher.AddMergedIdents( matchingIdent, refIdent, NotificationType.ChangedFromCompiler );
                                    ((DOL.Workflow.IdentManager)BaseIdentManagerPrivate).DeleteIdent( matchingIdent, true );
                                }

                                // Changes recorded on the ident during the absolute-access
                                // adaptation are added to the reported set.
                                if ( ( ChangeTypes != IdentChangeTypes.None ) )
                                {
                                    changeTypes |= ChangeTypes;
                                }
                            }
                            else
                            {
                                // With access objects present, adaptation is forwarded with a
                                // request for a usage check.
                                GeneralBlockAccessImpl.AdaptPerCheckAdapt( blockIdent, myEventDispatcher, IdentStates.UsageCheckRequired );
                            }
                        }
                    }

                    // Read for any existing block ident, even when the conditions above skipped
                    // processing.
                    hasBlockChanged = blockIdent.IdentState.HasFlag(IdentStates.BlockChanged);
                }

                // handle the unit state
                if ( ( TempIdentState & IdentStates.NoContext ) != 0 )
                {
                    // Without context, every flag except NoContext and the unit states is cleared.
                    TempIdentState = IdentStates.NoContext | IdentStatesExtensions.UnitStates( TempIdentState );
                }

                // BlockChanged mirrors the block ident. When there is no block ident, the flag is
                // cleared.
                if ( hasBlockChanged )
                {
                    TempIdentState |= IdentStates.BlockChanged;
                }
                else
                {
                    TempIdentState &= ~IdentStates.BlockChanged;
                }

                // Unchecked survives only on its own, so Unchecked plus BlockChanged becomes
                // BlockChanged. The next step turns an empty state into Unchecked.
                if ( TempIdentState != IdentStates.Unchecked )
                {
                    TempIdentState &= ~IdentStates.Unchecked;
                }

                if ( TempIdentState == IdentStates.NoState )
                {
                    TempIdentState = IdentStates.Unchecked;
                }

                // change type will always be set, to keep symbol, type data and other block access related things up to date
                if ( IdentState != TempIdentState )
                {
                    // The reported change set is extended only when the state really changed.
                    IdentState = TempIdentState;
                    changeTypes |= IdentChangeTypes.AllIdentStatesChanged;
                }
        
                // For every DepDBBlock or DataTypeBlock event, references are updated and both
                // change sets are passed to the dispatcher, whether or not anything was added to
                // them.
                UpdateInternalReferences( myEventDispatcher );
                myEventDispatcher.AddChangedIdent( this, NotificationType.ChangedFromCompiler, changeTypes );
                myEventDispatcher.AddChangedIdent( this, NotificationType.ChangedFromCompiler, ExtendedChangeTypes );
            }
            
            // Runs for any triggering ident. A locally modified ident that has a type operand is
            // adapted again without requesting a specific check.
            TypeOperand typeOperand2 = GetBlockIdent() as TypeOperand;

            if ( IdentModifiedState.HasFlag( IdentModified.Local ) && typeOperand2 != null )
            {
                GeneralBlockAccessImpl.AdaptPerCheckAdapt( typeOperand2, myEventDispatcher, IdentStates.NoState );
                UpdateInternalReferences( myEventDispatcher );
            }
        }

        internal override void UndoTriggeredByEventInternal( IIdent ident, IIdentEventDispatcher refEventDispatcher, 
                                                            IIdentEventDispatcher myEventDispatcher )
        {
            // Base undo runs before the helper's undo.
            base.UndoTriggeredByEventInternal( ident, refEventDispatcher, myEventDispatcher );
            GeneralBlockAccessImpl.ExecuteUndoTriggeredByEventInternal( ident, refEventDispatcher, myEventDispatcher );
        }

        internal override bool UpdateOffsets( IMember member )
        {
            return GeneralBlockAccessImpl.UpdateOffsets( member );
        }

        public override void AddLocation( CrossRefLocation xrefLocation, bool exchangeXref )
        {
            // Read-only mode is rejected before the transaction opens, so no transaction is
            // started for a refused edit.
            EnsureNotInReadOnlyMode();

            using ( BaseIdentManagerPrivate.Transaction() )
            {
                base.AddLocation(xrefLocation, exchangeXref);
            }
        }

        public override void DeleteLocation( CrossRefLocation xRefLocation )
        {
            // Same order as AddLocation: the read-only check comes first, then the base deletion
            // runs inside a transaction.
            EnsureNotInReadOnlyMode();

            using ( BaseIdentManagerPrivate.Transaction() )
            {
                base.DeleteLocation(xRefLocation);
            }
        }

        /// <summary>
        /// Does nothing by default. It is called only when there are no access objects. Overrides
        /// append keep-and-match pairs to the list, and the event handler merges and deletes them.
        /// </summary>
        internal virtual void AdaptAbsoluteAccess( TypeOperand typeOperand, IList<IIdent> mergedIdentList )
        {
        }

        internal override void CopyDataFrom( Ident sourceIdent )
        {
            base.CopyDataFrom( sourceIdent );
            // Runs after the base copy, so it works on the copied access objects.
            SetSimaticStorageIdentAtAccessObjects();
        }

        public override IList<IIdent> GetIdents_ThisIdent_DependsOn(bool withIndexIdents)
        {
            IList<IIdent> identList = base.GetIdents_ThisIdent_DependsOn(withIndexIdents);

            // add the block ident, if any exists
            ITypeOperand typeOperand = GetBlockIdent();
            if ( null != typeOperand )
            {
                if ( !identList.Contains( typeOperand ) )
                {
                    identList.Add( typeOperand );
                }
            }

            return identList;
        }

        protected override object GetTempData()
        {
            // Combines the block reference id with the base snapshot. This matches the cast that
            // BlockAccessData relies on.
            return new TempBlockAccessData( BlockIdentRefID, base.GetTempData() as TempSimaticStorageData );
        }

        internal override void UpdateInternalReferencesToThisIdent(int oldRefId, int newRefId)
        {
            // Within one transaction, the block ident's internal reference is moved from the old
            // id to the new one. Without a block ident, only the base update takes effect.
            using ( BaseIdentManagerPrivate.Transaction() )
            {
                base.UpdateInternalReferencesToThisIdent(oldRefId, newRefId);
                // handle type operand
                TypeOperand blockIdent = GetBlockIdent() as TypeOperand;
                if ( blockIdent == null )
                {
                    return;
                }
                blockIdent.RemoveInternalReference(oldRefId);
                blockIdent.AddInternalReference(newRefId);   
            }
        }

        #endregion

        internal override IMemberDataView GetMemberRoot()
        {
            return GeneralBlockAccessImpl.GetMemberRoot();
        }

        public override ICoreObject GetBlock()
        {
            return GeneralBlockAccessImpl.GetBlock();
        }

        internal override AccessPathLookupInformation AccessObjects2NavigationPathParts(out bool invalidIndex)
        {
            return IdentManagerInternalHelper.AccessObjects2AccessPath(this.AccessObjects, true, out invalidIndex, BaseIdentManagerPrivate);
        }

        /// <summary>
        /// Resolves the block's IECPL object from the block ident. Without a block ident, the
        /// member's compiler remanence is used.
        /// </summary>
        internal static ParameterArea GetRemanence(IMember member, TypeOperand blockIdent)
        {
            if (blockIdent != null)
            {
                return GetRemanence(member, IecplUtilities.GetIECPLObject(blockIdent.GetBlock()));
            }

            return MemberUtilities.GetRemanenceForCompiler(member);
        }

        internal static ParameterArea GetRemanence(IMember member, IIECPLObject block)
        {
            // A block using OPN data block technology gives ExtendedRetained for every member. A
            // null block or any other technology falls back to the member's compiler remanence.
            if (block != null && InstanceDBUtil.GetDataBlockTechnology(block) == DataBlockTechnology.OPN)
            {
                return ParameterArea.ExtendedRetained;
            }

            else return MemberUtilities.GetRemanenceForCompiler(member);
        }
    }
}
