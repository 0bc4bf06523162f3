/*
 * Declares callbacks for created, deleted and modified block interface members, plus a
 * parameterless signal that interface offsets are valid. Created and deleted receive flat item
 * lists, modified receives a map from each item to its list of change types, and all three receive
 * the event dispatcher to use.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.Notification.NewConstant;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Subsystems.UDT.Constants;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.SourceLocation.FromCodeReader;
using Siemens.Welrator.Lang.Xref.DataFacet.Names;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces
{
    using System.Collections;

    internal interface IBlockInterfaceMemberChangeHandler
    {
        void OnInterfaceItemCreated(IList<INotificationProxyItem> items,
                                    IIdentEventDispatcher eventDispatcher);

        void OnInterfaceItemDeleted(IList<INotificationProxyItem> items,
                                    IIdentEventDispatcher eventDispatcher);

        void OnInterfaceItemModified(
            IDictionary<INotificationProxyItem, IList<NotificationChangeTypes>> items,
            IIdentEventDispatcher eventDispatcher);

        /// <summary>
        /// Takes no arguments, so it carries neither items nor a dispatcher.
        /// </summary>
        void OnInterfaceOffsetsValid();
    }
}
