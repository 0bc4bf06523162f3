/*
 * Detects blocks that are created in one target while a monitored section runs, and fails if any
 * appear. `MonitorAndThrow` subscribes to committed-transaction creation notifications for four
 * block data types. `OnBlockCreated` keeps the created objects that belong to the watched target.
 * Disposing the returned handle unsubscribes, then throws with the names of every collected block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Consistency
{
    internal class BlockCreationDetector
    {
        private readonly ICoreObject m_Target;
        private readonly ICoreContext m_Context;
        private readonly INotificationService m_OfEventBroker;
        private NotificationId m_CreateNotId;
        /// <summary>
        /// Only creations of these data types are reported. The list covers data blocks, user
        /// types, code blocks and technological data blocks.
        /// </summary>
        private readonly TypeId[] m_Types = {
            DataBlockData.TypeId,
            UserTypeData.TypeId,
            CodeBlockData.TypeId,
            TechnologicalDataBlockData.TypeId,
        };
        /// <summary>
        /// This list is filled by the notification callback and read when the handle is disposed.
        /// </summary>
        private readonly IList<ICoreObject> m_CreatedBlocks = new List<ICoreObject>();

        public BlockCreationDetector(ICoreObject target)
        {
            m_Target = target ?? throw new ArgumentNullException(nameof(target));
            m_Context = target.Context;
            m_OfEventBroker = DlcExtensions.GetService<INotificationService>(m_Context.Persistence);
        }

        /// <summary>
        /// If the handle is discarded, the subscription is never removed and the check never runs.
        /// </summary>
        [MustUseReturnValue]
        public IDisposable MonitorAndThrow()
        {
            // The list is cleared so each monitoring window reports only its own creations.
            m_CreatedBlocks.Clear();
            // The subscription id is kept in a field because the callback needs it to fetch the
            // changed objects.
            m_CreateNotId = m_OfEventBroker.SubscribeNotification(NotificationType.CommittedTransaction, ModelChangeTypes.Created,
                m_Types, OnBlockCreated);
            return OnDispose.Invoke(() =>
            {
                // The subscription is removed before any throw, so it ends even when the check
                // fails.
                m_OfEventBroker.UnsubscribeNotification(m_CreateNotId);
                if (m_CreatedBlocks.Count > 0) {
                    // For example, if created blocks are named `FB1` and `DB2`, the message is
                    // `Block creation detected: FB1, DB2`.
                    var blockNames = m_CreatedBlocks.Select(b => b.GetName()).Join(", ");
                    throw new InvalidOperationException($"Block creation detected: {blockNames}");
                }
            });
        }

        private void OnBlockCreated(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            foreach (var changedId in modelChanges.GetChangedObjects(m_CreateNotId)) {
                var block = m_Context.LookupInstance(changedId);
                // Ids that no longer resolve are skipped, and so are blocks of another target.
                if (block is null || block.GetTarget() != m_Target) {
                    continue;
                }

                m_CreatedBlocks.Add(block);
            }
        }
    }
}
