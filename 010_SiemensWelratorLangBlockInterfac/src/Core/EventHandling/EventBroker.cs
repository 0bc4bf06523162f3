/*
 * Routes add, change, delete, offset and error notifications for one declaration to its subscribed
 * handlers, its data provider and broadcast extensions that are loaded on first use. Outside bulk
 * mode each raise method delivers at once and marks the event as both first and last. In bulk mode
 * events are collected in lists and in a dictionary keyed by id path, and are merged or pruned as
 * they arrive. FireCollectedEvents later delivers them in the order deleted, added, value or
 * comment changes, keyed changes, then the remaining extended changes. When an event loses its
 * last subscriber and no other handler set has subscribers, the declaration is asked to release
 * this broker.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.Interfaces;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.DOL.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.BlockInterface.Services.Notifications;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using ErrorEventArgs = Siemens.Welrator.PlcLanguages.Public.BlockInterface.ErrorEventArgs;

namespace Siemens.Welrator.Lang.BlockInterface.Core.EventHandling
{
    internal sealed class EventBroker : IEventBroker,
                                        IEventProducer,
                                        IEventBrokerClient, IEventManagement
    {
        /// <summary>
        /// Initial capacity for each bulk collection, which is created together with its first
        /// collected event; the collections grow past this as needed.
        /// </summary>
        private const int DefaultCacheSize = 4;

        /// <summary>
        /// Removing a handler that leaves this event empty calls ReleaseEventBroker, which releases
        /// only if every other handler set is empty too; adding a handler never acquires the broker
        /// again.
        /// </summary>
        public event EventHandler<EventArgs> OffsetsChanged
        {
            [UsedImplicitly]
            add
            {
                m_OffsetsChanged += value;
            }
            [UsedImplicitly]
            remove
            {
                m_OffsetsChanged -= value;

                if (m_OffsetsChanged == null)
                {
                    ReleaseEventBroker();
                }
            }
        }

        /// <summary>
        /// Same add and remove pattern as OffsetsChanged; subscribers here also make
        /// ErrorStoreClientsRegistered true.
        /// </summary>
        public event EventHandler<ErrorEventArgs> ErrorChanged
        {
            [UsedImplicitly]
            add
            {
                m_ErrorsChanged += value;
            }
            [UsedImplicitly]
            remove
            {
                m_ErrorsChanged -= value;

                if (m_ErrorsChanged == null)
                {
                    ReleaseEventBroker();
                }
            }
        }

        public IDeclaration Declaration { get; }

        /// <summary>
        /// Created on first access and kept until ReleaseExternalNotificationServer clears it; the
        /// next access then builds a new one bound to this broker.
        /// </summary>
        public IBlockInterfaceNotificationService ExternalNotificationServer => m_ExternalNotificationServer ?? (m_ExternalNotificationServer = new ExternalNotificationServer(this));

        public void ReleaseExternalNotificationServer()
        {
            m_ExternalNotificationServer = null;
        }

        /// <summary>
        /// Resolved once and cached, including an empty result. Failsafe blocks whose
        /// HmiRelevantFBlock system property is false get no clients; all other declarations load
        /// them from the extension manager under "EventBroadcast". In bulk mode, reading this also
        /// decides whether events are collected at all.
        /// </summary>
        private IEventBroadcast[] BroadcastClients
        {
            get
            {
                if (m_BroadcastClients != null)
                {
                    return m_BroadcastClients;
                }

                if (Declaration.IsFailsafe)
                {
                    IBlock block = Declaration.BlockLogicObject as IBlock;
                    if (block != null)
                    {
                        bool hmiRelevantFBlock = InternalUtilities.GetFSystemProperty(block, "HmiRelevantFBlock", true);
                        if (!hmiRelevantFBlock)
                        {
                            // The empty array is cached too, so the property is read only once per
                            // broker and later changes to it are not seen.
                            m_BroadcastClients = new IEventBroadcast[0];
                            return m_BroadcastClients;
                        }
                    }
                }

                m_BroadcastClients = Declaration.GetExtensionManager().LoadAndCacheDlcs<IEventBroadcast>("EventBroadcast");

                return m_BroadcastClients;
            }
        }

        /// <summary>
        /// A declaration without a symbol declaration provider is rejected here with
        /// ArgumentException instead of failing later at the first raised event.
        /// </summary>
        public EventBroker(IDeclaration declaration)
        {
            Declaration = declaration ?? throw new ArgumentNullException("declaration");

            m_DataProvider = declaration.SymbolDeclarationProvider ?? throw new ArgumentException("Provider for symbol declaration is null!");
        }

        public event EventHandler<AddedEventArgs> Added
        {
            [UsedImplicitly]
            add
            {
                m_AddedEventHandler += value;
            }
            [UsedImplicitly]
            remove
            {
                m_AddedEventHandler -= value;

                if (m_AddedEventHandler == null)
                {
                    ReleaseEventBroker();
                }
            }
        }

        public event EventHandler<ChangedEventArgs> Changed
        {
            [UsedImplicitly]
            add
            {
                m_ChangedEventHandler += value;
            }
            [UsedImplicitly]
            remove
            {
                m_ChangedEventHandler -= value;

                if (m_ChangedEventHandler == null)
                {
                    ReleaseEventBroker();
                }
            }
        }

        public event EventHandler<DeletedEventArgs> Deleted
        {
            [UsedImplicitly]
            add
            {
                m_DeletedEventHandler += value;
            }
            [UsedImplicitly]
            remove
            {
                m_DeletedEventHandler -= value;

                if (m_DeletedEventHandler == null)
                {
                    ReleaseEventBroker();
                }
            }
        }

        /// <summary>
        /// Called from every remove accessor; the declaration is released only when
        /// ClientsRegistered reports that none of the five handler sets has a subscriber.
        /// </summary>
        private void ReleaseEventBroker()
        {
            if (!ClientsRegistered)
            {
                Declaration.ReleaseEventBroker();
            }
        }

        /// <summary>
        /// Offset subscribers get empty args, then a change for the Offset property is always
        /// raised, so offsets also go through the immediate or bulk change path.
        /// </summary>
        [UsedImplicitly]
        public void RaiseOffsetsChangedEvent(EventCause eventCause)
        {
            if (m_OffsetsChanged != null)
            {
                m_OffsetsChanged(this, EventArgs.Empty);
            }

            var args = new ChangedEventArgsEx(Declaration, MemberProperty.Offset, eventCause);

            RaiseChangedEvent(args);
        }

        [UsedImplicitly]
        public bool ClientsRegistered
        {
            get
            {
                // Only the five handler fields count here; broadcast clients and the data provider
                // do not keep the broker registered.
                return m_ChangedEventHandler != null ||
                    m_AddedEventHandler != null ||
                    m_DeletedEventHandler != null ||
                    m_OffsetsChanged != null ||
                    m_ErrorsChanged != null;
            }
        }

        /// <summary>
        /// Errors are never collected in bulk mode. They go straight to error subscribers and to
        /// those broadcast clients that implement IErrorChangedEventBroadcast; the data provider is
        /// not told.
        /// </summary>
        public void RaiseErrorsChangedEvent(ErrorKey key, ICompileMessage error)
        {
            // The cause depends only on the undo state; for example, an error reported outside
            // undo gets Recompile.
            EventCause cause = BlockInterfaceContext.IsUndoActive
                ? EventCause.FromUndo
                : EventCause.Recompile;

            var args = new ErrorEventArgs(key.MemberID, key.MemberProperty, error, cause);

            if (m_ErrorsChanged != null)
            {
                m_ErrorsChanged(this, args);
            }

            foreach (IEventBroadcast client in BroadcastClients)
            {
                var errorChangedEventBroadcast = client as IErrorChangedEventBroadcast;
                errorChangedEventBroadcast?.OnErrorChanged(Declaration.BlockLogicObject, BlockInterfaceContext.IsUndoActive, args);
            }
        }

        public bool ErrorStoreClientsRegistered
        {
            get
            {
                return m_ErrorsChanged != null;
            }
        }

        #region BulkModus

        public void FireCollectedEvents()
        {
            if (!HasCollectedEvents)
            {
                return;
            }

            // Enumerate collected events one after the other.
            // First collect the deleted and added events quickly so that we know if there are any items represented
            // by both collections. Also count the changed events in order to identify if we need to reduce the number
            // of changed events by removing enclosed sub items.
            List<DeletedEventArgs> deletedEvents = m_BulkDeletedEvents;
            List<AddedEventArgs> addedEvents = m_BulkAddedEvents;
            PEDictionary<uint[], ChangedEventArgs> changedEvents = m_BulkChangedEvents;
            List<ChangedEventArgs> changedEventsEx = m_BulkChangedEventsExt;

            // NOTE: If the fired events change this broker it is important to null these members here
            m_BulkAddedEvents = null;
            m_BulkChangedEvents = null;
            m_BulkChangedEventsExt = null;
            m_BulkDeletedEvents = null;

            // The data provider sees the collected added, deleted and keyed changed events before
            // any handler runs; the extended changed list is not passed to it.
            m_DataProvider.CollectedEvents(Declaration.BlockLogicObject, addedEvents, deletedEvents, changedEvents?.Values);

            FireBulkDeletedEvents(deletedEvents);
            FireBulkAddedEvents(addedEvents);

            // Passed by ref so the value and comment changes fired inside are removed from the
            // list, and the calls below deliver only what remains; no extended event is delivered
            // twice.
            FireBulkChangedExtendedEventsForValuesAndComments(ref changedEventsEx);

            FireBulkChangedEvents(changedEvents?.Values);
            FireBulkChangedEvents(changedEventsEx);

            // Broadcast clients get adds, keyed changes and deletes in one call, and the remaining
            // extended changes in a separate call with no adds or deletes.
            FireBulkChange(addedEvents, changedEvents?.Values, deletedEvents);

            if (changedEventsEx != null)
            {
                FireBulkChange(null, changedEventsEx, null);
            }

            // Return to normal mode.
            m_RaiseCollectedEventsBeforeIdChange = IdChangeMode.None;
        }

        /// <summary>
        /// Searches the collected adds from newest to oldest for one whose id path equals memberID;
        /// a match is removed together with its keyed change, and paste mode is entered. Collected
        /// events are flushed only when no id change mode is set, so a second call before the next
        /// flush keeps collecting. The chosen mode then stays until FireCollectedEvents resets it.
        /// </summary>
        void IEventProducer.FireCollectedEventsBeforeIdChange(MemberID memberID)
        {
            bool pasteMode = false;

            if (m_BulkAddedEvents != null)
            {
                int addedEventIndex = m_BulkAddedEvents.Count;
                // Because of the break, only the newest matching add is removed.
                while (--addedEventIndex >= 0)
                {
                    MemberID addedMemberID = m_BulkAddedEvents[addedEventIndex].MemberID.OnlyIdPath();
                    if (addedMemberID == memberID)
                    {
                        // THIS is the special situation. 
                        m_BulkAddedEvents.RemoveAt(addedEventIndex);

                        // GCed
                        if (m_BulkAddedEvents.Count == 0)
                        {
                            // Nulling an emptied list keeps HasCollectedEvents from reporting a
                            // list with nothing in it.
                            m_BulkAddedEvents = null;
                        }

                        // See QBM-38975: apparently some of the ID paths of added arguments are known to be wrong.
                        m_BulkChangedEvents?.Remove(memberID.IdPathNoClone);

                        pasteMode = true;
                        break;
                    }
                }
            }

            if (m_RaiseCollectedEventsBeforeIdChange == IdChangeMode.None)
            {
                FireCollectedEvents();
            }

            m_RaiseCollectedEventsBeforeIdChange = pasteMode
                ? IdChangeMode.AddingPastedCells
                : IdChangeMode.Normal;
        }

        public bool HasCollectedEvents
            => m_BulkAddedEvents != null ||
                m_BulkChangedEvents != null ||
                m_BulkChangedEventsExt != null ||
                m_BulkDeletedEvents != null;

        #region Helper classes

        /// <summary>
        /// Lists reaching here are never empty, because each is created with its first entry and
        /// the added list is nulled whenever pruning empties it. The last entry is flagged
        /// IsLastEvent before delivery.
        /// </summary>
        private void FireBulkDeletedEvents(List<DeletedEventArgs> deletedEvents)
        {
            if (deletedEvents == null || m_DeletedEventHandler == null)
            {
                return;
            }

            ICoreObject declaration = Declaration.CoreObject;
            deletedEvents[deletedEvents.Count - 1].IsLastEvent = true;

            foreach (DeletedEventArgs args in deletedEvents)
            {
                m_DeletedEventHandler(declaration, args);

                // A handler may unsubscribe while the list is delivered; once none remains, the
                // rest of the list is skipped for handlers, though broadcast clients still get the
                // full list later.
                if (m_DeletedEventHandler == null)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Same delivery rules as FireBulkDeletedEvents, applied to the collected adds.
        /// </summary>
        private void FireBulkAddedEvents(List<AddedEventArgs> addedEvents)
        {
            if (addedEvents == null || m_AddedEventHandler == null)
            {
                return;
            }


            ICoreObject declaration = Declaration.CoreObject;
            addedEvents[addedEvents.Count - 1].IsLastEvent = true;

            foreach (AddedEventArgs args in addedEvents)
            {
                m_AddedEventHandler(declaration, args);

                if (m_AddedEventHandler == null)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Value or comment changes that do not come from undo are fired at once to changed
        /// handlers and broadcast clients, and the ref list is replaced by the rest. For example,
        /// from a Value change, a Comment change from undo and a Rename, only the first is fired
        /// here and the other two stay in the list. If nothing qualifies, the list is left as it
        /// is.
        /// </summary>
        private void FireBulkChangedExtendedEventsForValuesAndComments(ref List<ChangedEventArgs> changedEventsEx)
        {
            if (changedEventsEx == null)
            {
                return;
            }

            // Move value and comment changes to normal change events collection
            var changesForNormalChangeEvents = new List<ChangedEventArgs>(changedEventsEx.Count);
            var remainingChangesForChangesExCollection = new List<ChangedEventArgs>(changedEventsEx.Count);
            foreach (ChangedEventArgs changedEvent in changedEventsEx)
            {
                MemberProperty changedProperty = changedEvent.ChangedProperty;

                if (MemberUtilities.HasAny(changedProperty, MemberProperty.Value | MemberProperty.Comment) &&
                    !changedEvent.IsFromUndoAction)
                {
                    // Move to normal changed events only when run mode
                    changesForNormalChangeEvents.Add(changedEvent);
                }
                else
                {
                    remainingChangesForChangesExCollection.Add(changedEvent);
                }
            }

            if (changesForNormalChangeEvents.Count == 0)
            {
                return; // No value changed events found, leave as quickly as possible
            }

            // Replace changedEventsEx with changedEventsEx, from which the removed value change events
            changedEventsEx = remainingChangesForChangesExCollection;

            // Replace list with changed events, just with value changed events
            FireBulkChangedEvents(changesForNormalChangeEvents);

            // Fire special broadcast event message for it, so that other clients (e.g. BCM) have no effect
            // because of changes made by the user
            FireBulkChange(null, changesForNormalChangeEvents, null);
        }

        /// <summary>
        /// The first element gets IsFirstEvent and the last gets IsLastEvent, so a single element
        /// gets both and an empty collection gets neither. The handler is checked before each
        /// event, unlike the add and delete loops, which check after.
        /// </summary>
        private void FireBulkChangedEvents(ICollection<ChangedEventArgs> changedEvents)
        {
            if (changedEvents == null || m_ChangedEventHandler == null)
            {
                return;
            }

            var declaration = Declaration.CoreObject;
            var index = 0;
            int last = changedEvents.Count - 1;

            foreach (var changedEvent in changedEvents)
            {
                if (m_ChangedEventHandler == null)
                {
                    return;
                }

                if (index == 0)
                {
                    changedEvent.IsFirstEvent = true;
                }

                if (index == last)
                {
                    changedEvent.IsLastEvent = true;
                }

                index++;

                m_ChangedEventHandler(declaration, changedEvent);
            }
        }

        /// <summary>
        /// Any of the three collections may be null. The undo flag is read from the context at
        /// firing time, not from the events.
        /// </summary>
        private void FireBulkChange(ICollection<AddedEventArgs> addedEventArgs,
                                    ICollection<ChangedEventArgs> changedEventArgs,
                                    ICollection<DeletedEventArgs> deletedEventArgs)
        {
            foreach (IEventBroadcast client in BroadcastClients)
            {
                client.OnInterfaceChanged(Declaration.BlockLogicObject, BlockInterfaceContext.IsUndoActive, deletedEventArgs, addedEventArgs, changedEventArgs);
            }
        }

        /// <summary>
        /// Compares id paths by content, so equal paths held in different arrays map to the same
        /// dictionary entry.
        /// </summary>
        private sealed class IdPathComparer : IEqualityComparer<uint[]>
        {
            public static readonly IEqualityComparer<uint[]> Instance = new IdPathComparer();

            public bool Equals(uint[] x, uint[] y)
            {
                return MemberIdUtilities.ArrayEquals(x, y);
            }

            public int GetHashCode(uint[] idPath)
            {
                if (idPath == null)
                {
                    throw new ArgumentNullException("idPath");
                }

                // Each id is folded in as hash times 397 XOR id, with overflow wrapping in
                // unchecked context. For the path {1, 2}: 0*397^1 gives 1, then 1*397^2 gives 399.
                // An empty path hashes to 0, and a null path throws.
                int hash = 0;
                foreach (uint id in idPath)
                {
                    unchecked
                    {
                        hash = hash * 397 ^ (int)id;
                    }
                }

                return hash;
            }
        }
        #endregion
        #endregion

        // Central methods to raise events

        public void RaiseAddedEvent(MemberID parentID, IMember member,
                                    EventCause cause, int position = 0, object tagObject = null, MemberID oldID = default(MemberID))
        {
            // While pasted cells are being added after an id change, adds caused by a new action
            // are reported as Recompile.
            if (m_RaiseCollectedEventsBeforeIdChange == IdChangeMode.AddingPastedCells &&
                cause == EventCause.NewAction)
            {
                cause = EventCause.Recompile;
            }

            var addedEventArgs = new AddedEventArgsEx(parentID, member, cause, position, tagObject)
            {
                IdBeforeIdChange = oldID
            };

            // Outside bulk mode the data provider is told first, then the handlers on the core
            // object, then each broadcast client with a one-item list; the undo flag comes from
            // the event itself.
            if (!Declaration.BulkModus)
            {
                addedEventArgs.IsFirstEvent = addedEventArgs.IsLastEvent = true;

                m_DataProvider.AddedEvent(Declaration.BlockLogicObject, addedEventArgs);

                if (m_AddedEventHandler != null)
                {
                    m_AddedEventHandler(Declaration.CoreObject, addedEventArgs);
                }

                var args = new List<AddedEventArgs> { addedEventArgs };
                foreach (IEventBroadcast client in BroadcastClients)
                {
                    client.OnInterfaceChanged(Declaration.BlockLogicObject, addedEventArgs.IsFromUndoAction, null, args, null);
                }
            }
            else
            {
                // In bulk mode the event is kept only if it could reach someone, through a
                // handler, a broadcast client or a provider with data; otherwise it is dropped.
                // Checking Length loads the broadcast clients if they are not yet loaded.
                if (m_AddedEventHandler != null || BroadcastClients.Length != 0 || m_DataProvider.HasData)
                {
                    if (m_BulkAddedEvents == null)
                    {
                        m_BulkAddedEvents = new List<AddedEventArgs>(DefaultCacheSize);

                        // mark 1st of a collection of events
                        addedEventArgs.IsFirstEvent = true;
                    }

                    m_BulkAddedEvents.Add(addedEventArgs);
                }
            }
        }

        /// <summary>
        /// Immediate delivery happens only outside bulk mode with no keyed changes pending;
        /// otherwise the change is queued, so it cannot overtake changes that were already
        /// collected.
        /// </summary>
        public void RaiseChangedEvent(ChangedEventArgs e)
        {
            if (!Declaration.BulkModus && m_BulkChangedEvents == null)
            {
                e.IsFirstEvent = e.IsLastEvent = true;


                m_DataProvider.ChangedEvent(Declaration.BlockLogicObject, e);

                if (m_ChangedEventHandler != null)
                {
                    m_ChangedEventHandler(Declaration.CoreObject, e);
                }

                var args = new List<ChangedEventArgs> { e };
                foreach (IEventBroadcast client in BroadcastClients)
                {
                    client.OnInterfaceChanged(Declaration.BlockLogicObject, e.IsFromUndoAction, null, null, args);
                }
            }
            else
            {
                // A change goes to the unmerged extended list when it is a root change already
                // collected, or a value or comment change on a member with indices; every other
                // change is merged per id path.
                if (m_ChangedEventHandler != null || BroadcastClients.Length != 0 || m_DataProvider.HasData)
                {
                    // Add to the change bulk events.
                    // NOTE: Be aware that replacing, that is overriding, an existing event arg does not
                    // must not necessarily mean that we can just keep the old event, as the new event arg could originate
                    // from a new property of the same object.
                    // The change will become effective after the subsequent firing of the blukModus as part of the idle processing.
                    if ((e.MemberID == MemberID.Root &&
                         m_BulkChangedEvents != null &&
                         m_BulkChangedEvents.ContainsKey(e.MemberID.IdPathNoClone)) ||
                        (e.MemberID.HasIndices &&
                         MemberUtilities.HasAny(e.ChangedProperty, MemberProperty.Value | MemberProperty.Comment)))
                    {
                        // either root or item, newer => ChangedEventEx
                        // don't optimize collection of events here
                        if (m_BulkChangedEventsExt == null)
                        {
                            m_BulkChangedEventsExt = new List<ChangedEventArgs>(DefaultCacheSize);
                        }
                        // For example, two Value changes on the same indexed element give two
                        // entries here, while two changes on a member without indices become one
                        // merged keyed entry.
                        m_BulkChangedEventsExt.Add(e);
                    }
                    else
                    {
                        if (m_BulkChangedEvents == null)
                        {
                            // IdPathComparer makes different array instances of the same path
                            // collide, so repeated changes to one member merge.
                            m_BulkChangedEvents = new PEDictionary<uint[], ChangedEventArgs>(DefaultCacheSize, IdPathComparer.Instance);
                        }

                        ChangedEventArgs bulkEvent;

                        // If a change on the same member is already collected, we must merge it with the new change.
                        if (m_BulkChangedEvents.TryGetValue(e.MemberID.IdPathNoClone, out bulkEvent))
                        {
                            // We merge the new change into the bulk change and store it again in the buld map. Since we must not
                            // destroy the old value (concurrent access problem), we first exchange the new and the bulk change
                            // if the bulk change contains a rename event (otherwise a rename event would be lost).
                            if (bulkEvent.HasChanged(MemberProperty.Rename))
                            {
                                // If the stored event holds a rename, the swap makes it the
                                // receiver of the merge, so the stored rename object absorbs the
                                // new change; otherwise the new event absorbs the stored one.
                                Misc.Swap(ref e, ref bulkEvent);
                            }

                            // Note: this doesn't need locking for now since we're in the UI thread.
                            e.MergeChanges(bulkEvent);
                        }

                        // Stored under the path of whichever object received the merge; both
                        // objects share that id path.
                        m_BulkChangedEvents[e.MemberID.IdPathNoClone] = e;
                    }
                }
            }
        }

        // Do not change method behavior without the knowledge that it is called from many places
        public void RaiseChangedEvent(MemberID memberID, MemberProperty property, EventCause cause = EventCause.Recompile)
        {
            // Builds ChangedEventArgsEx with null extra arguments and routes it through the
            // overload above, so bulk collection and merging apply.
            var args = new ChangedEventArgsEx(Declaration, memberID, property, cause, null, null);
            RaiseChangedEvent(args);
        }

        /// <summary>
        /// Outside bulk mode, handlers and the data provider always get the delete, but broadcast
        /// clients get it only when it does not come from undo.
        /// </summary>
        public void RaiseDeletedEvent(DeletedEventArgs e)
        {
            if (!Declaration.BulkModus)
            {
                e.IsFirstEvent = e.IsLastEvent = true;

                m_DataProvider.DeletedEvent(Declaration.BlockLogicObject, e);

                if (m_DeletedEventHandler != null)
                {
                    m_DeletedEventHandler(Declaration.CoreObject, e);
                }

                if (!e.IsFromUndoAction)
                {
                    var args = new List<DeletedEventArgs> { e };

                    foreach (IEventBroadcast client in BroadcastClients)
                    {
                        client.OnInterfaceChanged(Declaration.BlockLogicObject, false, args, null, null);
                    }
                }
            }
            else
            {
                if (m_DeletedEventHandler != null || BroadcastClients.Length != 0 || m_DataProvider.HasData)
                {
                    // In paste mode, deletes caused by a new action are dropped without being
                    // collected.
                    if (m_RaiseCollectedEventsBeforeIdChange == IdChangeMode.AddingPastedCells &&
                        e.EventCause == EventCause.NewAction)
                    {
                        return;
                    }

                    if (m_BulkDeletedEvents == null)
                    {
                        m_BulkDeletedEvents = new List<DeletedEventArgs>(DefaultCacheSize);

                        // mark 1st of a collection of events
                        e.IsFirstEvent = true;
                    }

                    // After the delete is stored, collected adds with an equal member id and the
                    // keyed change at its id path are discarded. A member added and then deleted
                    // in one bulk run is therefore reported only as deleted, while its extended
                    // changes are kept.
                    m_BulkDeletedEvents.Add(e);

                    // Remove any bulk added events in case
                    m_BulkAddedEvents?.RemoveAll(addedArgs => addedArgs.MemberID == e.MemberID);
                    if (m_BulkAddedEvents?.Count == 0)
                    {
                        m_BulkAddedEvents = null;
                    }

                    // Remove any bulk changed events in case
                    m_BulkChangedEvents?.Remove(e.MemberID.IdPathNoClone);
                }
            }
        }

        /// <summary>
        /// Backing delegate for the public OffsetsChanged accessors, invoked directly by
        /// RaiseOffsetsChangedEvent.
        /// </summary>
        private event EventHandler<EventArgs> m_OffsetsChanged;

        // Target of raised events on parent cascade.
        // These change events are not supposed to be routed to the core object and to remote clients.
        private event EventHandler<ErrorEventArgs> m_ErrorsChanged;

        /// <summary>
        /// Told about every add, change and delete before the handlers, whether immediate or
        /// collected; its HasData also decides whether bulk events are kept.
        /// </summary>
        private readonly IDeclarationDataProviderEventBroadcast m_DataProvider;

        private EventHandler<AddedEventArgs> m_AddedEventHandler;

        private EventHandler<DeletedEventArgs> m_DeletedEventHandler;

        private EventHandler<ChangedEventArgs> m_ChangedEventHandler;

        /// <summary>
        /// Each bulk collection is null whenever it holds nothing, and HasCollectedEvents relies on
        /// that.
        /// </summary>
        private List<AddedEventArgs> m_BulkAddedEvents;
        private List<DeletedEventArgs> m_BulkDeletedEvents;

        // key: member id (i.e. object id path)
        private PEDictionary<uint[], ChangedEventArgs> m_BulkChangedEvents;

        // additional value changed events (typed member changed & component value changed)
        private List<ChangedEventArgs> m_BulkChangedEventsExt;

        private ExternalNotificationServer m_ExternalNotificationServer;
        /// <summary>
        /// Null means not yet resolved; an empty array means resolved with no clients.
        /// </summary>
        private IEventBroadcast[] m_BroadcastClients;

        /// <summary>
        /// Set by FireCollectedEventsBeforeIdChange and reset to None at the end of
        /// FireCollectedEvents.
        /// </summary>
        private IdChangeMode m_RaiseCollectedEventsBeforeIdChange;

        /// <summary>
        /// None allows FireCollectedEventsBeforeIdChange to flush. Normal follows an id change with
        /// no matching collected add. AddingPastedCells follows a match, turning new-action adds
        /// into Recompile and dropping new-action deletes during collection.
        /// </summary>
        private enum IdChangeMode
        {
            None,
            Normal,
            AddingPastedCells
        }
    }
}
