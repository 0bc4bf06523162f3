/*
 * Notification strategy for online code blocks. Name writes run without a transaction, and a
 * changed name raises a Name property-change event on the block.
 */
using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.SharedServices.Transactions;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Blocks.DOL.Namespaces
{
    internal class NamespaceNotificationStrategyOnlineCodeBlock : INamespaceNotificationStrategy
    {
        private readonly IBlockInternal m_Block;

        internal NamespaceNotificationStrategyOnlineCodeBlock(IBlockInternal block)
        {
            m_Block = block ?? throw new ArgumentNullException(nameof(block));
        }

        public void NotifyFullyQualifiedNameChanged()
        {
            // The event names the core attributes interface and its Name property.
            m_Block.FirePropertyChangedEvent(typeof(ICoreAttributes).FullName, "Name");
        }

        public ISplTransactionManager GetSplTransactionManager()
        {
            // Null makes NamespaceEntity write without opening a transaction.
            return null;
        }
    }
}
