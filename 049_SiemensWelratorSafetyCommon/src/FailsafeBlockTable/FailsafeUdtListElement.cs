using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;
using System;
using System.Collections.Generic;
using NotificationType = global::Siemens.Automation.ObjectFrame.Notification.NotificationType;

namespace Siemens.Welrator.Safety.Common.FailsafeBlockTable
{
    /// <summary>Failsafe UDT list element.</summary>
    /// <seealso cref="Siemens.Simatic.Safety.Common.FailsafeBlockTable.FailsafeListElementBase" />
    /// <seealso cref="Siemens.Simatic.Safety.Interface.IFailsafeUdtListElement" />
    internal class FailsafeUdtListElement : FailsafeListElementBase, IFailsafeUdtListElement, IFailsafeBlockListNode, IFailsafeUdtListElementEvents
    {
        #region Private members

        /// <summary>The parent folder in which this block is placed</summary>
        private IFailsafeUdtList m_ParentFolder;

        /// <summary>The notification identifier for watching for "UsedAndCompiled" state changes.</summary>
        private NotificationId m_NotificationIdUsedAndCompiled;

        /// <summary>Failsafe UDT or null if it does not exist.</summary>
        private IUdt m_FUdt;

        /// <summary>
        /// The online connection of an UDT.
        /// If this is not null it implies that this class represents an UDT that is only or also available online.
        /// </summary>
        private IUserDataType m_OnlineUDT;

        /// <summary>Indicates whether to create and handle online data</summary>
        private bool m_IsStartedForOnline;

        /// <summary>The consistency state of the project.</summary>
        private readonly FailsafeConsistencyState m_FConsistencyState;

        /// <summary>Whether this instance has already subscribed to OfflineOnlineState changed.</summary>
        private bool m_StateAlreadySubscribed;

        /// <summary>The compare state of the last sent event to avoid multiple calls.</summary>
        private OnlineCompareState m_PreviousCompareState;

        #endregion

        #region Events

        /// <summary>Event that gets fired if the object timestamp has changed.</summary>
        public event EventHandler TimeStampChanged;

        /// <summary>
        /// Event that gets fired if the either the UsedInFlag or IsCompiled state of failsafe UDT has
        /// changed.
        /// </summary>
        public event EventHandler UsedAndCompiledChanged;

        /// <summary>Event that gets fired if the compare state has changed.</summary>
        public event EventHandler CompareStateChanged;

        #endregion

        #region Constructor

        /// <summary>Initializes a new instance of the <see cref="FailsafeUdtListElement" /> class.</summary>
        /// <param name="state">     The failsafe consistency state of the project.</param>
        /// <param name="failsafeObjectFactory">  An instance of the <see cref="IFailsafeObjectFactory" /> class.</param>
        public FailsafeUdtListElement(FailsafeConsistencyState state, IFailsafeObjectFactory failsafeObjectFactory) : base(failsafeObjectFactory)
        {
            m_FConsistencyState = state;
        }

        #endregion

        #region Helper Methods

        /// <summary>Gets the online user data type.</summary>
        /// <value>The user data type.</value>
        private IUserDataType OnlineUserDataType
        {
            get
            {
                // Resolved lazily and cached; once found it is never looked up again for this
                // element.
                if (m_OnlineUDT == null && OnlineFObject != null)
                {
                    m_OnlineUDT = IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock(OnlineElementCoreObject) as IUserDataType;
                }

                return m_OnlineUDT;
            }
        }

        /// <summary>Gets the block's timestamp in the current connection, either offline or online.</summary>
        /// <value>The block's timestamp in the current connection, either offline or online.</value>
        protected override DateTime ElementTimestamp
        {
            get
            {
                IUserDataType udt = this.Block;

                if (udt != null)
                {
                    return udt.TimeStamps.Modified;
                }

                // A fixed placeholder date is returned when neither an offline nor an online type
                // exists, so callers always get a value.
                return new DateTime(1900, 10, 1);
            }
        }

        /// <summary>Gets the block in the current connection, either offline or online.</summary>
        /// <value>The block connection, <c>null</c> if nothing is found.</value>
        public IUserDataType Block
        {
            get
            {
                // When the offline type is gone the online type is used, so online-only elements
                // still expose a block.
                if (m_FUdt == null)
                {
                    return this.OnlineUserDataType;
                }

                return m_FUdt.TypeBlock;
            }
        }

