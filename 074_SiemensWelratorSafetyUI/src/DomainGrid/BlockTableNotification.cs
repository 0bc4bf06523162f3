/*
 * Turns model notifications about blocks, UDT objects and folder links into grid refresh events,
 * filtering out objects the safety classifier does not accept. The constructor always subscribes
 * offline notifications when an offline notification service exists. It adds online notifications
 * and, for non-UDT tables, a block listener when the grid starts in Online state, and
 * SetEditorState later switches that online part on or off. Every handler is gated by Active and
 * Disposed, so events raised while inactive or after teardown are ignored. Online handlers
 * additionally need m_OnlineControllerTarget, which is resolved only while the online notification
 * service is being looked up.
 */
namespace Siemens.Welrator.Safety.UI.DomainGrid
{
    using System;
    using System.Collections.Generic;

    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.Basics;
    using Siemens.Automation.FrameApplication;
    using Siemens.Automation.ObjectFrame.Notification;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Automation.DomainModel;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.Utilities;
    using Siemens.Welrator.Safety.Interfaces;
    using Siemens.Welrator.Safety.Common.Helper;

    /// <summary>
    /// In this class a wrapper for notification IDs that affects the visible area of blocksOverview table are stored.
    /// </summary>
    internal class BlockTableNotification
    {
        #region Datafields - Properties
        /// <summary>
        /// Starts false and is set true only at the end of the constructor, so notifications
        /// delivered during construction are dropped; callers can clear it to pause reactions
        /// without removing any subscription.
        /// </summary>
        public bool Active { get; set; } = false;

        /// <summary>
        /// Domain property read for UserTypeData and OnlineUserTypeData objects; it must exist and
        /// hold true before a change to such an object refreshes the grid.
        /// </summary>
        private const string FailsafeCompliantName = "FailsafeCompliant";

        /// <summary>
        /// Setting true is the teardown step: it removes offline and online subscriptions, and for
        /// non-UDT tables the offline removal also detaches the block listener when offline
        /// subscriptions had been made. Setting false only clears the flag and does not
        /// resubscribe. Setting true again does no harm, because both unsubscribe methods check
        /// their subscribed flags and reset them.
        /// </summary>
        public bool Disposed
        {
            get
            {
                return m_IsDisposed;
            }
            set
            {
                m_IsDisposed = value;
                if (m_IsDisposed)
                {
                    this.UnsubscribeCoreEvents();
                    this.UnsubscribeOnlineCoreEvents();
                }
            }
        }

        /// <summary>
        /// Every notification path checks this, either directly or before firing, so no event is
        /// raised unless the instance is Active and not disposed.
        /// </summary>
        private bool ChangeReactionAllowed => !Disposed && Active;

        /// <summary>
        /// Event that track that any safety related object in storage has been created, modified or deleted. (offline and online)
        /// </summary>
        public event ChangedEventHandler? Changed;

        /// <summary>
        /// Event that track that objects' property changed and whole grid should be refreshed (offline and online)
        /// </summary>
        public event ChangedEventHandler? ChangedContent;

        /// <summary>
        /// Online counterpart of the grid context's ControllerTarget, set as a side effect of
        /// TryGetOnlineNotificationService; while it is null every online handler returns without
        /// acting, and UnsubscribeOnlineCoreEvents clears it again.
        /// </summary>
        private ICoreObject? m_OnlineControllerTarget;

        /// <summary>
        /// Storage for safety safety validation logic
        /// </summary>
        private readonly IClassifier m_Classifier;

        /// <summary>
        /// Fixed at construction; it selects the UDT notification set or the code block, data block
        /// and link set, and whether the block listener is used at all.
        /// </summary>
        private readonly bool m_IsForUDT;

        private readonly IDomainGridContext m_GridContext;

        /// <summary>
        /// Flag that <see cref="BlockTableNotification"/> is subscribed to <see cref="INotificationService"/>
        /// </summary>
        private bool m_Subscribed;

        /// <summary>
        /// Flag that <see cref="BlockTableNotification"/> is subscribed to <see cref="INotificationService"/>
        /// </summary>
        private bool m_SubscribedOnline;

        /// <summary>
        /// Offline notification service
        /// </summary>
        private INotificationService? m_NotificationService;

        /// <summary>
        /// Online notification service
        /// </summary>
        private INotificationService? m_OnlineNotificationService;

        /// <summary>
        /// Used only when code block links change, to request that the table be rebuilt on its next
        /// initialisation.
        /// </summary>
        private readonly IFailsafeBlockTableFactory m_FailsafeBlockTableFactory;

        private bool m_IsDisposed;

        #endregion

        #region MetaInformation from failsafe block listener

