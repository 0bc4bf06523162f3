/*
 * Records ident changes and merges as read notifications. Each entry point here drops or replaces
 * the caller's notification type with Read before passing the data to the inherited accumulation.
 * The two-argument overloads serve callers that have no notification type, and AppendEvents copies
 * another dispatcher's entries rewritten to Read.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker
{
    internal class IdentEventDispatcherForRead : CollectingIdentEventDispatcher, IIdentEventDispatcherForRead, IIdentEventDispatcher
    {
        internal IdentEventDispatcherForRead(ISubscriptionHandler identManagerEventsInternal)
            : base(identManagerEventsInternal)
        {
        }

        #region overrides of IdentEventDispatcher for reads e.g. initializing NotificationType as Read

        public override void AddChangedIdent(IIdent ident, NotificationType notificationType,
            IdentChangeTypes identChangeType)
        {
            // The notificationType argument is ignored. Forcing Read keeps every entry comparable
            // to filters such as GetMergedIdents(NotificationType), which yield only entries whose
            // notification type matches.
            base.AddChangedIdent(ident, NotificationType.Read, identChangeType);
        }

        public override void AddChangedIdent(IIdent ident, NotificationType notificationType,
            ExtendedIdentChangeTypes extIdentChangeType)
        {
            base.AddChangedIdent(ident, NotificationType.Read, extIdentChangeType);
        }

        public override void AddMergedIdents(IIdent deletedIdent, IIdent targetIdent, NotificationType notificationType)
        {
            base.AddMergedIdents(deletedIdent, targetIdent, NotificationType.Read);
        }

        /// <summary>
        /// Entries are merged only into this dispatcher's own dictionaries; no post step is called
        /// here.
        /// </summary>
        public override void AppendEvents(IIdentEventDispatcher dispatcher)
        {
            if (dispatcher == null)
                return;

            foreach (KeyValuePair<IIdent, OverallChangeType> kvp in dispatcher.ChangedIdents)
            {
                // A new OverallChangeType is built so the source dispatcher's entry keeps its own
                // notification type. If the ident is already present,
                // AddOverallChangeTypeToChangedIdents ORs both flag sets and takes the
                // notification type from this argument, which is Read.
                OverallChangeType newOverallChangeType = new OverallChangeType(NotificationType.Read,
                    kvp.Value.ChangesOfInterest, kvp.Value.ExtendedChangesOfInterest);
                AddOverallChangeTypeToChangedIdents(kvp.Key, newOverallChangeType);
            }

            foreach (KeyValuePair<IIdent, MergedIdentsAndOverallChangeType> kvp in dispatcher.MergedIdents)
            {
                // The MergedIdents object is reused as is and only the change type is rebuilt as
                // Read. Each deleted ref id is then replayed through AddMergedIdentsInternal,
                // which resolves chained merges again.
                MergedIdentsAndOverallChangeType mergedIdentsAndOverallChangeType =
                    new MergedIdentsAndOverallChangeType
                    {
                        MergedIdents = kvp.Value.MergedIdents,
                        OverallChangeType = new OverallChangeType(
                            NotificationType.Read,
                            kvp.Value.OverallChangeType.ChangesOfInterest,
                            kvp.Value.OverallChangeType.ExtendedChangesOfInterest
                        )
                    };
                AddMergedIdentsAndOverallChangeTypeToMergedIdents(kvp.Key, mergedIdentsAndOverallChangeType);
            }
        }

        #endregion

        #region IIdentEventDispatcherForRead members

        public void AddChangedIdent(IIdent ident, IdentChangeTypes identChangeType)
        {
            base.AddChangedIdent(ident, NotificationType.Read, identChangeType);
        }

        public void AddChangedIdent(IIdent ident, ExtendedIdentChangeTypes extIdentChangeType)
        {
            base.AddChangedIdent(ident, NotificationType.Read, extIdentChangeType);
        }

        public void AddMergedIdents(IIdent deletedIdent, IIdent targetIdent)
        {
            // Goes straight to the internal merge with Read instead of through the three-argument
            // override, then runs the virtual post step.
            AddMergedIdentsInternal(deletedIdent.RefId, targetIdent, NotificationType.Read);
            AddMergedIdentPostStep(deletedIdent, targetIdent);
        }

        #endregion
    }
}
