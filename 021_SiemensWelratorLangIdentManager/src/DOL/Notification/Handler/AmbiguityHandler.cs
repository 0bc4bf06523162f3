/*
 * Fans identifier changes out to two name-conflict handlers. Created, deleted and renamed symbols
 * are reduced to SymbolInfo entries of entity name and namespace. Each list goes first to the
 * named-value-type handler and then to the named-value handler. Both handlers are built once per
 * instance and share the ident manager, and the type handler also holds a reference to the value
 * handler. Creations are reported with ObjectCreated, deletions with ObjectDeleted, and renames
 * with both kinds at once.
 */
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.GlobalConstant.ConstantsSubsystem;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Handler
{
    internal class AmbiguityHandler
    {
        // other name usages changed entities themselves.
        private readonly INamedValueTypeChangeHandler m_NamedValueTypeChangeHandler;
        private readonly INamedValueChangeHandler m_NamedValueChangeHandler;
        /// <summary>
        /// The value handler is created first because the type handler's constructor takes it;
        /// swapping these two lines would pass the still-null field.
        /// </summary>
        public AmbiguityHandler(IIdentManagerPrivate identManager)
        {
            m_NamedValueChangeHandler = new NamedValueChangeHandler(identManager);
            m_NamedValueTypeChangeHandler = new NamedValueTypeChangeHandler(identManager, m_NamedValueChangeHandler);
        }

        public void OnSymbolCreated(IList<ICoreObject> createdObjects)
        {
            var noteworthyChanges = new List<NotificationChangeTypes> { NotificationChangeTypes.ObjectCreated };
            // ToList runs the conversion once, so both handlers receive the same list; an empty
            // input still reaches both handlers, as this method has no count check.
            var createdSymbols = createdObjects.Select(GetNamespaceAndEntityFromCoreObject).ToList();
            // The type handler is called before the value handler in every public method here;
            // keep this order when adding overloads.
            m_NamedValueTypeChangeHandler.OnSymbolDeletedCreated(createdSymbols, noteworthyChanges);
            m_NamedValueChangeHandler.OnSymbolDeletedCreated(createdSymbols, noteworthyChanges);
        }

        public void OnSymbolDeleted(IList<ICoreObject> deletedObjects)
        {
            var noteworthyChanges = new List<NotificationChangeTypes> { NotificationChangeTypes.ObjectDeleted };
            var deletedSymbols = deletedObjects.Select(GetNamespaceAndEntityFromCoreObject).ToList();
            m_NamedValueTypeChangeHandler.OnSymbolDeletedCreated(deletedSymbols, noteworthyChanges);
            m_NamedValueChangeHandler.OnSymbolDeletedCreated(deletedSymbols, noteworthyChanges);
        }

        /// <summary>
        /// Only tags whose change list contains Name are forwarded; type or value changes alone are
        /// dropped. The namespace is string.Empty. Example: {A:[Name,Value], B:[Value]} yields one
        /// SymbolInfo for A.
        /// </summary>
        public void OnSymbolModified(IDictionary<IImTag, IList<NotificationChangeTypes>> modifiedObjects)
        {
            var noteworthyChanges = new List<NotificationChangeTypes>
            {
                NotificationChangeTypes.ObjectCreated,
                NotificationChangeTypes.ObjectDeleted
            };
            var modifications = modifiedObjects
                .Where(modification => modification.Value.Contains(NotificationChangeTypes.Name))
                .Select(modification => new SymbolInfo(modification.Key.Name, string.Empty)).ToList();
            // Unlike the create and delete paths, both handlers are skipped when nothing was
            // renamed.
            if (modifications.Count > 0)
            {
                m_NamedValueTypeChangeHandler.OnSymbolDeletedCreated(modifications, noteworthyChanges);
                m_NamedValueChangeHandler.OnSymbolDeletedCreated(modifications, noteworthyChanges);
            }
        }

        /// <summary>
        /// Same filtering as the tag overload, applied to constants; their namespace is also left
        /// as string.Empty.
        /// </summary>
        public void OnSymbolModified(IDictionary<IIMConstant, IList<NotificationChangeTypes>> modifiedObjects)
        {
            var noteworthyChanges = new List<NotificationChangeTypes>
            {
                NotificationChangeTypes.ObjectCreated,
                NotificationChangeTypes.ObjectDeleted
            };
            var modifications = modifiedObjects
                .Where(modification => modification.Value.Contains(NotificationChangeTypes.Name))
                .Select(modification => new SymbolInfo(modification.Key.Name, string.Empty)).ToList();
            if (modifications.Count > 0)
            {
                m_NamedValueTypeChangeHandler.OnSymbolDeletedCreated(modifications, noteworthyChanges);
                m_NamedValueChangeHandler.OnSymbolDeletedCreated(modifications, noteworthyChanges);
            }
        }

        /// <summary>
        /// Core objects are resolved through GetNamespaceAndEntityFromCoreObject, so unlike the tag
        /// and constant overloads the namespace can be filled.
        /// </summary>
        public void OnSymbolModified(IDictionary<ICoreObject, IList<NotificationChangeTypes>> modifiedObjects)
        {
            var noteworthyChanges = new List<NotificationChangeTypes>
            {
                NotificationChangeTypes.ObjectCreated,
                NotificationChangeTypes.ObjectDeleted
            };
            var modifications = modifiedObjects
                .Where(modification => modification.Value.Contains(NotificationChangeTypes.Name))
                .Select(modification => GetNamespaceAndEntityFromCoreObject(modification.Key)).ToList();
            if (modifications.Count > 0)
            {
                m_NamedValueTypeChangeHandler.OnSymbolDeletedCreated(modifications, noteworthyChanges);
                m_NamedValueChangeHandler.OnSymbolDeletedCreated(modifications, noteworthyChanges);
            }
        }

        /// <summary>
        /// Reads the IEC PL object's INamespaceEntity service; the null-conditional chain covers a
        /// missing IEC PL object and a missing service alike.
        /// </summary>
        private SymbolInfo GetNamespaceAndEntityFromCoreObject(ICoreObject coreObject)
        {
            var iecPlObject = coreObject.GetIECPLObject();
            var namespaceEntity = iecPlObject?.GetService<INamespaceEntity>();
            // Without a namespace entity the core object's own name is used, so an object with no
            // IEC PL object yields (GetName(), string.Empty).
            var entityName = namespaceEntity?.EntityName ?? coreObject.GetName();
            string namespaceName = namespaceEntity?.Namespace ?? string.Empty;
            return new SymbolInfo(entityName, namespaceName);
        }
    }
}
