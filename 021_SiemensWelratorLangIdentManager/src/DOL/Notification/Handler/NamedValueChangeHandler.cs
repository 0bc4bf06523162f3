/*
 * Turns named-value and symbol notifications into updates of the persistent named-value idents
 * they affect. Each public entry point loads the persistent named-value idents once per call and
 * builds a fully qualified type name for each changed type or symbol. It narrows the list with
 * GetAffectedNamedValueIdents and passes each chosen ident to AdaptIdent together with the change
 * kinds. AdaptIdent then queues the resulting events on the active event dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.Lang.Toolbox.DotNet.Collections;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Handler
{
    internal class NamedValueChangeHandler : INamedValueChangeHandler
    {
        internal IIdentManagerPrivate MyIdentManager { get; }
        
        /// <summary>
        /// Both facade and dispatcher are read from the manager on every access, so each call uses
        /// whichever dispatcher is active at that moment.
        /// </summary>
        private IIdentAdministrationFacade IdentDictionaryFacade => MyIdentManager.IdentDictionaryFacade;

        private IIdentEventDispatcher EventDispatcher => MyIdentManager.ActiveEventDispatcher;

        public NamedValueChangeHandler(IIdentManagerPrivate identManager)
        {
            MyIdentManager = identManager;
        }

        public void OnNamedValueCreated(IDictionary<INamedValueType, IList<INamedValue>> items)
        {
            OnNamedValueCreatedDeleted(items, new[] { NotificationChangeTypes.ObjectCreated });
        }

        public void OnNamedValueDeleted(IDictionary<INamedValueType, IList<INamedValue>> items)
        {
            OnNamedValueCreatedDeleted(items, new[] { NotificationChangeTypes.ObjectDeleted });
        }

        public void OnNamedValueModified(IDictionary<INamedValueType, IDictionary<INamedValue, IList<NotificationChangeTypes>>> items)
        {
            // The full list is fetched once and reused for every type in the batch rather than
            // being queried per type.
            var allNamedValueIdents = IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(INamedValueIdent), true).Cast<INamedValueIdent>().ToList();

            foreach (var (type, values) in items)
            {
                var fqTypeName = NamespaceUtilities.GetFullyQualifiedName(type.Name, type.Namespace);

                var namedValueIdents = GetAffectedNamedValueIdents(fqTypeName, allNamedValueIdents);

                foreach (var (changedNamedValue, notificationChangeTypes) in values)
                {
                    // Names match case-insensitively and only the first match is used; a changed
                    // value with no matching ident is skipped.
                    var ident = namedValueIdents.Find(a => a.Name.Equals(changedNamedValue.Name,
                        StringComparison.InvariantCultureIgnoreCase));

                    if (ident != null)
                    {
                        AdaptIdent(ident, notificationChangeTypes);
                    }
                }
            }
        }
        
        public void OnSymbolDeletedCreated(IEnumerable<SymbolInfo> changedSymbols,
            IList<NotificationChangeTypes> notificationChangeTypes)
        {
            // Only deletions are acted on; a list holding only ObjectCreated returns without
            // touching any ident.
            if (!notificationChangeTypes.Contains(NotificationChangeTypes.ObjectDeleted))
                return;

            var allNamedValueIdents = IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(INamedValueIdent), true).Cast<INamedValueIdent>().ToList();

            foreach (var changedSymbol in changedSymbols)
            {
                var fqTypeName = NamespaceUtilities.GetFullyQualifiedName(changedSymbol.EntityName, changedSymbol.Namespace);

                var namedValueIdents = GetAffectedNamedValueIdents(fqTypeName, allNamedValueIdents);

                foreach (var ident in namedValueIdents)
                {
                    // Of the idents affected by the symbol's type, only those with a
                    // NamedValueTypeRefId of zero are adapted.
                    if (ident.NamedValueTypeRefId == 0)
                        AdaptIdent(ident, notificationChangeTypes);
                }
            }
        }
    
        private void OnNamedValueCreatedDeleted(IDictionary<INamedValueType, IList<INamedValue>> items,
            IList<NotificationChangeTypes> notificationChangeTypes)
        {
            var allNamedValueIdents = IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(INamedValueIdent), true).Cast<INamedValueIdent>().ToList();
            
            foreach (var (type, values) in items)
            {
                var fqTypeName = NamespaceUtilities.GetFullyQualifiedName(type.Name, type.Namespace);

                var namedValueIdents = GetAffectedNamedValueIdents(fqTypeName, allNamedValueIdents);
                                
                foreach (var namedValueIdent in namedValueIdents)
                {
                    // An ident is adapted if its NamedValueTypeRefId is zero, or if its name
                    // matches any created or deleted value ignoring case. For example, values
                    // "Red" and "Green" select an ident named "red".
                    if (namedValueIdent.NamedValueTypeRefId == 0 || values.Any(a => a.Name.Equals(namedValueIdent.Name,StringComparison.InvariantCultureIgnoreCase))
                        )
                        AdaptIdent(namedValueIdent, notificationChangeTypes);
                }
            }
        }

        private List<INamedValueIdent> GetAffectedNamedValueIdents(string fullyQualifiedName,
            IEnumerable<INamedValueIdent> allNamedValueIdents)
        {
            // Global-scope idents are returned for every type name; others must match their
            // NamedValueTypeName ignoring case, so "Ns.Color" selects an ident typed "ns.color".
            return allNamedValueIdents.Where(a => a.Scope == OperandScope.Global || fullyQualifiedName.Equals(a.NamedValueTypeName, StringComparison.InvariantCultureIgnoreCase)).ToList();
        }

        private void AdaptIdent(IIdent ident, IList<NotificationChangeTypes> changeTypes)
        {
            // The hard cast throws InvalidCastException if the ident does not implement
            // IIdentPrivate.
            var privIdent = (IIdentPrivate) ident;
            privIdent.AdaptTriggeredByEvent(changeTypes, EventDispatcher);
            // Reference updates are computed only after the ident has adapted to the change, and
            // the events they return are added to the same dispatcher.
            var events = NotificationHelper.UpdateInternalReferences(privIdent, EventDispatcher, MyIdentManager);

            EventDispatcher.AppendEvents(events);
        }        
    }
}