        /// <summary>Gets the element's UsedAndCompiled state</summary>
        /// <value>The UsedAndCompiled state.</value>
        protected override FailsafeBlockUsedAndCompiledState ElementUsedAndCompiled
        {
            get
            {
                // The usage state is reported only offline, with an offline type, and when project
                // consistency is neither Synchronized nor Pending.
                if (m_FConsistencyState != FailsafeConsistencyState.Synchronized
                    && m_FConsistencyState != FailsafeConsistencyState.Pending
                    && m_FUdt != null
                    && !m_IsStartedForOnline)
                {
                    return m_FUdt.UsedInFProgram
                            ? FailsafeBlockUsedAndCompiledState.UsedAndCompiled
                            : FailsafeBlockUsedAndCompiledState.UnusedOrNotCompiled;
                }

                return FailsafeBlockUsedAndCompiledState.NotInitialized;
            }
        }

        #endregion

        #region Interface: IFailsafeUdtListElementEvents

        /// <summary>Event that gets fired if the object timestamp has changed.</summary>
        /// <remarks>For example if a block has changed its modified timestamp.</remarks>
        event EventHandler IFailsafeUdtListElementEvents.TimeStampChanged
        {
            add
            {
                // IsFolder is always false here, so these checks always pass.
                if (!this.IsFolder)
                {
                    TimeStampChanged += value;
                }
            }

            remove
            {
                if (!this.IsFolder)
                {
                    TimeStampChanged -= value;
                }
            }
        }

        /// <summary>
        /// Event that gets fired if the either the UsedInFlag or IsCompiled state of failsafe UDT has
        /// changed.
        /// </summary>
        event EventHandler IFailsafeUdtListElementEvents.UsedAndCompiledChanged
        {
            add
            {
                if (!this.IsFolder)
                {
                    // The model notification is registered only for the first subscriber and
                    // released after the last one leaves, so only one registration is active at a
                    // time.
                    if (this.UsedAndCompiledChanged == null)
                    {
                        this.SubscribeUsedAndCompiledStateHasChanged();
                    }

                    UsedAndCompiledChanged += value;
                }
            }

            remove
            {
                if (!this.IsFolder)
                {
                    UsedAndCompiledChanged -= value;
                    if (UsedAndCompiledChanged == null)
                    {
                        this.UnsubscribeUsedAndCompiledStateHasChanged();
                    }
                }
            }
        }

        /// <summary>Event that gets fired if the compare state has changed.</summary>
        event EventHandler IFailsafeUdtListElementEvents.CompareStateChanged
        {
            add
            {
                // Without an offline object there is nothing to compare with, so no status
                // subscription is made; the handler is still stored.
                if (this.CompareStateChanged == null && this.OfflineFObject != null)
                {
                    this.SubscribeOfflineOnlineStateChanged();
                }

                CompareStateChanged += value;
            }

            remove
            {
                CompareStateChanged -= value;
                if (CompareStateChanged == null)
                {
                    this.UnsubscribeOfflineOnlineStateChanged();
                }
            }
        }

        /// <summary>Used to release all real references to this object.</summary>
        void IFailsafeUdtListElementEvents.DeleteOfflineObject()
        {
            // Only online elements keep living after their offline object is deleted; offline
            // elements are removed by the list instead.
            if (m_FUdt != null && m_IsStartedForOnline)
            {
                m_FUdt = null;
                // Unsubscribe runs while OfflineElementCoreObject is still set; the compare event
                // fires only if the state differs from the last one sent.
                this.UnsubscribeUsedAndCompiledStateHasChanged();
                this.FireCompareStateChanged();
            }
        }

        #endregion

        #region IFailsafeBlockListNode methods

        /// <summary>Gets the NodeList parent.</summary>
        /// <value>The parent.</value>
        public IFailsafeBlockListNode Parent => m_ParentFolder as IFailsafeBlockListNode;

        /// <summary>Gets the children.</summary>
        /// <value>The children.</value>
        public List<IFailsafeBlockListNode> Children => new List<IFailsafeBlockListNode>();

        /// <summary>Gets a value indicating whether this instance is folder.</summary>
        /// <value><c>true</c> if this instance is folder; otherwise, <c>false</c>.</value>
        public bool IsFolder => false;

        /// <summary>Gets the core object.</summary>
        /// <value>The core object.</value>
        ICoreObject IFailsafeBlockListNode.CoreObject
        {
            get { return base.ElementCoreObject; }
        }

        /// <summary>Gets or sets the property container.</summary>
        /// <value>The property container.</value>
        public IPropertyContainer PropertyContainer { get; set; }