        /// <summary>
        /// Loaded only for non-UDT tables when switching to Online; its FailsafeBlockCreated event
        /// is routed to FailsafeOnlineObjectCreated and detached again when switching away or
        /// tearing down.
        /// </summary>
        private IFailsafeBlockListener? m_FailsafeBlockListener;
        /// <summary>
        /// Online subscriptions are made only when this is FailsafeEditorMode.FSO; offline
        /// subscriptions do not depend on it.
        /// </summary>
        private readonly FailsafeEditorMode m_Mode;

        #endregion

        #region Notification IDs
        /// <summary>
        /// Each ID is what SubscribeNotification returned. It is kept for two uses: passing it to
        /// UnsubscribeNotification, and passing it to IModelChanges.GetChangedObjects so that a
        /// handler reads only the objects of its own subscription.
        /// </summary>
        private NotificationId m_NotificationIdCodeBlockCreated;

        private NotificationId m_NotificationIdDataBlockCreated;

        private NotificationId m_NotificationIdCodeBlockDeleted;

        private NotificationId m_NotificationIdCodeBlockLinkAdded;

        private NotificationId m_NotificationIdCodeBlockLinkRemoved;

        private NotificationId m_NotificationIdDataBlockDeleted;

        private NotificationId m_NotificationIdFolderLinkAdded;

        private NotificationId m_NotificationIdFolderLinkRemoved;

        private NotificationId m_NotificationIdUserDataTypeCreated;

        private NotificationId m_NotificationIdUserDataTypeDeleted;

        private NotificationId m_NotificationIdOnlineUserDataTypeCreated;

        private NotificationId m_NotificationIdOnlineUserDataTypeDeleted;

        private NotificationId m_NotificationIdOnlineCodeBlockCreated;

        private NotificationId m_NotificationIdOnlineDataBlockCreated;

        private NotificationId m_NotificationIdOnlineCodeBlockDeleted;

        private NotificationId m_NotificationIdOnlineDataBlockDeleted;
        #endregion

        #region Public methods
        /// <summary>
        /// Checks the arguments in the order gridContext, workingContext, failsafeBlockTableFactory
        /// and throws ArgumentNullException for the first null one. It loads the classifier and the
        /// offline notification service, then performs the online setup before the offline
        /// subscription.
        /// </summary>
        public BlockTableNotification(
            bool isForUDT,
            IDomainGridContext gridContext,
            IWorkingContext workingContext,
            FailsafeEditorMode mode,
            IFailsafeBlockTableFactory failsafeBlockTableFactory)
        {
            m_GridContext = gridContext ?? throw new ArgumentNullException(nameof(gridContext));
            if (workingContext == null) throw new ArgumentNullException(nameof(workingContext));
            m_FailsafeBlockTableFactory = failsafeBlockTableFactory ?? throw new ArgumentNullException(nameof(failsafeBlockTableFactory));
            m_IsForUDT = isForUDT;
            m_Mode = mode;
            // The as cast yields null when the loaded object does not implement IClassifier, and
            // the code reads the field later without a null check of its own.
            m_Classifier = workingContext.DlcManager.Load(Dlcs.FailsafeClassifierService, true) as IClassifier;
            m_NotificationService = BusinessLogicHelper.GetNotificationService(workingContext);

            // Online state at construction gets the same setup as SetEditorState(Online); nothing
            // is undone when the state is not Online, because nothing online exists yet.
            if(gridContext.EditorState == EditorState.Online)
            {
                if (!m_IsForUDT)
                {
                    this.SwitchBlockOnlineListener(intoActive: true, workingContext);
                }
                this.SubscribeOnlineCoreEvents(workingContext);
            }
            //subscribe meanwhile we find viable candidate to our Online or Offline state
            this.SubscribeCoreEvents();

            // Enabled last, so no handler reacts before every subscription is in place.
            Active = true;
        }

        /// <summary>
        /// Only the online part is touched here; offline subscriptions stay as they are. Calling
        /// Online repeatedly does not duplicate notification subscriptions, because
        /// SubscribeOnlineCoreEvents returns once m_SubscribedOnline is set, but each call reloads
        /// the block listener. Any other state detaches the listener and removes the online
        /// subscriptions, clearing the online target.
        /// </summary>
        public void SetEditorState(EditorState editorState, IWorkingContext? workingContext)
        {
            if(editorState == EditorState.Online)
            {
                if (!m_IsForUDT)
                {
                    this.SwitchBlockOnlineListener(intoActive: true, workingContext);
                }
                this.SubscribeOnlineCoreEvents(workingContext);
            }
            else
            {
                if (!m_IsForUDT)
                {
                    this.SwitchBlockOnlineListener(intoActive: false);
                }
                this.UnsubscribeOnlineCoreEvents();
            }
        }

