/*
 * Declares callbacks for created, deleted and modified named values, each grouped under its owning
 * named value type, plus a callback for symbols deleted or created.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces
{
    internal interface INamedValueChangeHandler
    {
        void OnNamedValueCreated(IDictionary<INamedValueType, IList<INamedValue>> items);

        void OnNamedValueDeleted(IDictionary<INamedValueType, IList<INamedValue>> items);

        /// <summary>
        /// Modified values are nested two deep: type, then value, then that value's change types.
        /// </summary>
        void OnNamedValueModified(
            IDictionary<INamedValueType, IDictionary<INamedValue, IList<NotificationChangeTypes>>> items
        );

        void OnSymbolDeletedCreated(IEnumerable<SymbolInfo> changedSymbols,
            IList<NotificationChangeTypes> notificationChangeTypes);
    }
}
