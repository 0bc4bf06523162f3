/*
 * Announces fully qualified name changes and hands out an ISplTransactionManager.
 */
using Siemens.Welrator.Lang.SharedServices.Transactions;

namespace Siemens.Welrator.Lang.Blocks.DOL.Namespaces
{
    internal interface INamespaceNotificationStrategy
    {
        void NotifyFullyQualifiedNameChanged();
        ISplTransactionManager GetSplTransactionManager();
    }
}
