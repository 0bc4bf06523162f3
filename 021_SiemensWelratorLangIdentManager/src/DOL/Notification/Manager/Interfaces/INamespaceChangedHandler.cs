/*
 * Declares a handler for name or namespace changes and for interface items, identified by a
 * context object id.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.Context.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Factory.Algorithms.Provider;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Subsystems.UDT.Constants;
using Siemens.Welrator.Lang.Xref.DataFacet.Names;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces
{
    internal interface INamespaceChangedHandler
    {
        ObjectId ContextObjectId { get; }

        /// <summary>
        /// Takes no arguments; the changed name is not passed in.
        /// </summary>
        void OnNameOrNamespaceChanged();

        void OnInterfaceItemCreated(IEnumerable<INotificationProxyItem> items,
                                    IIdentEventDispatcher eventDispatcher);

        void OnInterfaceItemDeleted(IEnumerable<INotificationProxyItem> items,
                                    IIdentEventDispatcher eventDispatcher);

        /// <summary>
        /// Unlike the block interface member handler, modification here gets a plain sequence with
        /// no change types, and all three item callbacks take IEnumerable, so items can only be
        /// enumerated through these parameters.
        /// </summary>
        void OnInterfaceItemModified(IEnumerable<INotificationProxyItem> items,
                                     IIdentEventDispatcher eventDispatcher);
    }
}
