/*
 * Provides the broker as a lazily created, cached instance within the lifetime of a DLC. The first
 * GetInstance call runs the factory method against the WorkingContext of that moment, and later
 * calls return the same broker. Detaching sets a flag that makes further GetInstance calls throw,
 * disposes a broker that was actually created, and then drops the cache. The default factory
 * method builds a real broker only when both a project context and a notification service can be
 * found.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Common.Toolbox;

namespace Siemens.Welrator.Lang.Common.Notification.MetaNotificationBrokerImpl
{
    internal class MetaNotificationBrokerFactory : AbstractDlc, IMetaNotificationBrokerFactory
    {
        IMetaNotificationBroker IMetaNotificationBrokerFactory.GetInstance()
        {
            // The flag is set in OnPreDetach and never reset, so GetInstance keeps throwing after
            // OnDetach has nulled the cache.
            if (m_Detaching)
                throw new InvalidOperationException("Service is to be detached. Any use is prohibited.");


            return m_BrokerCache.Value;
        }

        internal static IMetaNotificationBroker DefaultFactoryMethod(IWorkingContext workingContext)
        {
            var projectWorkingContextFromWorkingContext = workingContext?.GetProjectWorkingContextFromWorkingContext();
            var notificationService = workingContext?.GetNotificationService();

            // Missing either dependency yields a NullMetaBroker, which accepts subscriptions but
            // never delivers notifications.
            if (projectWorkingContextFromWorkingContext != null && notificationService != null)
                return new MetaNotificationBroker(
                    CoreObjectLookup.Create(
                        projectWorkingContextFromWorkingContext.LookupInstance,
                        projectWorkingContextFromWorkingContext.LookupInstance),
                    notificationService);

            return MetaNotificationBroker.NullBroker;
        }

        internal MetaNotificationBrokerFactory(Func<IWorkingContext, IMetaNotificationBroker> factoryMethod)
        {
            // WorkingContext is read when the value is first requested, not when the factory is
            // constructed.
            m_BrokerCache = new Lazy<IMetaNotificationBroker>(() => factoryMethod.Invoke(WorkingContext));
        }

        internal MetaNotificationBrokerFactory() : this(DefaultFactoryMethod)
        {
        }

        protected override void OnPreDetach()
        {
            m_Detaching = true;
            // Checking IsValueCreated avoids creating a broker only to dispose it.
            if (m_BrokerCache.IsValueCreated)
                (m_BrokerCache.Value as IDisposable)?.Dispose();
        }

        protected override void OnDetach()
        {
            m_BrokerCache = null;
            base.OnDetach();
        }

        private bool m_Detaching;
        private Lazy<IMetaNotificationBroker> m_BrokerCache;
    }
}
