/*
 * Routes each change that the notification managers hand to an ident manager on to the handler for
 * its kind. All of those handlers are built once in the constructor and share the same ident
 * manager. Creations, deletions and modifications of tags, tag constants, user data types and
 * blocks go first to their own handler and then, with the same objects, to the ambiguity handler.
 * Interface members and local constants both go to the interface-member handler. Changes to the
 * whole environment only set the ident manager's deep-check flag. The handler also tracks the
 * transaction last opened through Transaction so that CheckAndHandleOpenTransaction can close it,
 * and offers a static helper that replaces a basic ident with a created one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Handler.Blocks;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.GlobalConstant.ConstantsSubsystem;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Handler
{
    /// <summary>
    /// The one notification handler of an ident manager: the notification managers hand every change
    /// to it, and it passes each kind on to the handler for that kind (tags, tag constants, interface
    /// members, blocks, units, namespaces, named values). Changes of names (tags, constants, blocks)
    /// also go to the ambiguity handler, which rechecks the named values using those names. Changes
    /// that touch every ident (library version, project profile, a new PLC) mark the idents for a
    /// deep check.
    /// </summary>
    internal sealed class IdentNotificationHandler : IIdentNotificationHandler
    {
        /// <summary>
        /// Every sub-handler is built on this ident manager; the constructor takes the concrete
        /// Workflow.IdentManager but keeps it only through its private interface.
        /// </summary>
        private readonly IIdentManagerPrivate m_IdentManager;
        /// <summary>
        /// Captured once at construction, so a handler keeps answering for the same target;
        /// HasValidContext and the notification managers' target filters read this object.
        /// </summary>
        private readonly ICoreObject m_Target;
        private readonly IdentNotificationHandler_ForTags m_TagHandler;
        private readonly IdentNotificationHandler_ForTagConstants m_TagConstantHandler;
        private readonly IdentNotificationHandler_ForBlockInterfaceMembers m_InterfaceMemberHandler;
        private readonly BlockNotificationHandler m_BlockHandler;
        private readonly UnitNotificationHandler m_UnitHandler;
        private readonly NamespaceChangedHandler m_NamespaceHandler;
        private readonly NamedValueChangeHandler m_NamedValueHandler;
        private readonly NamedValueTypeChangeHandler m_NamedValueTypeHandler;
        /// <summary>
        /// Told after the kind-specific handler for each name-bearing change (tags, tag constants,
        /// user data types, blocks), never for interface members, namespaces or named values.
        /// </summary>
        private readonly AmbiguityHandler m_AmbiguityHandler;

        /// <summary>
        /// The transaction opened through <see cref="Transaction"/> and not yet disposed.
        /// </summary>
        private IDisposable m_OpenTransaction;

        /// <summary>
        /// The null check runs before any sub-handler is built, since each of them takes the ident
        /// manager; the three ident handlers also get its dictionary facade.
        /// </summary>
        public IdentNotificationHandler(Workflow.IdentManager identManager)
        {
            m_IdentManager = identManager ?? throw new ArgumentNullException(nameof(identManager));
            m_Target = identManager.Target;
            m_TagHandler = new IdentNotificationHandler_ForTags(m_IdentManager, m_IdentManager.IdentDictionaryFacade);
            m_TagConstantHandler = new IdentNotificationHandler_ForTagConstants(m_IdentManager, m_IdentManager.IdentDictionaryFacade);
            m_InterfaceMemberHandler = new IdentNotificationHandler_ForBlockInterfaceMembers(m_IdentManager, m_IdentManager.IdentDictionaryFacade);
            m_BlockHandler = new BlockNotificationHandler(m_IdentManager);
            m_UnitHandler = new UnitNotificationHandler(m_IdentManager);
            m_NamespaceHandler = new NamespaceChangedHandler(m_IdentManager);
            m_NamedValueHandler = new NamedValueChangeHandler(m_IdentManager);
            // The named value type handler is given the named value handler, so that one has to
            // exist first and this order must stay.
            m_NamedValueTypeHandler = new NamedValueTypeChangeHandler(m_IdentManager, m_NamedValueHandler);
            m_AmbiguityHandler = new AmbiguityHandler(m_IdentManager);
        }

        public ICoreObject Target => m_Target;

        /// <summary>
        /// True only while the ident manager has a context and the target exists and is neither
        /// deleted nor being deleted; a null target gives false before its flags are read.
        /// </summary>
        public bool HasValidContext()
        {
            return m_IdentManager.Context != null && m_Target != null && !m_Target.IsDeleted && !m_Target.IsDeleting;
        }

        #region owner and environment

        public void OnRead()
        {
            // The idents read with the owner are checked against the current environment.
            m_IdentManager.IsDeepCheckRequired = true;
        }

        public void OnLibraryVersionChanged()
        {
            // Like the other environment changes, this only flags the idents; the check itself
            // runs elsewhere.
            m_IdentManager.IsDeepCheckRequired = true;
        }

        public void OnPlcExchanged()
        {
            m_IdentManager.IsDeepCheckRequired = true;
        }

        public void OnProjectProfileChanged()
        {
            m_IdentManager.IsDeepCheckRequired = true;
        }

        public void OnInstructionProxyCreatedDeleted(IList<ICoreObject> createdProxies, IList<ICoreObject> deletedProxies)
        {
            // Instruction proxies stand for blocks of the library in the program.
            if (createdProxies != null && createdProxies.Count > 0)
                m_BlockHandler.OnBlockCreated(createdProxies);
            // Created proxies are handled before deleted ones, and a null or empty list skips its
            // call, so both, one or neither may run.
            if (deletedProxies != null && deletedProxies.Count > 0)
                m_BlockHandler.OnBlockDeleted(deletedProxies);
        }

        public void OnUserDefinedLibraryTypesUpdated(IList<ICoreObject> updatedObjects)
        {
            if (updatedObjects == null || updatedObjects.Count == 0)
                return;
            // Distinct drops repeated objects, which ToDictionary would otherwise reject with an
            // ArgumentException. Each object is reported as StructureModified through the data
            // type path, e.g. [A, B, A] gives {A: [StructureModified], B: [StructureModified]}.
            var changes = updatedObjects.Distinct().ToDictionary(
                updated => updated,
                updated => (IList<NotificationChangeTypes>) new List<NotificationChangeTypes> { NotificationChangeTypes.StructureModified });
            m_BlockHandler.OnDataTypeModified(changes);
        }

        #endregion

        #region events and transactions

        public void DispatchEvents(bool active)
        {
            // Only sets the flag on the ident manager; nothing is fired or queued here.
            m_IdentManager.EventDispatchingActive = active;
        }

        public void CheckAndHandleOpenTransaction()
        {
            // An open transaction is finished first, so that what follows runs in a new one.
            IDisposable openTransaction = m_OpenTransaction;
            // The field is cleared before Dispose, so a second call finds nothing to close, and
            // the wrapper returned by Transaction no longer sees its transaction as the open one.
            m_OpenTransaction = null;
            openTransaction?.Dispose();
        }

        public IIdentEventDispatcher CreateNewEventDispatcher()
        {
            // A new dispatcher from the ident manager; which dispatcher is active is read
            // separately through GetActiveEventDispatcher.
            return m_IdentManager.CreateNewDispatcher();
        }

        public IIdentEventDispatcher GetActiveEventDispatcher()
        {
            return m_IdentManager.ActiveEventDispatcher;
        }

        public IDisposable Transaction()
        {
            // The new transaction becomes the open one, replacing any earlier record without
            // disposing it.
            IDisposable transaction = m_IdentManager.Transaction();
            m_OpenTransaction = transaction;
            return OnDisposeTransaction.Create(() =>
            {
                // Cleared only if no later Transaction call replaced it, e.g. open T1, open T2
                // (field is T2), dispose T1's wrapper: the field stays T2 and only T1 is disposed.
                if (ReferenceEquals(m_OpenTransaction, transaction))
                    m_OpenTransaction = null;
                transaction.Dispose();
            });
        }

        public void FireCollectedIdentNotifications()
        {
            // With no collecting dispatcher nothing is fired.
            m_IdentManager.CollectingEventDispatcher?.Fire();
        }

        /// <summary>
        /// Runs an action once, when disposed.
        /// </summary>
        private sealed class OnDisposeTransaction : IDisposable
        {
            /// <summary>
            /// Set to null on the first Dispose, so the wrapped action runs at most once however
            /// often the wrapper is disposed.
            /// </summary>
            private Action m_Action;

            private OnDisposeTransaction(Action action)
            {
                m_Action = action;
            }

            public static IDisposable Create(Action action)
            {
                return new OnDisposeTransaction(action);
            }

            public void Dispose()
            {
                // The action is taken and cleared before it runs, so a Dispose reached again from
                // inside the action does not run it a second time.
                Action action = m_Action;
                m_Action = null;
                action?.Invoke();
            }
        }

        #endregion

        #region tags and constants

        public void OnTagCreated(IList<ICoreObject> objects)
        {
            // The tag handler runs before the ambiguity handler, so the ambiguity check sees the
            // idents the tag handler has already updated.
            m_TagHandler.OnTagCreated(objects);
            m_AmbiguityHandler.OnSymbolCreated(objects);
        }

        public void OnTagDeleted(IList<ICoreObject> objects)
        {
            m_TagHandler.OnTagDeleted(objects);
            m_AmbiguityHandler.OnSymbolDeleted(objects);
        }

        public void OnTagModified(IDictionary<IImTag, IList<NotificationChangeTypes>> objects)
        {
            m_TagHandler.OnTagModified(objects);
            m_AmbiguityHandler.OnSymbolModified(objects);
        }

        public void OnTagConstantCreated(IList<ICoreObject> objects, IIdentEventDispatcher eventDispatcher)
        {
            // Tag constant changes carry an event dispatcher for their own handler, but the
            // ambiguity handler is called without it.
            m_TagConstantHandler.OnTagConstantCreated(objects, eventDispatcher);
            m_AmbiguityHandler.OnSymbolCreated(objects);
        }

        public void OnTagConstantDeleted(IList<ICoreObject> objects, IIdentEventDispatcher eventDispatcher)
        {
            m_TagConstantHandler.OnTagConstantDeleted(objects, eventDispatcher);
            m_AmbiguityHandler.OnSymbolDeleted(objects);
        }

        public void OnTagConstantModified(IDictionary<IIMConstant, IList<NotificationChangeTypes>> objects, IIdentEventDispatcher eventDispatcher)
        {
            m_TagConstantHandler.OnTagConstantModified(objects, eventDispatcher);
            m_AmbiguityHandler.OnSymbolModified(objects);
        }

        #endregion

        #region block interface members and local constants

        public void OnInterfaceItemCreated(IList<INotificationProxyItem> items, IIdentEventDispatcher eventDispatcher)
        {
            // Interface member changes reach no ambiguity handler; only the interface-member
            // handler is told.
            m_InterfaceMemberHandler.OnInterfaceItemCreated(items, eventDispatcher);
        }

        public void OnInterfaceItemDeleted(IList<INotificationProxyItem> items, IIdentEventDispatcher eventDispatcher)
        {
            m_InterfaceMemberHandler.OnInterfaceItemDeleted(items, eventDispatcher);
        }

        public void OnInterfaceItemModified(IDictionary<INotificationProxyItem, IList<NotificationChangeTypes>> items, IIdentEventDispatcher eventDispatcher)
        {
            m_InterfaceMemberHandler.OnInterfaceItemModified(items, eventDispatcher);
        }

        public void OnInterfaceOffsetsValid()
        {
            // The accesses whose addresses come from the interface offsets are checked again.
            m_IdentManager.IsDeepCheckRequired = true;
        }

        /// <summary>
        /// Local constants are members of the block interface's constant section.
        /// </summary>
        public void OnLocalConstantCreated(IList<INotificationProxyItem> items, IIdentEventDispatcher eventDispatcher)
        {
            // Local constants take the same path as interface members, including the same event
            // dispatcher, and the ambiguity handler is not told of them either.
            m_InterfaceMemberHandler.OnInterfaceItemCreated(items, eventDispatcher);
        }

        public void OnLocalConstantDeleted(IList<INotificationProxyItem> items, IIdentEventDispatcher eventDispatcher)
        {
            m_InterfaceMemberHandler.OnInterfaceItemDeleted(items, eventDispatcher);
        }

        public void OnLocalConstantModified(IDictionary<INotificationProxyItem, IList<NotificationChangeTypes>> items, IIdentEventDispatcher eventDispatcher)
        {
            m_InterfaceMemberHandler.OnInterfaceItemModified(items, eventDispatcher);
        }

        #endregion

        #region blocks and data types

        public void OnFbtDeleted()
        {
            // No objects are passed; the block handler decides what a deleted function block type
            // means.
            m_BlockHandler.OnFbtDeleted();
        }

        public void OnUDTCreated(IList<ICoreObject> objects)
        {
            // User data types carry names, so the ambiguity handler is told of them, as it is for
            // blocks.
            m_BlockHandler.OnUdtCreated(objects);
            m_AmbiguityHandler.OnSymbolCreated(objects);
        }

        public void OnMfbUDTDeleted(IList<ICoreObject> objects)
        {
            m_BlockHandler.OnUdtDeleted(objects);
            m_AmbiguityHandler.OnSymbolDeleted(objects);
        }

        public void OnMfbUDTModified(IDictionary<ICoreObject, IList<NotificationChangeTypes>> objects)
        {
            m_BlockHandler.OnUdtModified(objects);
            m_AmbiguityHandler.OnSymbolModified(objects);
        }

        public void OnDataTypeModified(IDictionary<ICoreObject, IList<NotificationChangeTypes>> objects)
        {
            // Data type modifications go to the block handler only, without an ambiguity check;
            // OnUserDefinedLibraryTypesUpdated also ends here.
            m_BlockHandler.OnDataTypeModified(objects);
        }

        public void OnBlockCreated(IList<ICoreObject> objects)
        {
            m_BlockHandler.OnBlockCreated(objects);
            m_AmbiguityHandler.OnSymbolCreated(objects);
        }

        public void OnBlockDeleted(IList<ICoreObject> objects)
        {
            m_BlockHandler.OnBlockDeleted(objects);
            m_AmbiguityHandler.OnSymbolDeleted(objects);
        }

        public void OnBlockModified(IDictionary<ICoreObject, IList<NotificationChangeTypes>> objects, IDictionary<ICoreObject, int> oldNumbers)
        {
            // The old block numbers go to the block handler only; the ambiguity handler gets the
            // changed objects alone.
            m_BlockHandler.OnBlockModified(objects, oldNumbers);
            m_AmbiguityHandler.OnSymbolModified(objects);
        }

        public void OnDataBlockModified(IDictionary<ICoreObject, IList<NotificationChangeTypes>> objects, IDictionary<ICoreObject, int> oldNumbers)
        {
            m_BlockHandler.OnDataBlockModified(objects, oldNumbers);
            m_AmbiguityHandler.OnSymbolModified(objects);
        }

        public void OnDataBlockParentExchanged(IDictionary<IIECPLObject, ICoreObject> objects)
        {
            // Maps each data block to its new parent; only the block handler is told.
            m_BlockHandler.OnDataBlockParentExchanged(objects);
        }

        public void OnConstDBAccessRefCreatedDeleted(IList<ICoreObject> objects)
        {
            // Creations and deletions of these references arrive in one list, and the block
            // handler tells them apart.
            m_BlockHandler.OnConstDBAccessRefCreatedDeleted(objects);
        }

        public void OnConstDBAccessRefModified(IDictionary<ICoreObject, int> objects)
        {
            m_BlockHandler.OnConstDBAccessRefModified(objects);
        }

        #endregion

        #region units and namespaces

        /// <summary>
        /// Both unit properties are read live from the unit handler, not cached here.
        /// </summary>
        public ObjectId ContextObjectId => m_UnitHandler.ContextObjectId;

        public bool AreUnitsSupported => m_UnitHandler.AreUnitsSupported;

        public ISplSwUnit GetCurrentUnit()
        {
            return m_UnitHandler.GetCurrentUnit();
        }

        public void OnUnitContextChanged(IIdentEventDispatcher eventDispatcher)
        {
            // Unit changes go to the unit handler with the caller's event dispatcher.
            m_UnitHandler.OnUnitContextChanged(eventDispatcher);
        }

        public void OnUnitReferencesChanged(IIdentEventDispatcher eventDispatcher)
        {
            m_UnitHandler.OnUnitReferencesChanged(eventDispatcher);
        }

        public void OnUnitNameChanged(IIdentEventDispatcher eventDispatcher)
        {
            m_UnitHandler.OnUnitNameChanged(eventDispatcher);
        }

        public void OnNameOrNamespaceChanged()
        {
            // A name or namespace change of the owner goes to the namespace handler only.
            m_NamespaceHandler.OnNameOrNamespaceChanged();
        }

        public void OnInterfaceItemCreated(IEnumerable<INotificationProxyItem> items, IIdentEventDispatcher eventDispatcher)
        {
            // Overload resolution picks this only when the argument's static type is IEnumerable
            // and not IList; an IList argument binds to the interface-member overload, so the two
            // paths are chosen by the static type alone.
            m_NamespaceHandler.OnInterfaceItemCreated(items, eventDispatcher);
        }

        public void OnInterfaceItemDeleted(IEnumerable<INotificationProxyItem> items, IIdentEventDispatcher eventDispatcher)
        {
            m_NamespaceHandler.OnInterfaceItemDeleted(items, eventDispatcher);
        }

        public void OnInterfaceItemModified(IEnumerable<INotificationProxyItem> items, IIdentEventDispatcher eventDispatcher)
        {
            m_NamespaceHandler.OnInterfaceItemModified(items, eventDispatcher);
        }

        #endregion

        #region named value types and named values

        public void OnNamedValueTypeCreated(IList<INamedValueType> items)
        {
            // Named value type changes go to the type handler, which shares the named value
            // handler built in the constructor.
            m_NamedValueTypeHandler.OnNamedValueTypeCreated(items);
        }

        public void OnNamedValueTypeDeleted(IList<INamedValueType> items)
        {
            m_NamedValueTypeHandler.OnNamedValueTypeDeleted(items);
        }

        public void OnNamedValueTypeModified(IDictionary<INamedValueType, IList<NotificationChangeTypes>> items)
        {
            m_NamedValueTypeHandler.OnNamedValueTypeModified(items);
        }

        public void OnNamedValueCreated(IDictionary<INamedValueType, IList<INamedValue>> items)
        {
            // Named values arrive grouped by their named value type.
            m_NamedValueHandler.OnNamedValueCreated(items);
        }

        public void OnNamedValueDeleted(IDictionary<INamedValueType, IList<INamedValue>> items)
        {
            m_NamedValueHandler.OnNamedValueDeleted(items);
        }

        public void OnNamedValueModified(IDictionary<INamedValueType, IDictionary<INamedValue, IList<NotificationChangeTypes>>> items)
        {
            m_NamedValueHandler.OnNamedValueModified(items);
        }

        /// <summary>
        /// The named value types are told first, then the named values, as the ambiguity handler does.
        /// </summary>
        public void OnSymbolDeletedCreated(IEnumerable<SymbolInfo> changedSymbols, IList<NotificationChangeTypes> notificationChangeTypes)
        {
            // Materialized once so both handlers get the same list and the sequence is enumerated
            // only once; a null changedSymbols makes ToList throw ArgumentNullException.
            IList<SymbolInfo> symbols = changedSymbols.ToList();
            m_NamedValueTypeHandler.OnSymbolDeletedCreated(symbols, notificationChangeTypes);
            m_NamedValueHandler.OnSymbolDeletedCreated(symbols, notificationChangeTypes);
        }

        #endregion

        #region unspecified idents

        /// <summary>
        /// Closes the unspecified (basic) ident of the given name and scope, if there is one: an ident of
        /// that name is created at its first location and the basic ident is merged into it, as a renamed
        /// interface member does. The basic ident goes back into the dictionary if nothing can be created.
        /// </summary>
        /// <returns>The ident that took the basic ident's place, or <see langword="null"/>.</returns>
        internal static IIdent TryToCloseUnspecifiedIdent(IIdentManagerPrivate identManager, string name, OperandScope scope, IIdentEventDispatcher eventDispatcher)
        {
            // Null when no basic ident of that name and scope exists, and then nothing is changed.
            IIdent unspecifiedIdent = identManager.GetBasicIdentByName(name, scope);
            if (unspecifiedIdent == null)
                return null;

            IIdent newIdent;
            // The basic ident leaves the dictionary before the new one is created under the same
            // name and scope, and only comes back if creation fails.
            identManager.IdentDictionaryFacade.Remove(unspecifiedIdent);
            using (identManager.Transaction())
            {
                // First throws if the basic ident has no location; that first location becomes the
                // new ident's location.
                CrossRefLocation originalXRefLocation = ((IIdentXRefInfo)unspecifiedIdent).Locations.First();
                newIdent = identManager.MyIdentFactory.Impl.CreateIdentInternal(originalXRefLocation, unspecifiedIdent.Name, unspecifiedIdent.Scope, AccessModifier.Default, false);
                if (newIdent != null)
                {
                    // The location is registered with the external location manager before the
                    // merge.
                    identManager.ExternalXRefLocationManager.AddLocation(newIdent, originalXRefLocation);
                    ((IIdentPrivate)newIdent).MergeIdent(unspecifiedIdent, new List<IIdent>(), true, true);
                    // The dispatcher is used only when an ident was created; it records the basic
                    // ident as merged into the new one, as a New notification.
                    eventDispatcher.AddMergedIdents(unspecifiedIdent, newIdent, NotificationType.New);
                }
                else
                {
                    // Creation failed, so the basic ident is restored and null is returned.
                    identManager.IdentDictionaryFacade.Add(unspecifiedIdent);
                }
            }
            return newIdent;
        }

        #endregion
    }
}