        /// <summary>
        /// Gets the compare state of the element (comparing with the online value).
        /// </summary>
        /// <value>The compare state.</value>
        public FailsafeCompareState CompareState
        {
            get
            {
                // The checks run in order: not online, then no online type, then no offline type,
                // then the comparison result.
                if (!m_IsStartedForOnline)
                {
                    return FailsafeCompareState.Uninitialized;
                }

                if (OnlineUserDataType == null)
                {
                    return FailsafeCompareState.OnlineMissing;
                }

                if (this.m_FUdt == null)
                {
                    // An online-only type reports ExistsOnlyInOnline.
                    return FailsafeCompareState.ExistsOnlyInOnline;
                }

                if (this.OfflineOnlineStatus.CompareState == OnlineCompareState.Identical)
                {
                    return FailsafeCompareState.EqualContent;
                }

                if (this.OfflineOnlineStatus.CompareState == OnlineCompareState.NotIdentical)
                {
                    // A mismatch is reported as Uninitialized, not as a separate state; the list's
                    // folder state relies on anything other than EqualContent.
                    return FailsafeCompareState.Uninitialized;
                }

                return FailsafeCompareState.IdentCompareDone;
            }
        }

        /// <summary>Gets the actual children.</summary>
        /// <value>The actual children.</value>
        public List<IFailsafeBlockListNode> ActualChildren => this.Children;

        /// <summary>Adds ICoreObject as a child.</summary>
        /// <param name="core">The core object.</param>
        /// <returns>The added folder or block.</returns>
        public IFailsafeBlockListNode AddChild(ICoreObject core)
        {
            return null;
        }

        /// <summary>
        /// Sorts this instance.<br />
        /// 1. folder Ascending order alphabetically<br />
        /// 2. blocks Ascending order alphabetically<br />
        /// </summary>
        public void Sort()
        {
            // Nothing to sort here
        }

        /// <summary>Removes ICoreObject (a folder or block) from this class.</summary>
        /// <param name="core">The core object.</param>
        /// <returns>
        ///   <c>true</c> if the folder or block has been removed, <c>false</c> otherwise.
        /// </returns>
        public bool RemoveChild(ICoreObject core)
        {
            return false;
        }

        /// <summary>
        /// Resets the cache - section in this block and its parents.<br />
        /// Resets the data in the timestamp cache and the elements cache.
        /// </summary>
        public void ResetCache()
        {
            this.ResetCache(false);
        }

        /// <summary>Resets the cache - section in this block and its parents.</summary>
        /// <param name="propagateToParent">if set to <c>true</c> all parents nodes reset its cache</param>
        /// <remarks>
        /// Resets the data in the timestamp cache and the elements cache.<br />
        /// If <c>propagateToParent</c> is set to true all parents also reset the caches.
        /// </remarks>
        public void ResetCache(bool propagateToParent)
        {
            if (m_ParentFolder != null)
            {
                if (propagateToParent)
                {
                    (m_ParentFolder as IFailsafeBlockListNode)?.ResetCache(true);
                }
            }
        }

        /// <summary>Determines whether the folder is of the specific type.</summary>
        /// <param name="failsafeProgramFolderType">Type of the failsafe program folder.</param>
        /// <returns>
        ///   <c>true</c> if the folder is of the specified type, <c>false</c> otherwise.
        /// </returns>
        public bool IsFolderOfType(FailsafeProgramFolderType failsafeProgramFolderType)
        {
            return false;
        }

        /// <summary>Gets the index of node relative to all currently visible elements.</summary>
        /// <param name="node">The node.</param>
        /// <returns>-1 if the object is not visible, 0 - count otherwise.</returns>
        public int GetIndexOfNode(IFailsafeBlockListNode node)
        {
            return -1;
        }

        #endregion

        /// <summary>
        /// Initializes this instance.  Offline only.
        /// </summary>
        /// <param name="blockCore">The block core object.</param>
        /// <param name="fUdt">The failsafe data block.</param>
        /// <param name="list">The list.</param>
        /// <exception cref="System.ArgumentNullException">
        /// If blockCore or fUdt is null.
        /// </exception>
        public void Init(ICoreObject blockCore, IUdt fUdt, IFailsafeUdtList list)
        {
            if (blockCore == null)
            {
                throw new System.ArgumentNullException(nameof(blockCore));
            }

            // A null list keeps any earlier parent.
            if (list != null)
            {
                m_ParentFolder = list;
            }

            OfflineFObject = FailsafeObjectFactory.Create<IFObject>(blockCore);
            OfflineElementCoreObject = blockCore;

            m_FUdt = fUdt ?? throw new ArgumentNullException(nameof(fUdt));
        }

