/*
 * Notification strategy for online user data types. Name writes run without a transaction, and a
 * changed name raises a Name property-change event on the type.
 */
using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.SharedServices.Transactions;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Blocks.DOL.Namespaces
{
    internal class NamespaceNotificationStrategyOnlineUserDataType : INamespaceNotificationStrategy
    {
        private readonly IInternalUserDataType m_UserDataType;

        internal NamespaceNotificationStrategyOnlineUserDataType(IInternalUserDataType userDataType)
        {
            m_UserDataType = userDataType ?? throw new ArgumentNullException(nameof(userDataType));
        }

        public void NotifyFullyQualifiedNameChanged()
        {
            // Raises the same core-attributes Name event as the code-block strategy.
            m_UserDataType?.FirePropertyChangedEvent(typeof(ICoreAttributes).FullName, "Name");
        }

        public ISplTransactionManager GetSplTransactionManager()
        {
            // Null makes NamespaceEntity write without opening a transaction.
            return null;
        }
    }
}
