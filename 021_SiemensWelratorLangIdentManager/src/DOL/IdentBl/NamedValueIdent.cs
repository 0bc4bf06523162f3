/*
 * Keeps one named value constant in step with the named value it stands for inside a named value
 * type, tracking the type's qualified name and the reference id of the type's ident. Changes
 * arrive in two phases. CheckInternal or AdaptTriggeredByEvent fills a private CheckAdaptResult by
 * resolving the type and the value and comparing name, type name, data type, value, type mismatch,
 * display and unit-access state. AdaptInternal then applies that result to the ident and clears
 * it. When the type ident reports changes, AdaptTriggeredByEventInternal turns its change flags
 * into notification change types and reruns the event path. An ident that resolves its value while
 * it holds no type reference is merged into a newly created ident when the factory supplies one,
 * and the event path then continues with that merged ident.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Dependency.Handler;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Handler;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.NamedValues;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    /// <summary>
    /// Holds the qualified type name and the type reference id in the TempNamedValueConstantData
    /// passed to the constructor. Pending check results stay in m_CheckResult from a check until
    /// the matching adapt.
    /// </summary>
    [DebuggerDisplay("[NamedValueIdent] {Display} value={AbsDispString} refId={RefId} state={IdentState}")]
    internal class NamedValueIdent : Constant, INamedValueIdent, IIdentRenameSupport
    {
        /// <summary>
        /// Reads the base IdentData as the TempNamedValueConstantData type the constructor takes;
        /// the cast throws if IdentData holds any other type.
        /// </summary>
        private TempNamedValueConstantData NamedValueConstantData => (TempNamedValueConstantData)IdentData;

        /// <summary>
        /// Set by CheckInternal and AdaptTriggeredByEvent, read by the helper checks through the
        /// null-forgiving operator, and reset to null by AdaptInternal. AdaptInternal throws when
        /// it is null, so a check has to run before each adapt.
        /// </summary>
        private CheckAdaptResult? m_CheckResult;

        public NamedValueIdent(TempNamedValueConstantData tempConstantData)
            : base(tempConstantData)
        {
            // Selects the named value business logic for this ident.
            IdentBl = IdentBusinessLogics.NamedValue;
        }

        #region DataAbstraction properties

        /// <summary>
        /// Qualified name of the named value type this value belongs to; the lookup paths for both
        /// the type and the value are built from it.
        /// </summary>
        public string NamedValueTypeName
        {
            get => NamedValueConstantData.NamedValueTypeName;
            internal set
            {
                if (value == NamedValueConstantData.NamedValueTypeName)
                    return;
                // The ident leaves the dictionary facade before the name changes and rejoins it
                // afterwards, so its entry is rebuilt with the new name; with no facade both calls
                // are skipped.
                IdentDictionaryFacade?.Remove(this);
                NamedValueConstantData.NamedValueTypeName = value;
                IdentDictionaryFacade?.Add(this);
                // Records an extended name change and a dirty attribute; an equal value returns
                // early above, so assigning the same name records nothing.
                ExtendedChangeTypes |= ExtendedIdentChangeTypes.Name;
                DirtyAttributes.SetDirty(NamedValueIdentAttributes.NamedValueTypeName);
            }
        }

        /// <summary>
        /// Reference id of the named value type's ident; everywhere in this class 0 is treated as
        /// having no type ident.
        /// </summary>
        public int NamedValueTypeRefId
        {
            get => NamedValueConstantData.NamedValueTypeRefId;
            set
            {
                if (value == NamedValueConstantData.NamedValueTypeRefId)
                    return;
                NamedValueConstantData.NamedValueTypeRefId = value;
                // A new type reference is reported as a reference-source change, the same flag
                // that AdaptTriggeredByEventInternal reads from the type ident.
                ExtendedChangeTypes |= ExtendedIdentChangeTypes.ReferenceSource;
                DirtyAttributes.SetDirty(NamedValueIdentAttributes.NamedValueTypeRefId);
            }
        }

        #endregion DataAbstraction properties

        #region External Interface

        /// <summary>
        /// Resolves the named value through a symbol lookup in the named value type scope, with no
        /// scope parts and a path made of the type name's namespace parts followed by this ident's
        /// Name. It returns null when the ident is InvalidModel, when the lookup fails, when the
        /// result is structured, or when the declaration is ambiguous.
        /// </summary>
        public INamedValue? GetNamedValue()
        {
            if((IdentState & IdentStates.InvalidModel) == IdentStates.InvalidModel)
                return null;
            var pathElements = IdentManagerInternalHelper.StructurePartsToPathElements(
                NamespaceUtilities.SplitNamespaceToParts(NamedValueTypeName).Concat(new [] {Name}));
            var symbolLookup = new SymbolLookup(IdentManagerPrivate.Context.ContextObject);
            var symbolLookupResult = symbolLookup.FindSymbol(Array.Empty<string>(), pathElements.ToArray(),
                OperandScope.NamedValueTypeScope);
            if (!symbolLookupResult.Success || symbolLookupResult.IsStructured ||
                symbolLookupResult.Declaration is IAmbiguousDeclaration)
                return null;

            return symbolLookup.GetBusinessLogic<INamedValue>(symbolLookupResult.Declaration);
        }

        public override IList<IIdent> GetIdents_ThisIdent_DependsOn(bool withIndexIdents = true)
        {
            // Starts from the base dependency list and adds the named value type's ident once. It
            // skips that ident when the reference id is 0, when the manager returns null, or when
            // the base list already contains it.
            var baseList = base.GetIdents_ThisIdent_DependsOn(withIndexIdents);
            var mySpecificIdent = NamedValueTypeRefId is 0
                ? null
                : BaseIdentManagerPrivate.Get(NamedValueTypeRefId);

            if (mySpecificIdent is not null && !baseList.Contains(mySpecificIdent))
                baseList.Add(mySpecificIdent);

            return baseList;
        }

        /// <summary>
        /// Cross-reference dependencies are the same list, with index idents included.
        /// </summary>
        public override IEnumerable<IIdent> GetXRefRelevantDependentIdents() => GetIdents_ThisIdent_DependsOn();

        #endregion External Interface

        #region Internal Interface

        /// <summary>
        /// Double dispatch to the visitor's named value overload.
        /// </summary>
        public override void Accept(IIdentVisitor tdv)
        {
            tdv.Visit_NamedValueIdent(this);
        }

        /// <summary>
        /// Full check. A fresh result is filled with updateStates set, so the helpers also mark
        /// IdentModifiedState and TempIdentState. Attribute comparisons run only when the named
        /// value resolves.
        /// </summary>
        internal override void CheckInternal(bool checkDeep = false)
        {
            m_CheckResult = new CheckAdaptResult();
            var namedValue = CheckNamedValue(true);
            if (namedValue is not null)
                CheckNamedValueAttributes(namedValue, true);
        }

        /// <summary>
        /// Applies the result of the preceding check. A Changed type reference means the value was
        /// found while the ident was unbound, and the ident is merged into a newly created one;
        /// when that merge succeeds, the method returns before any field is copied. A Deleted
        /// reference removes this ident from the old type ident's internal references and sets the
        /// reference id to 0.
        /// </summary>
        internal override void AdaptInternal(IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList,
            bool adaptDeep = false)
        {
            if (m_CheckResult == null)
                throw new InvalidOperationException("calling adapt idents without check before");

            var namedValueTypeChange = m_CheckResult.NamedValueTypeChange;
            switch (namedValueTypeChange)
            {
                case IdentChangeTypes.Changed:
                    if (MergeNamedValueIdent(mergedIdentList))
                        return;
                    break;

                case IdentChangeTypes.Deleted:
                    // The old type ident may already be gone; the reference id is cleared in
                    // either case.
                    var prevDependent = IdentManagerPrivate.Get(NamedValueTypeRefId);
                    if (prevDependent is not null)
                    {
                        ((Ident)prevDependent).RemoveInternalReference(RefId);
                        PostProcessDependencyDeleted(prevDependent);
                    }
                    NamedValueTypeRefId = 0;
                    break;
            }

            // New data is copied only for a valid target that has a type reference. The Deleted
            // case has just set the id to 0, so it keeps its old name, value and type.
            if (!m_CheckResult.TargetIdentState.HasFlag(IdentStates.InvalidModel) && NamedValueTypeRefId != 0)
            {
                var identData = m_CheckResult.NewIdentData;
                Name = identData.Name;
                NamedValueTypeName = identData.NamedValueTypeName;
                ConstantValue = identData.InitInfoValue;
                StringValue = identData.StringValue;
                ImType = identData.SwType;
                BitSize = identData.BitSize;
            }

            // Change types are assigned rather than combined, so the check's result replaces
            // anything recorded on the ident before this call.
            ChangeTypes = m_CheckResult.ChangeTypes;
            ExtendedChangeTypes = m_CheckResult.ExtendedChangeTypes;
            TempIdentState = m_CheckResult.TargetIdentState;
            if (m_CheckResult.SetNameDirty)
                DirtyAttributes.SetDirty(BaseIdentAttributes.Name);
            // Clearing the result means the next adapt needs another check first.
            m_CheckResult = null;
        }

        /// <summary>
        /// Renames the ident and queues name change notifications on the active dispatcher. It then
        /// reruns the event path as ObjectCreated, which resolves the type and value again from
        /// scratch under the new name.
        /// </summary>
        void IIdentRenameSupport.RenameIdent(string newName)
        {
            Name = newName;
            var eventDispatcher = IdentManagerPrivate.ActiveEventDispatcher;
            eventDispatcher.AddChangedIdent(this, Siemens.Automation.ObjectFrame.Notification.NotificationType.Changed,
                IdentChangeTypes.Name);
            eventDispatcher.AddChangedIdent(this, Siemens.Automation.ObjectFrame.Notification.NotificationType.Changed,
                ExtendedIdentChangeTypes.Name);
            AdaptTriggeredByEvent(new List<NotificationChangeTypes>
            {
                NotificationChangeTypes.ObjectCreated
            }, eventDispatcher);
        }

        #region Adapt and Undo

        /// <summary>
        /// Event path. It builds a check result from the notification changes and applies it
        /// through AdaptInternal. It then either hands over to a merged ident or publishes this
        /// ident's state and change types. Finally it updates the internal references of whichever
        /// ident remains.
        /// </summary>
        public override void AdaptTriggeredByEvent(IList<NotificationChangeTypes> changes,
            IIdentEventDispatcher myEventDispatcher)
        {
            // The check helpers adjust TempIdentState, so it starts from the committed state.
            TempIdentState = IdentState;
            m_CheckResult = new CheckAdaptResult();
            // Creation or deletion triggers a complete check with updateStates off, so
            // IdentModifiedState is left unchanged.
            if (changes.Contains(NotificationChangeTypes.ObjectCreated) ||
                changes.Contains(NotificationChangeTypes.ObjectDeleted))
            {
                var namedValue = CheckNamedValue(false);
                if (namedValue is not null)
                    CheckNamedValueAttributes(namedValue, false);
            }
            else
            {
                // For a change event on an ident that is already InvalidModel, nothing is checked,
                // adapted or dispatched.
                if (IdentState.HasFlag(IdentStates.InvalidModel))
                    return;

                // A modification event assumes the named value still resolves; a failed resolution
                // counts as an inconsistent event and throws.
                var namedValue = GetNamedValue() ??
                                 throw new InvalidOperationException(
                                     "NamedValue modified events for not existing NamedValue");

                // The target state starts from the current ident state, so the checks below alter
                // it only where they find a difference.
                m_CheckResult.TargetIdentState =
                    TempIdentState =
                        IsIdentStateContainsUnitAccessViolation()
                            ? IdentState
                            : TempIdentState;
                // Copy of the current data, which the selected checks overwrite field by field
                // before AdaptInternal applies it.
                m_CheckResult.NewIdentData = CloneIdentData();

                // A rename together with a parent change records a name change and a dirty name up
                // front, even when CheckName below finds the name unchanged.
                if (changes.Contains(NotificationChangeTypes.Name) &&
                    changes.Contains(NotificationChangeTypes.ParentObjectChanged))
                {
                    m_CheckResult.ChangeTypes = IdentChangeTypes.Name;
                    m_CheckResult.ExtendedChangeTypes = ExtendedIdentChangeTypes.Name;
                    m_CheckResult.SetNameDirty = true;
                }

                if (changes.Contains(NotificationChangeTypes.Name))
                    CheckName(namedValue.Name, false);
                if (changes.Contains(NotificationChangeTypes.ParentObjectChanged))
                {
                    CheckNamedValueTypeName(namedValue.NamedValueType, false);
                    CheckForDisplayChangePrivate(false);
                }

                // Type and value changes both recheck the base type and the type mismatch flag,
                // since the value's data type decides both.
                if (changes.Contains(NotificationChangeTypes.Type) ||
                    changes.Contains(NotificationChangeTypes.Value))
                {
                    CheckBaseType(namedValue, false);
                    CheckForTypeMismatch(namedValue);
                }

                if (changes.Contains(NotificationChangeTypes.Value))
                    CheckNumericValue(namedValue.Value, false);

                // Any of the three unit notifications reruns the unit access check.
                if (changes.Contains(NotificationChangeTypes.UnitAccessibilityChanged) ||
                    changes.Contains(NotificationChangeTypes.UnitReferenceChanged) ||
                    changes.Contains(NotificationChangeTypes.UnitNameChanged))
                    CheckUnitAccessibilityChanged(false);
            }

            // Fresh lists are passed. Only the merged list is read afterwards, to learn whether
            // AdaptInternal replaced this ident.
            var mergedIdents = new List<IIdent>();
            AdaptInternal(new List<IIdent>(), mergedIdents);

            IIdentPrivate sourceIdent = this;
            // After a merge, the merge is announced and this ident is deleted. The rest of the
            // method works on the ident it was merged into.
            if (mergedIdents.Count > 0)
            {
                var mergedInIdent = mergedIdents[0];
                myEventDispatcher.AddMergedIdents(this, mergedInIdent,
                    Siemens.Automation.ObjectFrame.Notification.NotificationType.Changed);

                ((IIdentManagerPrivate)m_IdentManager).DeleteIdent(this, true);
                sourceIdent = (IIdentPrivate)mergedInIdent;
            }
            else
            {
                #region update states

                // A state of 0 has no flags set and is promoted to Valid.
                if (TempIdentState == 0)
                    TempIdentState = IdentStates.Valid;

                // The state is committed, and an IdentState change added, only when it differs
                // from the current one.
                if (IdentState != TempIdentState)
                {
                    IdentState = TempIdentState;
                    ChangeTypes |= IdentChangeTypes.IdentState;
                }

                myEventDispatcher.AddChangedIdent(this, Siemens.Automation.ObjectFrame.Notification.NotificationType.Changed,
                    ChangeTypes);
                myEventDispatcher.AddChangedIdent(this, Siemens.Automation.ObjectFrame.Notification.NotificationType.Changed,
                    ExtendedChangeTypes);
                #endregion update states
            }

            // References to the surviving ident are updated through their own dispatcher, whose
            // events are then appended to this one.
            var dependencyEventDispatcher = sourceIdent.UpdateInternalReferences(myEventDispatcher, (IIdentManagerPrivate)BaseIdentManager);
            myEventDispatcher.AppendEvents(dependencyEventDispatcher);
        }

        /// <summary>
        /// Reacts to a change of an ident this one depends on. Any ident other than the named value
        /// type ident is handled as a deletion, which reruns the full check. For the type ident,
        /// its recorded change flags are mapped to notification change types and passed to
        /// AdaptTriggeredByEvent.
        /// </summary>
        public override void AdaptTriggeredByEventInternal(IIdent ident,
            IIdentEventDispatcher refEventDispatcher, IIdentEventDispatcher myEventDispatcher)
        {
            base.AdaptTriggeredByEventInternal(ident, refEventDispatcher, myEventDispatcher);
            if (ident is not NamedValueTypeIdent)
            {
                AdaptTriggeredByEvent(new[]
                {
                    NotificationChangeTypes.ObjectDeleted
                }, myEventDispatcher);
                return;
            }

            // With no recorded event for the type ident, there is nothing to map.
            if (!refEventDispatcher.ChangedIdents.TryGetValue(ident, out var changedEvent))
                return;

            var changes = new List<NotificationChangeTypes>();
            var identChangeTypes = changedEvent.ChangesOfInterest;
            var extendedIdentChangeTypes = changedEvent.ExtendedChangesOfInterest;

            if (extendedIdentChangeTypes.HasFlag(ExtendedIdentChangeTypes.Delete))
                changes.Add(NotificationChangeTypes.ObjectDeleted);

            // A new reference source on a type that is now invalid calls for full resolution, as
            // if the value were created; on a valid type only the value is rechecked.
            if (extendedIdentChangeTypes.HasFlag(ExtendedIdentChangeTypes.ReferenceSource))
                changes.Add(ident.IdentState.HasFlag(IdentStates.InvalidModel)
                    ? NotificationChangeTypes.ObjectCreated
                    : NotificationChangeTypes.Value);

            // The IecType flag affects both the data type and the value, so both are rechecked.
            if (extendedIdentChangeTypes.HasFlag(ExtendedIdentChangeTypes.IecType))
            {
                changes.Add(NotificationChangeTypes.Type);
                changes.Add(NotificationChangeTypes.Value);
            }

            if (extendedIdentChangeTypes.HasFlag(ExtendedIdentChangeTypes.Name))
            {
                // The type name is taken from the type ident before the recheck, so
                // CheckNamedValueTypeName compares against that name. A parent change is added
                // even when the name already matches.
                if (NamedValueTypeName != ident.Name)
                {
                    NamedValueTypeName = ident.Name;
                    changes.Add(NotificationChangeTypes.Name);
                }

                changes.Add(NotificationChangeTypes.ParentObjectChanged);
            }

            if (identChangeTypes.Has(IdentChangeTypes.IdentState))
            {
                // State changes of the type ident trigger all three unit checks when its extended
                // flags pass the Has test for the state and generic flags, or when they equal the
                // state flag alone.
                if (extendedIdentChangeTypes.Has(
                    ExtendedIdentChangeTypes.IdentState | ExtendedIdentChangeTypes.GenericFlags) ||
                    extendedIdentChangeTypes == ExtendedIdentChangeTypes.IdentState)
                {
                    changes.Add(NotificationChangeTypes.UnitAccessibilityChanged);
                    changes.Add(NotificationChangeTypes.UnitReferenceChanged);
                    changes.Add(NotificationChangeTypes.UnitNameChanged);
                }
            }

            // Skipped when no flag mapped to a change.
            if (changes.Count > 0)
                AdaptTriggeredByEvent(changes, myEventDispatcher);
        }

        /// <summary>
        /// Comment of the resolved named value, or null when it does not resolve.
        /// </summary>
        public override string? GetComment() => GetNamedValue()?.Comment;

        /// <summary>
        /// On undo of a type ident rename, the ident is removed from and re-added to the symbolic
        /// dictionary, and name change notifications of type Deleted are queued. Other changes need
        /// nothing beyond the base handling.
        /// </summary>
        internal override void UndoTriggeredByEventInternal(IIdent ident, IIdentEventDispatcher refEventDispatcher,
            IIdentEventDispatcher myEventDispatcher)
        {
            base.UndoTriggeredByEventInternal(ident, refEventDispatcher, myEventDispatcher);
            if (ident is NamedValueTypeIdent && refEventDispatcher.ChangedIdents.TryGetValue(ident,
                out var changed))
            {
                var extendedIdentChangeTypes = changed.ExtendedChangesOfInterest;
                if (extendedIdentChangeTypes.HasFlag(ExtendedIdentChangeTypes.Name))
                {
                    RemoveFromSymbolicDictionary(IdentDictionaryFacade);
                    AddToSymbolicDictionary(IdentDictionaryFacade);
                    myEventDispatcher.AddChangedIdent(this,
                        Siemens.Automation.ObjectFrame.Notification.NotificationType.Deleted,
                        IdentChangeTypes.Name);
                    myEventDispatcher.AddChangedIdent(this,
                        Siemens.Automation.ObjectFrame.Notification.NotificationType.Deleted,
                        ExtendedIdentChangeTypes.Name);
                }
            }
        }

        #endregion  Adapt and Undo

        #region Dependency

        internal override void UpdateReference(int oldRefId, int newRefId)
        {
            // The base class updates its own references first. The type reference moves only when
            // it held the old id, followed by dependency post-processing for the new one.
            base.UpdateReference(oldRefId, newRefId);
            if (NamedValueTypeRefId != oldRefId)
                return;

            NamedValueTypeRefId = newRefId;
            PostProcessDependencyChange(newRefId);
        }

        internal override bool RequiresDependencyAfterMerge(Ident dependency)
        {
            // Named value idents do not keep a dependency after a merge.
            return false;
        }

        internal override void UpdateInternalReferencesToThisIdent(int oldRefId, int newRefId)
        {
            // When this ident's own reference id changes, the type ident's internal reference
            // moves from the old id to the new one. Nothing happens if the type ident is missing
            // or of another kind.
            if (BaseIdentManagerPrivate.Get(NamedValueTypeRefId) is not NamedValueTypeIdent
                specificIdent)
                return;
            specificIdent.RemoveInternalReference(oldRefId);
            specificIdent.AddInternalReference(newRefId);
        }

        #endregion

        #endregion Internal Interface

        #region helper methods

        /// <summary>
        /// Resolves the named value and records a validity transition. On failure, the target takes
        /// the state that resolution left in TempIdentState, and if the ident was not yet
        /// InvalidModel, it records state, reference-source and name changes and a dirty name. On
        /// success, the same changes are recorded when the ident was InvalidModel and is now valid
        /// again.
        /// </summary>
        private INamedValue? CheckNamedValue(bool updateStates)
        {
            var namedValue = ResolveNamedValueTypeAndNamedValue();
            if (namedValue is null)
            {
                m_CheckResult!.TargetIdentState = TempIdentState;
                if (!IdentState.HasFlag(IdentStates.InvalidModel))
                {
                    if (updateStates)
                        IdentModifiedState |= IdentModified.Display;
                    m_CheckResult!.ChangeTypes |= IdentChangeTypes.IdentState;
                    m_CheckResult.ExtendedChangeTypes |=
                        ExtendedIdentChangeTypes.ReferenceSource | ExtendedIdentChangeTypes.Name |
                        ExtendedIdentChangeTypes.IdentState;
                    m_CheckResult.SetNameDirty = true;
                }

                return null;
            }

            if (IdentState.HasFlag(IdentStates.InvalidModel))
            {
                if (updateStates)
                    IdentModifiedState |= IdentModified.Display;
                m_CheckResult!.ChangeTypes |= IdentChangeTypes.IdentState;
                m_CheckResult.ExtendedChangeTypes |=
                    ExtendedIdentChangeTypes.ReferenceSource | ExtendedIdentChangeTypes.Name |
                    ExtendedIdentChangeTypes.IdentState;
                m_CheckResult.SetNameDirty = true;
            }

            m_CheckResult!.TargetIdentState = TempIdentState;
            return namedValue;
        }

        /// <summary>
        /// Unbound idents (reference id 0) look the type up by name and mark a Changed type
        /// reference when the value is found, which makes AdaptInternal merge. Bound idents check
        /// the referenced type ident first: if it is missing, not a type ident, or deleted, the
        /// reference is marked Deleted and the state InvalidModel.
        /// </summary>
        private INamedValue? ResolveNamedValueTypeAndNamedValue()
        {
            if (NamedValueTypeRefId == 0)
            {
                var namedValueType = ResolveNamedValueType();
                if (namedValueType is null)
                    return null;

                var namedValue = GetNamedValue(namedValueType);
                if (namedValue is not null)
                    m_CheckResult!.NamedValueTypeChange = IdentChangeTypes.Changed;
                return namedValue;
            }

            if (IdentManagerPrivate.Get(NamedValueTypeRefId) is not INamedValueTypeIdent
                    namedValueTypeIdent ||
                ((IIdentPrivate)namedValueTypeIdent).IdentModifiedState.HasFlag(IdentModified.Deleted))
            {
                m_CheckResult!.NamedValueTypeChange = IdentChangeTypes.Deleted;
                TempIdentState = IdentStates.InvalidModel;
                return null;
            }

            // TempIdentState is replaced rather than combined. A type ident pending InvalidModel
            // and ParentAmbiguous therefore leaves this ident with exactly those two flags, and
            // neither side's other bits carry over.
            var namedValueTypeState = ((IIdentPrivate)namedValueTypeIdent).TempIdentState &
                                      (IdentStates.InvalidModel | IdentStates.ParentAmbiguous);
            if (namedValueTypeState != 0)
            {
                TempIdentState = namedValueTypeState;
                return null;
            }

            // A healthy bound type is looked up again by name to reach its named values.
            var resolvedNamedValueType = ResolveNamedValueType();
            return GetNamedValue(resolvedNamedValueType!);
        }

        /// <summary>
        /// Matches values by Name, ignoring case under the invariant culture. Exactly one match
        /// clears InvalidModel and ParentAmbiguous from TempIdentState, no match sets InvalidModel
        /// alone, and two or more set both. For example, values Red and RED with Name red give two
        /// matches and an invalid, ambiguous state.
        /// </summary>
        private INamedValue? GetNamedValue(INamedValueType namedValueType)
        {
            var namedValues = namedValueType.NamedValues.Where(a =>
                    string.Equals(a.Name, Name, StringComparison.InvariantCultureIgnoreCase))
                .ToList();

            if (namedValues.Count == 1)
            {
                TempIdentState &= ~(IdentStates.InvalidModel | IdentStates.ParentAmbiguous);
                return namedValues[0];
            }

            TempIdentState = IdentStates.InvalidModel;
            if (namedValues.Count > 0)
                TempIdentState |= IdentStates.ParentAmbiguous;

            return null;
        }

        private void CheckNamedValueAttributes(INamedValue namedValue, bool updateStates)
        {
            // NewIdentData is cloned first because each check below writes into it. The unit
            // access check runs last because it builds on the target state left by the type
            // mismatch check.
            m_CheckResult!.NewIdentData = CloneIdentData();
            CheckName(namedValue.Name, updateStates);
            CheckNamedValueTypeName(namedValue.NamedValueType, updateStates);
            CheckBaseType(namedValue, updateStates);
            CheckForTypeMismatch(namedValue);
            CheckNumericValue(namedValue.Value, updateStates);
            CheckForDisplayChangePrivate(updateStates);
            CheckUnitAccessibilityChanged(updateStates);
        }

        private void CheckName(string namedValueName, bool updateStates)
        {
            // This comparison is case-sensitive while resolution ignores case, so a value found as
            // Red for an ident named red still updates Name.
            if (namedValueName.Equals(Name, StringComparison.InvariantCulture))
                return;

            if (updateStates)
                IdentModifiedState |= IdentModified.Name;
            m_CheckResult!.NewIdentData!.Name = namedValueName;
            m_CheckResult.ChangeTypes |= IdentChangeTypes.Name;
            m_CheckResult.ExtendedChangeTypes |= ExtendedIdentChangeTypes.Name;
            m_CheckResult.SetNameDirty = true;
        }

        private void CheckNamedValueTypeName(INamedValueType namedValueType, bool updateStates)
        {
            // Compares the type's fully qualified name, built from its name and namespace, with
            // the stored name; unlike CheckName, it does not mark the name dirty.
            var nvtFullName = NamespaceUtilities.GetFullyQualifiedName(namedValueType.Name, namedValueType.Namespace);
            if (nvtFullName == NamedValueTypeName)
                return;

            if (updateStates)
                IdentModifiedState |= IdentModified.Name;
            m_CheckResult!.NewIdentData!.NamedValueTypeName = nvtFullName;
            m_CheckResult.ChangeTypes |= IdentChangeTypes.Name;
            m_CheckResult.ExtendedChangeTypes |= ExtendedIdentChangeTypes.Name;
        }

        private void CheckBaseType(INamedValue namedValue, bool updateStates)
        {
            // Builds a type from the named value's data type and compares its Rid with the current
            // ImType's Rid. When they differ, the new type and its bit size, derived from the type
            // class width, go into NewIdentData. With updateStates set, the ident is also marked
            // Obsolete and its data type as modified.
            var baseIecType = ImTypeFactory.CreateImTypeFromOperandType(namedValue.Value.DataType);
            if (baseIecType.Rid == ImType.Rid)
                return;

            if (updateStates)
            {
                TempIdentState |= IdentStates.Obsolete;
                IdentModifiedState |= IdentModified.DataType;
            }

            var bitSize = baseIecType.TypeClass.TypeToWidth().WidthToBitsize();
            m_CheckResult!.NewIdentData!.SwType = baseIecType;
            m_CheckResult.NewIdentData.BitSize = bitSize;
            m_CheckResult.ChangeTypes |= IdentChangeTypes.Type;
            m_CheckResult.ExtendedChangeTypes |= ExtendedIdentChangeTypes.IecType;
        }

        private void CheckForTypeMismatch(INamedValue namedValue)
        {
            // Sets ParentTypeMismatch in the target state, and clears Valid, when the value's data
            // type differs from the type class declared on its named value type. It clears the
            // flag when the two agree again. Change flags are recorded only when the flag actually
            // flips, so repeated checks of the same mismatch add nothing.
            if (namedValue.Value.DataType != namedValue.NamedValueType.Type!.Value.TypeClass)
            {
                if (m_CheckResult!.TargetIdentState.HasFlag(IdentStates.ParentTypeMismatch))
                    return;

                m_CheckResult.TargetIdentState &= ~IdentStates.Valid;
                m_CheckResult.TargetIdentState |= IdentStates.ParentTypeMismatch;
                m_CheckResult.ChangeTypes |= IdentChangeTypes.IdentState;
                m_CheckResult.ExtendedChangeTypes |= ExtendedIdentChangeTypes.IdentState;
            }
            else
            {
                if (!m_CheckResult!.TargetIdentState.HasFlag(IdentStates.ParentTypeMismatch))
                    return;

                m_CheckResult.TargetIdentState &= ~IdentStates.ParentTypeMismatch;
                m_CheckResult.ChangeTypes |= IdentChangeTypes.IdentState;
                m_CheckResult.ExtendedChangeTypes |= ExtendedIdentChangeTypes.IdentState;
            }
        }

        private void CheckNumericValue(IConstantValueInfo constantValueInfo, bool updateStates)
        {
            // The value counts as unchanged only when both the converted constant and its raw
            // string match the stored ones. Otherwise both are replaced, so a new spelling of an
            // equal number still updates StringValue.
            var initInfoValue = IdentManagerInternalHelper.GetConstantValue(BaseIdentManagerPrivate.ExtractionInterface, constantValueInfo);
            if (initInfoValue.Equals(ConstantValue) && constantValueInfo.RawString.Equals(StringValue))
                return;

            if (updateStates)
                IdentModifiedState |= IdentModified.Value;
            m_CheckResult!.NewIdentData!.InitInfoValue = initInfoValue;
            m_CheckResult.NewIdentData.StringValue = constantValueInfo.RawString;
            m_CheckResult.ChangeTypes |= IdentChangeTypes.Value;
            m_CheckResult.ExtendedChangeTypes |= ExtendedIdentChangeTypes.NamedValueValue;
        }

        private void CheckUnitAccessibilityChanged(bool updateStates)
        {
            // Aligns unit access states with the named value type's ident. With updateStates set,
            // the type's pending TempIdentState is read; otherwise its committed IdentState. A
            // violation on the type replaces this ident's unit states with the type's and drops
            // Valid. Without one, a violation left on this ident is removed, and a state emptied
            // that way becomes Valid.
            var namedValueTypeIdent = BaseIdentManager.Get(NamedValueTypeRefId);
            if (namedValueTypeIdent is null)
                return;

            var namedValueTypeIdentState = namedValueTypeIdent.IdentState;
            if (updateStates)
                namedValueTypeIdentState = ((IIdentPrivate)namedValueTypeIdent).TempIdentState;
            var newIdentState = m_CheckResult!.TargetIdentState;
            var unitService = BaseIdentManagerPrivate.Context.UnitService!;
            if (unitService.ContainsUnitAccessViolation(namedValueTypeIdentState))
            {
                newIdentState = unitService.RemoveInvalidUnitStates(newIdentState);
                newIdentState &= ~IdentStates.Valid;
                newIdentState |= unitService.ExtractInvalidUnitStates(namedValueTypeIdentState);
            }
            else if (unitService.ContainsUnitAccessViolation(m_CheckResult.TargetIdentState))
            {
                newIdentState = unitService.RemoveInvalidUnitStates(newIdentState);
                if (newIdentState == 0)
                    newIdentState |= IdentStates.Valid;
            }

            // During a full check, the result is also combined into TempIdentState.
            if (updateStates)
                TempIdentState |= newIdentState;
            
            // A change is recorded only when the target state actually moved.
            if (m_CheckResult.TargetIdentState != newIdentState)
            {
                m_CheckResult.TargetIdentState = newIdentState;
                m_CheckResult.ChangeTypes |= IdentChangeTypes.IdentState;
                m_CheckResult.ExtendedChangeTypes |= ExtendedIdentChangeTypes.IdentState;
            }
        }

        /// <summary>
        /// Looks up the type by its path within this ident's scope, starting from the context
        /// object's scope parts. A failed lookup returns null at once. A result that is structured,
        /// or that is not a named value type declaration, goes through the ambiguity check before
        /// null is returned.
        /// </summary>
        private INamedValueType? ResolveNamedValueType()
        {
            var scopeOfContextObject =
                IdentManagerInternalHelper.GetScopeOfContextObject(IdentManagerPrivate.ExternalContext, Scope);

            var symbolLookup = new SymbolLookup(IdentManagerPrivate.InternalContext.ContextObject);
            var symbolLookupResult =
                symbolLookup.FindSymbol(scopeOfContextObject, GetPathElementsOfNamedValueType(), Scope);
            if (!symbolLookupResult.Success)
                return null;

            if (!symbolLookupResult.IsStructured
                && symbolLookupResult.Declaration is INamedValueTypeDeclaration namedValueTypeDeclaration)
                return symbolLookup.GetBusinessLogic<INamedValueType>(namedValueTypeDeclaration);

            CheckAmbiguousState(symbolLookupResult);
            return null;
        }

        private void CheckAmbiguousState(SymbolLookupResult symbolLookupResult)
        {
            // Applies only to unbound idents. ParentAmbiguous on TempIdentState is set or cleared
            // to match whether the lookup returned an ambiguous declaration, judged against the
            // committed IdentState, and a change is recorded only when the two disagree.
            if (NamedValueTypeRefId != 0)
                return;

            var hasAmbiguousState = IdentState.HasFlag(IdentStates.ParentAmbiguous);
            var requiresAmbiguousState = symbolLookupResult.Declaration is IAmbiguousDeclaration;
            if (hasAmbiguousState == requiresAmbiguousState)
                return;

            if (hasAmbiguousState)
                TempIdentState &= ~IdentStates.ParentAmbiguous;
            else
                TempIdentState |= IdentStates.ParentAmbiguous;
            m_CheckResult!.ChangeTypes |= IdentChangeTypes.IdentState;
            m_CheckResult.ExtendedChangeTypes |= ExtendedIdentChangeTypes.IdentState;
        }

        /// <summary>
        /// Path of the type alone, built from the namespace parts of its qualified name;
        /// GetNamedValue appends Name to the same parts to reach the value.
        /// </summary>
        private PathElement[] GetPathElementsOfNamedValueType()
        {
            return IdentManagerInternalHelper
                .StructurePartsToPathElements(NamespaceUtilities
                    .SplitNamespaceToParts(NamedValueTypeName).ToList()).ToArray();
        }

        private void CheckForDisplayChangePrivate(bool updateStates)
        {
            // Passes a display modification of the referenced type ident on to this ident as a
            // state change with a dirty name; unbound idents and missing type idents are skipped.
            if (NamedValueTypeRefId == 0)
                return;
            if (BaseIdentManager.Get(NamedValueTypeRefId) is not Ident referencedIdent)
                return;

            if(!referencedIdent.IdentModifiedState.HasFlag(IdentModified.Display))
                return;
            
            if (updateStates)
                IdentModifiedState |= IdentModified.Display;
            
            m_CheckResult!.ChangeTypes |= IdentChangeTypes.IdentState;
            m_CheckResult.ExtendedChangeTypes |= ExtendedIdentChangeTypes.Name;
            m_CheckResult.SetNameDirty = true;
        }

        private TempNamedValueConstantData CloneIdentData()
        {
            // Copy of the current data, including type name and reference id, used as the starting
            // point for NewIdentData.
            return IdentModelDataProvider.CreateTempNamedValueConstantData(NamedValueTypeName, NamedValueTypeRefId, NamedValueConstantData);
        }

        private bool IsIdentStateContainsUnitAccessViolation()
        {
            return IdentManagerInternalHelper.ContainsUnitAccessViolation(BaseIdentManagerPrivate, IdentState);
        }

        /// <summary>
        /// Replaces an unbound ident with one the ident factory creates inside a transaction at the
        /// first location, from the type path, Name and Scope. On success, the new ident gets that
        /// location, takes this ident over through MergeIdent, and aligns its pending state with
        /// its committed one. This ident leaves the dictionary facade first and rejoins it only
        /// when the factory returns no ident.
        /// </summary>
        private bool MergeNamedValueIdent(IList<IIdent> mergedIdentList)
        {
            IdentDictionaryFacade.Remove(this);
            using (IdentManagerPrivate.Transaction())
            {
                var newIdent =
                        ((IIdentManagerPrivate)BaseIdentManagerPrivate).IdentFactory.CreateNamedValueIdent(Locations.First(), GetPathElementsOfNamedValueType(),
                            Name, Scope) as Ident;
                if (newIdent is not null)
                {
                    IdentManagerPrivate.ExternalXRefLocationManager.AddLocation(newIdent, Locations.First());
                    newIdent.MergeIdent(this, mergedIdentList, false, false);
                    newIdent.TempIdentState = newIdent.IdentState;
                    return true;
                }
            }
            IdentDictionaryFacade.Add(this);
            return false;
        }

        /// <summary>
        /// Pending outcome of one check, carried from the check helpers into AdaptInternal: the
        /// change flags to report, the new data, the state to adopt, how the type reference
        /// changed, and whether the name attribute goes dirty.
        /// </summary>
        private sealed class CheckAdaptResult
        {
            public IdentChangeTypes ChangeTypes { get; set; }

            public ExtendedIdentChangeTypes ExtendedChangeTypes { get; set; }

            public TempNamedValueConstantData? NewIdentData { get; set; }
            public IdentStates TargetIdentState { get; set; }

            /// <summary>
            /// Changed when an unbound ident found its value, Deleted when the referenced type
            /// ident is gone; the default value leaves the reference as it is.
            /// </summary>
            public IdentChangeTypes NamedValueTypeChange { get; set; }

            public bool SetNameDirty { get; set; }
        }

        #endregion helper methods
    }
}
