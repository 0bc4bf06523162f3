using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// Builds merges and changes once, in the constructor, from the operand updates of an adapt
    /// run; the result does not change afterwards.
    /// </summary>
    internal sealed class IdentChangesFromAdapt : IIdentChangesDictionary
    {
        public IdentChangesFromAdapt(IList<OperandUpdateInfo> updates, IIdentManagerWrapper identManager)
        {
            if (identManager == null)
            {
                // Checked before updates, so a null ident manager throws even when there are no
                // updates.
                throw new ArgumentNullException("identManager");
            }

            // With no updates, Merges and Changes stay null and both flags stay false.
            if ((updates == null) || (updates.Count == 0))
            {
                return;
            }

            Merges = new PEDictionary<int, int>();
            Changes = new PEDictionary<int, IdentChange>();

            foreach (OperandUpdateInfo update in updates)
            {
                // For deletes and changes, old ID contains the ident affected
                // For merges however, new ID contains target ident
                int refId = IsMerge(update) ? update.NewRefId
                          : IsChange(update) ? update.OldRefId : -1;

                // Updates that are neither a merge nor a value change are ignored.
                if (refId == -1)
                {
                    continue;
                }

                // ident is used below without a null check, so every refId reaching this point
                // must resolve.
                IIdent ident = identManager.Get(refId, false);
                var change = IdentChange.None;

                // In the case of an ident that is deleted
                if (IdentNotificationsUtils.Has(update.ExtendedIdentChanges, ExtendedIdentChangeTypes.Deleted) &&
                    ident.IdentState.HasAny(IdentStates.RemovedStates))
                {
                    // Deleted wins over every other flag: the else branch, merges and scope
                    // included, is not evaluated.
                    change = change | IdentChange.Deleted;
                }
                // In the case of an ident that is moved from project to global library or vice versa
                else if (IdentNotificationsUtils.Has(update.ExtendedIdentChanges, ExtendedIdentChangeTypes.Deleted) &&
                         ident.IdentState.HasAny(IdentStates.IsIndependentFromStruct) &&
                         !(ident is INamedValueTypeIdent))
                {
                    // INamedValueTypeIdent idents are handled separately below
                    change = change | IdentChange.Moved;
                }
                else
                {
                    // A merge is recorded under the old id, while its change entry is keyed by the
                    // new id.
                    if (IsMerge(update))
                    {
                        // Add throws if two updates merge the same old id.
                        Merges.Add(update.OldRefId, update.NewRefId);
                    }

                    if (IdentNotificationsUtils.Has(update.ExtendedIdentChanges, ExtendedIdentChangeTypes.Scope))
                    {
                        // The new scope of the ident decides which of the two scope flags is set.
                        change = change | ((ident.Scope == OperandScope.Global) ? IdentChange.GlobalScopeChanged : IdentChange.LocalScopeChanged);
                    }

                    switch (ident)
                    {
                        case IConstant _:
                            change = change | GetConstantIdentChanges(update);
                            break;
                        case INamedValueTypeIdent namedValueTypeIdent:
                            change = change | GetNamedValueTypeIdentChanges(namedValueTypeIdent, update.IdentChanges, update.ExtendedIdentChanges);
                            break;
                    }
                }

                // AddChange ORs the flags, so several updates for one id build up a single entry.
                Changes.AddChange(refId, change);
            }

            // Blob relevant for types which use this.
            foreach (var mergeTarget in Merges.Values)
            {
                // Each merge target also gets BlobRelevant, even if its own update carried no
                // other change.
                Changes.AddChange(mergeTarget, IdentChange.BlobRelevant);
            }

            HasMerges = Merges.Count > 0;
            HasChanges = Changes.Count > 0;
        }

        private IdentChange GetNamedValueTypeIdentChanges(INamedValueTypeIdent ident, IdentChangeTypes changeTypes, ExtendedIdentChangeTypes extendedIdentChangeTypes)
        {
            var result = IdentChange.None;

            if (changeTypes.HasFlag(IdentChangeTypes.DataType))
            {
                result |= IdentChange.TypeChanged;
            }

            if (changeTypes.HasFlag(IdentChangeTypes.Init))
            {
                result |= IdentChange.ValueChanged;
            }

            // The ident state changed from Virtual to Used.
            if (changeTypes.HasFlag(IdentChangeTypes.IdentChanged) &&
                extendedIdentChangeTypes.HasFlag(ExtendedIdentChangeTypes.IdentStateChange) &&
                !ident.IdentState.HasFlag(IdentStates.HasRefIds))
            {
                result |= IdentChange.ObjectCreated;
            }

            // Changes for project tags
            if (CheckForUnitAccessibilityOrIdentStateChange(changeTypes, extendedIdentChangeTypes))
            {
                result |= IdentChange.Moved;
            }

            return result;
        }

        private IdentChange GetConstantIdentChanges(OperandUpdateInfo update)
        {
            var result = IdentChange.None;
            // For constants used anywhere (block, structure etc)
            // we only need to handle blob-relevant changes.
            // Its type cannot be changed.
            if (update.ExtendedIdentChanges.HasAny(~ExtendedIdentChangeTypes.Scope) || IsMerge(update))
            {
                // Any extended change other than a scope change, or any merge, makes a constant
                // blob relevant; a scope-only change does not.
                result |= IdentChange.BlobRelevant;
            }
            return result;
        }

        public bool HasMerges { get; }

        public IDictionary<int, int> Merges { get; }

        public bool HasChanges { get; }

        public IDictionary<int, IdentChange> Changes { get; }

        // Adapt only receives operand updates with NewIdentRefId set, ACROSS units.
        // It does NOT notify merges of two user data types in the same unit.
        // Notification.MergedNotification only fires for merges at design time.
        private static bool IsMerge(OperandUpdateInfo update)
        {
            // A merge needs both a new id and the merge reason; any other reason with a new id is
            // not a merge.
            return update.NewRefId != -1 && update.Reason == SyntaxCheckReason.SymbolOrTypeMerge;
        }

        // When the change affects the constant's table
        private static bool IsChange(OperandUpdateInfo update)
        {
            // A value change carries no new id, so the affected ident is the old one.
            return update.NewRefId == -1 && update.Reason == SyntaxCheckReason.ValueChangeWithoutNotification;
        }

        // Changes for project tags
        private bool CheckForUnitAccessibilityOrIdentStateChange(IdentChangeTypes changeTypes, ExtendedIdentChangeTypes extendedIdentChangeTypes)
        {
            return IdentNotificationsUtils.Has(changeTypes, IdentChangeTypes.Unknown) &&
                   IdentNotificationsUtils.HasAny(extendedIdentChangeTypes, ExtendedIdentChangeTypes.IdentState | ExtendedIdentChangeTypes.ScopeChange);
        }
    }
}
