/*
 * Notification strategy that supplies a transaction manager for name writes and sends no change
 * notification.
 */
using System;

using Siemens.Welrator.Lang.SharedServices.Transactions;

namespace Siemens.Welrator.Lang.Blocks.DOL.Namespaces
{
    internal class NamespaceNotificationStrategyDefault : INamespaceNotificationStrategy
    {
        private readonly ISplTransactionManager m_SplTransactionManager;

        public NamespaceNotificationStrategyDefault(ISplTransactionManager splTransactionManager)
        {
            // Required, because NamespaceEntity opens its transaction through this manager.
            m_SplTransactionManager = splTransactionManager ?? throw new ArgumentNullException(nameof(splTransactionManager));
        }

        public void NotifyFullyQualifiedNameChanged()
        {
            //  No notification
        }

        public ISplTransactionManager GetSplTransactionManager()
        {
            return m_SplTransactionManager;
        }
    }
}
