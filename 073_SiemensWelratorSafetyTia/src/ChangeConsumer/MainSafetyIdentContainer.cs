using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using SReleaseCompanion = Siemens.Welrator.Safety.ReleaseCompanion;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Classifier;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.DependencyStructures;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;


namespace Siemens.Welrator.Safety.Tia.ChangeConsumer
{
    /// <summary>
    /// Keeps the set of blocks that call the main safety block of one runtime group. It marks them
    /// through a shared reference count, follows link and deletion notifications, and informs the
    /// registered handlers about changes.
    /// </summary>
    internal class MainSafetyIdentContainer : IDisposable
    {
        private readonly IIdentManagerProgramXRef m_ProgramXRef;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        private bool m_IsDisposed;

        private IList<ICoreObject> m_MainSafetyCallersCollection;
        private HashSet<ICoreObject> m_IdentParentSet;
        private IList<EventHandler<CallStructureEventArgs>> m_CallStructureChangeListeners;
        private INotificationService m_NotificationService;
        private NotificationId m_NotificationIdIdentCollectionWrite;
        private NotificationId m_NotificationIdIdentCollectionRead;
        private IDictionary<ObjectId, NotificationId> m_CallerDeletionNotificationMap;

        private ICoreContext CoreContext { get; }

        private ObjectId RuntimeGroupCoreId { get; }

        private ICoreObject MainSafety { get; set; }

        private IList<EventHandler<CallStructureEventArgs>> CallStructureChangeListeners => m_CallStructureChangeListeners
            ?? (m_CallStructureChangeListeners = new List<EventHandler<CallStructureEventArgs>>());

        private HashSet<ICoreObject> IdentParentBlockMap => m_IdentParentSet
            ?? (m_IdentParentSet = new HashSet<ICoreObject>());

        private ICallerReferenceCount CallerBlockRefCount { get; }

        /// <summary>
        /// The service is looked up once and then cached. If the context has no such service, every
        /// subscribe and unsubscribe call is skipped.
        /// </summary>
        private INotificationService NotificationService => m_NotificationService
            ?? (m_NotificationService = CoreContext.GetService( typeof( INotificationService ) ) as INotificationService);

        public MainSafetyIdentContainer(IFailsafeObjectFactory failsafeObjectFactory, IFObject rtgObjectId, ICoreContext coreContext,
            IIdentManagerProgramXRef identManagerProgramXRef, ICallerReferenceCount callerReferenceCount)
        {
            // The core context is not checked for null. The code that uses it either checks it or
            // goes through NotificationService.
            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException( "failsafeObjectFactory" );
            }
            if (rtgObjectId == null)
            {
                throw new ArgumentNullException( "rtgObjectId" );
            }
            if (identManagerProgramXRef == null)
            {
                throw new ArgumentNullException( "identManagerProgramXRef" );
            }
            if (callerReferenceCount == null)
            {
                throw new ArgumentNullException( "callerReferenceCount" );
            }

            m_FailsafeObjectFactory = failsafeObjectFactory;
            m_CallerDeletionNotificationMap = new Dictionary<ObjectId, NotificationId>();
            RuntimeGroupCoreId = rtgObjectId.Id;
            CoreContext = coreContext;
            m_ProgramXRef = identManagerProgramXRef;
            CallerBlockRefCount = callerReferenceCount;
        }

        /// <summary>
        /// Cleans up the informations about the main safety and the callers when the runtime group is deleted.
        /// </summary>
        /// <param name="isUndoRedo">The undo redo flag.</param>
        public void RuntimegroupDeleted( bool isUndoRedo )
        {
            MainSafetyDeleted( isUndoRedo );
        }

        /// <summary>
        /// Changes the main safety owner.
        /// </summary>
        /// <param name="mainSafety">The main safety.</param>
        /// <param name="isUndoRedo">The undo redo flag.</param>
        public void ChangeMainSafety( ICoreObject mainSafety, bool isUndoRedo)
        {
            // The old main safety is cleaned up first, so its callers lose their counts and marks
            // before the new set is built.
            if (MainSafety != null)
            {
                MainSafetyDeleted(isUndoRedo);
            }

            MainSafety = mainSafety;
            // InitInstance must run before marking, because MarkCallers walks the caller set that
            // it fills.
            InitInstance();

            if (!isUndoRedo)
            {
                MarkAsMainSafety(true);
            }
        }

