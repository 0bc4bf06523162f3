/*
 * Keeps a constant declared in a block's own interface in step with the interface member it names.
 * The ident finds its member by the stored IdPath and falls back to its name. CheckInternal
 * compares the member with the ident and records each difference as an IdentModified flag and in
 * TempIdentState, without touching the ident's data. AdaptInternal then applies those flags and
 * clears each one it handles. AdaptTriggeredByEvent does the compare-and-apply in a single pass
 * for change notifications and reports the results to the event dispatcher; the cross-reference
 * methods register and remove uses under the block's context object and IdPath.
 */
using System; using System.Collections.Generic; using System.Diagnostics; using System.Linq; using Siemens.Automation.ObjectFrame; using Siemens.Automation.ObjectFrame.Notification; using Siemens.Welrator.Lang.IdentManager.DACPrivate; using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction; using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Member; using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Enums; using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces; using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker; using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces; using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem; using Siemens.Welrator.Lang.IdentManager.DOL.Utilities; using DOLInternalIdent = Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident; using Siemens.Welrator.PlcLanguages.BlockLogic; using IdentManagerInternalHelper = Siemens.Welrator.Lang.IdentManager.DOL.Utilities.IdentManagerInternalHelper; using Siemens.Welrator.Lang.Make; using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem; using DOLExternalIdent = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident; using Siemens.Welrator.Lang.CrossReference.DOLExternal; using Siemens.Welrator.Lang.Model.Idents; using Siemens.Welrator.PlcLanguages.PLInterface; using Siemens.Welrator.PlcLanguages.Public.BlockInterface; using Siemens.Automation.XRef.Data; using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription; using Siemens.Welrator.PlcLanguages.CrossReference; using XRef = Siemens.Automation.XRef; using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow; using Siemens.Welrator.Lang.IdentManager.DOL.Workflow; using Siemens.Welrator.Lang.Model; using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification ;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    [DebuggerDisplay("[LocalConst] {Display} value={AbsDispString} refId={RefId}  state={IdentState}")]
    internal class LocalConstant : Constant, ILocalConstantPrivate
    {
        #region members

        /// <summary>
        /// Relation kind passed to the cross-reference data source by both
        /// AddLocationToXrefDataBase and DeleteLocationFromXrefDataBase, so a delete names the same
        /// relation as the matching add.
        /// </summary>
        private const XRefRelationType LocalConstantReferenceRelation = (XRefRelationType)1;

        #endregion
        #region creation
        /// <summary>
        /// The temp data becomes the base class's ConstantData, and LocalConstantData casts it
        /// back, so the cast only holds because this constructor accepts nothing but
        /// TempLocalConstantData.
        /// </summary>
        internal LocalConstant(TempLocalConstantData tempLocalConstantData)
            : base(tempLocalConstantData)
        {
            IdentBl = IdentBusinessLogics.LocalConstant;
        }
        #endregion

        #region methods

        /// <summary>
        /// Public lookup by IdPath only, with no fallback to the name, so it returns null while
        /// IdPath is null or empty, for example after a deletion has cleared it.
        /// </summary>
        public IMember GetMember()
        {
            EnsureNotInReadOnlyMode();
            return GetMember(LookUpKind.Id);
        }

        /// <summary>
        /// Typed view of the base ConstantData; it is the backing store for IdPath and for the
        /// stored init value that GetBitSize reads.
        /// </summary>
        private TempLocalConstantData LocalConstantData
        {
            get
            {
                return (TempLocalConstantData)this.ConstantData;
            }
        }

        /// <summary>
        /// Numeric member-id path that locates the member in the block interface data view;
        /// GetMember by id and both cross-reference methods read it.
        /// </summary>
        public uint[] IdPath
        {
            get
            {
                return LocalConstantData.IdPath;
            }
            set
            {
                // Assigning an equal path does nothing, so no extended change or dirty attribute
                // is raised; only a real change is recorded.
                if (DOLInternal.Utilities.IdentManagerStaticHelper.CompareArrayMembers(IdPath, value))
                {
                    return;
                }
                LocalConstantData.IdPath = value;
                ExtendedChangeTypes |= ExtendedIdentChangeTypes.ExtendedIdentChange_IdPath;
                DirtyAttributes.SetDirty(LocalConstantAttributes.IdPath);
            }
        }

        #endregion

        #region IIdentPrivate Member

        /// <summary>
        /// First phase of the check and adapt pair: it only records differences. The char-string
        /// revalidation runs on every call; the member comparison runs only for a deep check or
        /// when the context block should be made.
        /// </summary>
        internal override void CheckInternal(bool checkDeep = false)
        {
            // Kept in returnState because TempIdentState is overwritten by the member errors
            // further down, and this result is ORed in again after that.
            IdentStates returnState = RevalidateCharStringConstant(BaseIdentManagerPrivate.WorkingContext, ConstantValue, StringValue);
            if (returnState != IdentStates.Id_NO_ERROR)
            {
                this.TempIdentState |= returnState;
            }
            // Without a deep check, a block that should not be made keeps only the revalidation
            // result.
            if (!checkDeep && !MakeUtilities.ShouldMakeBlock(BaseIdentManagerPrivate.ExternalContext.ContextObject))
            {
                return;
            }

            // Id lookup comes first. If it fails but the name still resolves, the member has a new
            // id, so LocalConstantId is flagged and AdaptInternal reloads IdPath from the name
            // lookup.
            IMember member = GetMember(LookUpKind.Id);
            if (member == null)
            {
                member = GetMember(LookUpKind.Name);
                if (member == null)
                {
                    // This is an assignment, not an OR: the deleted state replaces every other
                    // flag, and AdaptInternal tests TempIdentState for exact equality with
                    // Id_DEFINITION_DELETED.
                    this.TempIdentState = IdentStates.Id_DEFINITION_DELETED;
                    return;
                }
                this.IdentModifiedState |= IdentModified.LocalConstantId;
            }
            // A member was found, so any earlier deleted flag is cleared.
            TempIdentState &= ~IdentStates.Id_DEFINITION_DELETED;
            // If the named member is not a local constant, comparison stops here, and
            // AdaptInternal replaces this ident with a global constant ident.
            if (!IdentManagerInternalHelper.IsLocalConstantMember(member))
            {
                this.IdentModifiedState |= IdentModified.LocalConstantSwitchToGlobalConstant;
                return;
            }
            // Member errors replace TempIdentState, then the revalidation result is ORed back so
            // that neither set of errors is lost.
            this.TempIdentState = BlockInterfaceHelper.GetLocalConstantErrors(member);
            if (returnState != IdentStates.Id_NO_ERROR)
            {
                this.TempIdentState |= returnState;
            }

            if (this.Name != member.Name)
            {
                this.IdentModifiedState |= IdentModified.LocalConstantName;
            }

            // The type counts as changed when the type class, the GetBitSize result or the type
            // name differs. A type change also flags a value change, so the value text is re-read
            // for the new type.
            if (member.TypeData.OperandType != Type.TypeClass
                || GetBitSize(member) != OperandBitSize
                || ImTypeFactory.CreateImTypeForMember(member).Name != Type.Name)
            {
                this.IdentModifiedState |= IdentModified.LocalConstantTypeChange | IdentModified.LocalConstantValueChanged;
            }
            // The value counts as changed when the member's text differs. It also counts when the
            // stored IdentState has the invalid bit-memory-word or meaningless-init-value flag
            // that this check no longer reports. For example, IdentState has
            // Id_CONTAINS_MEANINGLESS_INIT_VALUE, TempIdentState does not, and the text is equal:
            // the value is still flagged.
            if (member.GetValue(ValueSource.MemberType) != StringValue
                || (((this.IdentState & IdentStates.IdInvalidBitMemoryWordAccessRequirement) != 0)
                     && ((this.TempIdentState & IdentStates.IdInvalidBitMemoryWordAccessRequirement) == 0)
                     || ((this.IdentState & IdentStates.Id_CONTAINS_MEANINGLESS_INIT_VALUE) != 0)
                     && ((this.TempIdentState & IdentStates.Id_CONTAINS_MEANINGLESS_INIT_VALUE) == 0)))
            {
                this.IdentModifiedState |= IdentModified.LocalConstantValueChanged;
            }
            // If the context object is null, iBlock is null and that null is passed on to
            // IsFailsafeBlock.
            ICoreObject ICoreObject = BaseIdentManagerPrivate.ExternalContext.ContextObject;
            IBlock iBlock = (ICoreObject == null ? null : IecplUtilities.GetIECPLObject(ICoreObject)) as IBlock;
            // XOR is true only when the block's fail-safe state and FailSafe disagree, and
            // AdaptInternal then toggles FailSafe.
            if (((DOL.Workflow.IdentManager)BaseIdentManagerPrivate).IsFailsafeBlock(iBlock) ^ this.FailSafe)
            {
                this.IdentModifiedState |= IdentModified.FailSafe;
            }
        }

        /// <summary>
        /// Second phase: applies the flags set by CheckInternal, clearing each handled flag and
        /// adding matching ChangeTypes. The order matters: deletion ends the method, the
        /// global-constant switch comes next, and the member is resolved before name, type and
        /// value use it.
        /// </summary>
        internal override void AdaptInternal(IList<DOLExternal.Ident.IIdent> adaptedIdentList, IList<DOLExternal.Ident.IIdent> mergedIdentList, bool adaptDeep = false)
        {
            // On the first transition to deleted, when IdentState is not yet deleted, IdPath is
            // dropped and all changeable properties are reported. A repeated deleted result
            // reports nothing.
            if (this.TempIdentState == IdentStates.Id_DEFINITION_DELETED)
            {
                if ((this.IdentState & IdentStates.Id_DEFINITION_DELETED) == 0)
                {
                    this.IdPath = null;
                    ChangeTypes |= Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification.IdentChangeTypes.ALL_CHANGEABLE_PROPERTIES;
                }
                return;
            }
            IMember member;
            if ((this.IdentModifiedState & IdentModified.LocalConstantSwitchToGlobalConstant) != 0)
            {
                // The ident leaves the dictionary before a global ident of the same name is
                // created inside a transaction. Locations must hold at least one entry, since
                // First is called on it. If creation gives no Ident, this ident is added back and
                // adapts on as a local constant.
                this.BaseIdentManagerPrivate.IdentDictionaryFacade.Remove(this);
                using (IdentManagerPrivate.Transaction())
                {
                    CrossRefLocation first = this.Locations.First();
                    var blubs = ((DOL.Workflow.IdentManager)this.BaseIdentManagerPrivate).MyIdentFactory.Impl.CreateIdent(first, this.Name, DOLExternal.Ident.OperandScope.GlobalConstant, DOLExternal.Ident.AccessModifier.ConstantSymbolic) as Ident;
                    if (blubs != null)
                    {
                        this.IdentManagerPrivate.ExternalXRefLocationManager.AddLocation(blubs, first);
                        // The new global ident absorbs this one through MergeIdent into
                        // mergedIdentList, and this ident is not adapted further.
                        blubs.MergeIdent(this, mergedIdentList, false, true);
                        return;
                    }
                }
                this.BaseIdentManagerPrivate.IdentDictionaryFacade.Add(this);
            }

            // For a changed id, the name lookup supplies both the member and its new IdPath, and
            // all properties are reported.
            if ((this.IdentModifiedState & IdentModified.LocalConstantId) != 0)
            {
                member = GetMember(LookUpKind.Name);
                IdPath = member.MemberID.IdPathArray;

                ChangeTypes |= Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification.IdentChangeTypes.ALL_PROPERTIES;
            }
            else
            {
                member = GetMember(LookUpKind.Id);
            }
            if ((this.IdentModifiedState & IdentModified.LocalConstantName) != 0)
            {
                // MergeAfterNameChange runs with the new name while Name still holds the old one;
                // Name is updated only afterwards.
                this.MergeAfterNameChange(member.Name, adaptedIdentList, mergedIdentList);
                this.Name = member.Name;
                ChangeTypes |= Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification.IdentChangeTypes.IDENT_CHANGE_NAME;
                this.IdentModifiedState &= ~IdentModified.LocalConstantName;
            }
            if ((this.IdentModifiedState & IdentModified.LocalConstantTypeChange) != 0)
            {
                // The type is rebuilt from the member's operand type, display name and RId. For
                // string local constants, GetBitSize uses the stored string length.
                this.ImType = ImTypeFactory.CreateImTypeSpecific(member.TypeData.OperandType, member.TypeData.DisplayName, (uint)member.TypeData.RId);
                this.OperandBitSize = GetBitSize(member);
                ChangeTypes |= Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification.IdentChangeTypes.IDENT_CHANGE_TYPE;
                this.IdentModifiedState &= ~IdentModified.LocalConstantTypeChange;
            }
            if ((this.IdentModifiedState & IdentModified.LocalConstantValueChanged) != 0)
            {
                // A null member value becomes the empty string. The reparse runs only when none of
                // the three access or init-value errors is set and the text is not empty;
                // otherwise ConstantValue keeps its previous parse.
                this.StringValue = member.GetValue(ValueSource.MemberType) ?? string.Empty;
                if (((this.TempIdentState & (IdentStates.Id_CONTAINS_MEANINGLESS_INIT_VALUE
                                         | IdentStates.IdInvalidBitMemoryWordAccessRequirement
                                         | IdentStates.IdInvalidCounterTimerAccessRequirement)) == 0)
                    && !string.IsNullOrEmpty(this.StringValue))
                {
                    this.ReparseWithNewOperandType(member.TypeData.OperandType);
                }
                ChangeTypes |= Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification.IdentChangeTypes.IDENT_CHANGE_VALUE;
                this.IdentModifiedState &= ~IdentModified.LocalConstantValueChanged;
            }
            if ((this.IdentModifiedState & IdentModified.FailSafe) != 0)
            {
                // FailSafe is toggled rather than read, relying on CheckInternal having set this
                // flag only when the block's state differs.
                this.FailSafe = !this.FailSafe;
                ChangeTypes |= Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification.IdentChangeTypes.IDENT_CHANGE_FAILSAFE;
                this.IdentModifiedState &= ~IdentModified.FailSafe;
            }
        }

        /// <summary>
        /// Event-driven variant that compares and applies in one pass and reports through the
        /// dispatcher instead of ChangeTypes. A delete notification clears IdPath, marks the ident
        /// deleted and reports all changeable properties plus the compare state.
        /// </summary>
        public override void AdaptTriggeredByEvent(IList<NotificationChangeTypes> changes, IIdentEventDispatcher myEventDispatcher)
        {
            IdentChangeTypes myChanges = IdentChangeTypes.IDENT_CHANGE_NONE;
            if (changes.Contains(NotificationChangeTypes.ObjectDeleted))
            {
                this.IdPath = null;
                this.IdentState = IdentStates.Id_DEFINITION_DELETED;
                myEventDispatcher.AddChangedIdent(this, NotificationType.ObjectModified, Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification.IdentChangeTypes.ALL_CHANGEABLE_PROPERTIES);
                myEventDispatcher.AddChangedIdent(this, NotificationType.ObjectModified, ExtendedIdentChangeTypes.ExtendedIdentChange_CompareState);
                return;
            }
            // Same id-then-name lookup as CheckInternal. With no member at all, nothing is
            // reported and the state stays as it was.
            IMember member = GetMember(LookUpKind.Id);
            if (member == null)
            {
                member = GetMember(LookUpKind.Name);
                if (member == null)
                {
                    return;
                }
                this.IdPath = member.MemberID.IdPathArray;

                myChanges |= Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification.IdentChangeTypes.ALL_PROPERTIES;
            }
            IdentStates memberError;
            // Recovering from deleted: if the member is no longer a local constant, this ident is
            // replaced by a global constant as in AdaptInternal. Otherwise the state is reset and
            // Type and Value are added to the caller's changes list, so both are re-read below.
            if (this.IdentState == IdentStates.Id_DEFINITION_DELETED)
            {
                if (!IdentManagerInternalHelper.IsLocalConstantMember(member))
                {
                    this.BaseIdentManagerPrivate.IdentDictionaryFacade.Remove(this);
                    using (IdentManagerPrivate.Transaction())
                    {
                        CrossRefLocation first = this.Locations.First();
                        var blubs = ((DOL.Workflow.IdentManager)this.BaseIdentManagerPrivate).MyIdentFactory.Impl.CreateIdent(first, this.Name, DOLExternal.Ident.OperandScope.GlobalConstant, DOLExternal.Ident.AccessModifier.ConstantSymbolic) as Ident;
                        if (blubs != null)
                        {
                            this.IdentManagerPrivate.ExternalXRefLocationManager.AddLocation(blubs, first);
                            blubs.MergeIdent(this, myEventDispatcher);
                            return;
                        }
                    }
                    this.BaseIdentManagerPrivate.IdentDictionaryFacade.Add(this);
                }
                this.IdentState = IdentStates.Id_NO_ERROR;
                changes.Add(NotificationChangeTypes.Type);
                changes.Add(NotificationChangeTypes.Value);
            }
            // Member errors are taken before the comparisons; they gate the reparse and become
            // IdentState at the end.
            memberError = BlockInterfaceHelper.GetLocalConstantErrors(member);

            // Name, type and value are only compared when the notification includes that kind of
            // change.
            if (changes.Contains(NotificationChangeTypes.Name) && Name != member.Name)
            {
                this.Name = member.Name;
                myChanges |= Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification.IdentChangeTypes.IDENT_CHANGE_NAME;
            }

            bool typeChanged = false;
            // Built on every pass, but only used when a Type change was notified.
            IImType newImType = ImTypeFactory.CreateImTypeForMember(member);
            if (changes.Contains(NotificationChangeTypes.Type))
            {
                if ((newImType.TypeClass != this.ImType.TypeClass)
                    || (GetBitSize(member) != this.OperandBitSize)
                    || (newImType.Name != this.ImType.Name))
                {
                    this.ImType = newImType;
                    this.OperandBitSize = GetBitSize(member);
                    myChanges |= Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification.IdentChangeTypes.IDENT_CHANGE_TYPE;
                    typeChanged = true;
                }
            }
            // A type change forces the value to be re-read even without a Value notification.
            // Unlike AdaptInternal, the bit-memory-word error does not block the reparse here.
            if (typeChanged
                || (changes.Contains(NotificationChangeTypes.Value) && (member.GetValue(ValueSource.MemberType) != this.StringValue)))
            {
                this.StringValue = member.GetValue(ValueSource.MemberType) ?? string.Empty;
                if (((memberError & (IdentStates.Id_CONTAINS_MEANINGLESS_INIT_VALUE
                                 | IdentStates.IdInvalidCounterTimerAccessRequirement)) == 0)
                    && !string.IsNullOrEmpty(this.StringValue))
                {
                    ReparseWithNewOperandType(member.TypeData.OperandType);
                }
                myChanges |= Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification.IdentChangeTypes.IDENT_CHANGE_VALUE;
            }
            IBlock iBlock = IecplUtilities.GetIECPLObject(BaseIdentManagerPrivate.ExternalContext.ContextObject) as IBlock;
            // Same fail-safe XOR as CheckInternal, but the toggle is applied at once.
            if (((DOL.Workflow.IdentManager)BaseIdentManagerPrivate).IsFailsafeBlock(iBlock) ^ FailSafe)
            {
                this.FailSafe = !this.FailSafe;
                myChanges |= Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification.IdentChangeTypes.IDENT_CHANGE_FAILSAFE;
            }
            // A zero error set is mapped to Id_NO_ERROR before IdentState is compared with it and
            // replaced.
            if (memberError == 0)
            {
                memberError = IdentStates.Id_NO_ERROR;
            }
            if (this.IdentState != memberError)
            {
                this.IdentState = memberError;
                myChanges |= Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification.IdentChangeTypes.ALL_CHANGEABLE_PROPERTIES;
            }
            // Both the regular and the extended change sets are handed to the dispatcher, even
            // when myChanges is still IDENT_CHANGE_NONE.
            myEventDispatcher.AddChangedIdent(this, NotificationType.ObjectModified, myChanges);
            myEventDispatcher.AddChangedIdent(this, NotificationType.ObjectModified, this.ExtendedChangeTypes);
        }

        #endregion IIdentPrivate Member

        /// <summary>
        /// The comment comes from the member found by IdPath; an unresolved member gives an empty
        /// string.
        /// </summary>
        public override string GetComment()
        {
            EnsureNotInReadOnlyMode();
            IMember member = GetMember(LookUpKind.Id);
            if (member == null) return string.Empty;
            return member.Comment;
        }

        public override bool IsSymbolic
        {
            get { return true; }
        }

        /// <summary>
        /// Registers one use. The source is the context object at the given location, and the
        /// destination is the context object with this IdPath. They are related by
        /// LocalConstantReferenceRelation, with a usage kind derived from the access kind. An ident
        /// whose state has a meaningless init value is not registered.
        /// </summary>
        public override void AddLocationToXrefDataBase(CrossRefLocation xrefLocation)
        {
            if ((this.IdentState & IdentStates.Id_CONTAINS_MEANINGLESS_INIT_VALUE) > 0)
            {
                return;
            }

            XrefSourceObjectDescription sourceObject = new XrefSourceObjectDescription(
            IecplXRefSupportUtil.GetSupportedXRefObjectType(this.m_IdentManager.ExternalContext.ContextObject as Siemens.Automation.Basics.Browsing.IBrowsable),
                                                                          this.m_IdentManager.ExternalContext.ContextObject,
                                                                          xrefLocation);
            // The wrapped id path serves both the destination description and the choice of its
            // xref object type.
            ArrayOfUInt absIdPath = new ArrayOfUInt(this.IdPath);
            XRefObjectType supportedXRefObjectType = IecplXRefSupportUtil.GetSupportedXRefObjectType(this.m_IdentManager.ExternalContext.ContextObject as Siemens.Automation.Basics.Browsing.IBrowsable, absIdPath);
            ICoreObject contextObject = this.m_IdentManager.ExternalContext.ContextObject;
            XrefObjectDescription destinationObject = new XrefObjectDescription(supportedXRefObjectType, contextObject, absIdPath);

            UsageKind usageKind = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLocation.AccessKind);
            XRefRelationType localConstRef = LocalConstantReferenceRelation;
            XRefDataSourceServiceCoordinator.AddLocation(sourceObject, destinationObject, localConstRef, usageKind);
        }

        /// <summary>
        /// Builds the same source and destination descriptions as AddLocationToXrefDataBase, so the
        /// delete matches the stored entry. There is no init-value check here, so the delete is
        /// sent in every state.
        /// </summary>
        public override void DeleteLocationFromXrefDataBase(CrossRefLocation xrefLocation)
        {
            XrefSourceObjectDescription sourceObject = new XrefSourceObjectDescription(
            IecplXRefSupportUtil.GetSupportedXRefObjectType(this.m_IdentManager.ExternalContext.ContextObject as Siemens.Automation.Basics.Browsing.IBrowsable),
                                                                          this.m_IdentManager.ExternalContext.ContextObject,
                                                                          xrefLocation);
            ArrayOfUInt absIdPath = new ArrayOfUInt(this.IdPath);
            XRefObjectType supportedXRefObjectType = IecplXRefSupportUtil.GetSupportedXRefObjectType(this.m_IdentManager.ExternalContext.ContextObject as Siemens.Automation.Basics.Browsing.IBrowsable, absIdPath);
            ICoreObject contextObject = this.m_IdentManager.ExternalContext.ContextObject;
            XrefObjectDescription destinationObject = new XrefObjectDescription(supportedXRefObjectType, contextObject, absIdPath);

            UsageKind usageKind = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLocation.AccessKind);
            XRefRelationType localConstRef = LocalConstantReferenceRelation;
            XRefDataSourceServiceCoordinator.DeleteLocation(sourceObject, destinationObject, localConstRef, usageKind);
        }

        /// <summary>
        /// Each lookup goes through a new data view of the context block, and a missing view gives
        /// null. By name, a one-element access path is used and only a member on an editable level
        /// counts. By id, an absent or empty IdPath gives null before Find is called.
        /// </summary>
        private IMember GetMember(LookUpKind lookUpKind)
        {
            IMemberDataView dataView = BlockInterfaceHelper.CreateDataView(this.BaseIdentManagerPrivate.ExternalContext.ContextObject);
            if (dataView == null)
            {
                return null;
            }
            if (lookUpKind == LookUpKind.Name)
            {
                AccessPath accessPath = new AccessPath();
                accessPath.Add(this.Name, null);
                var tmp = dataView.Lookup(accessPath);
                if (tmp.State == AccessLookupResult.FoundMemberOnEditableLevel)
                    return tmp.Member;
                return null;
            }
            if ((this.IdPath == null) || (this.IdPath.Length <= 0))
            {
                return null;
            }

            return dataView.Find(this.IdPath);
        }

        /// <summary>
        /// Re-parses StringValue for the operand type and copies format, flags, bit size and parsed
        /// value. BitSize is recalculated from its old value and the new parse before ConstantValue
        /// is replaced.
        /// </summary>
        private void ReparseWithNewOperandType(TypeClass operandType)
        {
            IInitInfo initValue = ParseInitValue(this.StringValue, operandType, this.BaseIdentManagerPrivate.WorkingContext);
            this.ConstantFormat = initValue.ConstantFormat;
            this.FormatFlags = initValue.ConstantFormatFlags;
            this.BitSize = IdentManagerInternalHelper.RecalculateBitSizeForConstant(operandType, this.BitSize, initValue);
            this.ConstantValue = initValue;
        }

        /// <summary>
        /// For LocalConstString or LocalConstWString with a parsed string value, the bit size is
        /// the character count times 8: "ABC" gives 24. It reads the ident's stored init value, not
        /// the member's; in every other case the member's type bit size is used.
        /// </summary>
        uint GetBitSize(IMember member)
        {
            if ((LocalConstantData.SwType.TypeClass == TypeClass.LocalConstString || LocalConstantData.SwType.TypeClass == TypeClass.LocalConstWString) && LocalConstantData.InitInfoValue != null && LocalConstantData.InitInfoValue.StringVal != null)
                return (uint)(LocalConstantData.InitInfoValue.StringVal.Length * 8);
            else
                return member.TypeData.BitSize;
        }

        /// <summary>
        /// Double dispatch: the visitor receives the callback specific to LocalConstant.
        /// </summary>
        public override void Accept(Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces.IIdentVisitor tdv)
        {
            tdv.Visit_LocalConstant(this);
        }
    }
}
