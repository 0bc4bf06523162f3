/*
 * Collects the blocks whose compiler settings changed, keeping code blocks and data blocks in
 * separate maps, and later reports them to a notification handler as modified blocks.
 * CollectRelevantNotifications may run several times before HandleNotification. An object already
 * recorded keeps its single CompilerSettingsChanged entry. HandleNotification reports both maps in
 * one transaction, code blocks before data blocks.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager
{
    /// <summary>
    /// Collects the blocks whose internal attributes (compiler settings) changed and reports them
    /// to the handlers as modified code or data blocks.
    /// </summary>
    internal class InternalBlockAttrChangedNotificationManager : NotificationQueueEntry
    {
        /// <summary>
        /// Code blocks of the classes Log, StepsequenceBlock, StepsequenceBlockStep7,
        /// OrganizationBlock and Function, each mapped to a one-item change list.
        /// </summary>
        private readonly IDictionary<ICoreObject, IList<NotificationChangeTypes>> m_CbChanged;
        /// <summary>
        /// Global and instance data blocks, mapped the same way.
        /// </summary>
        private readonly IDictionary<ICoreObject, IList<NotificationChangeTypes>> m_DbChanged;

        /// <summary>
        /// Private, so instances come only through CreateInstance.
        /// </summary>
        private InternalBlockAttrChangedNotificationManager()
            : base(SubscriptionKeys.OnInternalBlockAttrChanged)
        {
            m_CbChanged = new PEDictionary<ICoreObject, IList<NotificationChangeTypes>>();
            m_DbChanged = new PEDictionary<ICoreObject, IList<NotificationChangeTypes>>();
        }

        internal static InternalBlockAttrChangedNotificationManager CreateInstance()
        {
            return new InternalBlockAttrChangedNotificationManager();
        }

        public override void HandleNotification(IIdentNotificationHandler notificationHandler)
        {
            using (notificationHandler.Transaction())
            {
                // An empty map is skipped, so a handler gets no call for a kind without changes.
                if (m_CbChanged.Count > 0)
                {
                    // An empty old-number map goes along, since this manager records only compiler
                    // settings changes and no renumbering.
                    notificationHandler.OnBlockModified(m_CbChanged, new PEDictionary<ICoreObject, int>());
                }
                if (m_DbChanged.Count > 0)
                {
                    notificationHandler.OnDataBlockModified(m_DbChanged, new PEDictionary<ICoreObject, int>());
                }
            }
        }

        public void CollectRelevantNotifications(IObjectChanges<IIECPLObject> objectChanges)
        {
            foreach (IObjectChange<IIECPLObject> change in objectChanges.GetObjectChanges())
            {
                ICoreObject coreObject = change.ChangedObject.CoreObject;
                // Objects that are no longer valid are skipped before their block type is read.
                if (!CoreExtensionFacade.Instance.IsValidObject(coreObject))
                {
                    continue;
                }
                // Block classes not listed in either group are ignored.
                switch (change.ChangedObject.Blocktype)
                {
                    case BlockClass.Log:
                    case BlockClass.StepsequenceBlock:
                    case BlockClass.StepsequenceBlockStep7:
                    case BlockClass.OrganizationBlock:
                    case BlockClass.Function:
                        // A repeated change to the same block keeps the first entry, so the list
                        // holds CompilerSettingsChanged once.
                        if (!m_CbChanged.ContainsKey(coreObject))
                        {
                            m_CbChanged.Add(coreObject, new List<NotificationChangeTypes> { NotificationChangeTypes.CompilerSettingsChanged });
                        }
                        break;
                    case BlockClass.GlobalDB:
                    case BlockClass.Instance_DB:
                        if (!m_DbChanged.ContainsKey(coreObject))
                        {
                            m_DbChanged.Add(coreObject, new List<NotificationChangeTypes> { NotificationChangeTypes.CompilerSettingsChanged });
                        }
                        break;
                }
            }
        }
    }
}