        #endregion

        #region Helper methods
        /// <summary>
        /// Switch active notification listener by FailsafeBlockListener of FBlocks or UserTypes.
        /// </summary>
        /// <param name="intoActive"></param>
        /// <param name="workingContext">working context</param>
        private void SwitchBlockOnlineListener(bool intoActive, IWorkingContext? workingContext = null)
        {
            // A null workingContext sends even an intoActive request to the detach branch, so the
            // listener is dropped rather than loaded. When a listener is loaded, the handler is
            // first removed from the previous listener so it is never attached to two listeners at
            // once.
            if(intoActive && workingContext != null)
            {
                if (m_FailsafeBlockListener != null)
                {
                    m_FailsafeBlockListener.FailsafeBlockCreated -= this.FailsafeOnlineObjectCreated;
                }
                m_FailsafeBlockListener = workingContext.DlcManager.Load(Dlcs.FailsafeCompilerDescriptionExtensions, true) as IFailsafeBlockListener;
                m_FailsafeBlockListener.FailsafeBlockCreated += this.FailsafeOnlineObjectCreated;
            }
            else if (m_FailsafeBlockListener != null)
            {
                m_FailsafeBlockListener.FailsafeBlockCreated -= this.FailsafeOnlineObjectCreated;
                m_FailsafeBlockListener = null;
            }
        }

        /// <summary>
        /// Returns without subscribing unless the mode is FSO and no online subscription exists
        /// yet. The service lookup writes straight into m_OnlineNotificationService and also sets
        /// m_OnlineControllerTarget. When the lookup fails, m_SubscribedOnline stays false, so a
        /// later call tries again.
        /// </summary>
        private void SubscribeOnlineCoreEvents(IWorkingContext workingContext)
        {
            if(m_Mode != FailsafeEditorMode.FSO || m_SubscribedOnline)
            {
                return;
            }
            if(m_OnlineNotificationService == null
                && !TryGetOnlineNotificationService(workingContext, out m_OnlineNotificationService))
            {
                return;
            }
            // UDT tables get only online UDT create/delete; other tables get online code block and
            // data block create/delete, mirroring the offline split apart from links.
            if (m_IsForUDT)
            {
                SetNotificationIdOnlineUserDataType();
            }
            else
            {
                SetNotificationIdOnlineCodeBlock();

                SetNotificationIdOnlineDataBlock();
            }
            // ignore online folderlinks (too many false positives)
            m_SubscribedOnline = true;
        }

        /// <summary>
        /// The removed IDs are chosen by the same m_IsForUDT split used when subscribing. The
        /// service, the target and the flag are cleared even when nothing was subscribed, so the
        /// next SubscribeOnlineCoreEvents resolves the service and target anew.
        /// </summary>
        private void UnsubscribeOnlineCoreEvents()
        {
            if (m_OnlineNotificationService != null && m_SubscribedOnline)
            {
                if (m_IsForUDT)
                {
                    m_OnlineNotificationService.UnsubscribeNotification(m_NotificationIdOnlineUserDataTypeCreated);
                    m_OnlineNotificationService.UnsubscribeNotification(m_NotificationIdOnlineUserDataTypeDeleted);
                }
                else
                {
                    m_OnlineNotificationService.UnsubscribeNotification(m_NotificationIdOnlineCodeBlockCreated);
                    m_OnlineNotificationService.UnsubscribeNotification(m_NotificationIdOnlineDataBlockCreated);
                    m_OnlineNotificationService.UnsubscribeNotification(m_NotificationIdOnlineCodeBlockDeleted);
                    m_OnlineNotificationService.UnsubscribeNotification(m_NotificationIdOnlineDataBlockDeleted);
                }
            }
            // ignore online folderlinks (too many false positives)
            this.m_OnlineNotificationService = null;
            // With the target cleared, any online handler that still fires returns at its null
            // check.
            this.m_OnlineControllerTarget = null;
            this.m_SubscribedOnline = false;
        }

        /// <summary>
        /// Subscribe the update events on the grid to the corresponding notification events. When an object is 
        /// created, updated or deleted it should trigger a refresh of the grid tabs. 
        /// </summary>
        private void SubscribeCoreEvents()
        {
            // Without an offline service nothing is subscribed and m_Subscribed stays false, so
            // UnsubscribeCoreEvents later skips all removals.
            if (m_NotificationService == null)
            {
                return;
            }
            // Non-UDT tables subscribe to code block create/delete, data block create/delete and
            // code block link changes, and UDT tables to UDT create/delete. Folder link
            // notifications are added in both cases.
            if (!this.m_IsForUDT)
            {
                SetNotificationIdCodeBlock();

                SetNotificationIdDataBlock();

                SetNotificationIdCodeBlockLink();
            }
            else
            {
                SetNotificationIdUserDataType();
            }
            SetNotificationIdFolderLink();
            this.m_Subscribed = true;
        }

