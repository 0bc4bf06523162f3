/*
 * Reacts to named value types being created, deleted or modified by adapting the persistent named
 * value type idents that refer to them, then tries to merge matching idents into the idents their
 * adaptation yields. Create and delete events become name/namespace pairs that run through this
 * handler's own symbol pass first and then go to the injected named value handler with the same
 * change-type list. The symbol pass adapts every matching ident through the active event
 * dispatcher and tries a block-scope merge for each symbol. It ends with one pass over storage
 * idents. One symbol lookup, built per pass over the external context object, serves every merge
 * attempt in that pass.
 */
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.NamedValues;
using System;
using System.Collections.Generic;
using System.Linq;
using IdentDOL = Siemens.Welrator.Lang.IdentManager.DOL;
using Utilities = Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using ExternalAccessModifier = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.AccessModifier;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Handler
{
    internal class NamedValueTypeChangeHandler : INamedValueTypeChangeHandler
    {
        /// <summary>
        /// Receives the same symbols and change types after this handler has finished its own pass.
        /// </summary>
        private readonly INamedValueChangeHandler m_NamedValueChangeHandler;

        /// <summary>
        /// Owner of the ident dictionary, the contexts and the ident operations used here.
        /// </summary>
        internal IIdentManagerPrivate MyIdentManager { get; }

        /// <summary>
        /// Both properties are read again on each access, so the dispatcher used is whichever is
        /// active at that moment.
        /// </summary>
        private IIdentAdministrationFacade IdentDictionaryFacade => MyIdentManager.IdentDictionaryFacade;
        private IIdentEventDispatcher EventDispatcher => MyIdentManager.ActiveEventDispatcher;

        public NamedValueTypeChangeHandler(IIdentManagerPrivate identManager,
                                           INamedValueChangeHandler namedValueChangeHandler)
        {
            MyIdentManager = identManager;
            m_NamedValueChangeHandler = namedValueChangeHandler;
        }

        public void OnNamedValueTypeCreated(IList<INamedValueType> items)
        {
            OnNamedValueTypeCreatedDeleted(items, NotificationChangeTypes.ObjectCreated);
        }

        public void OnNamedValueTypeDeleted(IList<INamedValueType> items)
        {
            OnNamedValueTypeCreatedDeleted(items, NotificationChangeTypes.ObjectDeleted);
        }

        private void OnNamedValueTypeCreatedDeleted(IList<INamedValueType> items, NotificationChangeTypes changeType)
        {
            // A one-element list, so created and deleted events share the code path used for
            // multi-type notifications.
            List<NotificationChangeTypes> changeTypes = new List<NotificationChangeTypes> { changeType };
            List<SymbolInfo> symbols = items.Select(a => new SymbolInfo(a.Name, a.Namespace)).ToList();
            OnSymbolDeletedCreated(symbols, changeTypes);
            m_NamedValueChangeHandler.OnSymbolDeletedCreated(symbols, changeTypes);
        }

        public void OnNamedValueTypeModified(IDictionary<INamedValueType, IList<NotificationChangeTypes>> items)
        {
            // ToList takes a snapshot, so adapting or deleting idents does not change the
            // collection being looped over.
            List<IIdent> allIdents = IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(INamedValueTypeIdent), true).ToList();

            foreach (var item in items)
            {
                // Matches the fully qualified name case-insensitively. Every matching ident gets
                // that item's change-type list, and items with no matching ident are skipped.
                string itemName = NamespaceUtilities.GetFullyQualifiedName(item.Key.Name, item.Key.Namespace);
                foreach (var ident in allIdents)
                {
                    if (ident.Name.Equals(itemName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        ((IIdentPrivate)ident).AdaptTriggeredByEvent(item.Value, EventDispatcher);
                    }
                }
            }
        }

        public void OnSymbolDeletedCreated(IEnumerable<SymbolInfo> changedSymbols, IList<NotificationChangeTypes> notificationChangeTypes)
        {
            List<IIdent> allIdents = IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(INamedValueTypeIdent), true).ToList();
            // Built once and reused by every merge attempt below, including the storage pass.
            Utilities.SymbolLookup lookup = new IdentDOL.Utilities.SymbolLookup(MyIdentManager.ExternalContext.ContextObject);
            foreach (SymbolInfo changedSymbol in changedSymbols)
            {
                var changedSymbolName = changedSymbol.EntityName;
                var changedSymbolNamespace = changedSymbol.Namespace;

                foreach (IIdent ident in allIdents)
                {
                    INamespaceEntityIdent typedIdent = (INamespaceEntityIdent)ident;
                    var entityName = typedIdent.EntityName;
                    var entityNamespace = typedIdent.Namespace;

                    // The && binds before ||. An ident is adapted when the notification includes
                    // deletion and the ident is already stale, even if its name is unrelated, or
                    // when its name parts share a prefix with the symbol.
                    if (notificationChangeTypes.Contains(NotificationChangeTypes.ObjectDeleted) && ident.IdentState.HasFlag(IdentStates.StaleReference) ||
                        StartingWithSameNameParts(changedSymbolNamespace, changedSymbolName, entityNamespace, entityName))
                    {
                        ((IIdentPrivate)ident).AdaptTriggeredByEvent(notificationChangeTypes, EventDispatcher);
                    }
                }

                // Runs after all idents have been adapted for this symbol, so the merge sees their
                // updated state.
                TryMergeIdent(changedSymbolName, changedSymbolNamespace, lookup);
            }

            // Runs once, after every changed symbol has been processed.
            TryMergeWelratorStorages(lookup);
        }

        /// <summary>
        /// Compares namespace parts plus entity name only up to the shorter length, so either path
        /// being a prefix of the other counts as a match. For example, [A, B, C] against an ident
        /// with namespace A and entity B, giving [A, B], returns true.
        /// </summary>
        private bool StartingWithSameNameParts(string entityNamespace, string entityName, string identNamespace, string identEntityName)
        {
            List<string> fullArray1 = string.IsNullOrEmpty(entityNamespace)
                ? new List<string>()
                : NamespaceUtilities.SplitNamespaceToParts(entityNamespace).ToList();
            fullArray1.Add(entityName);

            List<string> fullArray2 = string.IsNullOrEmpty(identNamespace)
                ? new List<string>()
                : NamespaceUtilities.SplitNamespaceToParts(identNamespace).ToList();
            fullArray2.Add(identEntityName);

            // With [A, B, C] and [A, X], index 1 differs, so the result is false. An empty
            // namespace leaves only the entity name in the list.
            int minLength = Math.Min(fullArray1.Count, fullArray2.Count);
            for (int i = 0; i < minLength; i++)
            {
                if (!fullArray1[i].Equals(fullArray2[i], StringComparison.InvariantCultureIgnoreCase))
                {
                    return false;
                }
            }

            return true;
        }

        public void TryMergeIdent(string entityName, string namespaceValue, IdentDOL.Utilities.SymbolLookup symbolLookup)
        {
            // Reads the namespace from Context, while GetContextObjectNamespaceParts reads it from
            // InternalContext.
            var contextObjectNamespace = MyIdentManager.Context.NamespaceOfContextObject;
            if (!CanBeAccessedByEntityName(namespaceValue, contextObjectNamespace))
            {
                return;
            }

            // Only a block-scope ident with the bare entity name can be merged; without one there
            // is nothing to do.
            IIdent oldIdent = MyIdentManager.GetBasicIdentByName(entityName, OperandScope.Block);
            if (oldIdent == null)
            {
                return;
            }

            string[] contextObjectNamespaceParts = GetContextObjectNamespaceParts();
            // Resolves the single, non-dereferenced name from the context object's namespace in
            // the old ident's scope.
            IdentDOL.Utilities.SymbolLookupResult lookupResult = symbolLookup.FindSymbol(contextObjectNamespaceParts,
                                                                                 new PathElement[] { new PathElement(entityName,null, DerefFlags.None) },
                                                                                 oldIdent.Scope);
            // Merges only when the lookup succeeds, the result is not structured, and the
            // declaration is a named value type.
            if (!lookupResult.Success || lookupResult.IsStructured || !(lookupResult.Declaration is INamedValueTypeDeclaration))
            {
                return;
            }

            // TriggerAdaptInternal fills the second list; an empty list means adaptation produced
            // no ident to merge into.
            List<IIdent> emptyIdentsToReferTo = new List<IIdent>();
            ((IIdentPrivate)oldIdent).TriggerAdaptInternal(new List<IIdent>(), emptyIdentsToReferTo, false);

            if (emptyIdentsToReferTo.Count == 0)
            {
                return;
            }

            // Only the first produced ident is used. The cast throws if it is not a named value
            // type ident.
            INamedValueTypeIdent newIdent = (INamedValueTypeIdent)emptyIdentsToReferTo[0];
            // The merge is recorded with the dispatcher before the old ident is deleted.
            EventDispatcher.AddMergedIdents(oldIdent, newIdent, NotificationType.Added);

            MyIdentManager.DeleteIdent(oldIdent, true);
        }

        /// <summary>
        /// True when the entity namespace is empty or is a case-insensitive prefix of the context
        /// namespace. With entity A.B and context A.B.C the result is true; with entity A.B.C and
        /// context A.B it is false, because of the length check.
        /// </summary>
        private bool CanBeAccessedByEntityName(string entityNamespace, string contextObjectNamespace)
        {
            if (string.IsNullOrEmpty(entityNamespace))
            {
                return true;
            }
            if (string.IsNullOrEmpty(contextObjectNamespace))
            {
                return false;
            }

            var entityParts = NamespaceUtilities.SplitNamespaceToParts(entityNamespace);
            var objParts = NamespaceUtilities.SplitNamespaceToParts(contextObjectNamespace);

            if (entityParts.Length > objParts.Length)
            {
                return false;
            }
            for (int i = 0; i < entityParts.Length; i++)
            {
                if (!entityParts[i].Equals(objParts[i], StringComparison.InvariantCultureIgnoreCase))
                {
                    return false;
                }
            }
            return true;
        }

        private void TryMergeWelratorStorages(IdentDOL.Utilities.SymbolLookup symbolLookup)
        {
            string[] contextObjectNamespaceParts = GetContextObjectNamespaceParts();
            foreach (ISimaticStorage ident in MyIdentManager.GetIdentsByType<ISimaticStorage>())
            {
                // Storages that carry any access modifier are skipped, and so are scopes other
                // than global and block.
                if (ident.AccessModifier != ExternalAccessModifier.None)
                {
                    continue;
                }
                if (ident.Scope != OperandScope.Global && ident.Scope != OperandScope.Block)
                {
                    continue;
                }

                // Null means the path has a dereference, an index or a null element and cannot be
                // resolved as a plain name.
                PathElement[] baseAccessObjects = FilteredAccessObjectsToPathElements(ident.BaseAccessObjects);
                if (baseAccessObjects == null)
                {
                    continue;
                }

                IdentDOL.Utilities.SymbolLookupResult lookupResult = symbolLookup.FindSymbol(
                    contextObjectNamespaceParts, baseAccessObjects, ident.Scope);

                if (!lookupResult.Success || lookupResult.IsStructured || !(lookupResult.Declaration is INamedValueTypeDeclaration))
                {
                    // Either symbol is not found or not a named value type
                    continue;
                }

                // Same adapt-then-merge steps as TryMergeIdent, except the new ident is not cast,
                // so any ident type is accepted.
                var emptyIdentsToReferTo = new List<IIdent>();
                ((IIdentPrivate)ident).TriggerAdaptInternal(new List<IIdent>(), emptyIdentsToReferTo, false);

                if (emptyIdentsToReferTo.Count == 0)
                {
                    continue;
                }

                IIdent newIdent = emptyIdentsToReferTo[0];
                EventDispatcher.AddMergedIdents(ident, newIdent, NotificationType.Added);
                MyIdentManager.DeleteIdent(ident, true);
            }
        }

        /// <summary>
        /// Turns access objects into plain path elements. Any null, dereferenced or indexed element
        /// makes the whole path null, and an empty input yields an empty array.
        /// </summary>
        private PathElement[] FilteredAccessObjectsToPathElements(IBaseAccessObject[] accessObjects)
        {
            PathElement[] pathElements = new PathElement[accessObjects.Length];

            for (int i = 0; i < accessObjects.Length; i++)
            {
                if (accessObjects[i] == null)
                {
                    return null;
                }
                if (accessObjects[i].DerefFlagsValue != DerefFlags.None)
                {
                    return null;
                }
                if (accessObjects[i].Indices != null && accessObjects[i].Indices.Length > 0)
                {
                    return null;
                }
                pathElements[i] = new PathElement(accessObjects[i].Name, null, DerefFlags.None);
            }
            return pathElements;
        }

        /// <summary>
        /// A missing namespace gives an empty parts array, so lookups start at the root.
        /// </summary>
        private string[] GetContextObjectNamespaceParts()
        {
            string contextObjectNamespace = MyIdentManager.InternalContext.NamespaceOfContextObject;
            if (!string.IsNullOrEmpty(contextObjectNamespace))
            {
                return NamespaceUtilities.SplitNamespaceToParts(contextObjectNamespace);
            }
            return Array.Empty<string>();
        }
    }
}
