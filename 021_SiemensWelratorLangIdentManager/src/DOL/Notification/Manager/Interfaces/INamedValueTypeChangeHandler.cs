/*
 * Declares created, deleted and modified callbacks for named value types, plus a symbol callback
 * with the same signature as the named value one, so a class implementing both handlers satisfies
 * it with a single method.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces
{
    internal interface INamedValueTypeChangeHandler
    {
        void OnNamedValueTypeCreated(
            IList<INamedValueType> items
        );

        void OnNamedValueTypeDeleted(
            IList<INamedValueType> items
        );

        void OnNamedValueTypeModified(
            IDictionary<INamedValueType, IList<NotificationChangeTypes>> items
        );

        void OnSymbolDeletedCreated(IEnumerable<SymbolInfo> changedSymbols,
            IList<NotificationChangeTypes> notificationChangeTypes);
    }
}
