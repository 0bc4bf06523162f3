/*
 * Declares created, deleted and modified callbacks for local constants in the same shape as the
 * block interface member callbacks: proxy item lists for creation and deletion, a map from each
 * proxy item to its change types for modification, and an event dispatcher in every call.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DAC.Constant.Repository.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Constant;
using Siemens.Welrator.Lang.IdentManager.DOL.Factory.Algorithms.Provider;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TestInterfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Tools;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Notification.NewConstant;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Subsystems.UDT.Constants;
using Siemens.Welrator.Lang.ProgUnit.Services;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.SourceLocation.FromCodeReader;
using Siemens.Welrator.Lang.Xref.DataFacet.Names;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces
{
    internal interface ILocalConstantChangeHandler
    {
        /// <summary>
        /// Created and deleted take an IList, so the implementation can index and count the items.
        /// </summary>
        void OnLocalConstantCreated(IList<INotificationProxyItem> items,
                                    IIdentEventDispatcher eventDispatcher);

        void OnLocalConstantDeleted(IList<INotificationProxyItem> items,
                                    IIdentEventDispatcher eventDispatcher);

        /// <summary>
        /// A modified item with several changes appears once as a key, its changes gathered in the
        /// list value, because a dictionary key cannot repeat.
        /// </summary>
        void OnLocalConstantModified(
            IDictionary<INotificationProxyItem, IList<NotificationChangeTypes>> items,
            IIdentEventDispatcher eventDispatcher);
    }
}