        /// <summary>
        /// Cleans up the informations about the main safety and the callers.
        /// </summary>
        /// <param name="isUndoRedo">The undo redo flag.</param>
        private void MainSafetyDeleted( bool isUndoRedo )
        {
            if (MainSafety != null) // Only call cleanup when there was an entry before
            {
                // Reset all mark information first (means "HasFailsafeIntent" = false)
                foreach (var callerBlock in IdentParentBlockMap)
                {
                    // The counts are lowered before MarkAsMainSafety(false) runs, because
                    // MarkCallers asks CanRemoveMarkFor and would otherwise see the old count.
                    CallerBlockRefCount.DecrementRefCountFor( callerBlock.Id ); // decrement the reference count for each caller
                    UnsubscribeCallerDeletedEvent( callerBlock.Id );
                }

                // Should only be done outside of undo redo operations
                if (!isUndoRedo)
                {
                    // During undo or redo the marks are left alone; in that case only the counts
                    // and subscriptions are reset.
                    MarkAsMainSafety( false );
                }


                if (m_MainSafetyCallersCollection != null)
                {
                    // The collection is unsubscribed before it is set to null, because
                    // ListenToCollectionEvents does nothing when the collection is null.
                    ListenToCollectionEvents( false );
                    m_MainSafetyCallersCollection.Clear();
                    m_MainSafetyCallersCollection = null;
                }

                if (m_IdentParentSet != null)
                {
                    m_IdentParentSet.Clear();
                }
            }

            // The reset runs outside the if, so the field is null after every call, including when
            // nothing was set.
            MainSafety = null; // After all operations (perform cleaning operation with the instance and then set it to NULL)
        }


        /// <summary>
        /// Marks the blocks as main safety and it's callers. In case of 'hasFailsafeIntent' = false if only removes the "Failsafe" flag from the blocks which are no main safety callers any more(e.g. main safety will be deleted)
        /// </summary>
        /// <param name="hasFailsafeIntent">If set to <c>true</c> [has failsafe intent].</param>
        private void MarkAsMainSafety( bool hasFailsafeIntent )
        {
            MarkCoreObject(MainSafety, hasFailsafeIntent );

            MarkCallers(hasFailsafeIntent );
        }

        /// <summary>
        /// Marks the identified callers of the main safety with the information whether they are a main safety cller or not.
        /// </summary>
        /// <param name="hasFailsafeIntent">if set to <c>true</c> [has failsafe intent].</param>
        private void MarkCallers(bool hasFailsafeIntent)
        {
            foreach (var callerBlock in IdentParentBlockMap)
            {
                // With true, only real callers are marked. With false, the mark is removed only
                // where the shared reference count allows it, so a block that still calls another
                // main safety keeps its mark. The count must already be decremented before this
                // runs with false.
                if ((hasFailsafeIntent && IsMainSafetyCaller( callerBlock )) || (CallerBlockRefCount.CanRemoveMarkFor( callerBlock.Id )))
                {
                    MarkCoreObject( callerBlock, hasFailsafeIntent );
                }
            }
        }

        /// <summary>
        /// Gets the main safety caller count.
        /// </summary>
        /// <returns>The number of main safety callers.</returns>
        public int GetMainSafetyCallerCount()
        {
            // Only programblocks with flag IsMainSafetyCaller and call ident has to be returned (e.g. calls within a documenation shall not considered in this case)
            return IdentParentBlockMap.Count(obj => IsMainSafetyCaller(obj));
        }

        /// <summary>
        /// Gets the main safety callers.
        /// </summary>
        /// <returns>A sorted enumeration of main safety callers.</returns>
        public IEnumerable<ICoreObject> GetMainSafetyCallers()
        {
            // The set is returned in sorted order. Before any caller is known, an empty list is
            // returned instead of null.
            if (m_IdentParentSet != null)
            {
                return SortCallers( m_IdentParentSet );
            }
            return new List<ICoreObject>();
        }

        /// <summary>
        /// Registers the notifications.
        /// </summary>
        /// <param name="subscriber">The subscriber.</param>
        public void RegisterNotifications( EventHandler<CallStructureEventArgs> subscriber )
        {
            // The same handler is registered only once. Reading the property here also creates the
            // list before it is accessed directly.
            if (!CallStructureChangeListeners.Contains( subscriber ))
            {
                m_CallStructureChangeListeners.Add( subscriber );
            }
        }

        /// <summary>
        /// Un-Registers the notifications.
        /// </summary>
        /// <param name="subscriber">The subscriber.</param>
        public void UnregisterNotifications( EventHandler<CallStructureEventArgs> subscriber )
        {
            // Removing a handler that was never registered does nothing.
            if (CallStructureChangeListeners.Contains( subscriber ))
            {
                m_CallStructureChangeListeners.Remove( subscriber );
            }
        }

