using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;

using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

using Siemens.Welrator.Lang.BlockHandling.Interfaces;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications;



namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Handler
{
    /// <summary>
    ///   
    ///   Handles the notifications from the interface database.  
    ///   Each notification specifies a change of a single member within an interface.
    ///   
    /// </summary>

    internal sealed class IdentNotificationHandler_ForBlockInterfaceMembers
    {
        /// <summary>
        /// Gets the identManager of this Handler
        /// </summary>
        private IIdentManagerPrivate MyIdentManager { get; }
        /// <summary>
        /// Gets the identDictionaryFacade of the identManager of this Handler
        /// </summary>
        private IIdentAdministrationFacade IdentDictionaryFacade { get; }

        #region constructors + class initialization+construction

        /// <summary>
        /// Initializes a new instance of the <see cref="IdentNotificationHandler_ForBlockInterfaceMembers"/> class.
        /// </summary>
        /// <param name="identManager">The ident manager.</param>
        /// <param name="facade">The ident administration facade.</param>
        /// <exception cref="ArgumentNullException">
        ///   <paramref name="identManager"/> or <paramref name="facade"/> is <see langword="null"/>.
        /// </exception>
        public IdentNotificationHandler_ForBlockInterfaceMembers(IIdentManagerPrivate identManager, IIdentAdministrationFacade facade)
        {
            if (identManager == null)
            {
                throw new ArgumentNullException(nameof(identManager));
            }

            if (facade == null)
            {
                throw new ArgumentNullException(nameof(facade));
            }
            this.MyIdentManager = identManager;
            this.IdentDictionaryFacade = facade;

        }
        #endregion

        #region notification interface

        /// <summary>
        ///   
        ///   Called when interface elemements have been created.
        ///   This function will add the created interface elments to the identDictionary.
        ///   
        /// </summary>
        /// <param name="items">The items that have been created.</param>
        /// <param name="eventDispatcher">EventDispatcher</param>
        /// <exception cref="ArgumentNullException">
        ///   <paramref name="items"/> is <see langword="null"/>.
        /// </exception>
        public void OnInterfaceItemCreated(IList<INotificationProxyItem> items, IIdentEventDispatcher eventDispatcher)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            if (eventDispatcher == null)
            {
                throw new ArgumentNullException(nameof(eventDispatcher));
            }

            foreach (INotificationProxyItem item in items)
            {
                IList<NotificationChangeTypes> changeTypes = new List<NotificationChangeTypes>
                {
                    NotificationChangeTypes.ObjectCreated
                };

                //determine created object
                bool isObjectCreatedNotification = (item.MemberContainer.ChildrenCount != 0);

                //determine welrator storage via identifiers (access objects)
                string welratorStorageKey = SimaticStorageTree.GetSimaticStorageTreeKey(item.OriginalNamePath, true);

                if (welratorStorageKey != null)
                {
                    IList<IInterfaceAccess> interfaceAccesses = IdentDictionaryFacade.GetPersistentInterfaceAccesses(welratorStorageKey, IdentTreeAccessMode.NodeOnly);

                    //the case that the object does not contain any unresolved child members and needs to be closed
                    if (!isObjectCreatedNotification)
                    {
                        //adapt all interface accesses with the same identifiers
                        foreach (IInterfaceAccess interfaceAccess in interfaceAccesses)
                        {
                            ((IIdentPrivate)interfaceAccess).AdaptTriggeredByEvent(changeTypes, eventDispatcher);
                        }
                    }

                    // This is true when accesses were found on the node itself. It blocks the
                    // single-name unspecified-ident closing further down, because the name is then
                    // already resolved.
                    bool isArrayOrStruct = interfaceAccesses.Count != 0;

                    //get all child interface acccesses of current created object
                    if (isObjectCreatedNotification)
                    {
                        // The list is replaced with node plus children, so the resolve loop at the
                        // end covers every child access as well.
                        interfaceAccesses = IdentDictionaryFacade.GetPersistentInterfaceAccesses(welratorStorageKey, IdentTreeAccessMode.NodeAndChilds);

                        foreach (IInterfaceAccess interfaceAccess in interfaceAccesses)
                        {
                            ((IIdentPrivate)interfaceAccess).AdaptTriggeredByEvent(changeTypes, eventDispatcher);
                        }
                    }

                    //check for child welrator storages that are not (yet) in the ident dictionary
                    foreach (ISimaticStorage foundStorage in IdentDictionaryFacade.GetPersistentSimaticStorages(welratorStorageKey, IdentTreeAccessMode.NodeAndChilds))
                    {
                        // The storage is taken out of the dictionary first so that the new
                        // interface ident for the same path does not collide with it. If no
                        // interface ident can be created, it is put back.
                        this.IdentDictionaryFacade.Remove(foundStorage);

                        using (this.MyIdentManager.Transaction())
                        {
                            // first object is good enough as we need any XRef location (all interface members are single located)
                            CrossRefLocation originalXRefLocation = foundStorage.Locations.First();

                            PathElement[] returnLocationList = IdentManagerStaticHelper.AccessObjects2PathElements(foundStorage.BaseAccessObjects);

                            //create a new  interface ident
                            IInterfaceAccess interfaceAccess1 = this.MyIdentManager.MyIdentFactory.Impl.CreateStorageFromStructurePathInternal(originalXRefLocation, returnLocationList, OperandScope.Internal, foundStorage.AccessModifier, SimpleAccessModifier.Undefined) as IInterfaceAccess;

                            if (interfaceAccess1 != null)
                            {
                                // add the location to the new (temp) ident
                                this.MyIdentManager.ExternalXRefLocationManager.AddLocation(interfaceAccess1, originalXRefLocation);

                                // and merge into the new one, replaces all references
                                ((IIdentPrivate)interfaceAccess1).MergeIdent(foundStorage, new List<IIdent>(), true, true);

                                // register it for later notification, after the current one
                                eventDispatcher.AddMergedIdents(foundStorage, interfaceAccess1, NotificationType.New);
                                // The new ident joins the list so that its internal references are
                                // updated in the final loop.
                                interfaceAccesses.Add(interfaceAccess1);
                            }
                            else
                            {
                                this.IdentDictionaryFacade.Add(foundStorage);
                            }
                        }
                    }

                    //if a local ident with one dimension should be created 
                    if (item.OriginalNamePath.Count() == 1 && !isArrayOrStruct && !IdentManagerInternalHelper.IsLocalConstantMember(item.Member))
                    {
                        IInterfaceAccess interfaceAccess = IdentNotificationHandler.TryToCloseUnspecifiedIdent(MyIdentManager, item.OriginalNamePath.First(), OperandScope.Internal, eventDispatcher) as IInterfaceAccess;

                        if (interfaceAccess != null)
                        {
                            interfaceAccesses.Add(interfaceAccess);
                        }
                    }

                    //Raise resolve for found identss that contain relevant welrator storage
                    foreach (IInterfaceAccess interfaceAccess in interfaceAccesses)
                    {
                        // Each access's reference update collects events in its own dispatcher,
                        // and these are appended after the events already queued.
                        IIdentEventDispatcher tempDispatcher = NotificationHelper.UpdateInternalReferences((IIdentPrivate)interfaceAccess, eventDispatcher, MyIdentManager);
                        eventDispatcher.AppendEvents(tempDispatcher);
                    }
                }
            }
        }

        /// <summary>
        ///   Called when interface elements have been deleted.
        ///   The affected interface accesses are marked as needing a symbol assignment.
        /// </summary>
        /// <param name="items">The items that have been deleted.</param>
        /// <param name="eventDispatcher">EventDispatcher</param> 
        /// <exception cref="System.ArgumentNullException">
        ///   <paramref name="items"/> is <see langword="null"/>.
        /// </exception>
        public void OnInterfaceItemDeleted(IList<INotificationProxyItem> items, IIdentEventDispatcher eventDispatcher)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            if (eventDispatcher == null)
            {
                throw new ArgumentNullException(nameof(eventDispatcher));
            }

            foreach (INotificationProxyItem item in items)
            {

                string welratorStorageKey = SimaticStorageTree.GetSimaticStorageTreeKey(item.OriginalNamePath, true);

                if (welratorStorageKey != null)
                {
                    var interfaceAccesses = IdentDictionaryFacade.GetPersistentInterfaceAccesses(welratorStorageKey, IdentTreeAccessMode.NodeAndChilds);

                    foreach (IIdentPrivate interfaceAccess in interfaceAccesses)
                    {

                        // Deleted members are not removed from the dictionary. Their accesses,
                        // including all children, are flagged so that a symbol can be assigned
                        // again.
                        interfaceAccess.IdentState = IdentStates.NeedsSymbolAssignment;

                        eventDispatcher.AddChangedIdent(interfaceAccess, NotificationType.New, IdentChangeTypes.General_NeedsSymbolAssignment);
                        // This is queued after the symbol-assignment event so that listeners also
                        // receive the access's extended change types.
                        eventDispatcher.AddChangedIdent(interfaceAccess, NotificationType.New, interfaceAccess.ExtendedChangeTypes);

                        IIdentEventDispatcher tempDispatcher = NotificationHelper.UpdateInternalReferences(interfaceAccess, eventDispatcher, MyIdentManager);
                        eventDispatcher.AppendEvents(tempDispatcher);
                    }
                }
            }
        }


        /// <summary>
        ///   Called when interface elements have been modified.
        ///   </summary> 
        /// <param name="items">
        ///   The modified items, each with the list of its change types.
        /// </param>
        /// <param name="eventDispatcher">EventDispatcher</param> 
        /// <exception cref="ArgumentNullException">
        ///   <paramref name="items"/> is <see langword="null"/>.
        /// </exception>
        public void OnInterfaceItemModified(IDictionary<INotificationProxyItem, IList<NotificationChangeTypes>> items, IIdentEventDispatcher eventDispatcher)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            if (eventDispatcher == null)
            {
                throw new ArgumentNullException(nameof(eventDispatcher));
            }

            foreach (KeyValuePair<INotificationProxyItem, IList<NotificationChangeTypes>> itemWithChanges in items)
            {
                INotificationProxyItem notificationProxyItem = itemWithChanges.Key;
                HandeChangedNotification(notificationProxyItem, itemWithChanges.Value, eventDispatcher);
            }
        }

        /// <summary>
        /// Handes the changed notification.
        /// </summary>
        /// <param name="notificationProxyItem">The notification proxy item.</param>
        /// <param name="changes">The changes.</param>
        /// <param name="eventDispatcher">The event dispatcher.</param>
        private void HandeChangedNotification(INotificationProxyItem notificationProxyItem, IList<NotificationChangeTypes> changes, IIdentEventDispatcher eventDispatcher)
        {
            // This is a flag test on the item's own Changes value, not on the changes list that is
            // passed in.
            bool isNameChanged = (notificationProxyItem.Changes & BlockInterfaceChangeType.ItemIdentifier) == BlockInterfaceChangeType.ItemIdentifier;
            string welratorStorageOldKey = SimaticStorageTree.GetSimaticStorageTreeKey(notificationProxyItem.OriginalNamePath, true);
            //determine welrator storage via identifiers (access objects)

            if (welratorStorageOldKey == null)
            {
                return;
            }

            //section only important when a rename was performed
            string welratorStorageNewKey = welratorStorageOldKey;
            if (isNameChanged)
            {
                // A null key means the new name path has no storage key. In that case nothing more
                // is done for this item, not even the non-rename changes.
                welratorStorageNewKey = HandleNameChangedNotification(notificationProxyItem, welratorStorageOldKey, eventDispatcher);
                if (welratorStorageNewKey == null)
                {
                    return;
                }
            }

            // Both follow-up steps use the new key, because any rename has already re-filed the
            // entries under it.
            HandleChangeNotificationForWelratorStorages(welratorStorageNewKey, eventDispatcher);
            HandleChangeNotificationForInterfaceAccesses(notificationProxyItem, changes, welratorStorageNewKey, eventDispatcher);
        }

        /// <summary>
        /// Handes the name changed notification.
        /// </summary>
        /// <param name="notificationProxyItem">The notification proxy item.</param>
        /// <param name="oldPath">The old path.</param>
        /// <param name="eventDispatcher">The event dispatcher.</param>
        /// <returns>new storage path</returns>
        private string HandleNameChangedNotification(INotificationProxyItem notificationProxyItem, string oldPath, IIdentEventDispatcher eventDispatcher)
        {
            string[] newPathNames = notificationProxyItem.OriginalNamePath.ToArray();
            // Renames carry only the member's new name, so only the last path element changes. A
            // path "a.b.c" whose last member becomes "x" yields "a.b.x"; all parent names are kept
            // as they are in OriginalNamePath.
            newPathNames[newPathNames.GetLength(0) - 1] = notificationProxyItem.Member.Name;

            string newPath = SimaticStorageTree.GetSimaticStorageTreeKey(newPathNames, true);
            if (newPath == null)
            {
                return null;
            }

            //Handle interfaceAccesses
            foreach (IInterfaceAccess interfaceAccess in this.IdentDictionaryFacade.GetPersistentInterfaceAccesses(oldPath, IdentTreeAccessMode.NodeAndChilds))
            {
                HandleNameChangedNotificationForInterfaceAccess(interfaceAccess, newPathNames, eventDispatcher);
            }

            //Handle unspec idents
            HandleNameChangedNotificationForUnspecIdent(notificationProxyItem, newPathNames, newPath, eventDispatcher);
            return newPath;
        }

        /// <summary>
        /// Handles the name changed notification for interface access.
        /// </summary>
        /// <param name="interfaceAccess">The interface access.</param>
        /// <param name="newPathNames">The new path names.</param>
        /// <param name="eventDispatcher">The event dispatcher.</param>
        private void HandleNameChangedNotificationForInterfaceAccess(IInterfaceAccess interfaceAccess, string[] newPathNames, IIdentEventDispatcher eventDispatcher)
        {
            //interface accesses will be deleted, they will be recognized by the parser that checks the notification
            if (interfaceAccess.IdentState.HasFlag(IdentStates.NeedsSymbolAssignment))
            {
                return;
            }

            //add explicit notification before changes are done on ident
            this.IdentDictionaryFacade.Remove(interfaceAccess);

            //change all elements of the path
            for (int i = 0; i < newPathNames.Length; i++)
            {
                ((AccessObject)interfaceAccess.BaseAccessObjects[i]).Name = newPathNames[i];
            }

            ((IWelratorStoragePrivate)interfaceAccess).AccessObjects = interfaceAccess.AccessObjects;


            eventDispatcher.AddChangedIdent(interfaceAccess, NotificationType.New, IdentChangeTypes.NameChanged);
            eventDispatcher.AddChangedIdent(interfaceAccess, NotificationType.New, ((IIdentPrivate)interfaceAccess).ExtendedChangeTypes | ExtendedIdentChangeTypes.PathChanged);

            PathElement[] newStructurePath = IdentManagerStaticHelper.AccessObjects2PathElements(interfaceAccess.AccessObjects);

            // The rename can give this access the same structure path as an ident that already
            // exists. The existing one is merged into it so only one entry remains for that path.
            IIdent foundIdent = ((IIdentManager)this.MyIdentManager).FindIdentByStructurePath(newStructurePath, interfaceAccess.Scope, interfaceAccess.AccessModifier, false, SimpleAccessModifier.Undefined);

            //Merge identical ident
            if (foundIdent != null)
            {
                ((IIdentPrivate)interfaceAccess).MergeIdent(foundIdent, new List<IIdent>(), true, true);
                eventDispatcher.AddMergedIdents(foundIdent, interfaceAccess, NotificationType.New);
            }

            // The entry is always added again at the end, whether or not a merge happened, because
            // it was removed before the rename.
            this.IdentDictionaryFacade.Add(interfaceAccess);
        }

        /// <summary>
        /// Handles the name changed notification for unspec ident.
        /// </summary>
        /// <param name="notificationProxyItem">The notification proxy item.</param>
        /// <param name="newPathNames">The new path names.</param>
        /// <param name="newPath">The new path.</param>
        /// <param name="eventDispatcher">The event dispatcher.</param>
        private void HandleNameChangedNotificationForUnspecIdent(INotificationProxyItem notificationProxyItem, string[] newPathNames, string newPath, IIdentEventDispatcher eventDispatcher)
        {
            // Only a top-level, non-constant member can match a basic ident of the same name in
            // the internal scope.
            if (newPathNames.Length == 1 && !IdentManagerInternalHelper.IsLocalConstantMember(notificationProxyItem.Member))
            {
                IIdent newIdent = this.MyIdentManager.GetBasicIdentByName(newPathNames[0], OperandScope.Internal);

                if (newIdent != null)
                {
                    // An existing access whose elements have no ref id indices is preferred as the
                    // merge target. Only if there is none is a new ident created.
                    IInterfaceAccess foundIdent = this.GetInterfaceAccessForMerge(newPath);

                    if (foundIdent != null)
                    {
                        ((IIdentPrivate)foundIdent).MergeIdent(newIdent, new List<IIdent>(), true, true);
                        eventDispatcher.AddMergedIdents(newIdent, foundIdent, NotificationType.New);
                    }
                    else
                    {
                        // The basic ident is removed before its replacement is created, and it is
                        // added back only if creation fails. This way it is never lost from the
                        // dictionary.
                        this.IdentDictionaryFacade.Remove(newIdent);
                        using (this.MyIdentManager.Transaction())
                        {
                            //first object is good enough as we need any XRef location (all interface members are single located)
                            CrossRefLocation originalXRefLocation = newIdent.Locations.First();

                            IInterfaceAccess newVarDependsIdent = this.MyIdentManager.MyIdentFactory.Impl.CreateIdentInternal(originalXRefLocation, newIdent.Name, newIdent.Scope, AccessModifier.Default, false) as IInterfaceAccess;

                            if (newVarDependsIdent != null)
                            {
                                this.MyIdentManager.ExternalXRefLocationManager.AddLocation(newVarDependsIdent, originalXRefLocation);
                                ((IIdentPrivate)newVarDependsIdent).MergeIdent(newIdent, new List<IIdent>(), true, true);
                                eventDispatcher.AddMergedIdents(newIdent, newVarDependsIdent, NotificationType.New);
                            }
                            else
                            {
                                this.IdentDictionaryFacade.Add(newIdent);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        ///   Handles the change notification for welrator storages.
        /// </summary>
        /// <param name="newPath">The new path.</param>
        /// <param name="eventDispatcher">The event dispatcher.</param>
        private void HandleChangeNotificationForWelratorStorages(string newPath, IIdentEventDispatcher eventDispatcher)
        {
            foreach (ISimaticStorage ident in this.IdentDictionaryFacade.GetPersistentSimaticStorages(newPath, IdentTreeAccessMode.NodeAndChilds))
            {
                // Storages are merged into an interface access with the same length, access
                // modifier and ref id indices, if there is one. Otherwise they are recreated as
                // interface idents.
                IInterfaceAccess foundIdent = this.GetInterfaceAccessForMerge(ident);

                if (foundIdent != null)
                {
                    ((IIdentPrivate)foundIdent).MergeIdent(ident, new List<IIdent>(), true, true);
                    eventDispatcher.AddMergedIdents(ident, foundIdent, NotificationType.New);
                }
                else
                {
                    // The storage is removed before it is recreated and added back only if
                    // creation fails. This matches the handling in OnInterfaceItemCreated.
                    this.IdentDictionaryFacade.Remove(ident);

                    // first object is good enough as we need any XRef location (all interface members are single located)
                    using (this.MyIdentManager.Transaction())
                    {
                        // First throws when a storage has no location, so every storage handled
                        // here must have at least one.
                        CrossRefLocation originalXRefLocation = ident.Locations.First();

                        PathElement[] returnLocationList = IdentManagerStaticHelper.AccessObjects2PathElements(ident.BaseAccessObjects);

                        // create a new  interface ident
                        IInterfaceAccess interfaceAccessNew = this.MyIdentManager.MyIdentFactory.Impl.CreateStorageFromStructurePathInternal(originalXRefLocation, returnLocationList, OperandScope.Internal, ident.AccessModifier, SimpleAccessModifier.Undefined) as IInterfaceAccess;

                        if (interfaceAccessNew != null)
                        {
                            //add the location to the new (temp) ident
                            this.MyIdentManager.ExternalXRefLocationManager.AddLocation(interfaceAccessNew, originalXRefLocation);

                            // and merge into the new one, replaces all references
                            ((IIdentPrivate)interfaceAccessNew).MergeIdent(ident, new List<IIdent>(), true, true);

                            // register it for later notification, after the current one
                            eventDispatcher.AddMergedIdents(ident, interfaceAccessNew, NotificationType.New);

                        }
                        else
                        {
                            this.IdentDictionaryFacade.Add(ident);
                        }
                    }
                }
            }
        }

        private void HandleChangeNotificationForInterfaceAccesses(INotificationProxyItem notificationProxyItem, IList<NotificationChangeTypes> changes, string newPath, IIdentEventDispatcher eventDispatcher)
        {
            bool IsArrayOrStruct = notificationProxyItem.MemberContainer.ChildrenCount > 0;
            IList<IInterfaceAccess> interfaceAccesses = this.IdentDictionaryFacade.GetPersistentInterfaceAccesses(newPath, IsArrayOrStruct ? IdentTreeAccessMode.NodeAndChilds : IdentTreeAccessMode.NodeOnly);

            //determin changed child objects & clean deprecated Ident Keys
            bool childObjectChanged = DeterminChangedChildObjects(notificationProxyItem, IsArrayOrStruct, newPath, ref interfaceAccesses);

            foreach (IIdentPrivate interfaceAccess in interfaceAccesses)
            {
                // Accesses already marked deleted, for example by an earlier merge, are skipped.
                // They receive no adaptation and no events.
                if (!interfaceAccess.IsDeleted)
                {
                    if (childObjectChanged)
                    {
                        //Delete the ids paths of dependend idents to force rebuild of the key tree
                        ((IWelratorStoragePrivate)interfaceAccess).SetIdPath(null);
                    }

                    interfaceAccess.AdaptTriggeredByEvent(changes, eventDispatcher);

                    // bring the reference(s) in the ST code up to date
                    IIdentEventDispatcher tempDispatcher = NotificationHelper.UpdateInternalReferences(interfaceAccess, eventDispatcher, MyIdentManager);
                    eventDispatcher.AppendEvents(tempDispatcher);
                }
            }
        }

        /// <summary>
        /// been aware when ref ids change the idents that are deepend on these ids should become state Merged if a local child is changed that will lead to this lead to execption while Translate(ToolsToGenerate) notification an updating of the ids is required to assure consitenty to the databaseitem
        /// </summary>
        /// <param name="notificationProxyItem">The notification proxy item.</param>
        /// <param name="deep">if set to <c>true</c> [deep].</param>
        /// <param name="newPath">The new path.</param>
        /// <param name="interfaceAccesses">The interface accesses.</param>
        /// <returns></returns>
        private bool DeterminChangedChildObjects(INotificationProxyItem notificationProxyItem, bool deep, string newPath, ref IList<IInterfaceAccess> interfaceAccesses)
        {
            bool hasChildrenChanged = (notificationProxyItem.Changes & BlockInterfaceChangeType.ItemCollection) == BlockInterfaceChangeType.ItemCollection;

            bool hasChildObjectChanged = false;

            /*the number of interface acces objects needs to be increased
            (in a correct order)
            target: a[0].b[0].c[0].d[0].e ells to a[0].b[0].c[0].d{_new2}[0].e
                    a[0].b[0].c[0].d[0].e         a[0].b[0].c[0].d{_new2}[0].e
                    a[0].b[0].c[0]._new1[0].d               a[0].b[0].c[0]._new1[0].d
                    a[0].b[0].c[0]._new1[0]                 a[0].b[0].c[0]._new1[0]
                    a[0].b[0].c[0]                          a[0].b[0].c[0]
                    ...other objects remain unchanged       ...other objects remain unchanged
            */
            if (hasChildrenChanged
                   && (notificationProxyItem.Changes & BlockInterfaceChangeType.FirstItemMoved) != BlockInterfaceChangeType.FirstItemMoved)
            {
                int objectCount;
                IList<IInterfaceAccess> possibleInterfaceAccess;
                //get information from the database
                if (deep)
                {
                    objectCount = IdentDictionaryFacade.GetPersistentInterfaceAccesses(newPath, IdentTreeAccessMode.NodeOnly).Count;
                    possibleInterfaceAccess = interfaceAccesses;
                }
                else
                {
                    objectCount = interfaceAccesses.Count;
                    possibleInterfaceAccess = IdentDictionaryFacade.GetPersistentInterfaceAccesses(newPath, IdentTreeAccessMode.NodeAndChilds);
                }

                if (possibleInterfaceAccess.Count > objectCount)
                {
                    //replace list with new information
                    interfaceAccesses = possibleInterfaceAccess;
                    hasChildObjectChanged = true;
                }
            }
            return hasChildObjectChanged;
        }

        /// <summary>
        /// Gets the ident for merge.
        /// </summary>
        /// <param name="ident">The ident.</param>
        /// <returns></returns>
        private IInterfaceAccess GetInterfaceAccessForMerge(ISimaticStorage ident)
        {
            IInterfaceAccess foundIdent = null;
            // A null key means there is nothing to compare against, so no merge target exists.
            string foundIdentKey = SimaticStorageTree.GetSimaticStorageTreeKey(ident);
            if (foundIdentKey == null)
            {
                return null;
            }

            foreach (IInterfaceAccess existingIdent in IdentDictionaryFacade.GetPersistentInterfaceAccesses(foundIdentKey, IdentTreeAccessMode.NodeOnly))
            {
                // check count and access mode
                if (existingIdent.AccessObjects.Length == ident.BaseAccessObjects.Length
                    && existingIdent.AccessModifier == ident.AccessModifier)
                {
                    bool equal = true;
                    for (int i = 0; i < ident.BaseAccessObjects.Length; i++)
                    {
                        IBaseAccessObject localBaseAccessObject = ident.BaseAccessObjects[i];
                        IBaseAccessObject baseAccessObject = existingIdent.BaseAccessObjects[i];
                        if (localBaseAccessObject.RefIdIndices.Length != baseAccessObject.RefIdIndices.Length)
                        {
                            equal = false;
                            break;
                        }
                        // check RefIndices
                        for (int j = 0; j < localBaseAccessObject.RefIdIndices.Length; j++)
                        {
                            if (localBaseAccessObject.RefIdIndices[j] != baseAccessObject.RefIdIndices[j])
                            {
                                equal = false;
                                break;
                            }
                        }
                        if (equal == false)
                        {
                            break;
                        }
                    }

                    if (equal == true)
                    {
                        foundIdent = existingIdent;
                        break;
                    }
                }
            }

            return foundIdent;
        }

        /// <summary>
        /// Gets the ident for merge.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        private IInterfaceAccess GetInterfaceAccessForMerge(string path)
        {
            IInterfaceAccess foundIdent = null;

            if (path != null)
            {
                foreach (IInterfaceAccess existingIdent in IdentDictionaryFacade.GetPersistentInterfaceAccesses(path, IdentTreeAccessMode.NodeOnly))
                {
                    bool equal = true;
                    // The first access whose elements carry no ref id indices at all is taken. A
                    // null path, or no such access, gives null.
                    foreach (IBaseAccessObject accessObject in existingIdent.AccessObjects)
                    {
                        // check RefIndices
                        if (accessObject.RefIdIndices.Length != 0)
                        {
                            equal = false;
                            break;
                        }
                    }

                    if (equal == true)
                    {
                        foundIdent = existingIdent;
                        break;
                    }
                }
            }
            return foundIdent;
        }

        #endregion
    }
}
