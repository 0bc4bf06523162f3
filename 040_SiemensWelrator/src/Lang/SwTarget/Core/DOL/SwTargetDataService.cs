/*
 * Exposes the list of software targets and forwards target create, delete and rename events to
 * registered handlers. Target data from the provider is converted into SwTargetData, whose id is
 * built by the domain entity id factory. Handlers are stored under integer cookies: the first
 * subscription subscribes this instance to both notification providers, and removing the last
 * handler unsubscribes from both. Shutdown unsubscribes all handlers and drops the data provider,
 * after which GetTargetData throws.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainObject;
using Siemens.Welrator.Lang.SwTarget.Core.Controller.TargetData;
using Siemens.Welrator.Lang.SwTarget.Core.DACPrivate;
using Siemens.Welrator.Lang.SwTarget.Core.DACPrivate.EventNotification;
using Siemens.Welrator.Lang.SwTarget.Core.DOL.TargetService.DataService;
using Siemens.Welrator.Lang.SwTarget.PeDomainObject.DOL;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.SwTarget.DOLInternal.TargetService.DataService;
using ISplSwTargetId = Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget.ISwTargetId;

namespace Siemens.Welrator.Lang.SwTarget.Core.DOL
{
    internal class SwTargetDataService : ISwTargetDataService, ITargetCreatedDeletedHandler, ITargetRenameHandler
    {
        #region members
        private ITargetDataProvider m_DataProvider;

        private readonly ITargetCreatedDeletedNotificationProvider m_CreatedDeletedNotificationProvider;
        private readonly ITargetRenameNotificationProvider m_RenameNotificationProvider;
        private readonly IDomainEntityIdFactory m_DomainEntityIdFactory;
        private readonly IWorkingContext m_WorkingContext;

        /// <summary>
        /// Next cookie to hand out. It is incremented on every subscribe and never reused, so
        /// cookies run 0, 1, 2 and so on for the lifetime of the instance.
        /// </summary>
        private int m_CookieCount;
        private readonly IDictionary<int, ISwTargetDataChangeHandler> m_Handlers;
        /// <summary>
        /// True while this instance is subscribed to both notification providers, which is while at
        /// least one handler is registered.
        /// </summary>
        private bool m_Subscribed;
        private int m_SubscriptionCookieCreatedDeleted;
        private int m_SubscriptionCookieRename;
        #endregion

        #region ctor
        internal SwTargetDataService(ITargetDataProvider dataProvider, ITargetCreatedDeletedNotificationProvider createdDeletedNotificationProvider, ITargetRenameNotificationProvider renameNotificationProvider, IDomainEntityIdFactory domainEntityIdFactory, IWorkingContext workingContext)
        {
            m_DataProvider = dataProvider ?? throw new ArgumentNullException("dataProvider");
            m_CreatedDeletedNotificationProvider = createdDeletedNotificationProvider ?? throw new ArgumentNullException("createdDeletedNotificationProvider");
            m_RenameNotificationProvider = renameNotificationProvider ?? throw new ArgumentNullException("renameNotificationProvider");
            m_DomainEntityIdFactory = domainEntityIdFactory ?? throw new ArgumentNullException("domainEntityIdFactory");
            m_WorkingContext = workingContext ?? throw new ArgumentNullException("workingContext");

            m_Handlers = new Dictionary<int, ISwTargetDataChangeHandler>();
        }

        /// <summary>
        /// Shutdown the instance. Must be called to properly free the instance.
        /// </summary>
        internal void Shutdown()
        {
            if (m_Handlers.Count != 0)
            {
                // Keys are copied first because UnSubscribeForTargetDataChanges removes entries
                // from m_Handlers, and removing the last entry also unsubscribes from both
                // providers.
                List<int> keys = new List<int>(m_Handlers.Keys);
                keys.ForEach(UnSubscribeForTargetDataChanges);
                m_Handlers.Clear();
            }
            // A null provider marks the instance as closed, and GetTargetData checks for it.
            m_DataProvider = null;
        }
        #endregion

        #region ISwTargetDataService Members

        public IEnumerable<SwTargetData> GetTargetData()
        {
            if (m_DataProvider == null)
            {
                throw new InvalidOperationException("Instance was already closed.");
            }
            var activeTargetsData = m_DataProvider.GetTargetData();
            // Select is deferred, so Convert runs and builds a new id each time the caller
            // enumerates the result.
            return activeTargetsData.Select(Convert);
        }

        public int SubscribeForTargetDataChanges(ISwTargetDataChangeHandler handler)
        {
            // Example: the first call returns 0 and, because m_Subscribed is false, subscribes to
            // both providers. A second call returns 1 without subscribing again.
            var cookie = m_CookieCount++;
            m_Handlers.Add(cookie, handler);

            if (!m_Subscribed)
            {
                m_SubscriptionCookieCreatedDeleted =
                    m_CreatedDeletedNotificationProvider.Subscribe(this);
                m_SubscriptionCookieRename =
                    m_RenameNotificationProvider.Subscribe(this);
                m_Subscribed = true;
            }

            return cookie;
        }

        public void UnSubscribeForTargetDataChanges(int cookie)
        {
            // Unknown or already removed cookies are ignored.
            if (!m_Handlers.ContainsKey(cookie))
            {
                return;
            }
            m_Handlers.Remove(cookie);
            // Provider subscriptions are dropped only when no handler remains, which mirrors the
            // subscribe on the first handler.
            if (m_Handlers.Count == 0)
            {
                m_CreatedDeletedNotificationProvider.UnSubscribe(m_SubscriptionCookieCreatedDeleted);
                m_RenameNotificationProvider.UnSubscribe(m_SubscriptionCookieRename);
                m_Subscribed = false;
            }
        }
        #endregion

        #region private methods
        private SwTargetData Convert(TargetData data)
        {
            // Wraps the provider's target id in a domain entity id tied to the working context and
            // the fixed provider name string.
            SplSwTargetId splSwTargetId =
                new SplSwTargetId(
                    m_DomainEntityIdFactory.Create(m_WorkingContext, "Siemens.Simatic.Lang.SwTarget.SplSwTargetProvider", data.Id));
            return new SwTargetData(data.Name, splSwTargetId);
        }
        #endregion

        #region ITargetCreatedDeletedHandler Members

        void ITargetCreatedDeletedHandler.OnTargetCreatedDeleted(
            IEnumerable<TargetData> added, IEnumerable<TargetData> deleted, 
            bool readOnlyContext)
        {
            // These are deferred LINQ queries, so each handler that enumerates them triggers
            // Convert again. Deletions are reported as ids only, and renames as an empty sequence.
            var addedData = added.Select(Convert);
            var deletedData = deleted.Select(data => Convert(data).Id);
            var renamedData = Enumerable.Empty<ISplSwTargetId>();

            // Handlers are copied so that a handler may subscribe or unsubscribe during the
            // callback without invalidating an enumeration of m_Handlers.
            var copyHandlers = new List<ISwTargetDataChangeHandler>(m_Handlers.Values);
            copyHandlers.ForEach(h => h.OnTargetChanged(addedData, deletedData, renamedData, readOnlyContext));
        }

        #endregion

        #region ITargetRenameHandler Members

        void ITargetRenameHandler.OnTargetChanged(IEnumerable<TargetData> renamed, bool readOnlyContext)
        {
            var addedData = Enumerable.Empty<SwTargetData>();
            var deletedData = Enumerable.Empty<ISplSwTargetId>();
            // Only renamed ids are reported. Added and deleted are empty, and readOnlyContext is
            // passed through unchanged.
            var renamedData = renamed.Select(data => Convert(data).Id);

            var copyHandlers = new List<ISwTargetDataChangeHandler>(m_Handlers.Values);
            copyHandlers.ForEach(h => h.OnTargetChanged(addedData, deletedData, renamedData, readOnlyContext));
        }

        #endregion
    }
}