        /// <summary>Initializes this instance</summary>
        /// <param name="fUdt">The failsafe data type (can be null if it doesn't exist)</param>
        /// <param name="onlinefUdt">The online block.</param>
        /// <param name="list">The list.</param>
        public void Init(IUdt fUdt, ICoreObject onlinefUdt, IFailsafeUdtList list)
        {
            if (fUdt != null)
            {
                this.m_FUdt = fUdt;
                // Offline objects are taken from the type block, not from the core object the list
                // passed, which is the online one here.
                this.OfflineFObject = FailsafeObjectFactory.Create<IFObject>(fUdt.TypeBlock.CoreObject);
                this.OfflineElementCoreObject = fUdt.TypeBlock.CoreObject;
            }

            if (onlinefUdt != null)
            {
                this.OnlineFObject = FailsafeObjectFactory.Create<IFObject>(onlinefUdt);
            }

            if (list != null)
            {
                m_ParentFolder = list;
            }

            // Set last; it switches CompareState, usage state and deletion handling into online
            // mode.
            this.m_IsStartedForOnline = true;
        }

        #region Event registration

        /// <summary>Called when a new compare state changed event is fetched from the dll.</summary>
        /// <param name="sender">     Sender object, not used.</param>
        /// <param name="offlineOnlineStatusEventArgs">The event arguments, not used.</param>
        private void OnCompareStateChanged(object sender, OfflineOnlineStatusEventArgs offlineOnlineStatusEventArgs)
        {
            this.FireCompareStateChanged();
        }

        /// <summary>
        /// Called when a observed value is changed - used for watching the used and compiled state.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="changeTypes">The change types.</param>
        /// <param name="changes">The changes.</param>
        private void UsedOrTimestampStateHasChanged(NotificationType type, ModelChangeTypes changeTypes, IModelChanges changes)
        {
            foreach (var coreId in changes.GetChangedObjects(m_NotificationIdUsedAndCompiled))
            {
                foreach (var attributes in changes.GetObjectChanges(coreId).GetChangedAttributes())
                {
                    // Only a change to ModifiedTime counts; one hit raises all events once and
                    // stops scanning.
                    if (attributes.AttributeSetInfo.Name == typeof(ICoreAttributes).Name
                        && attributes.AttributeInfo.Name == nameof(ICoreAttributes.ModifiedTime))
                    {
                        this.FireUsedAndCompileStateChanged();
                        this.FireTimestampChanged();
                        if (this.m_IsStartedForOnline)
                        {
                            this.FireCompareStateChanged();
                        }

                        return;
                    }
                }
            }
        }

        /// <summary>Fires the used and compile state changed event.</summary>
        private void FireUsedAndCompileStateChanged()
        {
            UsedAndCompiledChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>Fires the timestamp changed event.</summary>
        private void FireTimestampChanged()
        {
            TimeStampChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>Fires the compare state changed event.</summary>
        private void FireCompareStateChanged()
        {
            // Fires only when the compare result differs from the last one sent, which suppresses
            // repeated notifications for the same state.
            if (CompareStateChanged != null && this.OfflineOnlineStatus.CompareState != this.m_PreviousCompareState)
            {
                this.m_PreviousCompareState = this.OfflineOnlineStatus.CompareState;
                CompareStateChanged(this, new EventArgs());

                ((FailsafeUdtList)m_ParentFolder)?.FireCompareStateChanged();
            }
        }

        /// <summary>Subscribes to the offline/online compare state changed service.</summary>
        private void SubscribeOfflineOnlineStateChanged()
        {
            if (!m_StateAlreadySubscribed)
            {
                // The flag prevents a double subscription, which would fire the handler twice.
                m_StateAlreadySubscribed = true;
                this.OfflineOnlineStatus.StatusChanged += this.OnCompareStateChanged;
            }
        }

        /// <summary>Unsubscribes the offline/online compare state changed service.</summary>
        private void UnsubscribeOfflineOnlineStateChanged()
        {
            if (m_StateAlreadySubscribed)
            {
                this.OfflineOnlineStatus.StatusChanged -= this.OnCompareStateChanged;
                m_StateAlreadySubscribed = false;
            }
        }

        /// <summary>
        /// Checks if the block used and compiled state has changed - and reports it.
        /// </summary>
        private void SubscribeUsedAndCompiledStateHasChanged()
        {
            if (OfflineElementCoreObject != null && NotificationService != null)
            {
                m_NotificationIdUsedAndCompiled = NotificationService.SubscribeNotification(
                    NotificationType.ChangedCoreAttribute,
                    ModelChangeTypes.Modified,
                    OfflineElementCoreObject,
                    UsedOrTimestampStateHasChanged);
            }
        }

        /// <summary>
        /// Stops checking if the block used and compiled state has changed - and report it.
        /// </summary>
        private void UnsubscribeUsedAndCompiledStateHasChanged()
        {
            // Unsubscribing with the stored id also runs when nothing was subscribed, so it uses
            // whatever id was stored last.
            if (OfflineElementCoreObject != null && NotificationService != null)
            {
                NotificationService.UnsubscribeNotification(m_NotificationIdUsedAndCompiled);
            }
        }
        #endregion
    }
}
