using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.IdentManager;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker
{
    /// <summary>
    /// Gathers ident changes and ident merges between fires, keyed by ident. Fire either delivers
    /// them to subscribers and the global notification service or hands them to the collecting
    /// dispatcher, and in both cases the gathered state is cleared afterwards.
    /// </summary>
    internal class IdentEventDispatcher : IIdentEventDispatcher, IIdentChangesInternal, IIdentChanges
    {
        #region attributes

        private readonly IDictionary<IIdent, OverallChangeType> m_ChangedIdents;
        private readonly IDictionary<IIdent, MergedIdentsAndOverallChangeType> m_MergedIdents;

        protected readonly ISubscriptionHandler
            m_SubscriptionContainer; //store the container, so that the event dispatcher can notify the subscribers

        /// <summary>
        /// Maps the ref id of each deleted ident to the target ident it was merged into. It is used
        /// to redirect a later merge whose target has itself already been merged away.
        /// </summary>
        private readonly IDictionary<int, IIdent> m_BackLinkList;
        /// <summary>
        /// Maps a target ident's ref id to the key of its entry in m_MergedIdents. This is how a
        /// target that is later deleted can have its earlier merge entry folded into the new one.
        /// </summary>
        private readonly IDictionary<int, IIdent> m_TargetIdentList;

        #endregion

        #region construction

        internal IdentEventDispatcher(ISubscriptionHandler identManagerEventsInternal)
        {
            m_ChangedIdents = new PEDictionary<IIdent, OverallChangeType>(); //no sorting algorithems are necessary...
            m_MergedIdents = new PEDictionary<IIdent, MergedIdentsAndOverallChangeType>();
            m_BackLinkList = new PEDictionary<int, IIdent>();
            m_TargetIdentList = new PEDictionary<int, IIdent>();
            m_SubscriptionContainer = identManagerEventsInternal;
        }

        #endregion

        #region private methodes

        /// <summary>
        ///     This method combines all existing changetypes where the subscription/notifier is subscribed for.
        /// </summary>
        private OverallChangeType CombineChangeTypes(IdentSubscription subscription)
        {
            // Starts from default flags so that only the changes this subscription is subscribed
            // for end up in the result.
            OverallChangeType overallChangeType = new OverallChangeType(
                default(NotificationType),
                default(IdentChangeTypes),
                default(ExtendedIdentChangeTypes));

            return CalculateOverallChangeType(subscription, overallChangeType);
        }

        /// <summary>
        /// The same accumulator is filled by both loops, so changed and merged idents together give
        /// one combined change type per subscription.
        /// </summary>
        private OverallChangeType CalculateOverallChangeType(IdentSubscription subscription,
            OverallChangeType overallChanges)
        {
            foreach (KeyValuePair<IIdent, OverallChangeType> kvp in m_ChangedIdents)
            {
                CalculateOverallChangeType(subscription, kvp.Key, kvp.Value, overallChanges);
            }

            foreach (KeyValuePair<IIdent, MergedIdentsAndOverallChangeType> kvp in m_MergedIdents)
            {
                CalculateOverallChangeTypeForMergedIdents(subscription, kvp.Key, kvp.Value, overallChanges);
            }

            return overallChanges;
        }

        /// <summary>
        /// Only flags present both in the subscription and in the ident's change are added. For
        /// example, a subscription to A|B and a change of B|C contribute only B.
        /// </summary>
        private static void CalculateOverallChangeType(IdentSubscription subscription, IIdent ident,
            OverallChangeType overallChangeTypeOfIdent,
            OverallChangeType accumulatedOverallChanges)
        {
            if (!subscription.IsSubscribedForThisIdent(ident))
                return;

            //Only set this if this overallNotificationType is not yet initialized, so that som flag will not be overwritten
            //This has to be done as soon as possible, because DOL currently does not call the first time via DeliverEvents
            if (accumulatedOverallChanges.NotificationType == default(NotificationType))
                accumulatedOverallChanges.SetNotificationType(overallChangeTypeOfIdent.NotificationType);

            // IdentChangeTypes is combined through long (its width), so the bitwise AND works on the underlying
            // flag values.
            accumulatedOverallChanges.AddChangesOfInterest(
                (IdentChangeTypes) ((long) subscription.ChangesOfInterest &
                                    (long) overallChangeTypeOfIdent.ChangesOfInterest));
            accumulatedOverallChanges.AddChangesOfInterest(subscription.ExtendedChangesOfInterest &
                                                           overallChangeTypeOfIdent.ExtendedChangesOfInterest);
        }

        /// <summary>
        /// Mirrors CalculateOverallChangeType, but the subscription test also takes the merge info
        /// into account.
        /// </summary>
        private static void CalculateOverallChangeTypeForMergedIdents(IdentSubscription subscription, IIdent ident,
            MergedIdentsAndOverallChangeType mergeInfo,
            OverallChangeType accumulatedOverallChanges)
        {
            if (!subscription.IsSubscribedForIdentMerge(ident, mergeInfo))
                return;

            OverallChangeType overallChangeTypeOfIdent = mergeInfo.OverallChangeType;

            //Only set this if this overallNotificationType is not yet initialized, so that som flag will not be overwritten
            if (accumulatedOverallChanges.NotificationType == default(NotificationType))
                accumulatedOverallChanges.SetNotificationType(overallChangeTypeOfIdent.NotificationType);

            accumulatedOverallChanges.AddChangesOfInterest((IdentChangeTypes) ((long) subscription.ChangesOfInterest &
                                                                               (long) overallChangeTypeOfIdent
                                                                                   .ChangesOfInterest));
            accumulatedOverallChanges.AddChangesOfInterest(subscription.ExtendedChangesOfInterest &
                                                           overallChangeTypeOfIdent.ExtendedChangesOfInterest);
        }

        /// <summary>
        /// Builds the subscription-independent summary for the global notification service. Only
        /// the extended flags are accumulated here, and the notification type comes from the first
        /// entry that has a non-default one.
        /// </summary>
        private OverallChangeType CalculateOverallChangeType()
        {
            OverallChangeType overallChanges = new OverallChangeType(
                default(NotificationType),
                default(IdentChangeTypes),
                default(ExtendedIdentChangeTypes));

            foreach (KeyValuePair<IIdent, OverallChangeType> kvp in m_ChangedIdents)
            {
                //Only set this if this overallNotificationType is not yet initialized, so that som flag will not be overwritten
                if (overallChanges.NotificationType == default(NotificationType))
                    overallChanges.SetNotificationType(kvp.Value.NotificationType);
                overallChanges.AddChangesOfInterest(kvp.Value.ExtendedChangesOfInterest);
            }

            foreach (KeyValuePair<IIdent, MergedIdentsAndOverallChangeType> kvp in m_MergedIdents)
            {
                //Only set this if this overallNotificationType is not yet initialized, so that som flag will not be overwritten
                if (overallChanges.NotificationType == default(NotificationType))
                    overallChanges.SetNotificationType(kvp.Value.OverallChangeType.NotificationType);
                overallChanges.AddChangesOfInterest(kvp.Value.OverallChangeType.ExtendedChangesOfInterest);
            }

            return overallChanges;
        }

        #endregion

        #region protected methodes

        /// <summary>
        /// This is the actual immediate firing of the event.
        /// </summary>
        protected void DoFire()
        {
            //First harmonize the ChangeTypes of changedIdents and Merged Idents together
            HarmonizeEventingInformation();
            // Harmonizing has to come before this loop so that subscribers see the harmonized
            // change types.
            foreach (IdentSubscription subscription in m_SubscriptionContainer.GetIdentSubscriptions())
            {
                // Subscriptions with nothing relevant in this batch get no handler call at all.
                if (!subscription.ShouldBeNotified(m_ChangedIdents.Keys, m_MergedIdents))
                    continue;

                OverallChangeType combinedOverallChangeType = CombineChangeTypes(subscription);

                subscription.InvokeHandler(this, combinedOverallChangeType.NotificationType,
                    combinedOverallChangeType); //notify the subscriber
            }

            //This notification service propagates the information collected at current to the interested helper IMs.
            //(CIMReadMaster, CIMWriteMaster, InternalWriteIM, CIMBlockIM...)
            //If this service is not registered, then we are outside of a workflow...
            OverallChangeType calculatedOverallChanges = CalculateOverallChangeType();
            // The cast in GetGlobalNotificationService uses "as", so the result is null when the
            // loaded service does not implement the interface. In that case propagation is skipped.
            IGlobalIdentManagerEventsInternal globalNotificationService = GetGlobalNotificationService();
            if (globalNotificationService != null)
                globalNotificationService
                    .PropagateNotification(calculatedOverallChanges.NotificationType,
                        calculatedOverallChanges.ExtendedChangesOfInterest, this,
                        m_SubscriptionContainer.GetIdentManager());

            //Finally delete the information gathered at current, because this information has been distributed successfully...
            RemoveObsoleteEventingInformation();
        }

        #endregion

        /// <summary>
        /// Also clears the change flags stored on the idents themselves, so the next batch starts
        /// from default flags.
        /// </summary>
        private void RemoveObsoleteEventingInformation()
        {
            ResetEventingInformationInIdents(m_ChangedIdents.Keys);
            ResetEventingInformationInIdents(m_MergedIdents.Keys);

            m_ChangedIdents.Clear();
            m_MergedIdents.Clear();
            m_BackLinkList.Clear();
            m_TargetIdentList.Clear();
        }

        private void ResetEventingInformationInIdents(IEnumerable<IIdent> idents)
        {
            if (idents == null)
                return;

            // The loop casts every key to the concrete Ident. Any other IIdent implementation
            // among the keys throws an InvalidCastException here.
            foreach (Ident ident in idents)
            {
                if (ident != null)
                {
                    ident.ExtendedChangeTypes = default(ExtendedIdentChangeTypes);
                    ident.ChangeTypes = default(IdentChangeTypes);
                }
            }
        }

        private void HarmonizeEventingInformation()
        {
            foreach (KeyValuePair<IIdent, OverallChangeType> kvp in m_ChangedIdents)
            {
                //Harmonize this change type of the ident
                kvp.Value.Harmonize();
            }
        }

        /// <summary>
        /// Requires the ident manager to be the concrete Workflow.IdentManager, otherwise the cast
        /// throws.
        /// </summary>
        private IGlobalIdentManagerEventsInternal GetGlobalNotificationService()
        {
            return
                ((Workflow.IdentManager) m_SubscriptionContainer.GetIdentManager()).WorkingContext.DlcManager.Load(
                    "PlcLanguages.IdentManager.GlobalNotificationService") as IGlobalIdentManagerEventsInternal;
        }

        #region IIdentEventDispatcher implementation

        /// <summary>
        /// Adds an change event for the given ident to the temporary list of events.
        /// </summary>
        /// <param name="ident">Ident that should be added</param>
        /// <param name="identChangeType">change type to be added</param>
        public virtual void AddChangedIdent(IIdent ident, NotificationType notificationType,
            IdentChangeTypes identChangeType)
        {
            // An existing entry is extended even when the change type is default. A new entry is
            // only created for a non-default change type, so a pure no-op change never adds an
            // ident.
            if (m_ChangedIdents.ContainsKey(ident))
            {
                m_ChangedIdents[ident].AddChangesOfInterest(identChangeType);
            }
            else if (identChangeType != default(IdentChangeTypes))
            {
                m_ChangedIdents.Add(ident,
                    new OverallChangeType(notificationType, identChangeType, default(ExtendedIdentChangeTypes)));
            }

            // Forwards the change to the read dispatcher whether or not this dispatcher recorded
            // it.
            AddChangedIdentPostStep(ident, identChangeType);
        }

        /// <summary>
        /// Adds an change event for the given ident to the temporary list of events.
        /// </summary>
        /// <param name="ident">Ident that should be added</param>
        /// <param name="extIdentChangeType">change type to be added</param>
        /// <param name="notificationType">notificationType the change was posted in</param>
        public virtual void AddChangedIdent(IIdent ident, NotificationType notificationType,
            ExtendedIdentChangeTypes extIdentChangeType)
        {
            // Unlike the overload above, this one always creates an entry, even for a default
            // extended change type.
            if (m_ChangedIdents.ContainsKey(ident))
            {
                m_ChangedIdents[ident].AddChangesOfInterest(extIdentChangeType);
            }
            else
            {
                m_ChangedIdents.Add(ident,
                    new OverallChangeType(notificationType, default(IdentChangeTypes), extIdentChangeType));

                // A new ident is also registered with the read dispatcher through the basic-type
                // overload, with a default change type. The extended change is forwarded on the
                // next line.
                AddChangedIdentPostStep(ident, default(IdentChangeTypes));
            }

            AddChangedIdentPostStep(ident, extIdentChangeType);
        }

        protected virtual void AddChangedIdentPostStep(IIdent ident, IdentChangeTypes identChangeType)
        {
            var identManager = (Workflow.IdentManager) m_SubscriptionContainer.GetIdentManager();
            identManager.EventDispatcherForRead.AddChangedIdent(ident, identChangeType);
        }

        protected virtual void AddChangedIdentPostStep(IIdent ident, ExtendedIdentChangeTypes extIdentChangeType)
        {
            var identManager = (Workflow.IdentManager) m_SubscriptionContainer.GetIdentManager();
            identManager.EventDispatcherForRead.AddChangedIdent(ident, extIdentChangeType);
        }


        /// <summary>
        /// Internal method for adding merged predefined idents. We have to resolve
        /// the deleted ident to the yet existing target ident here.
        /// </summary>
        /// <param name="deletedIdentRefId">ident ref id of the deleted ident</param>
        /// <param name="origTargetIdent">current target ident</param>
        protected void AddMergedIdentsInternal(int deletedIdentRefId, IIdent origTargetIdent,
            NotificationType notificationType)
        {
            //check if target ident is itself already subject to another ident merge...
            IIdent targetIdent = origTargetIdent;
            //starting ident for this merge is target ident of existing merge
            if (m_BackLinkList.ContainsKey(origTargetIdent.RefId))
            {
                targetIdent = m_BackLinkList[origTargetIdent.RefId];
            }

            List<int> identIds = new List<int> {deletedIdentRefId};

            MergedIdentsAndOverallChangeType mergeInfo;
            // The deleted ident was a target of an earlier merge. Its deleted ids move over to the
            // new target, and its old entry is dropped, so chains A->B then B->C end up as a
            // single entry C with {A, B}.
            if (m_TargetIdentList.ContainsKey(deletedIdentRefId))
            {
                IIdent formerTarget = m_TargetIdentList[deletedIdentRefId];
                identIds.AddRange(m_MergedIdents[formerTarget].MergedIdents.DeletedIdentRefId);
                m_TargetIdentList.Remove(deletedIdentRefId);
                //delete old merge info for ident, reference will most likely be added again below, just for new target 
                m_MergedIdents.Remove(formerTarget);
            }

            //build entries in merged idents
            if (m_MergedIdents.ContainsKey(targetIdent))
            {
                mergeInfo = m_MergedIdents[targetIdent];
            }
            else
            {
                // The first merge into a target creates the entry, using the notification type of
                // that first merge. Later merges into the same target keep it.
                mergeInfo = new MergedIdentsAndOverallChangeType
                {
                    MergedIdents = new MergedIdents { TargetIdentRefId = targetIdent.RefId, DeletedIdentRefId = new List<int>() },
                    OverallChangeType = new OverallChangeType(notificationType, IdentChangeTypes.IdentsMerged, ExtendedIdentChangeTypes.MergedIdents)
                };
                m_MergedIdents.Add(targetIdent, mergeInfo);
                m_TargetIdentList.Add(targetIdent.RefId, targetIdent);
            }

            // Ids that are already listed are skipped so that no duplicates appear. Each newly
            // listed id gets a back link pointing to the current target.
            foreach (int id in identIds)
            {
                if (!mergeInfo.MergedIdents.DeletedIdentRefId.Contains(id))
                {
                    mergeInfo.MergedIdents.DeletedIdentRefId.Add(id);
                    if (m_BackLinkList.ContainsKey(id))
                    {
                        m_BackLinkList[id] = targetIdent;
                    }
                    else
                    {
                        m_BackLinkList.Add(id, targetIdent);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a merged ident event for the given ident to the temporary list of merged events.
        /// </summary>
        /// <param name="deletedIdent">Ident that should be added (will be deleted)</param>
        /// <param name="targetIdent">Ident that shall substitute the deleted ident</param>
        public virtual void AddMergedIdents(IIdent deletedIdent, IIdent targetIdent, NotificationType notificationType)
        {
            AddMergedIdentsInternal(deletedIdent.RefId, targetIdent, notificationType);
            AddMergedIdentPostStep(deletedIdent, targetIdent);
        }

        protected virtual void AddMergedIdentPostStep(IIdent deletedIdent, IIdent targetIdent)
        {
            ((Workflow.IdentManager) m_SubscriptionContainer.GetIdentManager()).EventDispatcherForRead
                .AddMergedIdents(deletedIdent, targetIdent);
        }


        /// <summary>
        /// Append the events of the given event dispatcher to the current event dispatcher.
        /// This method is needed, when nested workflow use their own event dispatchers and
        /// we need to merge all the accumulated events at the end of the last workflow.
        /// </summary>
        /// <param name="dispatcher">dispatcher containing the events that should be 
        /// appended to the current event dispatcher, for example because the corresponding 
        /// workflow using this dispatcher is finishing before the current workflow is
        /// committed.</param>
        public virtual void AppendEvents(IIdentEventDispatcher dispatcher)
        {
            if (dispatcher == null)
            {
                return;
            }

            // A non-null dispatcher is appended by merging into the existing entries, not by
            // replacing them.
            foreach (KeyValuePair<IIdent, OverallChangeType> kvp in dispatcher.ChangedIdents)
            {
                AddOverallChangeTypeToChangedIdents(kvp.Key, kvp.Value);
            }

            foreach (KeyValuePair<IIdent, MergedIdentsAndOverallChangeType> kvp in dispatcher.MergedIdents)
            {
                AddMergedIdentsAndOverallChangeTypeToMergedIdents(kvp.Key, kvp.Value);
            }

            AppendEventsPostStep(dispatcher);
        }

        protected virtual void AppendEventsPostStep(IIdentEventDispatcher dispatcher)
        {
            ((Workflow.IdentManager) m_SubscriptionContainer.GetIdentManager()).EventDispatcherForRead.AppendEvents(dispatcher);
        }

        /// <summary>
        /// This method dispatches the gathered events to all registered subscriptions.
        /// It makes use of the internal method <see cref="DoFire"/>, which does the actual work 
        /// and actually fires the notification and sends the event
        /// </summary>
        public virtual void Fire()
        {
            // When event dispatching is inactive, events are handed to the collecting dispatcher
            // and then cleared here, so they are not delivered twice.
            if (((Workflow.IdentManager) m_SubscriptionContainer.GetIdentManager()).EventDispatchingActive)
            {
                DoFire();
            }
            else
            {
                ((Workflow.IdentManager) m_SubscriptionContainer.GetIdentManager()).CollectingEventDispatcher.AppendEvents(this);
                RemoveObsoleteEventingInformation();
            }
        }

        public IDictionary<IIdent, OverallChangeType> ChangedIdents
        {
            get { return m_ChangedIdents; }
        }

        public IDictionary<IIdent, MergedIdentsAndOverallChangeType> MergedIdents
        {
            get { return m_MergedIdents; }
        }

        internal IDictionary<int, IIdent> BackLinkList
        {
            get { return m_BackLinkList; }
        }

        internal IDictionary<int, IIdent> TargetIdentList
        {
            get { return m_TargetIdentList; }
        }
        #endregion

        #region IIdentEventDispatcher internal methods

        protected void AddOverallChangeTypeToChangedIdents(IIdent ident, OverallChangeType overallChangeType)
        {
            if (m_ChangedIdents.ContainsKey(ident))
            {
                // Flags of both entries are ORed together, and the incoming notification type
                // overrides the stored one.
                m_ChangedIdents[ident] = new OverallChangeType(
                    overallChangeType.NotificationType,
                    (IdentChangeTypes) ((long) m_ChangedIdents[ident].ChangesOfInterest |
                                        (long) overallChangeType.ChangesOfInterest),
                    m_ChangedIdents[ident].ExtendedChangesOfInterest | overallChangeType.ExtendedChangesOfInterest);
            }
            else
            {
                m_ChangedIdents.Add(ident, overallChangeType);
            }
        }

        protected void AddMergedIdentsAndOverallChangeTypeToMergedIdents(IIdent targetIdent,
            MergedIdentsAndOverallChangeType mergedIdentsAndOverallChangeType)
        {
            // Each deleted id is replayed through the normal merge logic, so redirection and
            // folding also apply to appended merges.
            foreach (int deletedIdentRefId in mergedIdentsAndOverallChangeType.MergedIdents.DeletedIdentRefId)
            {
                AddMergedIdentsInternal(deletedIdentRefId, targetIdent,
                    mergedIdentsAndOverallChangeType.OverallChangeType.NotificationType);
            }
        }

        public void Clear()
        {
            RemoveObsoleteEventingInformation();
        }

        #endregion

        #region IIdentEventDispatcherForRead implementation - at least for now, until they are more specific

        public IEnumerable<int> GetChangedIdents(IdentChangeTypes changeType)
        {
            foreach (KeyValuePair<IIdent, OverallChangeType> kvp in m_ChangedIdents)
            {
                IIdent ident = kvp.Key;
                // An ident is yielded if it has any of the requested flags, not only if it has all
                // of them.
                if (((long) kvp.Value.ChangesOfInterest & (long) changeType) > 0)
                    yield return ident.RefId;
            }
        }

        public IEnumerable<int> GetChangedIdents(ExtendedIdentChangeTypes changeType)
        {
            foreach (KeyValuePair<IIdent, OverallChangeType> kvp in m_ChangedIdents)
            {
                IIdent ident = kvp.Key;
                if ((kvp.Value.ExtendedChangesOfInterest & changeType) > 0)
                    yield return ident.RefId;
            }
        }

        public IEnumerable<int> GetChangedIdents(IIdentManagerCookie notificationCookie)
        {
            IdentSubscription subscription = m_SubscriptionContainer.GetIdentSubscription(notificationCookie);
            foreach (KeyValuePair<IIdent, OverallChangeType> kvp in m_ChangedIdents)
            {
                IIdent ident = kvp.Key;
                OverallChangeType overallChange = kvp.Value;
                // An ident is skipped only when neither the basic flags nor the extended flags
                // overlap with the subscription.
                if (((long) overallChange.ChangesOfInterest & (long) subscription.ChangesOfInterest) <= 0
                    && (((overallChange.ExtendedChangesOfInterest &
                          subscription.ExtendedChangesOfInterest) <= 0)))
                    continue;

                //only for legacy consistency this constraint is also checked in ShouldBeNotified()
                if (overallChange.NotificationType != subscription.NotificationType)
                    continue;

                if (!subscription.IsSubscribedForThisIdent(ident))
                    continue;

                yield return ident.RefId;
            }
        }

        public IEnumerable<MergedIdents> GetMergedIdents(IIdentManagerCookie notificationCookie)
        {
            IdentSubscription subscription = m_SubscriptionContainer.GetIdentSubscription(notificationCookie);
            // Throws unless the subscription includes IdentsMerged or the extended MergedIdents
            // flag. After this guard the following check always holds, so the empty result is
            // never reached.
            if (((int) subscription.ChangesOfInterest & (int) IdentChangeTypes.IdentsMerged) !=
                (int) IdentChangeTypes.IdentsMerged &&
                ((long) subscription.ExtendedChangesOfInterest & (long) ExtendedIdentChangeTypes.MergedIdents) !=
                (long) ExtendedIdentChangeTypes.MergedIdents)
            {
                throw new IdentManagerException(
                    "GetMergedIdents is only possible if you subscribed with IdentChangeTypes.IdentsMerged");
            }

            if (((int) subscription.ChangesOfInterest & (int) IdentChangeTypes.IdentsMerged) ==
                (int) IdentChangeTypes.IdentsMerged ||
                ((long) subscription.ExtendedChangesOfInterest & (long) ExtendedIdentChangeTypes.MergedIdents) ==
                (long) ExtendedIdentChangeTypes.MergedIdents)
            {
                return GetMergedIdents(subscription.NotificationType);
            }

            return Enumerable.Empty<MergedIdents>();
        }

        public IEnumerable<MergedIdents> GetMergedIdents(NotificationType notificationType)
        {
            foreach (KeyValuePair<IIdent, MergedIdentsAndOverallChangeType> kvp in m_MergedIdents)
            {
                MergedIdentsAndOverallChangeType mergedIdents = kvp.Value;
                if (notificationType != mergedIdents.OverallChangeType.NotificationType)
                    continue;
                yield return mergedIdents.MergedIdents;
            }
        }

        /// <summary>
        /// This is a linear scan by ref id. An unchanged ident throws instead of returning default
        /// flags.
        /// </summary>
        public IdentChangeTypes GetChangeTypes(int refId)
        {
            foreach (KeyValuePair<IIdent, OverallChangeType> kvp in m_ChangedIdents)
            {
                if (refId == kvp.Key.RefId)
                {
                    return kvp.Value.ChangesOfInterest;
                }
            }

            throw new IdentManagerException(
                "You requested the change type for an Ident (refId) which was not changed during this event!");
        }

        public ExtendedIdentChangeTypes GetExtendedChangeTypes(int refId)
        {
            foreach (KeyValuePair<IIdent, OverallChangeType> kvp in m_ChangedIdents)
            {
                if (refId == kvp.Key.RefId)
                {
                    return kvp.Value.ExtendedChangesOfInterest;
                }
            }

            throw new IdentManagerException(
                "You requested the change type for an Ident (refId) which was not changed during this event!");
        }


        public IIdentManagerExternal GetSourceOfEvent()
        {
            return m_SubscriptionContainer.GetIdentManager();
        }

        #endregion
    }
}