        /// <summary>
        /// Disposes this instance. Performs all cleanup operations against instances managed by this
        /// instance as well the instance itself.
        /// </summary>
        /// <remarks>When a caller is deleted only the corresponing notification handler is unregistered while
        /// dispose usually deregisters all other notifications registered by this instance.</remarks>
        public void Dispose()
        {
            // Repeated calls do nothing, so Dispose can be called more than once.
            if (!m_IsDisposed) // Only dispose object when it was not marked as disposed Whit this flag we preventing multiple disposes on the same instance
            {
                // The main safety is only set to null here. Its marks and reference counts are not
                // reset, unlike in MainSafetyDeleted.
                MainSafety = null;

                if (m_IdentParentSet != null)
                {
                    // The following statement is correct. The NotificationService shall not get and set during the dispose.
                    if (NotificationService != null)
                    {
                        // The deletion subscriptions are released only while the caller set still
                        // exists, because the map is cleared inside this same block.
                        foreach (var callerDeletionNotification in m_CallerDeletionNotificationMap)
                        {
                            // Unsubscribe all notifcations that we subscribe for ICoreObject delete notifications
                            NotificationService.UnsubscribeNotification( callerDeletionNotification.Value );
                        }
                    }
                    m_CallerDeletionNotificationMap.Clear();
                    m_CallerDeletionNotificationMap = null;

                    m_IdentParentSet.Clear();
                    m_IdentParentSet = null;
                }

                // This must run while m_MainSafetyCallersCollection is still set, or the link
                // subscriptions are not released.
                ListenToCollectionEvents( false );

                // necessary to empty notification information regarding the caller of the main safety

                if (m_MainSafetyCallersCollection != null)
                {
                    m_MainSafetyCallersCollection.Clear();
                }

                if (m_CallStructureChangeListeners != null)
                {
                    m_CallStructureChangeListeners.Clear();
                    m_CallStructureChangeListeners = null;
                }

                m_IsDisposed = true; // This method needs to be called for each "disposable object" because this object is called/referenced by another "Active components" (Dotnet process will not collect it from the memory) in FlxContext class
            }
        }

        /// <summary>
        /// Subscribes the required notifications:
        /// - Ident links are added or deleted.
        /// </summary>
        private void InitInstance()
        {
            if (MainSafety != null)
            {
                bool bNotifyListeners = false;
                // The usages are taken once as a snapshot. Later changes arrive through the link
                // notifications subscribed on the next line.
                m_MainSafetyCallersCollection = m_ProgramXRef.DetermineUsagesOfBlock( MainSafety ).ToList();
                ListenToCollectionEvents( true );

                foreach (var caller in m_MainSafetyCallersCollection)
                {
                    // A caller that appears several times in the usage list is added to the set,
                    // subscribed for deletion and counted only once.
                    if (!IdentParentBlockMap.Contains( caller ))
                    {
                        IdentParentBlockMap.Add( caller );
                        SubscribeCallerDeletedEvent( caller );
                        CallerBlockRefCount.IncrementRefCountFor( caller.Id ); // increment the reference count for each caller
                    }

                    // Subscribers are informed only when at least one caller was found. An empty
                    // usage list raises no event.
                    bNotifyListeners = true;
                }

                // Only notify when there are callers.
                if ( bNotifyListeners )
                {
                    // Inform subscribers that a new call structure was identified
                    InformSubscribers( NotificationReason.MainSafetyParentIdentified );
                }
            }
        }

        private void ListenToCollectionEvents(bool register)
        {
            if (m_MainSafetyCallersCollection != null)
            {
                if (register)
                {
                    SubscribeIdentCollectionChangedEvent();
                }
                else
                {
                    UnsubscribeIdentCollectionChangedEvent();
                }
            }
        }

        /// <summary>
        /// Subscribes the notification handler that is called as soon as the given calling block's core object has been deleted
        /// </summary>
        /// <param name="callerBlock"></param>
        private void SubscribeCallerDeletedEvent( ICoreObject callerBlock )
        {
            if (NotificationService != null)
            {
                // Each caller gets its own deletion subscription, and its id is kept in the map so
                // the subscription can be removed later by block id.
                NotificationId callerDeletionNotificationId = NotificationService.SubscribeNotification( NotificationType.ReadChange,
                    ModelChangeTypes.ObjectStructure,
                    callerBlock,
                    OnCallingBlockDeleted );

                // To not loose track of the notification an associated list is maintained that maps the call ident to the notification
                if (!m_CallerDeletionNotificationMap.ContainsKey(callerBlock.Id))
                {
                    m_CallerDeletionNotificationMap.Add(callerBlock.Id, callerDeletionNotificationId);
                }
            }
        }