        /// <summary>
        /// Called in Dispose. Unsubscribe all the update events on the grid from the corresponding notification events. 
        /// </summary>
        private void UnsubscribeCoreEvents()
        {
            // Removes exactly the IDs added by SubscribeCoreEvents for the same m_IsForUDT value;
            // the non-UDT branch also detaches the online block listener.
            if (m_NotificationService != null && m_Subscribed)
            {
                if (!m_IsForUDT)
                {
                    m_NotificationService.UnsubscribeNotification(m_NotificationIdCodeBlockCreated);

                    m_NotificationService.UnsubscribeNotification(m_NotificationIdDataBlockCreated);

                    m_NotificationService.UnsubscribeNotification(m_NotificationIdCodeBlockDeleted);

                    m_NotificationService.UnsubscribeNotification(m_NotificationIdDataBlockDeleted);

                    m_NotificationService.UnsubscribeNotification(m_NotificationIdCodeBlockLinkAdded);

                    m_NotificationService.UnsubscribeNotification(m_NotificationIdCodeBlockLinkRemoved);

                    this.SwitchBlockOnlineListener(intoActive: false);
                }
                else
                {
                    m_NotificationService.UnsubscribeNotification(m_NotificationIdUserDataTypeCreated);

                    m_NotificationService.UnsubscribeNotification(m_NotificationIdUserDataTypeDeleted);
                }
                m_NotificationService.UnsubscribeNotification(m_NotificationIdFolderLinkAdded);

                m_NotificationService.UnsubscribeNotification(m_NotificationIdFolderLinkRemoved);
            }

            // unset these instances to help GC free objects, that will be probably never used anymore
            this.m_NotificationService = null;
            // Because the service reference is dropped as well, a later SubscribeCoreEvents call
            // returns early; offline subscription happens once per instance.
            m_Subscribed = false;
        }

        /// <summary>
        /// Event handler, when object is created (doesn't matter if it is FB, DB or UDT)
        /// </summary>
        /// <param name="type"></param>
        /// <param name="changeTypes"></param>
        /// <param name="changes"></param>
        private void FBlockCodeCreated(NotificationType type, ModelChangeTypes changeTypes, IModelChanges changes)
        {
            if (!ChangeReactionAllowed) return;

            // The offline create handlers pass only their own subscription's objects and the
            // default isForOnline false, so lookups use the grid context's ControllerTarget and a
            // match fires Changed.
            FObjectCreated(changes.GetChangedObjects(m_NotificationIdCodeBlockCreated));
        }

        /// <summary>
        /// Event handler, when object is created (doesn't matter if it is FB, DB or UDT)
        /// </summary>
        /// <param name="type"></param>
        /// <param name="changeTypes"></param>
        /// <param name="changes"></param>
        private void FBlockDataCreated(NotificationType type, ModelChangeTypes changeTypes, IModelChanges changes)
        {
            if (!ChangeReactionAllowed) return;

            FObjectCreated(changes.GetChangedObjects(m_NotificationIdDataBlockCreated));
        }

        /// <summary>
        /// Link changes are not filtered through the classifier; any LinksChanged on a
        /// CodeBlockData while active triggers a rebuild request and a full refresh.
        /// </summary>
        private void FBlockLinkAddedOrRemoved(NotificationType type, ModelChangeTypes changeTypes, IModelChanges changes)
        {
            if (!ChangeReactionAllowed) return;

            // The rebuild is requested before Changed fires, so a subscriber that reinitialises
            // the table in response already sees the request.
            m_FailsafeBlockTableFactory.RecreateTableOnNextInit();
            FireGuiChangeEventForSafetyObjects(onlyContentChange: false);
        }

        private void FUdtCreated(NotificationType type, ModelChangeTypes changeTypes, IModelChanges changes)
        {
            if (!ChangeReactionAllowed) return;

            FObjectCreated(changes.GetChangedObjects(m_NotificationIdUserDataTypeCreated));
        }

        /// <summary>
        /// This method handles the events that are created, when a component is created. 
        /// If the component plc language type is F, the table will be refreshed by triggering the changed event.
        /// </summary>
        /// <param name="changedObjects"></param>
        private void FObjectCreated(IEnumerable<ObjectId> changedObjects, bool isForOnline = false)
        {
            if (!ChangeReactionAllowed) return;

            if (HaveToFireFObjectCreatedEvent(changedObjects, isForOnline))
            {
                FireGuiChangeEventForSafetyObjects(onlyContentChange: isForOnline);
            }
        }

