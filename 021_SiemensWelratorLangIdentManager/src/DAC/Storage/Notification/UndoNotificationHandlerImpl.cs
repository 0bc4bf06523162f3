using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager.CompatibilityApi;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.CheckAdapt.Namespace;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification
{
    ///<summary> Methods to perform and accumulate the services needed to undo one xml part change. </summary>
    ///<remarks>All methods have to be called sequential (+OnUndo_HandleDeletedIdents+OnUndo_RemoveChangedIdents_FromSymbolicDictionary+
    ///OnUndo_HandleCreatedIdents+OnUndo_UpdateIdentDataDueToFilcMetaChanges+OnUndo_HandleChangedIdents+OnUndo_HandleNamespaceChange+
    ///OnUndo_UpdateInternalReferences_ForChangedIdents+OnUndo_UpdateInternalReferences_ForCreatedIdents+OnUndo_UpdateCrossRef+ClearDirtyBuffers+FireUndoNotifications).
    ///Starters are all public methods beginning with OnUndo_ these methods should be handled in the correct order. Use one instance of this class for
    ///one undo step only.</remarks>
    internal class UndoNotificationHandlerImpl
    {
        protected readonly IdentManager.DOL.Workflow.IdentManager m_IdentManager;
        protected IIdentEventDispatcher m_EventDispatcher;
        protected IIdentXmlStorageManager m_StorageManager;

        private XmlPartIdentChanges m_UndoChangeInfo;
        //List of all idents that were created during undo (act and childs); Has to be saved to prevent identuodo or addtodictioionary during undo of changes
        //on other idents that would confuse undo framework.
        protected IList<int> m_CreatedIdentsRefIds;

        private IIdentCompatibleXRefLocationManager m_ExternalXRefLocationManager;
        private System.IDisposable m_ExtXRefManagerSuspensionCookie;
        private bool m_PayLoadWasChanged;

        public UndoNotificationHandlerImpl(IdentManager.DOL.Workflow.IdentManager identManager)
        {
            m_IdentManager = identManager;
        }

        public static UndoNotificationHandlerImpl CreateInstance(
            IdentManager.DOL.Workflow.IdentManager identManager
            )
        {
            return new UndoNotificationHandlerImpl(identManager);
        }

        public void InitServices()
        {
            m_EventDispatcher = new IdentEventDispatcher(m_IdentManager.IdentManagerEventProvider);
            m_StorageManager = ((IdentStorageManager)m_IdentManager.StorageManager).XmlStorageManager;
            m_ExternalXRefLocationManager = ((IExternalXRefLocationManagerSupport)m_IdentManager)
                .ExternalXRefLocationManager;
            // Action forwarding of the external cross-reference manager stays suspended from here
            // until OnUndo_UpdateCrossRef disposes this cookie, so the intermediate states of the
            // undo are not forwarded one by one. If OnUndo_UpdateCrossRef is never reached,
            // forwarding stays suspended.
            m_ExtXRefManagerSuspensionCookie = m_ExternalXRefLocationManager.SuspendActionForwarding();
        }

        public void CollectDetailedUndoData(UndoChangesForIdentContainer undoInfo)
        {
            // This needs m_StorageManager, which only InitServices assigns, so InitServices must
            // run first. Every OnUndo_ step below reads m_UndoChangeInfo, so this call must come
            // before all of them.
            m_UndoChangeInfo = m_StorageManager.GetDetailedUndoInfo_FromXmlPartChanges(undoInfo);
            m_PayLoadWasChanged = undoInfo.PayloadChanged;
        }

        ///<summary> clear idents from dictionary and cache. </summary>
        public void OnUndo_HandleDeletedIdents()
        {
            IIdentEventDispatcher events = null;
            // The storage call is made only when there are deleted idents. With none, null is
            // passed on to AppendEvents.
            if (m_UndoChangeInfo.DeletedIdents.Count > 0)
            {
                events = m_StorageManager.TEMPORARY_DeleteIdentsUndoRedo(m_UndoChangeInfo) as IIdentEventDispatcher;
            }
            m_EventDispatcher.AppendEvents(events);
        }

        ///<summary> Remove idents that should be changed from dictionary (inly manager remains informed) because the have to be readded afterwards with new
        ///values. </summary>
        public void OnUndo_RemoveChangedIdents_FromSymbolicDictionary()
        {
            foreach (XmlPartIdentChanges.XmlPartIdentChangeInfo changeInfo in m_UndoChangeInfo.ChangedIdents)
            {
                IdentManager.DOL.IdentBl.Ident identToChange = (IdentManager.DOL.IdentBl.Ident)changeInfo.IdentToBeChanged;
                // Removal happens before the changed values are re-applied.
                // OnUndo_HandleChangedIdents re-adds each of these idents, so the two steps must
                // stay paired and in this order.
                identToChange.RemoveFromSymbolicDictionary(identToChange.IdentDictionaryFacade);
            }
        }

        ///<summary> Create the created idents and initiate their update due to undo -> to guarantee correct links in a second step all
        ///information of created idents is updated and all created idents are undone without events to notify the own event dispatcher.
        ///To notify this event dispatcher we have to collect events for changed idents and update their internal references in a next step. </summary>
        public void OnUndo_HandleCreatedIdents()
        {
            IIdentEventDispatcher createEvents = OnUndo_HandleCreatedIdentsInternal();

            m_EventDispatcher.AppendEvents(createEvents);
            // The list is assigned even when nothing was created. OnUndo_HandleNamespaceChange and
            // both internal-reference updates call Contains on it, so this method must run before
            // them.
            m_CreatedIdentsRefIds = new List<int>();
            if (createEvents != null)
            {
                // The RefIds of created idents are kept so that later steps skip them. Those
                // idents were already restored without events, and updating them again would
                // confuse the undo.
                m_CreatedIdentsRefIds = createEvents.ChangedIdents.Keys.Select(i => i.RefId).ToList();
                OnUndo_UpdateActRefId_OnRefIdProvider(createEvents);
            }
        }

        public void OnUndo_UpdateIdentDataDueToFilcMetaChanges(bool filcMetaChanged)
        {
            if (filcMetaChanged)
            {
                // The ident data is reloaded only when the caller reports changed FILC meta data.
                // This runs after the created idents exist and before the changed idents are
                // re-added.
                m_StorageManager.TEMPORARY_UpdateIdentDataDueToFILCMetaReload();
            }
        }

        ///<summary> re-add changed idents to dictionaries and update cache. </summary>
        public void OnUndo_HandleChangedIdents()
        {
            // The storage manager re-applies the changed idents and reports into the shared
            // dispatcher before the dictionary keys are restored below.
            m_StorageManager.TEMPORARY_ChangedIdentsUndoRedo(m_UndoChangeInfo, m_EventDispatcher);

            foreach (XmlPartIdentChanges.XmlPartIdentChangeInfo changeInfo in m_UndoChangeInfo.ChangedIdents)
            {
                IdentManager.DOL.IdentBl.Ident identToChange = (IdentManager.DOL.IdentBl.Ident)changeInfo.IdentToBeChanged;
                // This pairs with the removal in
                // OnUndo_RemoveChangedIdents_FromSymbolicDictionary, so the ident is indexed under
                // its restored key.
                identToChange.AddToSymbolicDictionary(identToChange.IdentDictionaryFacade);
                // The following call is necessary IF the reload logic did not really read changed idents from the underlying FILC part,
                // but directly applied the revert idents. In this case, their symbolic key did not change (but was not added to the
                // dictionary since the key was already there), but the filc key now does
                // NOTE that this also has the positive side effect that depending idents will know directly
                // that their symbolic key changed (and will update their filc key yet again to the original value), which is actually the
                // cleaner version instead of having the keys out of sync during the time between this and the next ProvideChangedIdents
                // call.
                UpdateDependingIdentSymbolicDictionaryKeys(identToChange);

                // If the ident has an InterfaceItem, we need
                // to update the InterfaceAccessTree because the ident may not appear
                // as child of its parent anymore
                InterfaceAccess identAsInterfaceItem = identToChange as InterfaceAccess;
                if (identAsInterfaceItem != null)
                {
                    // Remove and re-add instead of an in-place update, so the item is placed under
                    // its current parent in the tree.
                    identAsInterfaceItem.IdentDictionaryFacade.InterfaceAccessTree.RemoveInterfaceItem(identAsInterfaceItem.RefId);
                    identAsInterfaceItem.IdentDictionaryFacade.InterfaceAccessTree.AddInterfaceItem(identAsInterfaceItem);
                }
            }
        }

        private static void UpdateDependingIdentSymbolicDictionaryKeys(IdentManager.DOL.IdentBl.Ident identToBeChanged)
        {
            var capDictionary = identToBeChanged.IdentDictionaryFacade;         // same dictionary, cast to improve readability
            var fullDictionary = capDictionary as IIdentAdministrationFacade;

            foreach(int dependingIdentRefId in identToBeChanged.IdentRefIDs_ThatAreDependendOn_ThisIdent)
            {
                // Dependents that cannot be resolved as IIdentPrivate are skipped without error.
                var identSI = fullDictionary.Get(dependingIdentRefId) as IIdentPrivate;
                if (identSI == null)
                {
                    continue;
                }
                if (identSI.SymbolicDictionaryKey != null)
                {
                    // Only update symbolic keys that currently ARE in the dictionary. Depending idents may already have
                    // updated their keys on their own; for those the old key is no longer in the dictionary, so that
                    // removing and re-adding is skipped.
                    var keyInDictionary = fullDictionary.GetFromSymbolicDictionary(identSI.SymbolicDictionaryKey);
                    // A depending ident whose key is no longer found is skipped, so an ident that
                    // already re-keyed itself is not removed and added twice.
                    if (keyInDictionary != null)
                    {
                        identSI.RemoveFromSymbolicDictionary(capDictionary);
                        identSI.AddToSymbolicDictionary(capDictionary);
                    }
                }
            }
        }

        public void OnUndo_HandleNamespaceChange()
        {
            // Namespace handling only runs when the payload changed. Otherwise the ordinary
            // changed-ident handling covers everything.
            if (!m_PayLoadWasChanged)
            {
                return;
            }
            ICheckAdaptNamespace nsObj = m_IdentManager.CheckAdaptNamespace;
            // The old namespace must be read before UpdateStoredNamespaceOfContextObject
            // overwrites the stored value. Both values are needed to determine the kind of change.
            string oldNamespace = m_StorageManager.StoredNamespaceOfContextObject;
            m_StorageManager.UpdateStoredNamespaceOfContextObject();
            string namespaceName = m_StorageManager.StoredNamespaceOfContextObject;
            NamespaceChangeKind namespaceChange = nsObj.DetermineNamespaceChangeKind(namespaceName, oldNamespace);
            // no additional namespace changes compared to 'normal' ident changes detected (payload was version is set to correct version, so ident was updated)
            if (namespaceChange == NamespaceChangeKind.None)
            {
                return;
            }

            foreach (IIdentPrivate ident in nsObj.GetRelevantIdentsForNamespaceChange(namespaceChange, namespaceName, oldNamespace))
            {
                // Created idents were restored complete and without events, so they get no
                // namespace notification or reference update here.
                if (m_CreatedIdentsRefIds.Contains(((IIdent)ident).RefId))
                {
                    continue;
                }
                // Each affected ident is reported twice: once with the specific namespace change
                // type and once with all extended change types.
                m_EventDispatcher.AddChangedIdent((IIdent)ident, NotificationType.Update, IdentChangeTypes.Namespace);
                m_EventDispatcher.AddChangedIdent((IIdent)ident, NotificationType.Update, ExtendedIdentChangeTypes.All);
                // Events raised by dependents are appended to the shared dispatcher and are fired
                // only in FireUndoNotifications.
                IIdentEventDispatcher createdEvents = UpdateInternalReferencesForChangedIdentsDuringUndo(ident, m_EventDispatcher, m_CreatedIdentsRefIds);
                m_EventDispatcher.AppendEvents(createdEvents);
            }
        }

        ///<summary> Handle namespace change for changed idents. This handling is triggered by undoing the change of the ident itself and the migration of
        ///the ident to the new namespace would fail, because the version (agvString) would be out of sync.</summary>
        public void OnUndo_UpdateInternalReferences_ForChangedIdents()
        {
            foreach (XmlPartIdentChanges.XmlPartIdentChangeInfo changeInfo in m_UndoChangeInfo.ChangedIdents)
            {
                IdentManager.DOL.IdentBl.Ident ident = (IdentManager.DOL.IdentBl.Ident)changeInfo.IdentToBeChanged;
                IIdentEventDispatcher createdEvents = UpdateInternalReferencesForChangedIdentsDuringUndo(ident, m_EventDispatcher, m_CreatedIdentsRefIds);
                m_EventDispatcher.AppendEvents(createdEvents);
            }
        }

        public void OnUndo_UpdateInternalReferences_ForCreatedIdents()
        {
            foreach (IIdent ident in m_UndoChangeInfo.CreateIdents)
            {
                // Created idents pass Update, so their dependents run the undo path. Unlike the
                // changed-ident variant, there is no skip for created dependents and no recursion.
                IIdentEventDispatcher createdEvents = UpdateInternalReferences((IdentManager.DOL.IdentBl.Ident)ident, m_EventDispatcher, NotificationType.Update);
                m_EventDispatcher.AppendEvents(createdEvents);
            }
        }

        ///<summary>finally updates extxref according to changed DB</summary>
        public void OnUndo_UpdateCrossRef()
        {
            // The cookie is disposed before the rebuild so that forwarding is active again when
            // the rebuild runs against the fully restored store.
            m_ExtXRefManagerSuspensionCookie.Dispose();
            m_IdentManager.RebuildExternalXRefLocationManager();
        }

        ///<summary>map internal changes to dirty buffer info</summary>
        public void ClearDirtyBuffers()
        {
            // Undo/redo bookkeeping is finalized before the dirty buffers are cleared, so the
            // clearing reflects the restored store.
            m_StorageManager.TEMPORARY_FinalizeUndoRedo();
            m_IdentManager.StorageManager.ClearDirtyBuffers();
        }

        ///<summary>notify outerworld</summary>
        public void FireUndoNotifications()
        {
            // Events are fired last, after the dictionaries, references and cross-reference data
            // are consistent, so listeners never see a partial undo.
            m_EventDispatcher.Fire();
        }


        private void OnUndo_UpdateActRefId_OnRefIdProvider(IIdentEventDispatcher createEvents)
        {
            if (createEvents == null)
            {
                return;
            }
            foreach (var createdIdent in createEvents.ChangedIdents.Keys)
            {
                // ActRefId only ever rises to the highest RefId of a restored ident, so new idents
                // get fresh numbers. Example: ActRefId 40 with restored RefIds 37 and 45 ends at
                // 45. It is never lowered.
                if (m_IdentManager.MyIdentFactory.RefIdProvider_PersIdents.ActRefId < createdIdent.RefId)
                {
                    m_IdentManager.MyIdentFactory.RefIdProvider_PersIdents.ActRefId = createdIdent.RefId;
                }
            }
        }

        protected virtual IIdentEventDispatcher OnUndo_HandleCreatedIdentsInternal()
        {
            IIdentEventDispatcher createEvents = null;
            if (m_UndoChangeInfo.CreateIdents.Count > 0)
            {
                var tempEvents = m_StorageManager.TEMPORARY_CreatedIdentsUndoRedo(m_UndoChangeInfo) as IIdentEventDispatcher;
                if (createEvents == null)
                {
                    createEvents = tempEvents;
                }
                else
                {
                    createEvents.AppendEvents(tempEvents);
                }
            }
            return createEvents;
        }

        ///<summary> adapt internal references due to namespace change. </summary>
        protected IIdentEventDispatcher UpdateInternalReferencesForChangedIdentsDuringUndo(IIdentPrivate ident, IIdentEventDispatcher eventDispatcher, IList<int> createdIdents)
        {
            IIdentEventDispatcher eventReceivers = new IdentEventDispatcher(m_IdentManager.IdentManagerEventProvider);
            foreach (int dependentidentId in ident.IdentRefIDs_ThatAreDependendOn_ThisIdent)
            {
                // changed idents can not be on a cap, because undo does not work on caps

                // changed idents can not yet have parent and interface, because this undo step is needed to set or add these linked items

                if (createdIdents.Contains(dependentidentId)) { continue; }

                IdentManager.DOL.IdentBl.Ident dependentIdent = m_IdentManager.Get(dependentidentId) as IdentManager.DOL.IdentBl.Ident;
                if (dependentIdent != null)
                {
                    IIdentEventDispatcher createdEvents = new IdentEventDispatcher(m_IdentManager.IdentManagerEventProvider);
                    // The dependent reacts to the undo of ident. Events it creates are collected
                    // separately and then merged into the returned dispatcher.
                    dependentIdent.UndoTriggeredByEventInternal(ident, eventDispatcher, createdEvents);
                    eventReceivers.AppendEvents(createdEvents);

                    // The walk continues recursively through the dependents of each dependent.
                    // Deeper levels report into eventReceivers instead of the caller's dispatcher,
                    // and they always skip against m_CreatedIdentsRefIds rather than the
                    // createdIdents argument.
                    createdEvents = UpdateInternalReferencesForChangedIdentsDuringUndo(dependentIdent, eventReceivers, m_CreatedIdentsRefIds);
                    eventReceivers.AppendEvents(createdEvents);
                }
            }
            return eventReceivers;
        }

        ///<summary> adapt internal references due to namespace change. </summary>
        protected IIdentEventDispatcher UpdateInternalReferences(IdentManager.DOL.IdentBl.Ident ident, IIdentEventDispatcher eventDispatcher, NotificationType notificationType)
        {
            IIdentEventDispatcher eventReceivers = new IdentEventDispatcher(m_IdentManager.IdentManagerEventProvider);

            foreach (int dependentidentId in ident.IdentRefIDs_ThatAreDependendOn_ThisIdent)
            {
                IdentManager.DOL.IdentBl.Ident dependentIdent = m_IdentManager.Get(dependentidentId) as IdentManager.DOL.IdentBl.Ident;
                if (dependentIdent != null)
                {
                    IIdentEventDispatcher createdEvents = new IdentEventDispatcher(m_IdentManager.IdentManagerEventProvider);
                    // Only Delete and Update trigger an adaptation. For any other notification
                    // type the dependents are looked up but left unchanged.
                    if (notificationType == NotificationType.Delete)
                    {
                        dependentIdent.AdaptTriggeredByEventInternal(ident, eventDispatcher, createdEvents);
                    }
                    if (notificationType == NotificationType.Update)
                    {
                        dependentIdent.UndoTriggeredByEventInternal(ident, eventDispatcher, createdEvents);
                    }
                    eventReceivers.AppendEvents(createdEvents);
                }
            }

            return eventReceivers;
        }
    }
}