        /// <summary>
        /// Un-Subscribes the notification handler for the given calling block's core object that is called just after it has been deleted
        /// </summary>
        /// <param name="callerBlockId"></param>
        private void UnsubscribeCallerDeletedEvent( ObjectId callerBlockId )
        {
            if (NotificationService != null)
            {
                // At first the notification is searched in the associated list
                NotificationId callerDeletionNotificationId = NotificationId.InvalidId;
                // The entry is found by a linear search. If no entry matches, InvalidId stays in
                // place and nothing is unsubscribed.
                foreach (var callerDeletionNotification in m_CallerDeletionNotificationMap)
                {
                    if (callerDeletionNotification.Key == callerBlockId)
                    {
                        callerDeletionNotificationId = callerDeletionNotification.Value;
                        break;
                    }
                }

                // If we have found something we can try to unsubscribe the notification and remove it from the watch list
                if (callerDeletionNotificationId != NotificationId.InvalidId)
                {
                    // The entry is removed from the map before unsubscribing, so the map never
                    // keeps an id that has already been released.
                    m_CallerDeletionNotificationMap.Remove(callerBlockId);
                    NotificationService.UnsubscribeNotification( callerDeletionNotificationId );
                }
            }
        }


        /// <summary>
        /// Subscribes the notification handler that is called when the main safety block was used as a call partner.
        /// </summary>
        private void SubscribeIdentCollectionChangedEvent()
        {
            if (NotificationService != null)
            {
                // Both write and read link changes are watched. Write changes come from a normal
                // edit; read changes carry the same change without setting any mark.
                m_NotificationIdIdentCollectionWrite = NotificationService.SubscribeNotification( NotificationType.WriteChange, ModelChangeTypes.LinkStructure, MainSafety, OnIdentCollectionChanged );
                m_NotificationIdIdentCollectionRead = NotificationService.SubscribeNotification( NotificationType.ReadChange, ModelChangeTypes.LinkStructure, MainSafety, OnIdentCollectionChanged );
            }
        }

        /// <summary>
        /// Unsubscribes the notification handler that is called when the main safety block was used as a call partner.
        /// </summary>
        private void UnsubscribeIdentCollectionChangedEvent()
        {
            if (NotificationService != null)
            {
                NotificationService.UnsubscribeNotification( m_NotificationIdIdentCollectionWrite );
                NotificationService.UnsubscribeNotification( m_NotificationIdIdentCollectionRead );
            }
        }

        /// <summary>
        /// Called when the calling block is deleted
        /// </summary>
        /// <param name="notificationType">Type of the notification.</param>
        /// <param name="changeType">Type of the change.</param>
        /// <param name="modelChanges">Consolidated changes for this notification instance.</param>
        private void OnCallingBlockDeleted( NotificationType notificationType, ModelChangeTypes changeType, IModelChanges modelChanges)
        {
            // A notification that arrives after Dispose is ignored, because the map has been set
            // to null by then.
            if (!m_IsDisposed)
            {
                //Cleanup the deletion notification register ->> Otherwise the Notification Service could provide CoreObjects that do not exist any more!
                List<ObjectId> caller_to_clean = new List<ObjectId>();
                foreach (var callerDeletionNotification in m_CallerDeletionNotificationMap)
                {
                    foreach (ObjectId id in modelChanges.GetChangedObjects( callerDeletionNotification.Value ))
                    {
                        caller_to_clean.Add(id);
                    }
                }

                foreach (var id in caller_to_clean)
                {
                    UnsubscribeCallerDeletedEvent( id );
                }

                // Subscribers are informed even when none of the changed objects matched a tracked
                // caller.
                InformSubscribers( NotificationReason.CallerDeleted );
            }
        }