        /// <summary>
        /// Event handler, when online object is created.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="changeTypes"></param>
        /// <param name="changes"></param>
        private void FOnlineCodeBlockCreated(NotificationType type, ModelChangeTypes changeTypes, IModelChanges changes)
        {
            if (!ChangeReactionAllowed) return;
            // Online handlers act only after TryGetOnlineNotificationService has resolved an
            // online target, because the online create lookup reads that target's context.
            if (this.m_OnlineControllerTarget == null) return;

            FObjectCreated(changes.GetChangedObjects(m_NotificationIdOnlineCodeBlockCreated), isForOnline: true);
        }

        /// <summary>
        /// Event handler, when online object is created.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="changeTypes"></param>
        /// <param name="changes"></param>
        private void FOnlineDataBlockCreated(NotificationType type, ModelChangeTypes changeTypes, IModelChanges changes)
        {
            if (!ChangeReactionAllowed) return;
            if (this.m_OnlineControllerTarget == null) return;

            FObjectCreated(changes.GetChangedObjects(m_NotificationIdOnlineDataBlockCreated), isForOnline: true);
        }

        /// <summary>
        /// Event handler, when online object is created.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="changeTypes"></param>
        /// <param name="changes"></param>
        private void FOnlineUdtCreated(NotificationType type, ModelChangeTypes changeTypes, IModelChanges changes)
        {
            if (!ChangeReactionAllowed) return;
            if (this.m_OnlineControllerTarget == null) return;

            FObjectCreated(changes.GetChangedObjects(m_NotificationIdOnlineUserDataTypeCreated), isForOnline: true);
        }

        /// <summary>
        /// Event handler, when object is deleted (doesn't matter if it is FB, DB or UDT).
        /// </summary>
        /// <param name="type"></param>
        /// <param name="changeTypes"></param>
        /// <param name="changes"></param>
        private void FBlockCodeDeleted(NotificationType type, ModelChangeTypes changeTypes, IModelChanges changes)
        {
            if (!ChangeReactionAllowed) return;

            FObjectDeleted(changes.GetChangedObjects(m_NotificationIdCodeBlockDeleted));
        }

        /// <summary>
        /// Event handler, when object is deleted (doesn't matter if it is FB, DB or UDT).
        /// </summary>
        /// <param name="type"></param>
        /// <param name="changeTypes"></param>
        /// <param name="changes"></param>
        private void FBlockDataDeleted(NotificationType type, ModelChangeTypes changeTypes, IModelChanges changes)
        {
            if (!ChangeReactionAllowed) return;

            FObjectDeleted(changes.GetChangedObjects(m_NotificationIdDataBlockDeleted));
        }

        /// <summary>
        /// Event handler, when object is deleted (doesn't matter if it is FB, DB or UDT).
        /// </summary>
        /// <param name="type"></param>
        /// <param name="changeTypes"></param>
        /// <param name="changes"></param>
        private void FUdtDeleted(NotificationType type, ModelChangeTypes changeTypes, IModelChanges changes)
        {
            if (!ChangeReactionAllowed) return;

            FObjectDeleted(changes.GetChangedObjects(m_NotificationIdUserDataTypeDeleted));
        }

        /// <summary>
        /// Event handler, when online object is deleted.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="changeTypes"></param>
        /// <param name="changes"></param>
        private void FOnlineCodeBlockDeleted(NotificationType type, ModelChangeTypes changeTypes, IModelChanges changes)
        {
            if (!ChangeReactionAllowed) return;
            if (this.m_OnlineControllerTarget == null) return;

            // The delete path takes no online flag, so this check looks objects up in the grid
            // context's ControllerTarget context, the same as for offline deletions, and a match
            // raises Changed.
            FObjectDeleted(changes.GetChangedObjects(m_NotificationIdOnlineCodeBlockDeleted));
        }

        /// <summary>
        /// Event handler, when online object is deleted.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="changeTypes"></param>
        /// <param name="changes"></param>
        private void FOnlineDataBlockDeleted(NotificationType type, ModelChangeTypes changeTypes, IModelChanges changes)
        {
            if (!ChangeReactionAllowed) return;
            if (this.m_OnlineControllerTarget == null) return;

            FObjectDeleted(changes.GetChangedObjects(m_NotificationIdOnlineDataBlockDeleted));
        }

        /// <summary>
        /// Event handler, when online object is deleted.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="changeTypes"></param>
        /// <param name="changes"></param>
        private void FOnlineUdtDeleted(NotificationType type, ModelChangeTypes changeTypes, IModelChanges changes)
        {
            if (!ChangeReactionAllowed) return;
            if (this.m_OnlineControllerTarget == null) return;

            FObjectDeleted(changes.GetChangedObjects(m_NotificationIdOnlineUserDataTypeDeleted));
        }
  
