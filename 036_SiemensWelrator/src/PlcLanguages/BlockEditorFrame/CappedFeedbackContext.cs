/*
 * Wraps an existing feedback context so that, while one of its logging or flush calls runs, the
 * real context's active message list is temporarily replaced by a wrapper that refuses Add and
 * Insert once the list holds Capacity entries. UseMessageList installs the wrapper, and disposing
 * the object it returns restores the saved list. A depth counter lets message listeners log again
 * from inside a call without installing the wrapper twice. Every other IFeedbackContext member is
 * passed straight to the wrapped context.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Welrator.PlcLanguages.Utilities;
    using Automation.CommonServices;
    using C = CappedFeedbackContext;
    using Automation.Basics;
    using ListChangedEventHandler = Siemens.Automation.CommonServices.ListChangedEventHandler;
    using FeedbackService = global::Siemens.Automation.CommonServices.FeedbackService;

    /// <summary>
    /// Provides the possibility to restrict the amount of feedback entries an <see cref="IFeedbackContext"/> holds. 
    /// </summary>
    /// <remarks>
    /// Feedback entries are stored in a message list <see cref="IFeedbackContext.ActiveMessageList"/>.
    /// After the capacity is reached, no feedback messages will be added anymore. 
    /// </remarks>
    public sealed class CappedFeedbackContext : IFeedbackContext
    {
        /// <summary>
        /// With the default, the 101st add inside a capped call is refused, since Count 100 &gt;=
        /// 100.
        /// </summary>
        private const int s_DefaultCapacity = 100;
        /// <summary>
        /// Receives every call made through this object, and is disposed when this object is
        /// disposed.
        /// </summary>
        private readonly IFeedbackContext m_RealFeedbackContext;
        /// <summary>
        /// Not validated. With 0 or a negative value every capped add is refused, because Count is
        /// never below it.
        /// </summary>
        private readonly int m_Capacity;
        /// <summary>
        /// The real active list saved while the wrapper is installed. Null means no wrapper is
        /// installed, which is how BeginUseMessageList knows whether to install one.
        /// </summary>
        private IMessageList m_SubstitutedRealActiveMessageList;
        /// <summary>
        /// Number of open UseMessageList scopes. Only the outermost Begin installs the wrapper and
        /// only the outermost End removes it.
        /// </summary>
        private int m_UseMessageListDepth;

        #region constructor

        /// <summary>
        /// CappedFeedbackContext constructor.
        /// </summary>
        /// <param name="feedbackContext">The feedback context (either <see cref="IWorkingContext.FeedbackContext"/> or <see cref="IBulkLoggingGate.GateFeedbackContext"/>).</param>
        /// <param name="capacity">The maximum size.</param>
        public CappedFeedbackContext(IFeedbackContext feedbackContext, int capacity = s_DefaultCapacity)
        {
            if (feedbackContext == null) throw new ArgumentNullException("feedbackContext");

            this.m_RealFeedbackContext = feedbackContext;
            this.m_Capacity = capacity;
        }

        #endregion

        #region private

        /// <summary>
        /// A wrapping message list which ensures capacity constraints.
        /// </summary>
        private class MessageList : IMessageList
        {
            /// <summary>
            /// Returned by Add and Insert in place of an index when the list is full, so the real
            /// list is not touched.
            /// </summary>
            private const int c_NotAdded = -1;

            /// <summary>
            /// Back-reference used to ask IsAtFullCapacity on each add. The cap therefore follows
            /// the current count rather than a count taken when the wrapper was made.
            /// </summary>
            private readonly CappedFeedbackContext m_CappedFeedbackContext;
            /// <summary>
            /// The list being wrapped. Reads, removals, sorting and events all go to it unchanged.
            /// </summary>
            private readonly IMessageList m_RealMessageList;

            #region constructor 

            public MessageList(CappedFeedbackContext cappedFeedbackContext, IMessageList realMessageList)
            {
                this.m_CappedFeedbackContext = cappedFeedbackContext;
                this.m_RealMessageList = realMessageList;
            }

            #endregion

            #region IMessageList

            int IMessageList.Add(IMessageCell item)
            {
                // Example: with capacity 100, 99 entries are added and the next call returns -1.
                // Once removals bring Count below 100 again, adds are accepted.
                if (this.m_CappedFeedbackContext.IsAtFullCapacity) return c_NotAdded;
                return this.m_RealMessageList.Add(item);
            }

            void IMessageList.Clear()
            {
                // Clearing is not capped and resets Count, so adds are accepted again afterwards.
                this.m_RealMessageList.Clear();
            }

            bool IMessageList.Contains(IMessageCell item)
            {
                return this.m_RealMessageList.Contains(item);
            }

            int IMessageList.Count
            {
                get { return this.m_RealMessageList.Count; }
            }

            bool IMessageList.ExportToFile(FileFormat format, string fileName)
            {
                return this.m_RealMessageList.ExportToFile(format, fileName);
            }

            IMessageCell IMessageList.Get(FeedbackId id, int startIndex)
            {
                return this.m_RealMessageList.Get(id, startIndex);
            }

            int IMessageList.IndexOf(IMessageCell messageCell)
            {
                return this.m_RealMessageList.IndexOf(messageCell);
            }

            int IMessageList.Insert(int index, IMessageCell item)
            {
                // Same cap as Add, so inserting at a position cannot get past the limit.
                if (this.m_CappedFeedbackContext.IsAtFullCapacity) return c_NotAdded;
                return this.m_RealMessageList.Insert(index, item);
            }

            void IMessageList.LanguageHasBeenSwitched()
            {
                this.m_RealMessageList.LanguageHasBeenSwitched();
            }

            event ListChangedEventHandler IMessageList.ListChanged
            {
                // Handlers are attached to the real list itself, so they stay subscribed after the
                // wrapper is removed.
                add { this.m_RealMessageList.ListChanged += value; }
                remove { this.m_RealMessageList.ListChanged -= value; }
            }

            int IMessageList.NumberOfListViewsAttached
            {
                get { return this.m_RealMessageList.NumberOfListViewsAttached; }
            }

            int IMessageList.NumberOfMessagesNotDisplayedYet
            {
                get { return this.m_RealMessageList.NumberOfMessagesNotDisplayedYet; }
            }

            void IMessageList.Remove(IMessageCell messageCell)
            {
                // Removing entries lowers Count and frees room for later adds.
                this.m_RealMessageList.Remove(messageCell);
            }

            IMessageCell IMessageList.RemoveAt(int index)
            {
                return this.m_RealMessageList.RemoveAt(index);
            }

            void IMessageList.Sort(SortOrderFields[] sortOrder, bool[] sortAscending)
            {
                this.m_RealMessageList.Sort(sortOrder, sortAscending);
            }

            void IMessageList.Update(IMessageCell messageCell, FeedbackService.NotificationUpdateParameters updateParameters)
            {
                this.m_RealMessageList.Update(messageCell, updateParameters);
            }

            IMessageCell IMessageList.this[int index]
            {
                get { return this.m_RealMessageList[index]; }
            }

            #endregion
            #region System.Collections.IEnumerable

            IEnumerator IEnumerable.GetEnumerator()
            {
                // Enumeration yields the real list's entries directly.
                return ((IEnumerable)this.m_RealMessageList).GetEnumerator();
            }
            #endregion

            #region IDisposable

            /// <summary>
            /// Disposing the wrapper disposes the real list it wraps.
            /// </summary>
            void IDisposable.Dispose()
            {
                ((IDisposable)this.m_RealMessageList).Dispose();
            }

            #endregion
        }

        #endregion

        public int Count
        {
            // Reads the real context's current active list. During a scope that is the wrapper,
            // whose Count forwards to the saved real list, so both cases give the real entry
            // count.
            get { return this.m_RealFeedbackContext.ActiveMessageList.Count; }
        }

        public int Capacity
        {
            get { return this.m_Capacity; }
        }

        public bool IsAtFullCapacity
        {
            // The comparison is >=, so the list counts as full exactly at Capacity, not only above
            // it.
            get { return this.Count >= this.Capacity; }
        }

        #region IFeedbackContext

        IMessageList IFeedbackContext.ActiveMessageList
        {
            // The list is read inside a scope, so it is read while the capping wrapper is
            // installed on the real context.
            get { using (this.UseMessageList()) return this.m_RealFeedbackContext.ActiveMessageList; }
            // Assignment goes directly to the real context without opening a scope.
            set { this.m_RealFeedbackContext.ActiveMessageList = value; }
        }

        IMessageList IFeedbackContext.CreateMessageList()
        {
            // Lists created here come from the real context and carry no cap.
            return this.m_RealFeedbackContext.CreateMessageList();
        }

        [Obsolete("Use CreateBulkLoggingGate with using-clause instead of this StartMassLog/EndMassLog")]
        void IFeedbackContext.EndMassLog()
        {
            this.m_RealFeedbackContext.EndMassLog();
        }

        IBulkLoggingGate IFeedbackContext.CreateBulkLoggingGate()
        {
            // Gates and subcontexts below are created by the real context, so entries logged
            // through them are not capped here.
            return this.m_RealFeedbackContext.CreateBulkLoggingGate();
        }

        IFeedbackContext IFeedbackContext.CreateSubcontext()
        {
            return this.m_RealFeedbackContext.CreateSubcontext();
        }

        void IFeedbackContext.FlushDelayed(IMessageCell messageCell, DisplayStrategy displayStrategy)
        {
            // Flushing runs inside a scope, so any entries it adds to the active list pass the
            // capacity check.
            using (this.UseMessageList()) this.m_RealFeedbackContext.FlushDelayed(messageCell, displayStrategy);
        }

        void IFeedbackContext.FlushDelayed(DisplayStrategy displayStrategy)
        {
            using (this.UseMessageList()) this.m_RealFeedbackContext.FlushDelayed(displayStrategy);
        }

        [Obsolete("Use BulkLoggingGate's method RefreshMessageListView instead of FlushMassLog")]
        void IFeedbackContext.FlushMassLog()
        {
            using (this.UseMessageList()) this.m_RealFeedbackContext.FlushMassLog();
        }

        bool IFeedbackContext.GetShallAddToMessageList(MessageClass messageClass)
        {
            return this.m_RealFeedbackContext.GetShallAddToMessageList(messageClass);
        }

        bool IFeedbackContext.GetShallDisplayMessageBox(MessageClass messageClass)
        {
            return this.m_RealFeedbackContext.GetShallDisplayMessageBox(messageClass);
        }

        IMessageList IFeedbackContext.InitActiveMessageList()
        {
            return this.m_RealFeedbackContext.InitActiveMessageList();
        }

        void IFeedbackContext.LanguageHasBeenSwitched()
        {
            this.m_RealFeedbackContext.LanguageHasBeenSwitched();
        }

        IMessageCell IFeedbackContext.LastMessage
        {
            get { return this.m_RealFeedbackContext.LastMessage; }
        }

        IMessageCell IFeedbackContext.Log(string serviceId, string messageId, DisplayStrategy displayStrategy, MessageCellParameters messageCellParameters, string[] attributes, IMessageCell parentCell)
        {
            // The cap only decides whether the entry reaches the message list. The value returned
            // is whatever the real context's Log returns.
            using (this.UseMessageList()) return this.m_RealFeedbackContext.Log(serviceId, messageId, displayStrategy, messageCellParameters, attributes, parentCell);
        }

        IMessageCell IFeedbackContext.Log(string serviceId, string messageId, DisplayStrategy displayStrategy, MessageCellParameters parameters)
        {
            using (this.UseMessageList()) return this.m_RealFeedbackContext.Log(serviceId, messageId, displayStrategy, parameters);
        }

        IMessageCell IFeedbackContext.LogDirect(MessageClass type, int serviceNumber, int feedbackNumber, MultiLanguageString coreText, MultiLanguageString detailedText, bool detailedTextContainsCoreinfo, ILocationNavigator messageOrigin, int helpId, string helpFile, bool doNotShowAgainCheckBox, MultiLanguageString checkboxLabel, string buttonCombination, int buttonDefault, int selectionIfInvisible, MultiLanguageString[] buttons, string[] attributes, IMessageCell parentCell)
        {
            // Each LogDirect overload is wrapped in the same scope as Log, so direct messages are
            // capped too.
            using (this.UseMessageList()) return this.m_RealFeedbackContext.LogDirect(type, serviceNumber, feedbackNumber, coreText, detailedText, detailedTextContainsCoreinfo, messageOrigin, helpId, helpFile, doNotShowAgainCheckBox, checkboxLabel, buttonCombination, buttonDefault, selectionIfInvisible, buttons, attributes, parentCell);
        }

        IMessageCell IFeedbackContext.LogDirect(MessageClass type, int serviceNumber, int feedbackNumber, MultiLanguageString coreText, MultiLanguageString detailedText, bool detailedTextContainsCoreinfo, ILocationNavigator messageOrigin, int helpId, string helpFile, bool doNotShowAgainCheckBox, MultiLanguageString checkboxLabel, string buttonCombination, int buttonDefault, int selectionIfInvisible, MultiLanguageString[] buttons)
        {
            using (this.UseMessageList()) return this.m_RealFeedbackContext.LogDirect(type, serviceNumber, feedbackNumber, coreText, detailedText, detailedTextContainsCoreinfo, messageOrigin, helpId, helpFile, doNotShowAgainCheckBox, checkboxLabel, buttonCombination, buttonDefault, selectionIfInvisible, buttons);
        }

        IMessageCell IFeedbackContext.LogDirect(MessageClass type, int serviceNumber, int feedbackNumber, MultiLanguageString coreText, MultiLanguageString detailedText, bool detailedTextContainsCoreinfo, ILocationNavigator messageOrigin)
        {
            using (this.UseMessageList()) return this.m_RealFeedbackContext.LogDirect(type, serviceNumber, feedbackNumber, coreText, detailedText, detailedTextContainsCoreinfo, messageOrigin);
        }

        string IFeedbackContext.Name
        {
            get { return this.m_RealFeedbackContext.Name; }
            set { this.m_RealFeedbackContext.Name = value; }
        }

        void IFeedbackContext.RegisterMessageListView(IMessageListView messageListView)
        {
            this.m_RealFeedbackContext.RegisterMessageListView(messageListView);
        }

        void IFeedbackContext.SetShallAddToMessageList(bool newValue)
        {
            // Switches that decide whether messages go to the list are forwarded unchanged and are
            // independent of the cap.
            this.m_RealFeedbackContext.SetShallAddToMessageList(newValue);
        }

        void IFeedbackContext.SetShallAddToMessageList(MessageClass messageClass, bool newValue)
        {
            this.m_RealFeedbackContext.SetShallAddToMessageList(messageClass, newValue);
        }

        void IFeedbackContext.SetShallDisplayMessageBox(bool newValue)
        {
            this.m_RealFeedbackContext.SetShallDisplayMessageBox(newValue);
        }

        void IFeedbackContext.SetShallDisplayMessageBox(MessageClass messageClass, bool newValue)
        {
            this.m_RealFeedbackContext.SetShallDisplayMessageBox(messageClass, newValue);
        }

        void IFeedbackContext.SetTitle(string id, Type resourceClass, params object[] parameters)
        {
            this.m_RealFeedbackContext.SetTitle(id, resourceClass, parameters);
        }

        bool IFeedbackContext.SilentMode
        {
            get { return this.m_RealFeedbackContext.SilentMode; }
            set { this.m_RealFeedbackContext.SilentMode = value; }
        }

        [Obsolete("Use CreateBulkLoggingGate with using-clause instead of StartMassLog/EndMassLog")]
        void IFeedbackContext.StartMassLog()
        {
            // Mass logging is only forwarded. No scope is opened here, so the cap applies only to
            // Log and flush calls made during it.
            this.m_RealFeedbackContext.StartMassLog();
        }

        string IFeedbackContext.Title
        {
            get { return this.m_RealFeedbackContext.Title; }
        }

        MultiLanguageString IFeedbackContext.TitleMultiLanguageString
        {
            get { return this.m_RealFeedbackContext.TitleMultiLanguageString; }
            set { this.m_RealFeedbackContext.TitleMultiLanguageString = value; }
        }

        void IFeedbackContext.UnregisterMessageListView(IMessageListView messageListView)
        {
            this.m_RealFeedbackContext.UnregisterMessageListView(messageListView);
        }

        void IFeedbackContext.MakeMessageListViewsVisible()
        {
            this.m_RealFeedbackContext.MakeMessageListViewsVisible();
        }

        #endregion
        #region IDisposable

        /// <summary>
        /// Disposing this object also disposes the wrapped feedback context.
        /// </summary>
        public void Dispose()
        {
            ((IDisposable)this.m_RealFeedbackContext).Dispose();
        }

        #endregion
        #region private

        /// <summary>
        /// Opens a scope and returns a disposable meant for a using block, so EndUseMessageList
        /// runs even when the wrapped call throws.
        /// </summary>
        private OnDisposeDo UseMessageList()
        {
            this.BeginUseMessageList();
            return OnDispose.Invoke(this.EndUseMessageList);
        }

        /// <summary>
        /// Trace: an outer Log raises the depth from 0 to 1 and installs the wrapper. A listener
        /// logging again raises it to 2 without swapping. The inner end lowers it to 1 and returns,
        /// and the outer end lowers it to 0 and restores the list.
        /// </summary>
        private void BeginUseMessageList()
        {
            // can be re-entered by message listeners
            this.m_UseMessageListDepth++;

            // An outer scope already installed the wrapper, so only the depth changes here.
            if (this.m_SubstitutedRealActiveMessageList != null)
            {
                return;
            }

            // The real list must be saved before it is replaced, otherwise it could not be
            // restored afterwards.
            this.m_SubstitutedRealActiveMessageList = this.m_RealFeedbackContext.ActiveMessageList;
            // Every add to the active list now goes through the wrapper until the outermost scope
            // ends.
            this.m_RealFeedbackContext.ActiveMessageList = new C.MessageList(this, this.m_SubstitutedRealActiveMessageList);
        }

        private void EndUseMessageList()
        {
            // can be re-entered by message listeners
            if (--this.m_UseMessageListDepth > 0)
            {
                // Inner scopes must leave the wrapper in place for the outer call that is still
                // running.
                return;
            }

            // Nothing was installed, so there is nothing to restore.
            if (this.m_SubstitutedRealActiveMessageList == null)
            {
                return;
            }

            this.m_RealFeedbackContext.ActiveMessageList = this.m_SubstitutedRealActiveMessageList;
            // Clearing the saved list lets the next outermost Begin capture the then-current list
            // afresh.
            this.m_SubstitutedRealActiveMessageList = null;
        }

        #endregion
    }
}