        /// <summary>
        /// Called when the call structure has been changed.
        /// </summary>
        /// <param name="notificationType">Type of the notification.</param>
        /// <param name="changeType">Type of the change.</param>
        /// <param name="modelChanges">Consolidated specific changes for this notification instance.</param>
        private void OnIdentCollectionChanged( NotificationType notificationType, ModelChangeTypes changeType, IModelChanges modelChanges )
        {
            NotificationReason notificationReason = NotificationReason.Undefined;

            if (MainSafety != null)
            {
                IObjectChanges structuralObjectChanges = modelChanges.GetObjectChanges( MainSafety.Id );
                foreach (ILinkChange linkChange in structuralObjectChanges.GetChangedLinks())
                {
                    //Only calls by IBlock objects considered
                    if (IdentBackRefResolverForFailsafe.IsCallRelevantLink( linkChange.Relation ))
                    {
                        notificationReason |= EnforceIdentCollectionChange( notificationType, linkChange );
                    }
                }

                if (notificationReason != NotificationReason.Undefined)
                {
                    InformSubscribers( notificationReason );
                }
            }
        }
        
        /// <summary>
        /// Applies one link change on the main safety block to the caller set, the reference count
        /// and the failsafe mark. Only write changes touch the mark; read changes, such as undo or
        /// redo, just update the bookkeeping. Returns the reason to report, or Undefined when the
        /// change had no effect.
        /// </summary>
        private NotificationReason EnforceIdentCollectionChange(NotificationType notificationType, ILinkChange changedLink)
        {
            // The changed link points at an object inside the caller, so it is resolved to its
            // host block before any set lookup.
            ICoreObject callerBlock = IdentBackRefResolverForFailsafe.GetHostObjectForLinkedObject(changedLink.LinkDestination);
            // A removed link counts only if the block was already tracked; an unknown block falls
            // through and yields Undefined.
            if (changedLink.IsRemoved)
            {
                if (IdentParentBlockMap.Contains(callerBlock))
                {
                    IdentParentBlockMap.Remove(callerBlock);
                    UnsubscribeCallerDeletedEvent(callerBlock.Id);
                    CallerBlockRefCount.DecrementRefCountFor( callerBlock.Id ); // decrement the reference count to ensure that at the end a correct mark operation was perfomed

                    if (notificationType == NotificationType.WriteChange)
                    {
                        // Check whether it is subject to remove the failsafe mark
                        if (CallerBlockRefCount.CanRemoveMarkFor( callerBlock.Id ))
                        {
                            MarkCoreObject( callerBlock, false );
                        }
                    }
                    return NotificationReason.CallerRemoved;
                }
            }
            else if (changedLink.IsAdded && IsMainSafetyCaller(callerBlock))
            {
                // The reference count is raised only on first insertion, so a second link from the
                // same caller does not count it twice. The mark is still set on every write
                // change.
                if (!IdentParentBlockMap.Contains(callerBlock))
                {
                    IdentParentBlockMap.Add(callerBlock);
                    SubscribeCallerDeletedEvent(callerBlock);
                    CallerBlockRefCount.IncrementRefCountFor( callerBlock.Id ); // increment the reference count to ensure that at the end a correct mark operation was perfomed
                }

                if (notificationType == NotificationType.WriteChange)
                {
                    MarkCoreObject(callerBlock, true);
                }
                return NotificationReason.CallerAdded;
            }
            return NotificationReason.Undefined;
        }

        /// <summary>
        /// Determines whether the given caller is caller of the main safety by checking its ident library
        /// </summary>
        /// <param name="caller">The caller.</param>
        /// <returns>True if the given caller calls the main safety block.</returns>
        private bool IsMainSafetyCaller( ICoreObject caller )
        {
            // Just to be quicker
            var callerBlock = IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock( caller ) as IBlock;
            var mainSafetyBlock = IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock( MainSafety ) as IBlock;
            if (callerBlock != null && mainSafetyBlock != null)
            {
                // Registers the caller's ident manager only for the duration of the lookup and
                // releases it when the block ends.
                using (callerBlock.IdentManager.Register( IdentManagerRegisterMode.Shortterm ))
                {
                    IIdent mainSafetyIdent = GetMainSafetyIdent(callerBlock, mainSafetyBlock);
                    return IsCallIdent(mainSafetyIdent);
                }
            }
            return false;
        }