        /// <summary>
        /// This method handles the events that are created, when an object is deleted. 
        /// If the component plc language type is F, the table will be refreshed by triggering the changed event.
        /// </summary>
        /// <param name="changedObjects"></param>
        private void FObjectDeleted(IEnumerable<ObjectId> changedObjects)
        {
            // Deletions always request a full refresh through Changed and never use
            // ChangedContent.
            if (!ChangeReactionAllowed) return;

            if (HaveToFireFObjectDeletedEvent(changedObjects))
            {
                FireGuiChangeEventForSafetyObjects(onlyContentChange: false);
            }
        }

        /// <summary>
        /// internal method to get conditions and fire event if that happens.
        /// </summary>
        /// <param name="conditionOk">bool: is it ok to fire gui-change event?</param>
        /// <param name="tryedCoreObject">ICoreObject: object user is trying to modify</param>
        private bool HaveToFireGuiChangeEventForSafetyObjects(bool conditionOk, ICoreObject? tryedCoreObject = null)
        {
            if (!conditionOk)
            {
                return false;
            }

            if (tryedCoreObject != null)
            {
                if(tryedCoreObject.IsTypeOf(typeof(CodeBlockData))
                    || tryedCoreObject.IsTypeOf(typeof(OnlineCodeBlockData))
                    || tryedCoreObject.IsTypeOf(typeof(DataBlockData))
                    || tryedCoreObject.IsTypeOf(typeof(OnlineDataBlockData))
                    )
                {
                    if(m_Classifier.IsInDomain(tryedCoreObject) != ClassifierResult.Ok)
                    {
                        return false;
                    }
                }
                
                if (tryedCoreObject.IsTypeOf(typeof(UserTypeData)) || tryedCoreObject.IsTypeOf(typeof(OnlineUserTypeData)))
                {
                    // HasDomainProperty is tested first, so the value is read only when the
                    // property is not NotOk; the (bool) unboxing throws if the stored value is
                    // null or not a bool.
                    if(m_Classifier.HasDomainProperty(tryedCoreObject, FailsafeCompliantName) == ClassifierResult.NotOk
                        || !(bool)m_Classifier.GetDomainPropertyValue(tryedCoreObject, FailsafeCompliantName)
                      )
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// This method does not check ChangeReactionAllowed; all its callers do. When
        /// onlyContentChange is true, ChangedContent fires if it has a subscriber, otherwise
        /// Changed fires as a fallback, so at most one event is raised per call. When it is false,
        /// only Changed fires. With no subscribers, nothing happens.
        /// </summary>
        private void FireGuiChangeEventForSafetyObjects(bool onlyContentChange)
        {
            if (onlyContentChange)
            {
                if (this.ChangedContent != null)
                {
                    this.ChangedContent(this, EventArgs.Empty);
                    return;
                }
                if (this.Changed != null)
                {
                    this.Changed(this, EventArgs.Empty);
                }
            }
            else if (this.Changed != null)
            {
                this.Changed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Any incoming link added to or removed from any FolderData raises Changed, with no
        /// classifier filtering; the gate check happens inside FireGridChangingEvent.
        /// </summary>
        private void FolderDataChanged(NotificationType type, ModelChangeTypes changeTypes, IModelChanges changes)
        {
            FireGridChangingEvent();
        }

        #region FailsafeBlockListener
        /// <summary>
        /// Receives Element to hook failsafe information to dataElement objects of the instance tree
        /// </summary>
        /// <param name="sender">listener itself</param>
        /// <param name="e">event args of current block</param>
        private void FailsafeOnlineObjectCreated(object? sender, BlockListenerEventArgs? e)
        {
            // Null arguments and listener events from any hooking context other than Online are
            // ignored; a qualifying event refreshes the whole grid.
            if (e == null || e.HookingContext != Siemens.Welrator.PlcLanguages.BlockLogic.HookingContext.Online)
            {
                return;
            }
            FireGridChangingEvent();
        }

        /// <summary>
        /// fire gui-change event
        /// </summary>
        private void FireGridChangingEvent()
        {
            // Shared by the folder and block listener paths; unlike the model handlers they have
            // no gate of their own, so the check here is what stops them when inactive or
            // disposed.
            if (!ChangeReactionAllowed) return;

            this.Changed?.Invoke(this, EventArgs.Empty);
        }
        #endregion FailsafeBlockListener
        #endregion

        #region OnlineService
        /// <summary>
        /// Returns true only when an online notification service was found. The hard cast throws if
        /// the loaded DLC does not implement IFOnlineDlc, whereas a null result returns false with
        /// the online target left untouched.
        /// </summary>
        private bool TryGetOnlineNotificationService(IWorkingContext workingContext, out INotificationService? onlineNotificationService)
        {
            onlineNotificationService = null;
            var onlineService = (IFOnlineDlc)workingContext.DlcManager.Load(Dlcs.FOnlineDlc);
            if (onlineService == null)
            {
                return false;
            }
            // Assigned before the service is checked, so the target can end up set even when the
            // method returns false because no service was obtained.
            this.m_OnlineControllerTarget = onlineService.GetOnlineObject(m_GridContext.ControllerTarget);
            if (this.m_OnlineControllerTarget != null)
            {
                // The online service comes from the working context of the online target itself,
                // separate from the offline service taken from the constructor's working context.
                onlineNotificationService = BusinessLogicHelper.GetNotificationService(global::Siemens.Welrator.PlcLanguages.Utilities.Toolbox.CoreExtensions.GetWorkingContext(this.m_OnlineControllerTarget));
            }
            return onlineNotificationService != null;
        }
        #endregion

        #region Mixins
        /// <summary>
        /// The online setters read m_OnlineNotificationService without a check and are called only
        /// from SubscribeOnlineCoreEvents, after that service has been resolved. Each pair
        /// registers AfterCreate and AfterDelete for one online type ID and stores both IDs for
        /// later removal.
        /// </summary>
        private void SetNotificationIdOnlineUserDataType()
        {
            this.m_NotificationIdOnlineUserDataTypeCreated = m_OnlineNotificationService.SubscribeNotification(
                                NotificationType.Model,
                                    ModelChangeTypes.AfterCreate,
                                        OnlineUserTypeData.TypeId,
                                            this.FOnlineUdtCreated);
            this.m_NotificationIdOnlineUserDataTypeDeleted = m_OnlineNotificationService.SubscribeNotification(
                                NotificationType.Model,
                                    ModelChangeTypes.AfterDelete,
                                        OnlineUserTypeData.TypeId,
                                            this.FOnlineUdtDeleted);
        }
        private void SetNotificationIdOnlineCodeBlock()
        {
            this.m_NotificationIdOnlineCodeBlockCreated = m_OnlineNotificationService.SubscribeNotification(
                               NotificationType.Model,
                                   ModelChangeTypes.AfterCreate,
                                       OnlineCodeBlockData.TypeId,
                                           this.FOnlineCodeBlockCreated);
            this.m_NotificationIdOnlineCodeBlockDeleted = m_OnlineNotificationService.SubscribeNotification(
                                NotificationType.Model,
                                    ModelChangeTypes.AfterDelete,
                                        OnlineCodeBlockData.TypeId,
                                            this.FOnlineCodeBlockDeleted);
        }
        private void SetNotificationIdOnlineDataBlock()
        {
            this.m_NotificationIdOnlineDataBlockCreated = m_OnlineNotificationService.SubscribeNotification(
                                NotificationType.Model,
                                    ModelChangeTypes.AfterCreate,
                                        OnlineDataBlockData.TypeId,
                                            this.FOnlineDataBlockCreated);
            this.m_NotificationIdOnlineDataBlockDeleted = m_OnlineNotificationService.SubscribeNotification(
                                NotificationType.Model,
                                    ModelChangeTypes.AfterDelete,
                                        OnlineDataBlockData.TypeId,
                                            this.FOnlineDataBlockDeleted);
        }

        /// <summary>
        /// The offline setters use m_NotificationService and run only from SubscribeCoreEvents,
        /// after its null check.
        /// </summary>
        private void SetNotificationIdCodeBlock()
        {
            this.m_NotificationIdCodeBlockCreated = m_NotificationService.SubscribeNotification(
                            NotificationType.Model,
                                ModelChangeTypes.AfterCreate,
                                    CodeBlockData.TypeId,
                                        this.FBlockCodeCreated);

            this.m_NotificationIdCodeBlockDeleted = m_NotificationService.SubscribeNotification(
                                NotificationType.Model,
                                    ModelChangeTypes.AfterDelete,
                                        CodeBlockData.TypeId,
                                            this.FBlockCodeDeleted);
        }

        private void SetNotificationIdDataBlock()
        {
            this.m_NotificationIdDataBlockCreated = m_NotificationService.SubscribeNotification(
                                NotificationType.Model,
                                    ModelChangeTypes.AfterCreate,
                                        DataBlockData.TypeId,
                                            this.FBlockDataCreated);

            this.m_NotificationIdDataBlockDeleted = m_NotificationService.SubscribeNotification(
                                NotificationType.Model,
                                    ModelChangeTypes.AfterDelete,
                                        DataBlockData.TypeId,
                                            this.FBlockDataDeleted);
        }

        /// <summary>
        /// Both subscriptions register the same change type, LinksChanged, on CodeBlockData with
        /// the same handler; the two IDs are kept so that each can be removed in
        /// UnsubscribeCoreEvents.
        /// </summary>
        private void SetNotificationIdCodeBlockLink()
        {
            this.m_NotificationIdCodeBlockLinkAdded = m_NotificationService.SubscribeNotification(
                                    NotificationType.Model,
                                        ModelChangeTypes.LinksChanged,
                                            CodeBlockData.TypeId,
                                                this.FBlockLinkAddedOrRemoved);
            this.m_NotificationIdCodeBlockLinkRemoved = m_NotificationService.SubscribeNotification(
                                    NotificationType.Model,
                                        ModelChangeTypes.LinksChanged,
                                            CodeBlockData.TypeId,
                                                this.FBlockLinkAddedOrRemoved);

        }

        private void SetNotificationIdUserDataType()
        {
            this.m_NotificationIdUserDataTypeCreated = m_NotificationService.SubscribeNotification(
                                NotificationType.Model,
                                    ModelChangeTypes.AfterCreate,
                                        UserTypeData.TypeId,
                                            this.FUdtCreated);

            // you have to react on delete as well, a deleted UDT needs to be removed from the grid.
            this.m_NotificationIdUserDataTypeDeleted = m_NotificationService.SubscribeNotification(
                                NotificationType.Model,
                                    ModelChangeTypes.AfterDelete,
                                          UserTypeData.TypeId,
                                            this.FUdtDeleted);
        }

        /// <summary>
        /// Uses IncomingLinkAdded and IncomingLinkRemoved on FolderData for both table kinds, and
        /// both route to FolderDataChanged.
        /// </summary>
        private void SetNotificationIdFolderLink()
        {
            this.m_NotificationIdFolderLinkAdded = this.m_NotificationService.SubscribeNotification(
                                    NotificationType.Model,
                                        ModelChangeTypes.IncomingLinkAdded,
                                            FolderData.TypeId,
                                                this.FolderDataChanged);

            this.m_NotificationIdFolderLinkRemoved = this.m_NotificationService.SubscribeNotification(
                                    NotificationType.Model,
                                        ModelChangeTypes.IncomingLinkRemoved,
                                            FolderData.TypeId,
                                                this.FolderDataChanged);
        }
        #endregion
        /// <summary>
        /// Scans the IDs and stops at the first object that is found, is not IsTRef and passes the
        /// classifier check. IDs are skipped when the chosen context is null or the lookup fails,
        /// and an empty sequence returns false. For example, with IDs [A, B] where A resolves to an
        /// IsTRef object and B to an in-domain DataBlockData, A fails the condition and the method
        /// returns true on B.
        /// </summary>
        private bool HaveToFireFObjectCreatedEvent(IEnumerable<ObjectId> changedObjects, bool isForOnline)
        {
            var fObjectCreatedEventIsNeeded = false;
            foreach (var objectId in changedObjects)
            {
                ICoreContext coreContext = null;
                if (isForOnline)
                {
                    coreContext = this.m_OnlineControllerTarget?.Context;
                }
                else
                {
                    coreContext = this.m_GridContext.ControllerTarget?.Context;
                }

                //in case of online-offline update event must be from online-store:

                if (coreContext != null)
                {
                    var changedObject = coreContext.LookupInstance(objectId);
                    if(HaveToFireGuiChangeEventForSafetyObjects(changedObject != null && !changedObject.IsTRef, changedObject))
                    {
                        fObjectCreatedEventIsNeeded = true;
                        break;
                    }
                }

            }
            return fObjectCreatedEventIsNeeded;
        }

        /// <summary>
        /// The condition is the opposite of the create case: an ID counts when its object can no
        /// longer be found or is IsTRef. No object is passed on, so the classifier is not
        /// consulted. For example, a deleted block whose lookup returns null fires at once, while
        /// an ID that still resolves to a non-TRef object does not count. ControllerTarget and its
        /// Context are dereferenced without a null check.
        /// </summary>
        private bool HaveToFireFObjectDeletedEvent(IEnumerable<ObjectId> changedObjects)
        {
            var fObjectCreatedEventIsNeeded = false;
            foreach (var objectId in changedObjects)
            {
                var changedObject = this.m_GridContext.ControllerTarget.Context.LookupInstance(objectId);
                if (HaveToFireGuiChangeEventForSafetyObjects(changedObject == null || changedObject.IsTRef))
                {
                    fObjectCreatedEventIsNeeded = true;
                    break;
                }
            }
            return fObjectCreatedEventIsNeeded;
        }

        /// <summary>
        /// The delegate for the event "Changed".
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Event arguments</param>
        public delegate void ChangedEventHandler(object? sender, EventArgs e);
    }
}
