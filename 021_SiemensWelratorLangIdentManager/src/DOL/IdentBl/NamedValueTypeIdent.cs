/*
 * Keeps an identifier record for a named value type in step with the named value type it stands
 * for, which is found by symbol lookup on the record's fully qualified name. The work runs in two
 * phases. In the check phase (CheckInternal, or the first part of AdaptTriggeredByEvent), the
 * found object is compared with the record, and the wanted name, type id, default values, access
 * qualifier, target state and change flags are stored in a CheckAdaptResult. AdaptInternal then
 * applies that result through the property setters and clears it. Check methods called with
 * updateStates true also write TempIdentState and IdentModifiedState directly.
 * AdaptTriggeredByEvent then either hands over to a merged record and deletes this one, or commits
 * the temporary state; in both cases it queues notifications and updates dependent references.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Handler;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.DomainObjects;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.NamedValues;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    /// <summary>
    /// Identifier record of a named value type; its attribute values live in the
    /// TempNamedValueTypeIdentData passed to the base class as IdentData, and the debugger view
    /// shows name, source default, reference id and state.
    /// </summary>
    [DebuggerDisplay("[NamedValueTypeIdent] {Name} sourceDefaultValue={SourceDefaultValue}  refId={RefId}  state={IdentState}")]
    internal class NamedValueTypeIdent : Operand, INamedValueTypeIdentInternal, IIdentRenameSupport
    {
        #region private fields and properties

        /// <summary>
        /// Typed view of the base class's IdentData; the constructor hands a
        /// TempNamedValueTypeIdentData to the base, which is what this cast relies on.
        /// </summary>
        private TempNamedValueTypeIdentData NamedValueTypeData => (TempNamedValueTypeIdentData)IdentData;

        /// <summary>
        /// Result of the last check phase; it is set by CheckInternal or AdaptTriggeredByEvent and
        /// read by AdaptInternal, which throws while it is null and resets it to null after
        /// applying it.
        /// </summary>
        private CheckAdaptResult m_CheckResult;

        /// <summary>
        /// Pending outcome of one check phase: the flags to report, the attribute values to apply,
        /// the state to take, and whether to try a merge or mark the name dirty.
        /// </summary>
        private class CheckAdaptResult
        {
            public IdentChangeTypes ChangeTypes { get; set; }

            public ExtendedIdentChangeTypes ExtendedChangeTypes { get; set; }

            public TempNamedValueTypeIdentData NewIdentData { get; set; }

            /// <summary>
            /// State the record takes in AdaptInternal; check steps start from TempIdentState and
            /// add or clear flags on this copy.
            /// </summary>
            public IdentStates TargetIdentState { get; set; }

            /// <summary>
            /// Set by ResolveNamedValueType when the name resolves to something other than a plain
            /// named value type, an ambiguous declaration or a namespace.
            /// </summary>
            public bool TryMerge { get; set; }

            /// <summary>
            /// When true, AdaptInternal marks the base Name attribute dirty even if the name text
            /// is unchanged, as after a display name change or a switch into or out of the
            /// symbol-only state.
            /// </summary>
            public bool SetNameDirty { get; set; }
        }

        #endregion //private fields and properties

        #region public properties

        /// <summary>
        /// NamedValueType entity name
        /// </summary>
        public string EntityName
        {
            // Split from the fully qualified Name on every read, so it always follows the current
            // Name.
            get
            {
                NamespaceUtilities.GetEntityNameAndNamespaceFromFullyQualifiedName(Name, out string entityName, out string _);
                return entityName;
            }
        }

        /// <summary>
        /// Entity namespace
        /// </summary>
        public string Namespace
        {
            // Same split as EntityName, but keeping the namespace part.
            get
            {
                NamespaceUtilities.GetEntityNameAndNamespaceFromFullyQualifiedName(Name, out string _, out string entityNamespace);
                return entityNamespace;
            }
        }

        /// <summary>
        /// NValueType constructor
        /// </summary>
        internal NamedValueTypeIdent(TempNamedValueTypeIdentData tempNamedValueTypeIdentData) : base(tempNamedValueTypeIdentData)
        {
            // Marks the record as handled by the named value type business logic.
            IdentBl = IdentBusinessLogics.NamedValueType;
        }

        /// <summary>
        /// DefaultValue of named value type
        /// </summary>
        public IInitInfo DefaultValue
        {
            get => NamedValueTypeData.DefaultValue;
            set
            {
                // An equal value leaves flags and dirty marks untouched; only a real change
                // reports NamedValueTypeDefaultValueChanged and marks DefaultValue dirty.
                if (NamedValueTypeData.DefaultValue.Equals(value))
                {
                    return;
                }
                NamedValueTypeData.DefaultValue = value;
                ExtendedChangeTypes |= ExtendedIdentChangeTypes.NamedValueTypeDefaultValueChanged;
                DirtyAttributes.SetDirty(NamedValueTypeIdentAttributes.DefaultValue);
            }
        }

        /// <summary>
        /// Type StructureTypeIDent used in NamedValueType RId (data type)
        /// </summary>
        public uint TypeRId
        {
            get => NamedValueTypeData.TypeRId;
            set
            {
                // Same pattern as DefaultValue; a new type id reports a base type change.
                if (value == NamedValueTypeData.TypeRId)
                {
                    return;
                }
                NamedValueTypeData.TypeRId = value;
                ExtendedChangeTypes |= ExtendedIdentChangeTypes.NamedValueTypeBaseTypeChanged;
                DirtyAttributes.SetDirty(NamedValueTypeIdentAttributes.TypeRId);
            }
        }

        /// <summary>
        /// Source default value name of the named value type
        /// </summary>
        public string SourceDefaultValue
        {
            get => NamedValueTypeData.SourceDefaultValue;
            set
            {
                if (value == NamedValueTypeData.SourceDefaultValue)
                {
                    return;
                }
                // Shares the default value change flag with DefaultValue but marks its own
                // attribute, SourceDefaultValueName, dirty.
                NamedValueTypeData.SourceDefaultValue = value;
                ExtendedChangeTypes |= ExtendedIdentChangeTypes.NamedValueTypeDefaultValueChanged;
                DirtyAttributes.SetDirty(NamedValueTypeIdentAttributes.SourceDefaultValueName);
            }
        }

        /// <summary>
        /// Access qualifier of the named value type
        /// </summary>
        public UnitElementAccess AccessQualifier
        {
            get => NamedValueTypeData.AccessQualifier;
            set
            {
                if (value == NamedValueTypeData.AccessQualifier)
                {
                    return;
                }
                // A new qualifier reports an access qualifier change and marks AccessQualifier
                // dirty.
                NamedValueTypeData.AccessQualifier = value;
                ExtendedChangeTypes |= ExtendedIdentChangeTypes.NamedValueAccessQualifierChanged;
                DirtyAttributes.SetDirty(NamedValueTypeIdentAttributes.AccessQualifier);
            }
        }

        #endregion //public properties

        #region public methods

        /// <summary>
        /// Get named value type model object of with full name this Ident
        /// </summary>
        /// <returns>Named value type business logic</returns>
        public INamedValueType GetNamedValueType()
        {
            // check if there is enough knowledge about the ident
            if (IdentState.HasFlag(IdentStates.OnlySymbol))
            {
                return null;
            }

            // Looks up the path built from Name in the local IEC scope with no prefix elements;
            // unlike ResolveNamedValueType, this uses the scoped lookup and changes no state.
            var symbolLookup = new SymbolLookup(IdentManagerPrivate.Context.ContextObject);
            var symbolLookupResult = symbolLookup.FindSymbol(Array.Empty<string>(), GetPathElements(), OperandScope.IecLocal);

            // Failed, structured or ambiguous results all give null, so callers get an object only
            // for a single plain declaration.
            if (!symbolLookupResult.Success || symbolLookupResult.IsStructured || symbolLookupResult.Declaration is IAmbiguousDeclaration)
            {
                return null;
            }
            return symbolLookup.GetBusinessLogic<INamedValueType>(symbolLookupResult.Declaration);
        }

        #endregion //public methods

        #region Implementation of interface IIdentRenameSupport

        /// <summary>
        /// Sets Name directly and queues both name change notifications. It then reruns the full
        /// check and adapt path as for a created object, so the record is resolved again under the
        /// new name and its state and attributes follow whatever is found there.
        /// </summary>
        void IIdentRenameSupport.RenameIdent(string newName)
        {
            Name = newName;

            IIdentEventDispatcher myEventDispatcher = IdentManagerPrivate.ActiveEventDispatcher;
            myEventDispatcher.AddChangedIdent(this, NotificationType.Total, IdentChangeTypes.Name);
            myEventDispatcher.AddChangedIdent(this, NotificationType.Total, ExtendedIdentChangeTypes.NamedValueTypeNameChanged);

            AdaptTriggeredByEvent(new List<NotificationChangeTypes>() { NotificationChangeTypes.ObjectCreated }, myEventDispatcher);
        }

        #endregion

        #region internal methods

        /// <summary>INamedValueTypeIdent Entity interface
        /// Adapt Ident to the new conditions. Update its attributes according to the PersistentLocations(attach method). Multiple NamedValueType ident can be merged during the edit phase.
        /// </summary>
        internal override void AdaptInternal(IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList, bool adaptDeep = false)
        {
            if (m_CheckResult == null)
            {
                throw new System.InvalidOperationException("calling adapt idents without check before");
            }
            // A merge was requested because the name no longer resolves to a named value type; the
            // record is dropped as deleted unless it still has persistent locations or a dependent
            // record needs it.
            if (m_CheckResult.TryMerge)
            {
                if (!IsRequiredAfterMerge())
                {
                    ChangeTypes = IdentChangeTypes.Deleted;
                    ExtendedChangeTypes = ExtendedIdentChangeTypes.IdentRemovedByMerge;
                    return;
                }
                // FakeMerge is defined in the base class; when it reports true the method ends
                // here and the check result is not applied.
                if (FakeMerge(mergedIdentList))
                {
                    return;
                }
            }

            // update ident via new data
            if (!m_CheckResult.TargetIdentState.HasFlag(IdentStates.OnlySymbol))
            {
                // Symbol-only records keep their old attribute values; otherwise each wanted value
                // goes through its setter, which reports and marks dirty only what differs from
                // the current value.
                TempNamedValueTypeIdentData newData = m_CheckResult.NewIdentData;

                Name = newData.Name;
                TypeRId = newData.TypeRId;
                SourceDefaultValue = newData.SourceDefaultValue;
                DefaultValue = newData.DefaultValue;
                AccessQualifier = newData.AccessQualifier;
            }

            // These assignments replace the change flags rather than adding to them, so extended
            // flags raised by the setters above give way to those the check collected, while the
            // setters' dirty marks stay.
            ChangeTypes = m_CheckResult.ChangeTypes;
            ExtendedChangeTypes = m_CheckResult.ExtendedChangeTypes;
            // The target state goes into TempIdentState only; AdaptTriggeredByEvent commits it to
            // IdentState afterwards.
            TempIdentState = m_CheckResult.TargetIdentState;

            if (m_CheckResult.SetNameDirty)
            {
                DirtyAttributes.SetDirty(BaseIdentAttributes.Name);
            }
            m_CheckResult = null;
        }

        /// <summary>
        /// Any persistent location keeps the record; otherwise each dependent record is asked, and
        /// one yes is enough. Example: no locations and two dependents answering false and true
        /// gives true.
        /// </summary>
        private bool IsRequiredAfterMerge()
        {
            if (PersistentLocations.Any())
            {
                return true;
            }
            bool required = false;
            foreach (int idRef in IdentRefIDs_ThatAreDependendOn_ThisIdent)
            {
                // Ids that no longer resolve to an Ident are skipped.
                if (BaseIdentManager.Get(idRef) is Ident depIdent)
                {
                    required |= depIdent.RequiresDependencyAfterMerge(this);
                }
            }
            return required;
        }

        /// <summary>
        /// Check the prerequesites of the ident before Adapt. Check phase: the checks
        /// </summary>
        internal override void CheckInternal(bool checkDeep = false)
        {
            // A fresh result for each check discards anything left over from an earlier check that
            // was never applied.
            m_CheckResult = new CheckAdaptResult();

            // With updateStates true, the checks also write TempIdentState and IdentModifiedState;
            // attribute checks run only when a named value type was resolved.
            INamedValueType namedValueType = CheckNamedValueType(true);
            if (namedValueType != null)
            {
                CheckNamedValueTypeAttributes(namedValueType, true);
            }
        }

        /// <summary>
        /// adapt NamedValueType on event
        /// </summary>
        /// <param name="changes">triggering change</param>
        /// <param name="myEventDispatcher">send notifications</param>
        public override void AdaptTriggeredByEvent(IList<NotificationChangeTypes> changes, IIdentEventDispatcher myEventDispatcher)
        {
            m_CheckResult = new CheckAdaptResult();

            // analyze changes outside of the data base
            if (changes.Contains(NotificationChangeTypes.ObjectCreated) || changes.Contains(NotificationChangeTypes.ObjectDeleted))
            {
                // Creation or deletion may change whether the name resolves at all, so the full
                // resolve and attribute check runs. It uses updateStates false, which skips most
                // temporary state and modified flag writes inside the checks, although
                // ResolveNamedValueType still sets TempIdentState.
                INamedValueType namedValueType = CheckNamedValueType(false);
                if (namedValueType != null)
                {
                    CheckNamedValueTypeAttributes(namedValueType, false);
                }
            }
            else
            {
                // The other change kinds expect an existing object; a record lacking unit access
                // returns here, before any adapt or notification.
                if (IdentState.HasFlag(IdentStates.UnitAccessNotGiven))
                {
                    return;
                }

                // Uses the scoped lookup; a modification event for an object that cannot be found
                // this way is reported by throwing.
                INamedValueType namedValueType = GetNamedValueType();
                if (namedValueType == null)
                {
                    throw new InvalidOperationException("NamedValueType modified events for not existing NamedValueType");
                }

                // If the committed state contains a unit access violation, TempIdentState is reset
                // to IdentState and that becomes the target; otherwise the current TempIdentState
                // is the target. After this, only the checks matching the received change kinds
                // run.
                m_CheckResult.TargetIdentState = IsIdentStateContainsUnitAccessViolation() ? (TempIdentState = IdentState) : TempIdentState;
                m_CheckResult.NewIdentData = CloneIdentData(); // copy ident attributes

                // maybe no unit access has been given (state involved: OnlySymbol | UnitAccessNotGiven), but can be extended
                if (changes.Contains(NotificationChangeTypes.Name))
                {
                    CheckName(namedValueType, false);
                }

                if (changes.Contains(NotificationChangeTypes.Type))
                {
                    CheckBaseType(namedValueType, false);
                }

                // A type change can alter how the default value evaluates, so the numeric default
                // is checked again on either a type or a value change.
                if (changes.Contains(NotificationChangeTypes.Type) || changes.Contains(NotificationChangeTypes.Value))
                {
                    CheckNumericDefaultValue(namedValueType.DefaultValue, false);
                }

                if (changes.Contains(NotificationChangeTypes.Value))
                {
                    CheckSourceDefaultValue(namedValueType, false);
                }

                if (changes.Contains(NotificationChangeTypes.Accessibility))
                {
                    CheckUnitAccessibilityForAccessQualifier(namedValueType, false);
                }
                // Unit related changes only revalidate unit access, starting from the target
                // state.
                if (changes.Contains(NotificationChangeTypes.UnitAccessibilityChanged) || changes.Contains(NotificationChangeTypes.UnitReferenceChanged) || changes.Contains(NotificationChangeTypes.UnitNameChanged))
                {
                    CheckUnitAccessibilityForUnitChanges(namedValueType, false);
                }
            }

            // adapt all corresponding idents
            List<IIdent> mergedIdentList = new List<IIdent>();
            // Applies the result at once; mergedIdentList is only passed on to FakeMerge, and a
            // non-empty list afterwards is handled as a merge below.
            AdaptInternal(new List<IIdent>(), mergedIdentList, false);

            var modifiedIdent = (IIdentPrivate)this;
            if (mergedIdentList.Count != 0)
            {
                // The first merged record takes over: the merge is dispatched, this record is
                // deleted, and references are updated for the merged record instead.
                IIdent fromIdent = mergedIdentList[0];

                myEventDispatcher.AddMergedIdents(this, fromIdent, NotificationType.Total);

                // remove current ident
                IdentManagerPrivate.DeleteIdent(this, true);
                modifiedIdent = (IIdentPrivate)fromIdent;
            }
            else
            {
                // update ident
                if (TempIdentState == IdentStates.None)
                {
                    // An empty temporary state is committed as Default, never as None.
                    TempIdentState = IdentStates.Default;
                }
                IdentState = TempIdentState;

                // Both the basic and the extended flags are queued as full notifications.
                myEventDispatcher.AddChangedIdent(this, NotificationType.Total, ChangeTypes);
                myEventDispatcher.AddChangedIdent(this, NotificationType.Total, ExtendedChangeTypes);
            }

            // notify all relevant idents that this ident was updated
            IIdentEventDispatcher subEventDispatcher = NotificationHelper.UpdateInternalReferences(modifiedIdent, myEventDispatcher, IdentManagerPrivate);
            // Notifications raised while updating references are appended to the caller's
            // dispatcher, after those queued above.
            myEventDispatcher.AppendEvents(subEventDispatcher);
        }

        /// <summary>
        /// Calls the corresponding visit method in the visitor
        /// </summary>
        public override void Accept(IIdentVisitor tdv)
        {
            // Double dispatch: the visitor receives its named value type overload.
            tdv.Visit_NamedValueTypeIdent(this);
        }

        protected override IIdent CreateMergeIdent()
        {
            // The replacement record is built from the first location, the current path and scope,
            // and public access; Locations needs at least one entry here.
            return IdentManagerPrivate.MyIdentFactory.Impl.CreateIdent(Locations.First(), GetPathElements(), Scope, AccessModifier.Public, false);
        }

        #endregion //internal methods

        #region private methods

        /// <summary>
        /// Returns the resolved object or null, and records transitions between the symbol-only and
        /// resolved states. A record not yet OnlySymbol whose name no longer resolves gets
        /// DeleteAll, deletion and name change flags and a dirty name. A record that was OnlySymbol
        /// and now resolves gets the same flags. A record that stays unresolved, or stays resolved,
        /// gets none here.
        /// </summary>
        private INamedValueType CheckNamedValueType(bool updateStates)
        {
            INamedValueType resolvedNamedValueType = ResolveNamedValueType();
            if (resolvedNamedValueType == null)
            {
                // check symbol via NVT, because the symbol do not reference this ident
                m_CheckResult.TargetIdentState = TempIdentState;

                if (!IdentState.HasFlag(IdentStates.OnlySymbol))
                {
                    if (updateStates)
                    {
                        IdentModifiedState |= IdentModified.Displayname;
                    }
                    m_CheckResult.ChangeTypes |= IdentChangeTypes.DeleteAll;
                    m_CheckResult.ExtendedChangeTypes |= ExtendedIdentChangeTypes.IdentDeleted | ExtendedIdentChangeTypes.NamedValueTypeHasOnlineInfoChanged | ExtendedIdentChangeTypes.NamedValueTypeNameChanged;
                    m_CheckResult.SetNameDirty = true;
                }
                return null;
            }

            if (IdentState.HasFlag(IdentStates.OnlySymbol))
            {
                if (updateStates)
                {
                    IdentModifiedState |= IdentModified.Displayname;
                }
                m_CheckResult.ChangeTypes |= IdentChangeTypes.DeleteAll;
                m_CheckResult.ExtendedChangeTypes |= ExtendedIdentChangeTypes.IdentDeleted | ExtendedIdentChangeTypes.NamedValueTypeHasOnlineInfoChanged | ExtendedIdentChangeTypes.NamedValueTypeNameChanged;
                m_CheckResult.SetNameDirty = true;
            }

            // The target starts from TempIdentState as ResolveNamedValueType left it; later checks
            // build on this.
            m_CheckResult.TargetIdentState = TempIdentState;
            return resolvedNamedValueType;
        }

        private void CheckNamedValueTypeAttributes(INamedValueType namedValueType, bool updateStates)
        {
            // Later checks write the wanted values into NewIdentData, and AdaptInternal applies
            // them through the setters.
            m_CheckResult.NewIdentData = CloneIdentData(); // copy ident attributes

            CheckName(namedValueType, updateStates);
            CheckBaseType(namedValueType, updateStates);
            CheckSourceDefaultValue(namedValueType, updateStates);

            CheckNumericDefaultValue(namedValueType.DefaultValue, updateStates);
            // The display check runs after the name check. The access qualifier check can itself
            // call the unit access check, so unit access may be validated twice.
            CheckForDisplayChangePrivate(updateStates);
            CheckUnitAccessibilityForAccessQualifier(namedValueType, updateStates);
            CheckUnitAccessibilityForUnitChanges(namedValueType, updateStates);
        }

        private void CheckName(INamedValueType namedValueType, bool updateStates)
        {
            // Compares the fully qualified name built from the object's name and namespace with
            // Name; only a difference records the new name and the name change flags.
            string namedValueTypeName = NamespaceUtilities.GetFullyQualifiedName(namedValueType.Name, namedValueType.Namespace);
            if (namedValueTypeName == Name)
            {
                return;
            }

            if (updateStates)
            {
                IdentModifiedState |= IdentModified.Name;
            }
            m_CheckResult.NewIdentData.Name = namedValueTypeName;
            m_CheckResult.ChangeTypes |= IdentChangeTypes.Name;
            m_CheckResult.ExtendedChangeTypes |= ExtendedIdentChangeTypes.NamedValueTypeNameChanged;
        }

        private void CheckForDisplayChangePrivate(bool updateStates)
        {
            // CheckForDisplayChange is in the base class; if the Displayname flag is set
            // afterwards, the result gets a name change and a dirty name. With updateStates false
            // the flag is cleared again, so the event path leaves it behind in IdentModifiedState.
            CheckForDisplayChange();

            if (IdentModifiedState.HasFlag(IdentModified.Displayname))
            {
                if (!updateStates)
                {
                    IdentModifiedState &= ~IdentModified.Displayname;
                }
                m_CheckResult.ExtendedChangeTypes |= ExtendedIdentChangeTypes.NamedValueTypeNameChanged;
                m_CheckResult.SetNameDirty = true;
            }
        }

        private void CheckBaseType(INamedValueType namedValueType, bool updateStates)
        {
            // Maps the object's type class to a type whose Rid is compared with TypeRId; with
            // updateStates true, a new Rid also flags the record as having unresolved variables.
            IImType imType = ImTypeFactory.CreateImTypeFromOperandType(namedValueType.Type.Value.TypeClass);

            if (imType.Rid == TypeRId)
            {
                return;
            }

            if (updateStates)
            {
                TempIdentState |= IdentStates.HasNonResolvedVariables;
                IdentModifiedState |= IdentModified.DataTypeIdent;
            }
            m_CheckResult.NewIdentData.TypeRId = imType.Rid;
            m_CheckResult.ChangeTypes |= IdentChangeTypes.Type;
            m_CheckResult.ExtendedChangeTypes |= ExtendedIdentChangeTypes.NamedValueTypeBaseTypeChanged;
        }

        private void CheckSourceDefaultValue(INamedValueType namedValueType, bool updateStates)
        {
            // support for default value
            IDefaultValueInfo defaultValueInfo = namedValueType.DefaultValue;
            // The source text of the default value is compared as a string; a difference records a
            // value change.
            if (defaultValueInfo.Source != SourceDefaultValue)
            {
                if (updateStates)
                {
                    IdentModifiedState |= IdentModified.TypeInstanceTypeIdent;
                }
                m_CheckResult.NewIdentData.SourceDefaultValue = defaultValueInfo.Source;
                m_CheckResult.ChangeTypes |= IdentChangeTypes.Value;
                m_CheckResult.ExtendedChangeTypes |= ExtendedIdentChangeTypes.NamedValueTypeDefaultValueChanged;
            }

            // support for changed on-line meta-info
            Cardinality defaultValueCardinality = ((IDefaultValueInfoInternal)defaultValueInfo).Cardinality;
            // Equality here means the record's online info flag disagrees with the cardinality:
            // the record has HasOnlineInfo while the cardinality has the None flag, or lacks it
            // while that flag is absent. Example: HasOnlineInfo set and None set gives true ==
            // true, so online info is removed.
            if (IdentState.HasFlag(IdentStates.HasOnlineInfo) == defaultValueCardinality.HasFlag(Cardinality.None))
            {
                m_CheckResult.ChangeTypes |= IdentChangeTypes.DeleteAll;
                m_CheckResult.ExtendedChangeTypes |= ExtendedIdentChangeTypes.NamedValueTypeHasOnlineInfoChanged;
                // Dropping online info may leave no flag at all, which is replaced by Default on
                // both the temporary and the target state.
                if (defaultValueCardinality.HasFlag(Cardinality.None))
                {
                    if (updateStates)
                    {
                        TempIdentState &= ~IdentStates.HasOnlineInfo;
                        if (TempIdentState == IdentStates.None)
                        {
                            TempIdentState = IdentStates.Default;
                        }
                    }
                    m_CheckResult.TargetIdentState &= ~IdentStates.HasOnlineInfo;
                    if (m_CheckResult.TargetIdentState == IdentStates.None)
                    {
                        m_CheckResult.TargetIdentState = IdentStates.Default;
                    }
                }
                else
                {
                    if (updateStates)
                    {
                        TempIdentState &= ~IdentStates.Default;
                        TempIdentState |= IdentStates.HasOnlineInfo;
                    }
                    // Gaining online info replaces Default with HasOnlineInfo on the target, and
                    // on TempIdentState when updateStates is true.
                    m_CheckResult.TargetIdentState &= ~IdentStates.Default;
                    m_CheckResult.TargetIdentState |= IdentStates.HasOnlineInfo;
                }
            }
        }

        private void CheckNumericDefaultValue(IDefaultValueInfo defaultValue, bool updateStates)
        {
            // Turns the default value expression into a constant through the extraction interface;
            // even an equal constant is recorded again when the cardinality has the AddressInfo
            // flag.
            IInitInfo initInfo = IdentManagerInternalHelper.GetConstantValue(BaseIdentManagerPrivate.ExtractionInterface, defaultValue.Value);
            Cardinality defaultValueCardinality = ((IDefaultValueInfoInternal)defaultValue).Cardinality;
            if (initInfo.Equals(DefaultValue) && !defaultValueCardinality.HasFlag(Cardinality.AddressInfo))
            {
                return;
            }

            if (updateStates)
            {
                IdentModifiedState |= IdentModified.TypeInstanceTypeIdent;
            }
            m_CheckResult.NewIdentData.DefaultValue = initInfo;
            m_CheckResult.ChangeTypes |= IdentChangeTypes.Value;
            m_CheckResult.ExtendedChangeTypes |= ExtendedIdentChangeTypes.NamedValueTypeDefaultValueChanged;
        }

        private void CheckUnitAccessibilityForAccessQualifier(INamedValueType namedValueType, bool updateStates)
        {
            // support for unit access
            UnitElementAccess accessQualifier = ((INamedValueTypeInternal)namedValueType).AccessQualifier;
            // The qualifier is read through the internal interface; a change records DeleteAll and
            // an access qualifier change, then also revalidates unit access.
            if (accessQualifier == AccessQualifier)
            {
                return;
            }

            if (updateStates)
            {
                IdentModifiedState |= IdentModified.UnitAccessibility;
            }
            m_CheckResult.NewIdentData.AccessQualifier = accessQualifier;
            m_CheckResult.ChangeTypes |= IdentChangeTypes.DeleteAll;
            m_CheckResult.ExtendedChangeTypes |= ExtendedIdentChangeTypes.NamedValueAccessQualifierChanged;
            CheckUnitAccessibilityForUnitChanges(namedValueType, updateStates);
        }

        private void CheckUnitAccessibilityForUnitChanges(INamedValueType namedValueType, bool updateStates)
        {
            // The unit service receives the object and the current target state and returns the
            // state it allows; only a different state is taken, on the target and, with
            // updateStates true, on TempIdentState.
            IdentStates newState = BaseIdentManagerPrivate.Context.UnitService.ValidateUnitAccess(namedValueType, m_CheckResult.TargetIdentState);
            if (newState == m_CheckResult.TargetIdentState)
            {
                return;
            }

            m_CheckResult.TargetIdentState = newState;
            if (updateStates)
            {
                TempIdentState = newState; // analyze current state for user actions (e.g. manipulate unit)
            }
            m_CheckResult.ChangeTypes |= IdentChangeTypes.DeleteAll;
            m_CheckResult.ExtendedChangeTypes |= ExtendedIdentChangeTypes.NamedValueTypeHasOnlineInfoChanged;
        }

        private INamedValueType ResolveNamedValueType()
        {
            var brivobex = new SymbolLookup(base.IdentManagerPrivate.InternalContext.ContextObject);
            // not filtered, because many symbols do not allow access (structures) , but the internal symbol range is available
            SymbolLookupResult result = brivobex.FindUnfilteredSymbol(GetPathElements());
            // Each outcome sets TempIdentState; a name that is not found makes the record
            // OnlySymbol.
            if (!result.Success)
            {
                TempIdentState = IdentStates.OnlySymbol;
                return null;
            }

            // Only a non-structured named value type declaration resolves; it clears the
            // OnlySymbol, UnitAccessNotGiven and Default flags and keeps the rest. A structured
            // result falls through to the checks below.
            if (!result.IsStructured)
            {
                if (result.Declaration is INamedValueTypeDeclaration namedValueTypeDeclaration)
                {
                    TempIdentState &= ~(IdentStates.OnlySymbol | IdentStates.UnitAccessNotGiven | IdentStates.Default);
                    return brivobex.GetBusinessLogic<INamedValueType>(namedValueTypeDeclaration);
                }
            }

            // Ambiguous names become symbol-only without unit access and never request a merge.
            if (result.Declaration is IAmbiguousDeclaration)
            {
                TempIdentState = IdentStates.OnlySymbol | IdentStates.UnitAccessNotGiven;
                return null;
            }

            // Any other declaration makes the record symbol-only; unless it is a namespace,
            // AdaptInternal will try to merge this record away.
            TempIdentState = IdentStates.OnlySymbol;
            if (!(result.Declaration is INamespaceDeclaration))
            {
                m_CheckResult.TryMerge = true;
                IdentModifiedState |= IdentModified.CanMerge;
            }
            return null;
        }

        private PathElement[] GetPathElements()
        {
            // Splits Name into namespace parts and turns them into the path elements used by both
            // lookups and by CreateMergeIdent.
            return IdentManagerInternalHelper.StructurePartsToPathElements(NamespaceUtilities.SplitNamespaceToParts(Name)).ToArray();
        }

        private TempNamedValueTypeIdentData CloneIdentData()
        {
            // Builds the check data from the current attribute values and the current data object;
            // both check paths call it before any attribute check writes to NewIdentData.
            return IdentModelDataProvider.CreateTempNamedValueTypeIdentData(TypeRId, DefaultValue, SourceDefaultValue, AccessQualifier, NamedValueTypeData); // copy ident attributes
        }

        private bool IsIdentStateContainsUnitAccessViolation()
        {
            // Passes the committed IdentState, not TempIdentState, to the helper.
            return IdentManagerInternalHelper.ContainsUnitAccessViolation(BaseIdentManagerPrivate, IdentState);
        }

        #endregion //private methods
    }
}