        /// <summary>
        /// From the caller block gets the ident of the main safety block.
        /// </summary>
        /// <param name="callerBlock">The caller block.</param>
        /// <param name="mainSafetyBlock">The main safety block.</param>
        /// <returns>The ident to the main safety block from the caller block. Returns null if there was no instance made.</returns>
        private IIdent GetMainSafetyIdent( IBlock callerBlock, IBlock mainSafetyBlock )
        {
            Type identType = typeof(IFBBlock);
            // Select the correct "starter" ident type:
            if (mainSafetyBlock.Blocktype == BlockClass.FC)
            {
                identType = typeof(IFCBlock);
            }

            // Get the ident
            return callerBlock.IdentManager.GetIdentsByType( identType ).FirstOrDefault( t => t.Name.Equals( mainSafetyBlock.Name ) );
        }
        /// <summary>
        /// Determines whether the ident is a call ident, by searching for one reference with the access kind 'call'.
        /// </summary>
        /// <param name="mainSafetyIdent">The main safety ident.</param>
        /// <returns>True if we have a call ident, false otherwise.</returns>
        private bool IsCallIdent( IIdent mainSafetyIdent )
        {
            // A null ident means the caller does not reference the main safety at all. A reference
            // counts as a call only when it has a call location (CALL, UC or CC).
            return mainSafetyIdent != null && mainSafetyIdent.Locations.Any( t => HasAccessKindCall( t ) );
        }

        private bool HasAccessKindCall( CrossRefLocation xrefLocation )
        {
            if (xrefLocation.AccessKind == CrossRefAccessKind.Call
                || xrefLocation.AccessKind == CrossRefAccessKind.UC
                || xrefLocation.AccessKind == CrossRefAccessKind.CC)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Marks the given core objects as main safety owner or main safety caller
        /// </summary>
        /// <param name="coreObject"></param>
        /// <param name="hasFailsafeIntent"></param>
        private void MarkCoreObject( ICoreObject coreObject, bool hasFailsafeIntent )
        {
            // Objects that are being deleted, are already deleted or are type references are
            // skipped. If TryCreate fails, the mark is not changed either.
            if (coreObject != null && !coreObject.IsDeleting && !coreObject.IsDeleted && !coreObject.IsTRef)
            {
                IOfflineBlockBase flxContainer = null;

                if (m_FailsafeObjectFactory.TryCreate( coreObject, out flxContainer ))
                {
                    flxContainer.HasFailsafeIntent = hasFailsafeIntent;
                }
            }
        }

        private void InformSubscribers( NotificationReason notificationReason )
        {
            foreach (EventHandler<CallStructureEventArgs> callStructureNotificationHandler in CallStructureChangeListeners)
            {
                // A new args object is built for each handler. The callers passed are the snapshot
                // taken in InitInstance, which may be null after a cleanup.
                var callStructureArgs = new CallStructureEventArgs( notificationReason, RuntimeGroupCoreId, m_MainSafetyCallersCollection, new List<ICoreObject>() );
                callStructureNotificationHandler( this, callStructureArgs );
            }
        }
        
        /// <summary>
        /// Separates the callers into two groups - one from safety administration block and others.
        /// </summary>
        /// <param name="callers">The callers.</param>
        /// <returns>The enumeration of callers - callers from safety administration at begin of iteration list.</returns>
        private IList<ICoreObject> SortCallers(IEnumerable<ICoreObject> callers)
        {
            List<ICoreObject> callersList = new List<ICoreObject>();
            foreach (var caller in callers)
            {
                // Process callers - To get the correct order (Safety Administration call in the last
                // before Main Safety). The get main fails because diagnostic function is called from Safety Administration.
                if (IsCallerFromSafetyAdministration( caller ))
                {
                    // Inserting at 0 reverses the order among several matching callers. In
                    // practice at most one caller can match, the first linked object.
                    callersList.Insert(0, caller);
                }
                else
                {
                    callersList.Add(caller);
                }
            }
            return callersList;
        }

        /// <summary>
        /// Determines whether is caller from safety administration.
        /// </summary>
        /// <param name="caller">The caller.</param>
        /// <returns>
        ///   <c>true</c> if is caller from safety administration check; otherwise, <c>false</c>.
        /// </returns>
        private bool IsCallerFromSafetyAdministration( ICoreObject caller )
        {
            // Without a core context or a resolvable runtime group, no caller is treated as safety
            // administration.
            if ( CoreContext != null )
            {
                var runtimeGroup = CoreContext.LookupInstance( RuntimeGroupCoreId );
                if ( runtimeGroup != null )
                {
                    // Only the first object linked as a main safety caller of the runtime group
                    // counts as the safety administration caller.
                    using ( var linkedObjects = runtimeGroup.GetLinkedObjects( RuntimegroupInfo.RuntimegroupInfoToMainSafetyCallers ) )
                    {
                        if ( linkedObjects != null && linkedObjects.Count != 0 && linkedObjects[ 0 ].Id == caller.Id )
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
    }
}
