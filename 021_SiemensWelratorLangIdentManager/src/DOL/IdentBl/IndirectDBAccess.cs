/*
 * Re-targets a global data-block access after an online upload, and keeps an indirect data-block
 * access in step with the interface-access ident it points to. GlobalAccessOnlineAdaption works on
 * one GlobalAccess and tries, in this order, to keep it, relink it to the member now at its
 * address, reduce it to plain offset and width, or drop only its id path. IndirectDBAccess stores
 * the ref id of an interface-access ident, derives its own state flags from that ident during
 * check and adapt, merges with an equal-looking indirect access, and turns change and undo events
 * from the referenced ident into notifications on its own dispatcher.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DAC;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.IdentManager.IECOperand;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    #region GlobalAccessOnlineAdaption

    /// <summary>
    /// Rewrites the attributes of the single GlobalAccess given to the constructor in place; it has
    /// no result of its own.
    /// </summary>
    internal class GlobalAccessOnlineAdaption
    {
        private readonly GlobalAccess m_GlobalAccess;
        /// <summary>
        /// Stored only once AdaptFromOnline gets past the PLC check, and handed on unchanged to a
        /// GlobalAccess found with the same structure path.
        /// </summary>
        private System.Func<BlockClass, int, Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject> m_BlockLookupMethod;

        public GlobalAccessOnlineAdaption(GlobalAccess globalAccess)
        {
            m_GlobalAccess = globalAccess;
        }

        /// <summary>
        /// Each step ends the method once it applies, so at most one kind of change is made; on a
        /// Plus PLC nothing is touched and func is not stored.
        /// </summary>
        public void AdaptFromOnline(System.Func<BlockClass,int , Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject> func)
        {
            if (m_GlobalAccess.BaseIdentManagerPrivate.PLC.IsPlusPLC) return;
            
            m_BlockLookupMethod = func;
            
            // Offset and bit size both still match the linked member, so the access is kept as it
            // is.
            if (LinkedMemberMatchesOriginAddress()) return;

            IMember linkedMember = m_GlobalAccess.GetMemberByAddress();
            if (linkedMember != null)
            {
                AdaptToNewMemberOnUpload(linkedMember);
                return;
            }

            // Only BYTE, WORD, DWORD and LWORD widths fall back to absolute access; any other
            // width only loses its id path below.
            if (WidthCanBeUsedForAbsoluteAccess())
            {
                SwitchToAbsoluteAccess();
                return;
            }

            // Last fallback: the access objects stay, and only the id path is cleared.
            RemoveIdPath();
        }

        /// <summary>
        /// A null member gives false, so that AdaptFromOnline goes on to the lookup by address.
        /// </summary>
        private bool LinkedMemberMatchesOriginAddress()
        {
            IMember member = m_GlobalAccess.GetMember();
            if (member == null) return false;
            GlobalAttributesStruct linkedMemberAttributes = GetGlobalAttributes(member);
            if (!StartingAddressOfLinkedMemberMatchesOriginStartingAddress(linkedMemberAttributes)) return false;
            if (!WidthOfLinkedMemberMatchesOriginWidth(linkedMemberAttributes)) return false;
            return true;
        }

        private bool WidthOfLinkedMemberMatchesOriginWidth(GlobalAttributesStruct linkedMemberAttributes)
        {
            return m_GlobalAccess.BitSize == linkedMemberAttributes.BaseAttributes.BitSize;
        }

        private bool StartingAddressOfLinkedMemberMatchesOriginStartingAddress(GlobalAttributesStruct linkedMemberAttributes)
        {
            return m_GlobalAccess.AbsOffset == linkedMemberAttributes.BaseAttributes.AbsOffset;
        }

        /// <summary>
        /// The access is taken out of the symbolic dictionary under its old attributes and put back
        /// under the new ones; the lookup in AdaptIdentWithTheSameSymbol runs while it is out of
        /// the dictionary.
        /// </summary>
        private void AdaptToNewMemberOnUpload(IMember member)
        {
            m_GlobalAccess.RemoveFromSymbolicDictionary(m_GlobalAccess.IdentDictionaryFacade);
            RemoveOldIndexIdents();
            var globalAttributes = GetGlobalAttributes(member);
            SetGlobalAttributes(globalAttributes);
            AdaptIdentWithTheSameSymbol();
            m_GlobalAccess.AddToSymbolicDictionary(m_GlobalAccess.IdentDictionaryFacade);
        }

        /// <summary>
        /// Only this access's cross-reference locations are deleted from each index ident; the
        /// index idents themselves are kept.
        /// </summary>
        private void RemoveOldIndexIdents()
        {
            foreach (IIdent identIndex in m_GlobalAccess.GetIndexIdents()) { RemoveCrossRefFromIndexIdent(identIndex); }
        }

        private void RemoveCrossRefFromIndexIdent(IIdent indexIdent)
        {
            foreach (var CrossRefLocation in m_GlobalAccess.Locations) { indexIdent.DeleteLocation(CrossRefLocation.NetId, CrossRefLocation.UId); }
        }

        /// <summary>
        /// The path is built from the access objects that SetGlobalAttributes has just written, and
        /// is searched in the same scope and with the same access modifier; only a GlobalAccess
        /// result is adapted, with the same block lookup method.
        /// </summary>
        private void AdaptIdentWithTheSameSymbol()
        {
            var pathElements = IdentManagerStaticHelper.AccessObjects2PathElements(m_GlobalAccess.AccessObjects);
            IIdent ident = ((Workflow.IdentManager)m_GlobalAccess.BaseIdentManagerPrivate).FindIdentByStructurePath(pathElements, m_GlobalAccess.Scope, m_GlobalAccess.AccessModifier, false,SimpleAccessModifier.None);
            var globalAccess = ident as GlobalAccess;
            if (globalAccess != null)
                globalAccess.AdaptFromOnline(m_BlockLookupMethod);
        }

        /// <summary>
        /// Attributes are requested for the member inside the DB from GetDepDB, with state Valid
        /// and a new list built from the current locations.
        /// </summary>
        private GlobalAttributesStruct GetGlobalAttributes(IMember member)
        {
            GlobalAttributesStruct globalAttributes = ((IdentFactory.IdentFactory)m_GlobalAccess.BaseIdentManagerPrivate.IdentFactory).InterfaceSubsystem.GetBlockAttributes((TypeOperand)m_GlobalAccess.GetDepDB(), member, null, AccessModifier.None, IdentStates.Valid, m_GlobalAccess.Locations.ToList());
            return globalAttributes;
        }

        /// <summary>
        /// Example: a WORD-wide access returns true, and AdaptFromOnline then clears both the
        /// access objects and the id path.
        /// </summary>
        private bool WidthCanBeUsedForAbsoluteAccess()
        {
            switch (m_GlobalAccess.Width)
            {
                case OperandWidth.BYTE:
                case OperandWidth.WORD:
                case OperandWidth.DWORD:
                case OperandWidth.LWORD:
                    return true;
                default:
                    return false;
            }
        }


        /// <summary>
        /// The access objects are first passed through SetSimaticStorageIdentForAccessObjects with
        /// this access; FailSafe is not taken from the attributes but worked out again from the
        /// DB's business logic.
        /// </summary>
        private void SetGlobalAttributes(GlobalAttributesStruct globalAttributes)
        {
            m_GlobalAccess.AccessObjects = globalAttributes.BaseAttributes.AccessObjects.SetSimaticStorageIdentForAccessObjects(m_GlobalAccess);
            m_GlobalAccess.ImType = globalAttributes.BaseAttributes.SwType;
            m_GlobalAccess.BitSize = globalAttributes.BaseAttributes.BitSize;
            m_GlobalAccess.Accessibility = globalAttributes.BaseAttributes.Accessibility;
            m_GlobalAccess.ParentSpecificStatement = globalAttributes.BaseAttributes.ParentSpecificStatement;
            m_GlobalAccess.IdPath = globalAttributes.IdPath;
            m_GlobalAccess.IsReadOnly = globalAttributes.IsReadOnly;
            m_GlobalAccess.AccessedArea = globalAttributes.AccessedArea;
            IBlock business = m_GlobalAccess.GetDbBusinessLogic();
            m_GlobalAccess.FailSafe = ((Workflow.IdentManager)m_GlobalAccess.BaseIdentManagerPrivate).IsFailsafeBlock(business);
        }


        /// <summary>
        /// With access objects and id path both null, only offset and width still describe the
        /// access.
        /// </summary>
        private void SwitchToAbsoluteAccess()
        {
            RemoveAccessObjects();
            RemoveIdPath();
        }

        private void RemoveIdPath()
        {
            m_GlobalAccess.IdPath = null;
        }

        private void RemoveAccessObjects()
        {
            m_GlobalAccess.AccessObjects = null;
        }
    }

    #endregion

    internal struct IndexLookupInformation
    {
        internal int[] Indices { get; set; }
        internal IList<int> IndicesToCheck { get; set; }
    }

    [DebuggerDisplay("[IndirectDBAccess] {Name}  refId={RefId}  state={IdentState}")]
    internal sealed class IndirectDBAccess : SimaticStorage, IIndirectDBAccess
    {
        #region Constructors

        /// <summary>
        /// The access objects are bound to this ident only after the base constructor has stored
        /// the data.
        /// </summary>
        internal IndirectDBAccess(TempIndirectDBAccessData tempIndirectDBAccessData)
            : base(tempIndirectDBAccessData)
        {
            IdentBl = IdentBusinessLogics.IndirectDBAccess;
            SetSimaticStorageIdentAtAccessObjects();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The cast holds because the only constructor takes TempIndirectDBAccessData.
        /// </summary>
        private TempIndirectDBAccessData Data { get { return (TempIndirectDBAccessData)IdentData; } }

        #endregion

        #region IIndirectDBAccess Implementation

        /// <summary>
        /// The ref id is resolved through the ident manager on every call; callers in this class
        /// check the result for null.
        /// </summary>
        public IIdent GetInterfaceAccessIdent()
        {
            return BaseIdentManagerPrivate.Get(InterfaceAcesssRefId);
        }

        /// <summary>
        /// The dirty flag is set only on a real change, so assigning the current id again leaves
        /// the dirty attributes as they are.
        /// </summary>
        internal int InterfaceAcesssRefId
        {
            get { return Data.InterfaceAcesssRefId; }
            set
            {
                if (Data.InterfaceAcesssRefId == value) return;
                Data.InterfaceAcesssRefId = value;
                DirtyAttributes.SetDirty(IndirectDbAttributes.InterfaceAcesssRefId);
            }
        }

        #endregion

        #region Comon Methods

        /// <summary>
        /// Checks run in order of precedence: null gives RefIdIsInvalid, deleted gives the three
        /// deletion flags, Invalid gives Invalid; otherwise a non-array type gives
        /// ValueTypeInvalid, and a WidthDiffers flag is carried over; 0 means no problem. Example:
        /// an InterfaceAccess of STRING type on a non-classic PLC gives ValueTypeInvalid.
        /// </summary>
        private IdentStates CheckInterfaceAccess(Ident interfaceAccess)
        {
           
            if (interfaceAccess == null) return IdentStates.RefIdIsInvalid;

            if (((interfaceAccess.TempIdentState & IdentStates.DeletedNotificationPending) == IdentStates.DeletedNotificationPending) || ((interfaceAccess.IdentModifiedState & IdentModified.Deleted) == IdentModified.Deleted))
                return IdentStates.DeletedNotificationPending | IdentStates.ValueTypeInvalid | IdentStates.WidthDiffers;
      
            if ((interfaceAccess.TempIdentState & IdentStates.Invalid) == IdentStates.Invalid) return IdentStates.Invalid;

            IdentStates state = 0;
            // && binds tighter than ||, so this reads: flagged invalid, or not an InterfaceAccess,
            // or neither an ARRAY nor a STRING on a classic PLC; the casts run only after the is
            // test, because || stops at the first true part.
            if ((interfaceAccess.TempIdentState & IdentStates.ValueTypeInvalid) == IdentStates.ValueTypeInvalid || !(interfaceAccess is InterfaceAccess) 
                || ((InterfaceAccess) interfaceAccess).Type.TypeClass != TypeClass.ARRAY 
                && (!BaseIdentManagerPrivate.IsClassicPLC || ((InterfaceAccess) interfaceAccess).Type.TypeClass!= TypeClass.STRING))
            {
                state = IdentStates.ValueTypeInvalid;
            }
            if ((interfaceAccess.TempIdentState & IdentStates.WidthDiffers ) == IdentStates.WidthDiffers)
                state |= IdentStates.WidthDiffers;
          
            return state;
        }

        /// <summary>
        /// Looks for another indirect access with the same interface access, offset and width. The
        /// search runs with this ident out of the dictionary. If one is found, has another RefId
        /// and, once adapted and merged, shows the same display text ignoring case, one of the two
        /// is merged into the other. Otherwise this ident is added back.
        /// </summary>
        private void CheckForMerge(Ident interfaceAccess, IList<IIdent> adaptedIdentList,
          IList<IIdent> mergedIdentList)
        {
            IdentDictionaryFacade.Remove(this);
            IIdentPrivate stample = (IIdentPrivate)BaseIdentManagerPrivate.FindIndirectDBAccess(false, interfaceAccess, AbsOffset, Width);
            
            if (stample != null && stample.RefId != RefId)
            {
                stample.Adapt(adaptedIdentList, mergedIdentList, false);
                stample = (IIdentPrivate)stample.GetMergedIdent(mergedIdentList);
                if (string.Compare(((Ident)stample).Display, Display, System.StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    // When this ident is not Invalid it survives: it takes over the other ident's
                    // dictionary entry and absorbs it.
                    if ((IdentState & IdentStates.Invalid) == 0)
                    {
                        IdentDictionaryFacade.Remove(stample);
                        IdentDictionaryFacade.Add(this);
                        MergeIdent(stample, mergedIdentList, false, true);
                        return;
                    }
                    // Here this ident is merged into the other one and is not added back to the
                    // dictionary.
                    stample.MergeIdent(this, mergedIdentList, false, true);
                    return;
                }
            }
            IdentDictionaryFacade.Add(this);
        }

        /// <summary>
        /// Turns event change types into TempIdentState flags and then runs a full Adapt. The
        /// deletion flags are set when all four basic change bits are present, or when relocation
        /// and value type changed while this ident is exactly Invalid. An address-type change adds
        /// ValueTypeInvalid and a width change adds WidthDiffers.
        /// </summary>
        private void AdaptPerCheckAdapt(IdentChangeTypes changeTypes, Ident interfaceAccess, IIdentEventDispatcher myEventDispatcher)
        {
            BaseIdentManagerPrivate.AdaptForEventingActive = true;
            
            IdentStates state = 0;

            if ((changeTypes & (IdentChangeTypes.IdentState | IdentChangeTypes.AddressType | IdentChangeTypes.ValueType | IdentChangeTypes.WidthDiffers)) == (IdentChangeTypes.IdentState | IdentChangeTypes.AddressType | IdentChangeTypes.ValueType | IdentChangeTypes.WidthDiffers) || (
                (changeTypes & (IdentChangeTypes.RelocationType | IdentChangeTypes.ValueType)) == (IdentChangeTypes.RelocationType | IdentChangeTypes.ValueType) &&
                IdentState == IdentStates.Invalid))
                state |= IdentStates.DeletedNotificationPending | IdentStates.ValueTypeInvalid | IdentStates.WidthDiffers;

            if ((changeTypes & IdentChangeTypes.AddressType) == IdentChangeTypes.AddressType)
            {
                state |= IdentStates.ValueTypeInvalid;
            }
            if ((changeTypes & IdentChangeTypes.WidthDiffers) == IdentChangeTypes.WidthDiffers)
            {
                state |= IdentStates.WidthDiffers;
            }
            TempIdentState |= state;

            // CheckInterfaceAccess reads TempIdentState, so the committed state of the interface
            // access is copied into it first.
            interfaceAccess.TempIdentState = interfaceAccess.IdentState;
            IList<IIdent> mergedIdentList = new List<IIdent>();
            IList<IIdent> adaptedIdentList = new List<IIdent>();
            IdentIsAlreadyChecked = true; //avoid endless recursion
            this.Adapt(adaptedIdentList, mergedIdentList, false);
            // The list is read in pairs: element i is passed as the survivor and element i+1 as
            // the merged ident, which is then deleted. Example: [A, B] reports B merged into A and
            // deletes B.
            for (int i = 0; i < mergedIdentList.Count; i += 2)
            {
                IIdent stample = mergedIdentList[i];
                Ident merged = mergedIdentList[i + 1] as Ident;
                myEventDispatcher.AddMergedIdents(merged, stample, NotificationType.Change);
                ((Workflow.IdentManager)BaseIdentManagerPrivate).DeleteIdent(merged, true);
            }

            // Each adapted ident is reported twice, once with its basic and once with its extended
            // change types.
            foreach (Ident adapted in adaptedIdentList)
            {
                myEventDispatcher.AddChangedIdent(adapted, NotificationType.Change, adapted.ChangeTypes);
                myEventDispatcher.AddChangedIdent(adapted, NotificationType.Change, adapted.ExtendedChangeTypes);
            }

            ((Workflow.IdentManager)BaseIdentManagerPrivate).CleanUpAfterAdapt();

            BaseIdentManagerPrivate.AdaptForEventingActive = false;
        }

        #endregion

        #region ISimaticStorage Members

        /// <summary>
        /// The display is the interface access's display, a dot, then the absolute string built
        /// from Width and AbsOffset with range OR_NONE.
        /// </summary>
        public override string GetDisplay(IdentDisplayStringStrategies strategy)
        {
            string absStr = DisplayStringUtilities.GetAbsString( 0,  OperandRange.OR_NONE, Width, (int) AbsOffset, true, BaseIdentManagerPrivate.ExtractionInterface.MNemonicConstants);
            return ((IIdentPrivate)GetInterfaceAccessIdent()).GetDisplay(strategy) + '.' + absStr;
        }

        /// <summary>
        /// The name can only come from the ident data; the setter always throws.
        /// </summary>
        public override string Name
        {
            get { return IdentData.Name; }
            internal set
            {
                throw new System.InvalidOperationException(
                    "Name of IndirectDBAccess ident is not allowed to change");
            }
        }

        /// <summary>
        /// Valid means the Valid bit is set, or the state is exactly Undef.
        /// </summary>
        public override bool IsValid()
        {
            return (((IdentState & IdentStates.Valid) == IdentStates.Valid) || (IdentState == IdentStates.Undef));
        }

        /// <summary>
        /// Gives an empty string for every mnemonic; the readable text comes from GetDisplay.
        /// </summary>
        public override string GetAbsDispString(Mnemonic mnemonic = 0)
        {
            return string.Empty;
        }

        #endregion

        #region IWelratorStorageInternal Member

        /// <summary>
        /// A missing interface access replaces TempIdentState with RefIdIsInvalid. The interface
        /// access must list this RefId among the idents that depend on it, or an exception is
        /// thrown. Otherwise its check result is ORed into the existing flags.
        /// </summary>
        internal override void CheckInternal(bool checkDeep = false)
        {
            var interfaceAccess = GetInterfaceAccessIdent() as Ident;

            if (interfaceAccess == null)
            {
                TempIdentState = IdentStates.RefIdIsInvalid;
                return;
            }

            if (!interfaceAccess.IdentRefIDs_ThatAreDependendOn_ThisIdent.Contains(RefId))
            {
                throw new Siemens.Welrator.PlcLanguages.IdentManager.IdentManagerException(
                    "InterfaceAccess has no reference to its IndirectDBAccess");
            }

            TempIdentState |= CheckInterfaceAccess(interfaceAccess);
        }

        /// <summary>
        /// Clears the pending flags and records the matching change types. The merge check runs at
        /// most once per call: either for a pending deletion or for a width difference. After that
        /// the interface access is checked again; a non-zero result is stored and ends the adapt.
        /// </summary>
        internal override void AdaptInternal(IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList, bool adaptDeep = false)
        {
            var interfaceAccess = GetInterfaceAccessIdent() as Ident;
            bool precheckAdaptPerformed = false;
            if ((TempIdentState & IdentStates.DeletedNotificationPending) != 0)
            {
                TempIdentState &= ~IdentStates.DeletedNotificationPending;
                this.CheckForMerge((Ident) interfaceAccess, adaptedIdentList, mergedIdentList);
                precheckAdaptPerformed = true;
                ChangeTypes |= IdentChangeTypes.IdentState | IdentChangeTypes.AddressType | IdentChangeTypes.ValueType | IdentChangeTypes.WidthDiffers;
                ExtendedChangeTypes |= ExtendedIdentChangeTypes.ValueType;
            }
            if ((TempIdentState & IdentStates.WidthDiffers) != 0)
            {
                ChangeTypes |= IdentChangeTypes.WidthDiffers;
                ExtendedChangeTypes |= ExtendedIdentChangeTypes.Width;
                TempIdentState &= ~IdentStates.WidthDiffers;
                if (!precheckAdaptPerformed)
                {
                    this.CheckForMerge((Ident) interfaceAccess, adaptedIdentList, mergedIdentList);
                }
            }

            // Invalid is cleared so that the new check below decides whether the ident stays
            // invalid.
            TempIdentState &= ~IdentStates.Invalid;
            IdentStates state = CheckInterfaceAccess((Ident) interfaceAccess);
            if (state != 0)
            {
                TempIdentState |= state;
                return;
            }
            // If the type has meanwhile become an ARRAY, or a STRING on a classic PLC, the stale
            // flag is cleared and an address-type change is recorded.
            if ((TempIdentState & IdentStates.ValueTypeInvalid) != 0)
            {
                if (((InterfaceAccess) interfaceAccess).Type.TypeClass == TypeClass.ARRAY ||
                    (BaseIdentManagerPrivate.IsClassicPLC &&
                     ((InterfaceAccess) interfaceAccess).Type.TypeClass == TypeClass.STRING))
                {
                    ChangeTypes |= IdentChangeTypes.AddressType;
                    ExtendedChangeTypes |= ExtendedIdentChangeTypes.Type;
                    TempIdentState &= ~IdentStates.ValueTypeInvalid;
                }
            }
        }


        /// <summary>
        /// Checks run in order: not an Ident gives RefIdIsInvalid, an Invalid ident gives Invalid,
        /// an ident listed in refEventDispatcher is adapted with its changes of interest, and a
        /// pending deletion is adapted with all four change bits. If none applies, nothing happens.
        /// </summary>
        public override void AdaptTriggeredByEventInternal(IIdent ident, IIdentEventDispatcher refEventDispatcher, IIdentEventDispatcher myEventDispatcher)
        {
            IdentChangeTypes overallChangeTypes = IdentChangeTypes.Undefined; 
            Ident identToAdapt = ident as Ident;
            if (identToAdapt == null)
            {
                IdentState = IdentStates.RefIdIsInvalid;
                overallChangeTypes |= IdentChangeTypes.RelocationType | IdentChangeTypes.ValueType;
                myEventDispatcher.AddChangedIdent(this, NotificationType.Change, overallChangeTypes);
                myEventDispatcher.AddChangedIdent(this, NotificationType.Change, this.ExtendedChangeTypes);
                base.UpdateInternalReferences(myEventDispatcher);
                return;
            }
            if ((identToAdapt.IdentState & IdentStates.Invalid) == IdentStates.Invalid)
            {
                IdentState = IdentStates.Invalid;
                overallChangeTypes |= IdentChangeTypes.RelocationType | IdentChangeTypes.ValueType;
                myEventDispatcher.AddChangedIdent(this, NotificationType.Change, overallChangeTypes);
                myEventDispatcher.AddChangedIdent(this, NotificationType.Change, this.ExtendedChangeTypes);
                base.UpdateInternalReferences(myEventDispatcher);
                return;
            }
            if (refEventDispatcher.ChangedIdents.ContainsKey(ident))
            {
                IdentChangeTypes changeTypes = refEventDispatcher.ChangedIdents[ident].ChangesOfInterest;
                AdaptPerCheckAdapt(changeTypes, identToAdapt, myEventDispatcher);
                base.UpdateInternalReferences(myEventDispatcher);
                return;
            }
            if ((TempIdentState & IdentStates.DeletedNotificationPending) != 0)
            {
                AdaptPerCheckAdapt(IdentChangeTypes.IdentState | IdentChangeTypes.AddressType | IdentChangeTypes.ValueType | IdentChangeTypes.WidthDiffers, identToAdapt, myEventDispatcher);
                base.UpdateInternalReferences(myEventDispatcher);
            }
        }

        /// <summary>
        /// The copy is built from a new data snapshot and attached to the same ident manager.
        /// </summary>
        protected override IWelratorStorageInternal ToTemp()
        {
            IndirectDBAccess returnValue = new IndirectDBAccess(GetTempData() as TempIndirectDBAccessData);
            returnValue.SetIdentManager(BaseIdentManagerPrivate);

            return returnValue;
        }

         /// <summary>
         /// Combines the interface-access ref id with the base class's snapshot.
         /// </summary>
         protected override object GetTempData()
        {
            return new TempIndirectDBAccessData(InterfaceAcesssRefId, base.GetTempData() as TempSimaticStorageData);
        }

        internal override void UndoTriggeredByEventInternal(IIdent ident, IIdentEventDispatcher refEventDispatcher, IIdentEventDispatcher myEventDispatcher)
        {
            base.UndoTriggeredByEventInternal(ident, refEventDispatcher, myEventDispatcher);
            
            IdentChangeTypes overallChangeTypes = IdentChangeTypes.Undefined;
            ExtendedIdentChangeTypes overallExtendedChangeTypes = ExtendedIdentChangeTypes.Undefined; 
            
            System.Type refType = ident.GetType();

            // Exact type compare: subclasses of WelratorStorage or InterfaceAccess do not trigger
            // an undo notification here.
            if (refType == typeof(SimaticStorage) || refType == typeof(InterfaceAccess))
            {
                // Undo change types are built from the sender's changes of interest. All four
                // basic bits map to the same bits plus the extended ValueType. Relocation and
                // value type, or PLIRelevant, map to relocation and value type plus MAXValue.
                if (refEventDispatcher.ChangedIdents.ContainsKey(ident))
                {
                    IdentChangeTypes changeTypes = refEventDispatcher.ChangedIdents[ident].ChangesOfInterest;
                    if ((changeTypes & (IdentChangeTypes.IdentState | IdentChangeTypes.AddressType | IdentChangeTypes.ValueType | IdentChangeTypes.WidthDiffers)) == (IdentChangeTypes.IdentState | IdentChangeTypes.AddressType | IdentChangeTypes.ValueType | IdentChangeTypes.WidthDiffers))
                    {
                        overallChangeTypes |= IdentChangeTypes.IdentState | IdentChangeTypes.AddressType | IdentChangeTypes.ValueType | IdentChangeTypes.WidthDiffers;
                        overallExtendedChangeTypes |= ExtendedIdentChangeTypes.ValueType;
                    }

                    if ((changeTypes & (IdentChangeTypes.RelocationType | IdentChangeTypes.ValueType)) == (IdentChangeTypes.RelocationType | IdentChangeTypes.ValueType) || (changeTypes & IdentChangeTypes.PLIRelevant) == IdentChangeTypes.PLIRelevant)
                    {
                        overallChangeTypes |= IdentChangeTypes.RelocationType | IdentChangeTypes.ValueType;
                        overallExtendedChangeTypes |= ExtendedIdentChangeTypes.MAXValue;
                    }
                }
                // Undo notifications are sent even when the sender is not in refEventDispatcher,
                // and then carry Undefined types.
                myEventDispatcher.AddChangedIdent(this, NotificationType.Undo, overallChangeTypes);
                myEventDispatcher.AddChangedIdent(this, NotificationType.Undo, overallExtendedChangeTypes);
            }
        }

        /// <summary>
        /// Only a reference to oldRefId is redirected. The deletion-pending flag makes the next
        /// adapt run the merge check and report all four change types.
        /// </summary>
        internal override void UpdateReference(int oldRefId, int newRefId)
        {
            if (InterfaceAcesssRefId != oldRefId) return;
            InterfaceAcesssRefId = newRefId;
            TempIdentState |= IdentStates.DeletedNotificationPending;
            PostProcessDependencyChange(newRefId);
        }
        
        #endregion

        #region Overwritten Methods
        
        /// <summary>
        /// Read-only mode is checked before the transaction is opened; the using block disposes the
        /// transaction even if the base call throws.
        /// </summary>
        public override void DeleteLocation(CrossRefLocation xRefLocation)
        {
            EnsureNotInReadOnlyMode();
            using(BaseIdentManagerPrivate.Transaction())
            {
                base.DeleteLocation(xRefLocation);
            }
        }

        public override void AddLocation(CrossRefLocation xrefLocation, bool exchangeXref)
        {
            EnsureNotInReadOnlyMode();
            using(BaseIdentManagerPrivate.Transaction())
            {
                base.AddLocation(xrefLocation, exchangeXref);    
            }
        }

        /// <summary>
        /// The list from the base class is extended in place with the interface access, unless it
        /// is null or already in the list.
        /// </summary>
        public override IList<IIdent> GetIdents_ThisIdent_DependsOn(bool withIndexIdents)
        {
            IList<IIdent> idents = base.GetIdents_ThisIdent_DependsOn(withIndexIdents);

            IIdent idIdent = GetInterfaceAccessIdent();
            if (idIdent != null && !idents.Contains(idIdent)) 
                idents.Add(idIdent);
            return idents;
        }
        
        /// <summary>
        /// Double dispatch: the visitor's IndirectDbAccess overload is called with this ident.
        /// </summary>
        public override void Accept(Interfaces.IIdentVisitor tdv)
        {
            tdv.Visit_IndirectDbAccess(this); 
        }
        
        #endregion
    }
}
