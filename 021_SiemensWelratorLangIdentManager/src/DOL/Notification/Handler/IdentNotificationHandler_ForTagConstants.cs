/*
 * Turns create, delete and modify notifications for tag constants into updates of persistent
 * global-constant idents and into events on the supplied dispatcher. Creation marks each named
 * constant as a name change and hands that set to the modify path. Deletion finds idents whose
 * external object is a TRef with the deleted object's name, marks the first one NotFound and
 * queues modify events. Modification merges all idents related to the constant's storage object
 * into the first one, then merges in any global ident found under the constant's name, creating a
 * new ident first when none was related.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.GlobalConstant.ConstantsSubsystem;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.Staging;
using Siemens.Welrator.PlcLanguages.IdentManager;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Automation.Basics.Collections.Generic;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Handler
{
    /// <summary>
    /// Class encapsulates all notifications for tag constants
    /// </summary>
    internal sealed class IdentNotificationHandler_ForTagConstants
    {

        /// <summary>
        /// Reference to Ident Manager
        /// </summary>
        internal IIdentManagerPrivate MyIdentManager
        {
            get;
            private set;
        }

        /// <summary>
        /// Ident dictionary
        /// </summary>
        private IIdentAdministrationFacade IdentDictionaryFacade
        {
            get;
            set;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public IdentNotificationHandler_ForTagConstants(IIdentManagerPrivate myIdentManager, IIdentAdministrationFacade identDictionaryFacade)
        {
            // Both dependencies are required because every handler method dereferences them
            // without further null checks.
            if (myIdentManager == null)
                throw new ArgumentNullException("myIdentManager");
            if (identDictionaryFacade == null)
                throw new ArgumentNullException("identDictionaryFacade");
            MyIdentManager = myIdentManager;
            IdentDictionaryFacade = identDictionaryFacade;
        }

        /// <summary>
        /// call back for new constants created notification
        /// </summary>
        public void OnTagConstantCreated(IList<ICoreObject> objects, IIdentEventDispatcher eventDispatcher)
        {
            // Only constants with a non-empty name are added, so unnamed constants produce no
            // change entry at all.
            IDictionary<IIMConstant, IList<NotificationChangeTypes>> modifiedConstants = new PEDictionary<IIMConstant, IList<NotificationChangeTypes>>();
            IIMConstantsSubsystem constantsSubsystem = null;
            foreach (ICoreObject cobject in objects)
            {
                // The subsystem is resolved on the first object only, so an empty list never
                // touches the factory.
                if (constantsSubsystem == null)
                {
                    constantsSubsystem = MyIdentManager.MyIdentFactory.ConstantServiceSubsystem;
                }
                IIMConstant constant = constantsSubsystem.FromCoreObject(cobject);

                List<NotificationChangeTypes> changeTypes = new List<NotificationChangeTypes>();
                if (!string.IsNullOrEmpty(constant.Name))
                {
                    changeTypes.Add(NotificationChangeTypes.Name);
                    modifiedConstants.Add(constant, changeTypes);
                }
            }
            // If every created constant was unnamed, the modify path is not called.
            if (modifiedConstants.Count != 0)
            {
                OnTagConstantModified(modifiedConstants, eventDispatcher);
            }
        }

        /// <summary>
        /// call back for constant deleted notification
        /// </summary>
        public void OnTagConstantDeleted(IList<ICoreObject> objects, IIdentEventDispatcher eventDispatcher)
        {
            // The same enumerable is reused for every deleted object, and GetIdentForDeletedObject
            // enumerates it again on each call.
            IEnumerable<IIdent> relevantIdents = IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(IGlobalConstant), false);
            foreach (ICoreObject cObject in objects)
            {
                IList<IIdent> deletedIdents = IdentNotificationHandler_ForTagConstants.GetIdentForDeletedObject(cObject, relevantIdents);
                // Deleted objects that match no ident are ignored.
                if (deletedIdents != null && deletedIdents.Count != 0)
                {
                    // It is expected that there is only one ident in the deleted idents list because tag constants with the same name
                    // are not allowed.
                    Ident deletedSymbol = deletedIdents[0] as Ident;
                    // The ident is kept in memory with state NotFound instead of being removed
                    // from the dictionary, and its external link is then resynchronized.
                    deletedSymbol.IdentState = IdentStates.NotFound;
                    MyIdentManager.StorageManager.SynchronizeExternalLinkOfIdent(deletedSymbol, true);

                    // keep ident in memory and notify editor of deleted ident.
                    eventDispatcher.AddChangedIdent(deletedSymbol, NotificationType.Modify, IdentChangeTypes.IdentDeleted);
                    // A second modify event carries the ident's extended change types, in addition
                    // to the IdentDeleted event above.
                    eventDispatcher.AddChangedIdent(deletedSymbol, NotificationType.Modify, deletedSymbol.ExtendedChangeTypes);

                    // Internal references to the ident are updated on a separate dispatcher whose
                    // events are appended to the caller's dispatcher.
                    IIdentEventDispatcher dispatcher = NotificationHelper.UpdateInternalReferences(deletedSymbol, eventDispatcher, MyIdentManager);
                    eventDispatcher.AppendEvents(dispatcher);
                }
            }
        }


        /// <summary>
        /// OnTagConstant constant modified
        /// </summary>
        public void OnTagConstantModified(IDictionary<IIMConstant, IList<NotificationChangeTypes>> objects, IIdentEventDispatcher eventDispatcher)
        {
            foreach (KeyValuePair<IIMConstant, IList<NotificationChangeTypes>> modifiedConstant in objects)
            {
                Constant identToKeep = null;
                IIMConstant constant = modifiedConstant.Key;

                // The constant's storage core object is the key for finding the idents that
                // already belong to it.
                ICoreObject lcTagConstant = constant.StorageObject.Get();

                IEnumerable<IIdent> toMerge = IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(IGlobalConstant), false);
                // All persistent global-constant idents are fetched for each constant and then
                // narrowed to those related to the storage object.
                IList<IIdent> idents = IdentManagerInternalHelper.GetRelatedIdentsForObject(lcTagConstant, toMerge);

                if (idents.Count > 0)
                {
                    // The first related ident survives and the rest are merged into it. With
                    // related idents A, B and C, B and C are merged into A.
                    identToKeep = idents[0] as Constant;

                    if (idents.Count > 1)
                    {
                        for (int i = 1; i < idents.Count; i++)
                        {
                            Constant tbm = idents[i] as Constant;
                            identToKeep.MergeIdent(tbm, eventDispatcher);
                        }
                    }

                }


                // Only a Name change triggers a lookup. Other change types leave
                // identToBeMergedWith null and only reach AdaptTriggeredByEvent below.
                foreach (var type in modifiedConstant.Value)
                {
                    Ident identToBeMergedWith = null;
                    if (type == NotificationChangeTypes.Name)
                    {
                        // The lookup uses the constant's current name in global scope, which picks
                        // up an ident that was created earlier under that name.
                        identToBeMergedWith = MyIdentManager.GetBasicIdentByName(constant.Name, OperandScope.GlobalScope) as Ident;
                    }


                    if (identToBeMergedWith != null)
                    {
                        // When no ident was related to the storage object, the found ident is
                        // removed from the dictionary and replaced by a new ident built inside a
                        // transaction.
                        if (identToKeep == null)
                        {
                            IdentDictionaryFacade.Remove(identToBeMergedWith);

                            using (MyIdentManager.Transaction())
                            {
                                // First takes the found ident's first location and throws if it
                                // has none. The new ident is created at that location with the
                                // same name and scope.
                                CrossRefLocation xref = identToBeMergedWith.Locations.First();
                                identToKeep = MyIdentManager.MyIdentFactory.Impl.CreateIdentInternal(xref, identToBeMergedWith.Name, identToBeMergedWith.Scope) as Constant;

                                if (identToKeep != null)
                                {
                                    // The location is registered only when creation yields a
                                    // Constant.
                                    MyIdentManager.ExternalXRefLocationManager.AddLocation(identToKeep, xref);
                                }
                                
                            }
                        }
                        // The found ident is merged into the survivor, whether the survivor was
                        // related earlier or was just created.
                        identToKeep.MergeIdent(identToBeMergedWith, eventDispatcher);
                    }
                }

                // Adaptation gets the full list of change types. Reference updates follow only
                // when a survivor exists, so a constant with no related or matching ident produces
                // no events.
                if (identToKeep != null)
                {
                    identToKeep.AdaptTriggeredByEvent(modifiedConstant.Value, eventDispatcher);
                    IIdentEventDispatcher dispatcher = NotificationHelper.UpdateInternalReferences(identToKeep, eventDispatcher, MyIdentManager);
                    eventDispatcher.AppendEvents(dispatcher);
                }
            }
        }
    
        /// <summary>
        /// Get decleration of that object
        /// </summary>
        private static IList<IIdent> GetIdentForDeletedObject(ICoreObject cobject, IEnumerable<IIdent> idents)
        {
            // The deleted object's name comes from its core attributes, and an object without them
            // aborts the whole deletion with an IdentManagerException.
            ICoreAttributes attributes = cobject.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
            if (attributes == null)
                throw new IdentManagerException("CoreObject without CoreAttributes");
            string name = attributes.Name;


            IList<IIdent> result = new List<IIdent>();
            // Each ident is cast to Ident by the foreach, and its external link is synchronized
            // before its external object is read, so the check uses the current link.
            foreach (Ident ident in idents)
            {
                ident.BaseIdentManagerPrivate.StorageManager.SynchronizeExternalLinkOfIdent(ident, false);
                ICoreObject extObject = ident.GetExternalObject();
                // A match needs a non-null external object that is a TRef and an exact,
                // case-sensitive name equality.
                if (extObject != null && extObject.IsTRef && ident.Name == name)
                    result.Add(ident);
            }
            return result;
        }
    }
}
