/*
 * Reacts to tag creation, deletion and modification notifications by finding the idents that
 * reference, or could now reference, each tag and then relinking, merging, revalidating and
 * adapting them. Creation is turned into a modification: each new tag is paired with Name and/or
 * Address change types and passed to OnTagModified. Modification gathers, per tag, the accesses
 * already linked to it plus candidates matched by name or by address, and merges them into
 * SimpleAccesses keyed by CompleteModifier. It then revalidates tag links and adapts the collected
 * accesses while facade checks are suspended. Deletion finds the accesses linked by tag name,
 * recomputes their state and either relinks them or reports change events, all through the ident
 * manager's active event dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.SplTags;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Tags.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.Extensions;
using Siemens.Welrator.PlcLanguages.IdentManager;
using ITagService = Siemens.Welrator.Lang.Tags.DOLExternal.ITagService;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Handler
{
    /// <summary>
    /// Holds no state of its own beyond the two references set in the constructor; every handler
    /// call works on the ident manager and ident dictionary given there, so one instance serves any
    /// number of notifications.
    /// </summary>
    sealed internal class IdentNotificationHandler_ForTags
    {
        #region Properties

        /// <summary>
        /// Provides access to the <see cref="IIdentManagerPrivate"/> which initialized this handler.
        /// You should use this property for accessing the parent object,
        /// so that this class knows on what <see cref="IIdentManagerPrivate"/> instance to work on.
        /// </summary>
        private IIdentManagerPrivate MyIdentManager { get; }

        /// <summary>
        /// Provides access to the <see cref="IIdentAdministrationFacade"/> of the calling <see cref="IIdentManagerPrivate"/>.
        /// You should use this property for accessing the ident dictionary,
        /// so that this class knows on what <see cref="IIdentAdministrationFacade"/> instance to work on.
        /// </summary>
        private IIdentAdministrationFacade IdentDictionaryFacade { get; }
        #endregion

        private IIdentEventDispatcher GetActiveEventDispatcher()
        {
            // Read anew on every call; each handler reads it once into a local, so all events of
            // one notification are collected by the same dispatcher.
            return MyIdentManager.ActiveEventDispatcher;
        }
        #region Constructor
        /// <summary>
        /// Initializes a new <see cref="IdentNotificationHandler_ForTags"/> instance.
        /// </summary>
        /// <param name="myIdentManager">Provides access to the parent <see cref="IIdentManagerPrivate"/> instance.</param>
        /// <param name="identDictionaryFacade">Provides access to the corresponding <see cref="IIdentAdministrationFacade"/> instance.</param>
        /// <exception cref="ArgumentNullException">Is thrown when at least one argument is <code>null</code>.</exception>
        public IdentNotificationHandler_ForTags(IIdentManagerPrivate myIdentManager, IIdentAdministrationFacade identDictionaryFacade)
        {
            // Both references are checked before either is stored, so a failed construction never
            // yields an instance with only one of them set.
            if (myIdentManager == null)
            {
                throw new ArgumentNullException("myIdentManager");
            }

            if (identDictionaryFacade == null)
            {
                throw new ArgumentNullException("identDictionaryFacade");
            }

            MyIdentManager = myIdentManager;
            IdentDictionaryFacade = identDictionaryFacade;
        }
        #endregion

        #region General Core Object Notification Handling

        /// <summary>
        /// Method to handle creation of one or more <see cref="ICoreObject"/>s.
        /// </summary>
        /// <param name="objects">A list containing a list of changed <see cref="ICoreObject"/>s and their changeType.</param>
        public void OnTagCreated(IList<ICoreObject> objects)
        {
            // Maps each created tag to the properties it already carries; a tag with neither a
            // name nor a logical address gets no entry and so triggers nothing.
            var foundTags = new PEDictionary<IImTag, IList<NotificationChangeTypes>>();
            ITagService tagService = null;

            foreach (var changedCoreObject in objects)
            {
                // The tag service is fetched on the first object and reused for the rest, so an
                // empty list never touches the tag service subsystem.
                if (tagService == null)
                {
                    tagService = MyIdentManager.MyIdentFactory.TagServiceSubsystem.GetSplTagService();
                }
                var tag = ImTagFactory.GetImTag(changedCoreObject, tagService);
                var changedProperties = new List<NotificationChangeTypes>();

                // For example, a new tag with the name "Motor" and an empty logical address yields
                // just [Name]; with both set it yields [Name, Address].
                if (!string.IsNullOrEmpty(tag.Name))
                {
                    changedProperties.Add(NotificationChangeTypes.Name);
                }

                if (!string.IsNullOrEmpty(tag.LogicalAddress))
                {
                    changedProperties.Add(NotificationChangeTypes.Address);
                }

                if (changedProperties.Count != 0)
                {
                    foundTags.Add(tag, changedProperties);
                }
            }

            // Creation is handled as a modification of the listed properties, so existing idents
            // without a tag can be picked up by the new tag's name or address; with no entries
            // nothing is called.
            if (foundTags.Count != 0)
            {
                OnTagModified(foundTags);
            }
        }

        /// <summary>
        /// Method to handle deletion of one or more <see cref="ICoreObject"/>s.
        /// </summary>
        /// <param name="objects">A list containing a list of changed <see cref="ICoreObject"/>s.</param>
        public void OnTagDeleted(IList<ICoreObject> objects)
        {
            // Fetched once per notification and reused for every deleted object.
            var simpleAccesses = IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(ISimpleAccess), true);
            var activeEventDispatcher = GetActiveEventDispatcher();
            var tagService = MyIdentManager.MyIdentFactory.TagServiceSubsystem.GetSplTagService();

            foreach (var deletedTagObj in objects)
            {
                // Only accesses whose TagRef is a TRef and whose TagName equals the deleted
                // object's core attribute name are returned, so the match is by name, not by
                // object identity.
                foreach (var relatedIdent in GetIdentsForDeletedTag(deletedTagObj, simpleAccesses))
                {
                    // The state for a deleted tag is set and the IdPath cleared before the tag
                    // link is validated, so validation sees the access without its old path.
                    relatedIdent.IdentState = relatedIdent.GetIdentStateAfterTagDeletion();
                    relatedIdent.IdPath = null;

                    // The ImTag is built again for each related access from the same deleted core
                    // object.
                    var imTag = ImTagFactory.GetImTag(deletedTagObj, tagService);
                    var res = relatedIdent.Strategy.ValidateTagLink(imTag);
                    var extRes = (ExtendedIdentChangeTypes)relatedIdent.Strategy.ValidateTagLink(imTag);

                    //IdentStateChanged-event only if IdentState would change. Otherwise only generic changed event.
                    if (res != IdentChangeTypes.None)
                    {
                        relatedIdent.IdentState = relatedIdent.TempIdentState;
                    }

                    var wasItRelinked = false;
                    // A relink to another tag is tried only when validation reports that the I/O
                    // may have changed; a non-zero MergedIdentRefId means the access was merged
                    // into another ident and raises no events of its own.
                    if ((res & IdentChangeTypes.IoPotentiallyChanged) == IdentChangeTypes.IoPotentiallyChanged)
                    {
                        // try relink to AS
                        var mergedIdentRefId = relatedIdent.Strategy.RelinkToTag(activeEventDispatcher).MergedIdentRefId;
                        if (mergedIdentRefId != 0)
                        {
                            wasItRelinked = true;
                        }
                    }

                    if (!wasItRelinked)
                    {
                        // For an access that is not relinked, name and address changes are always
                        // reported together with whatever validation returned, and the extended
                        // change types follow in a second event.
                        activeEventDispatcher.AddChangedIdent(relatedIdent, NotificationType.CoreObject,
                                                              res | (IdentChangeTypes.NameChanged | IdentChangeTypes.AddressChanged));
                        activeEventDispatcher.AddChangedIdent(relatedIdent, NotificationType.CoreObject,
                                                              extRes | relatedIdent.ExtendedChangeTypes);

                        //updates the other Idents belonging to the ManagedBy-Ident
                        //Attention: Checks are contraproductive here since the Ident is deleted already.
                        //You cannot expect that it is still in the IdentManager.
                        var eventDispatcher = NotificationHelper.UpdateInternalReferences(relatedIdent, activeEventDispatcher, MyIdentManager);
                        // Events produced while updating the referenced idents are appended to the
                        // active dispatcher so they are raised with this notification.
                        activeEventDispatcher.AppendEvents(eventDispatcher);
                    }
                }
            }
        }

        /// <summary>
        /// Method to handle creation and modification of one or more <see cref="ICoreObject"/>s.
        /// </summary>
        /// <param name="objects">A list containing a list of changed <see cref="ICoreObject"/>s and their changeTypes.</param>
        public void OnTagModified(IDictionary<IImTag, IList<NotificationChangeTypes>> objects)
        {
            // This enumerator is reused for the related-ident lookup and the address scan of every
            // tag in the notification.
            var simpleAccesses = IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(ISimpleAccess), false);
            var activeEventDispatcher = GetActiveEventDispatcher();

            // Collects every access to adapt across all tags, each with the change types of the
            // first tag that contributed it.
            var adaptIdent = new PEDictionary<SimpleAccess, IList<NotificationChangeTypes>>();
            foreach (var obj in objects)
            {
                var tag = obj.Key;
                var coreTag = tag.StorageObject;
                // Keyed by CompleteModifier, so at most one SimpleAccess per modifier survives for
                // this tag: a later access with the same modifier is merged into the first one
                // registered.
                var updateObjects = new PEDictionary<string, SimpleAccess>();
                var idents = GetRelatedIdentsForTag(coreTag, simpleAccesses);
                foreach (var iden in idents)
                {
                    var identCompleteModifier = iden.CompleteModifier;
                    if (updateObjects.ContainsKey(identCompleteModifier))
                    {
                        updateObjects[identCompleteModifier].MergeIdent(iden, activeEventDispatcher);
                    }
                    else
                    {
                        updateObjects.Add(identCompleteModifier, iden);
                    }
                }

                // All structured tag accesses get their external link synchronized before the
                // lookup so their TagRef is current when compared with this tag; this runs again
                // for each tag in the notification.
                var allStructIdents = IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(IStructuredTagAccess), false);
                foreach (var sstID in allStructIdents)
                {
                    MyIdentManager.StorageManager.SynchronizeExternalLinkOfIdent(sstID, false);
                }
                // Structured accesses linked to this tag are keyed by their symbolic ident string
                // instead of by CompleteModifier.
                foreach (var relatedSstId in GetRelatedIdentsForTag(obj.Key.StorageObject, allStructIdents))
                {
                    updateObjects.Add(relatedSstId.GetSymbolicIdentString(), relatedSstId);
                }

                // Each change type builds its own candidate list of idents that may now belong to
                // this tag; duplicates across change types are resolved later through
                // updateObjects.
                foreach (var changeType in obj.Value)
                {
                    var allPotentialIdents = new List<Ident>();
                    Ident potentialIdentInContext;
                    switch (changeType)
                    {
                        case NotificationChangeTypes.Name:
                            // For a name change the candidates are a global basic ident with the
                            // tag's name, a SimpleAccess with that name not already linked to the
                            // tag, storages whose first access object has that name, and
                            // structured tag accesses with that first name and no core object
                            // behind them.
                            potentialIdentInContext = MyIdentManager.GetBasicIdentByName(tag.Name, OperandScope.Global) as Ident;
                            if (potentialIdentInContext != null)
                            {
                                allPotentialIdents.Add(potentialIdentInContext);
                            }

                            var potentialAccInCont = MyIdentManager.GetIdentOfTypeByName(typeof(ISimpleAccess), tag.Name) as SimpleAccess;
                            if (potentialAccInCont != null && !idents.Contains(potentialAccInCont))
                            {
                                allPotentialIdents.Add(potentialAccInCont);
                            }

                            allPotentialIdents.AddRange(GetWelratorStoragesByFirstAccObjName(tag.Name));
                            allPotentialIdents.AddRange(GetUnlinkedStructuredTagAccessesByFirstAccObjName(tag.Name));
                            break;

                        case NotificationChangeTypes.Address:
                        case NotificationChangeTypes.Type:
                            // Storages matching the tag name are candidates for both address and
                            // type changes.
                            var matchingWelratorStorages = new List<Ident>(GetWelratorStoragesByFirstAccObjName(tag.Name));
                            allPotentialIdents.AddRange(matchingWelratorStorages);

                            // The address scan runs for every address change, but for a type
                            // change only when the ident manager strategy is OPCLike.
                            if (changeType != NotificationChangeTypes.Type ||
                                MyIdentManager.StrategyProvider.IdentManagerStrategy ==
                                                 IdentManagerStrategies.OPCLike)
                            {
                                var bitAddress = tag.Address.BitAddress;
                                var byteAddress = tag.Address.ByteAddress;
                                var range = tag.Address.Range;
                                var width = tag.Address.Width;
                                // Counter and timer tags are compared with Ld width whatever width
                                // the tag itself reports.
                                if (range == OperandRange.Counter || range == OperandRange.Timer)
                                {
                                    width = OperandWidth.Ld;
                                }

                                // Range, byte address and bit address are combined into one
                                // absolute value that is compared with each access's AbsOffset.
                                var addressValue = IdentManagerStaticHelper.GetAddress(range.ToModelOperandRange(), byteAddress, bitAddress);

                                var idents2 = simpleAccesses.ToList();
                                foreach (SimpleAccess ident in idents2)
                                {
                                    // Only unnamed accesses in the same range that are already
                                    // created and have no tag link qualify as address candidates.
                                    if (string.IsNullOrEmpty(ident.Name) && ident.Range == range && ident.IdentState != IdentStates.NOT_YET_CREATED && ident.TagRef == null)
                                    {
                                        // A structured tag accepts any access at or beyond its
                                        // start; a plain tag needs the exact offset and width. For
                                        // a structured tag starting at offset A, accesses at A and
                                        // A+8 stay candidates while one at A-1 is skipped.
                                        if (tag.IsStructured)
                                        {
                                            if (ident.AbsOffset < addressValue)
                                            {
                                                continue;
                                            }
                                        }
                                        else
                                        {
                                            if (ident.AbsOffset != addressValue || ident.Width != width)
                                            {
                                                continue;
                                            }
                                        }

                                        // The access's strategy makes the final decision, from the
                                        // tag's validity, whether a link to this tag may be added.
                                        var identState = tag.IsTagValid();
                                        if (ident.Strategy.LinkToTagCanBeAdded(identState))
                                        {
                                            allPotentialIdents.Add(ident);
                                        }
                                    }
                                }
                            }
                            break;
                    }

                    if (allPotentialIdents.Count != 0)
                    {
                        foreach (var potentialIdent in allPotentialIdents)
                        {
                            var type = potentialIdent.GetType();
                            // The exact runtime type is compared, so subclasses of WelratorStorage
                            // or Ident fall through to the relink branch.
                            if (type == typeof(SimaticStorage))
                            {
                                // The storage is taken out of the dictionary first and is put back
                                // only if no SimpleAccess can be created from its structure path.
                                var potentialSimStorage = potentialIdent as SimaticStorage;
                                IdentDictionaryFacade.Remove(potentialSimStorage);

                                // The creation runs inside a transaction; leaving the block
                                // through continue still disposes it.
                                using (MyIdentManager.Transaction())
                                {
                                    var accObjects = potentialSimStorage.AccessObjects;
                                    var pathElements = IdentManagerStaticHelper.AccessObjects2PathElements(accObjects);
                                    // The new access is created at the storage's first location,
                                    // so the storage must have at least one location.
                                    var loc = potentialSimStorage.Locations.First();

                                    var merg = MyIdentManager.MyIdentFactory.Impl.CreateStorageFromStructurePathInternal(loc, pathElements, potentialSimStorage.Scope, potentialSimStorage.AccessModifier, SimpleAccessModifier.None) as SimpleAccess;
                                    if (merg != null)
                                    {
                                        MyIdentManager.ExternalXRefLocationManager.AddLocation(merg, loc);
                                        // The old storage is merged into the newly created access,
                                        // which takes its place.
                                        merg.MergeIdent(potentialSimStorage);

                                        var sInOtherContext = merg as StructuredTagAccess;
                                        if (sInOtherContext == null)
                                        {
                                            var completeModifiedName = merg.CompleteModifier;

                                            // If no access with this modifier is registered yet
                                            // for the tag, the new one is registered and reported
                                            // as the merge target of the storage.
                                            if (!updateObjects.ContainsKey(completeModifiedName))
                                            {
                                                updateObjects.Add(completeModifiedName, merg);
                                                activeEventDispatcher.AddMergedIdents(potentialSimStorage, merg, NotificationType.CoreObject);
                                                continue;
                                            }
                                            var relatedSimpleAccess = updateObjects[completeModifiedName];
                                            // If the registered access already is the new one
                                            // there is nothing left to merge; otherwise the new
                                            // access is merged into the registered one, which
                                            // becomes the reported target.
                                            if (relatedSimpleAccess.Equals(merg))
                                            {
                                                continue;
                                            }

                                            relatedSimpleAccess.MergeIdent(merg);
                                            activeEventDispatcher.AddMergedIdents(potentialSimStorage, relatedSimpleAccess, NotificationType.CoreObject);
                                        }
                                        else
                                        {
                                            // A structured result is registered for adaptation
                                            // only when tag service notifications are enabled, but
                                            // the merge is reported in both cases.
                                            if (FeatureIdentManager.IsUseTagServiceNotificationsEnabled())
                                            {
                                                updateObjects.Add(merg.GetSymbolicIdentString(), merg);
                                            }

                                            //notify about mergered idents, even if it is in a structured Ident
                                            activeEventDispatcher.AddMergedIdents(potentialSimStorage, merg, NotificationType.CoreObject);
                                        }
                                        continue;
                                    }
                                    // Reached only when creation gave no SimpleAccess, so the
                                    // storage is restored to the dictionary unchanged.
                                    IdentDictionaryFacade.Add(potentialSimStorage);
                                }
                            }
                            else if (type == typeof(Ident))
                            {
                                // A candidate of exact type Ident is replaced the same way, by a
                                // SimpleAccess created from its name and scope at its first
                                // location.
                                IdentDictionaryFacade.Remove(potentialIdent);

                                using (MyIdentManager.Transaction())
                                {
                                    var loc = potentialIdent.Locations.First();
                                    var merg = MyIdentManager.MyIdentFactory.Impl.CreateIdentInternal(loc, potentialIdent.Name, potentialIdent.Scope, AccessModifier.None, false) as SimpleAccess;
                                    if (merg != null)
                                    {
                                        MyIdentManager.ExternalXRefLocationManager.AddLocation(merg, loc);
                                        merg.MergeIdent(potentialIdent);
                                        var completeModifiedName = merg.CompleteModifier;

                                        if (!updateObjects.ContainsKey(completeModifiedName))
                                        {
                                            updateObjects.Add(completeModifiedName, merg);

                                            activeEventDispatcher.AddMergedIdents(potentialIdent, merg, NotificationType.CoreObject);
                                            continue;
                                        }

                                        var relatedSimpleAccess = updateObjects[completeModifiedName];
                                        if (relatedSimpleAccess.Equals(merg))
                                        {
                                            continue;
                                        }

                                        relatedSimpleAccess.MergeIdent(merg);
                                        activeEventDispatcher.AddMergedIdents(potentialIdent, relatedSimpleAccess, NotificationType.CoreObject);
                                        continue;


                                    }
                                    // Creation gave no SimpleAccess, so the original ident is
                                    // restored to the dictionary.
                                    IdentDictionaryFacade.Add(potentialIdent);
                                }
                            }
                            else
                            {
                                // Every other candidate is taken as an existing SimpleAccess and
                                // is first offered to a structured tag at its own address; a
                                // successful relink needs nothing further here.
                                var toBeTagRelinkedIdent = potentialIdent as SimpleAccess;
                                var completeModifierName = toBeTagRelinkedIdent.CompleteModifier;
                                //Try to link it to the structured tag, create the SSTA and we don't need to relink stuff
                                var res = TryRelink(toBeTagRelinkedIdent, activeEventDispatcher);
                                if (!res.Item1) //failed to do tag relinking
                                {
                                    // After a failed structured relink the access is linked to
                                    // this tag only if the lookup found this very tag or the
                                    // access has a name; an unnamed access whose address resolves
                                    // to some other tag is left as it is.
                                    if ((res.Item2.Tag != null && coreTag == res.Item2.Tag.StorageObject)
                                        || !string.IsNullOrEmpty(toBeTagRelinkedIdent.Name))
                                    {
                                        // A new modifier registers the access and points its
                                        // TagRef at this tag; for a modifier already taken by an
                                        // ident with a different RefId, the ident manager merges
                                        // the access into that ident.
                                        if (!updateObjects.ContainsKey(completeModifierName))
                                        {
                                            updateObjects.Add(completeModifierName, toBeTagRelinkedIdent);
                                            toBeTagRelinkedIdent.TagRef = coreTag;
                                        }
                                        else
                                        {
                                            var ident = updateObjects[completeModifierName];
                                            if (ident.RefId != toBeTagRelinkedIdent.RefId)
                                            {
                                                MyIdentManager.MergeIdents(ident, toBeTagRelinkedIdent);
                                                activeEventDispatcher.AddMergedIdents(toBeTagRelinkedIdent, ident, NotificationType.CoreObject);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // An access already collected for an earlier tag of this notification keeps that
                // tag's change types and is not added again.
                if (updateObjects.Count != 0)
                {
                    foreach (var updatedIdent in updateObjects.Values)
                    {
                        if (!adaptIdent.ContainsKey(updatedIdent))
                        {
                            adaptIdent.Add(updatedIdent, obj.Value);
                        }
                    }
                }
            }

            // Facade checks are suspended while links are revalidated and accesses adapted;
            // revalidation runs first so that accesses left without a tag are dropped from the
            // dictionary before adaptation.
            using (MyIdentManager.TemporarySuspendChecksOnFacade())
            {
                RevalidateTagLinks(adaptIdent, activeEventDispatcher, MyIdentManager.MyIdentFactory.TagServiceSubsystem.GetSplTagService());
                AdaptSimpleAccessIdents(adaptIdent, activeEventDispatcher);
            }
        }

        /// <summary>
        /// Lets each collected access adapt itself to the change types it was collected with, then
        /// appends the events from updating its internal references to the dispatcher; it runs
        /// after RevalidateTagLinks, so accesses that lost their tag there are no longer present.
        /// </summary>
        private void AdaptSimpleAccessIdents(IDictionary<SimpleAccess, IList<NotificationChangeTypes>> identsToAdapt, IIdentEventDispatcher eventDispatcher)
        {
            foreach (var idneToAdapt in identsToAdapt)
            {
                var sacc = idneToAdapt.Key;
                sacc.AdaptTriggeredByEvent(idneToAdapt.Value, eventDispatcher);
                var updatedEventDisp = NotificationHelper.UpdateInternalReferences(sacc, eventDispatcher, MyIdentManager);
                eventDispatcher.AppendEvents(updatedEventDisp);
            }
        }

        /// <summary>
        /// Re-validates the tag link of all the <see cref="SimpleAccess"/>es.
        /// </summary>
        /// <param name="identsToAdapt">The key of the dictionary contains the <see cref="SimpleAccess"/>es to adopt,
        /// the value of the dictionary contains the <see cref="NotificationChangeTypes"/>
        /// that indicates which properties of the <see cref="ICoreObject"/> have changed.</param>
        /// <param name="eventDispatcher">Collects the change events.</param>
        /// <param name="tagService">Provides access to the TagBLs.</param>
        private void RevalidateTagLinks(IDictionary<SimpleAccess, IList<NotificationChangeTypes>> identsToAdapt, IIdentEventDispatcher eventDispatcher, ITagService tagService)
        {
            // Accesses to drop are collected here and removed only after the loop, so the
            // dictionary is not changed while it is being enumerated.
            var removeObjects = new List<SimpleAccess>();
            foreach (var objectPair in identsToAdapt)
            {
                var currentObj = objectPair.Key;
                //Tag is not valid anymore, or address/type has changed
                var imTag = ImTagFactory.GetImTag(currentObj.TagRef, tagService);
                // Every collected access must resolve to a tag at this point; a null tag stops the
                // whole notification with an exception.
                if (imTag == null)
                {
                    throw new InvalidOperationException("blTag should not be null");
                }

                var tagAddress = imTag.Address;
                var detectedTagAddressRange = tagAddress.Range;
                var detectedTagAbsAddress = tagAddress.AbsoluteBitAddressOrIndex;

                // Compares the tag's current range and absolute bit address or index with those
                // stored on the access.
                var addressHasChanged = currentObj.CheckIfTagAddressHasChanged(detectedTagAbsAddress, detectedTagAddressRange);

                // A result other than None means the link changed: the event is recorded, the
                // access leaves the symbolic dictionary and the tag is resolved again, because
                // validation may have cleared TagRef.
                var identStateWasUpdated = currentObj.Strategy.ValidateTagLink(imTag, objectPair.Value, addressHasChanged, true);
                if (identStateWasUpdated != IdentChangeTypes.None)
                {
                    imTag = currentObj.TagRef != null ? ImTagFactory.GetImTag(currentObj.TagRef, tagService) : null;
                    eventDispatcher.AddChangedIdent(currentObj, NotificationType.CoreObject, identStateWasUpdated);
                    currentObj.RemoveFromSymbolicDictionary(currentObj.IdentDictionaryFacade);
                    // Without a tag the temporary state becomes the real state, and the access is
                    // marked for removal from the adaptation list.
                    if (imTag == null)
                    {
                        currentObj.IdentState = currentObj.TempIdentState;
                        removeObjects.Add(currentObj);
                    }

                    //try tag re-linking!!!!
                    if (FeatureIdentManager.IsUseTagServiceNotificationsEnabled())
                    {
                        //Workaround, because IdentBL has no implementation for this. So we don't have to change DACs and BLs (tag relink function).
                        TryRelink(currentObj, eventDispatcher);
                    }
                }

            }

            foreach (var remObj in removeObjects)
            {
                identsToAdapt.Remove(remObj);
            }
        }

        /// <summary>
        /// Tries to relink the given <see cref="SimpleAccess"/> to a structured tag.
        /// </summary>
        /// <param name="notRelSimpleAcc">The <see cref="SimpleAccess"/> to relink.</param>
        /// <param name="eventDispatcher">Collects the merge events.</param>
        /// <returns>Whether the relink succeeded, and the result of the tag lookup.</returns>
        /// <exception cref="IdentManagerException"></exception>
        private ValueTuple<bool, StructuredTagLookUpResult> TryRelink(SimpleAccess notRelSimpleAcc, IIdentEventDispatcher eventDispatcher)
        {
            // The expected tag address is rebuilt from the access's own range, width and absolute
            // offset, and a tag of any type class is found or created there.
            var expTagAddr = IecplTagAddress.FromAddress(notRelSimpleAcc.Range,
                                                         notRelSimpleAcc.Width,
                                                         notRelSimpleAcc.AbsOffset);
            IdentStates identState;
            var targetInSST = MyIdentManager.MyIdentFactory.TagIdentSubsystem.FindOrCreateTag(expTagAddr, TypeClass.ANY, false, out identState, false);
            // A block interface lookup result means the address falls inside a structured tag, so
            // the access is replaced by a tag access ident built from that lookup.
            if ((targetInSST.BlockInterfaceLookUpResult.HasValue))
            {
                //it is a structured tag access we create a new sst and merge the old one into it.
                MyIdentManager.IdentDictionaryFacade.Remove(notRelSimpleAcc);
                Ident newTagAccIdent;
                using (MyIdentManager.Transaction())
                {
                    // The replacement is created at the access's first location inside a
                    // transaction; a null result throws before anything is merged, after the
                    // access was already removed from the dictionary.
                    var loc = notRelSimpleAcc.Locations.First();
                    newTagAccIdent = notRelSimpleAcc.CreateTagAccessIdent(loc, targetInSST);
                    if (newTagAccIdent == null)
                    {
                        throw new IdentManagerException("Creation of StructuredTagAccess failed.");
                    }
                    MyIdentManager.ExternalXRefLocationManager.AddLocation(newTagAccIdent, loc);
                }

                // The old access is merged into the new one after the transaction is closed, and
                // the merge is reported to the dispatcher.
                MyIdentManager.MergeIdents(newTagAccIdent, notRelSimpleAcc, true);
                eventDispatcher.AddMergedIdents(notRelSimpleAcc, newTagAccIdent, NotificationType.CoreObject);

                return new ValueTuple<bool, StructuredTagLookUpResult>(true, targetInSST);
            }
            // The lookup result is returned in both cases, so the caller can check which tag the
            // address resolved to.
            return new ValueTuple<bool, StructuredTagLookUpResult>(false, targetInSST);
        }

        /// <summary>
        /// Returns all suitable <see cref="SimpleAccess"/>es for a given set of derived <see cref="ICoreObject"/>es.
        /// </summary>
        /// <param name="tagObj">The <see cref="ICoreObject"/> which is the second <see cref="ICoreObject"/>
        ///  that should be used for the lookup.</param>
        /// <param name="simpleaccesses">Provides a set of <see cref="SimpleAccess"/>es which should be used for the lookup.</param>
        /// <returns>All related <see cref="SimpleAccess"/>es.</returns>
        private static IEnumerable<SimpleAccess> GetIdentsForDeletedTag(ICoreObject tagObj, IEnumerable<IIdent> simpleaccesses)
        {
            // The deleted object's name is read from its core attribute set; an object without one
            // throws instead of matching nothing.
            var attrSet = tagObj.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;

            if (attrSet == null)
            {
                throw new IdentManagerException("CoreObject without CoreAttributes");
            }

            string refName = attrSet.Name;

            var relatedSimpleAccesses = new List<SimpleAccess>();
            foreach (SimpleAccess simpleAccess in simpleaccesses)
            {
                //We have to synchronize the CoreLink, in case the ident has gotten its CoreLink not yet resolved:
                var synchronized = new IdentAttributes((Action<IdentAttributes>)null);
                synchronized.SetDirty(GeneralIdentAttributes.CoreLinkDirty);
                // Each access's external link is synchronized before TagRef is read, since it may
                // not have been resolved yet.
                simpleAccess.BaseIdentManagerPrivate.StorageManager.SynchronizeExternalLinkOfIdent(simpleAccess, false);

                // Only TRef links are considered, and they are matched by TagName against the
                // deleted object's name with case-sensitive string equality.
                if (simpleAccess.TagRef != null && simpleAccess.TagRef.IsTRef)
                {
                    if (simpleAccess.TagName == refName)
                    {
                        relatedSimpleAccesses.Add(simpleAccess);
                    }
                }
            }
            return relatedSimpleAccesses;
        }

        /// <summary>
        /// Returns all suitable <see cref="SimpleAccess"/>es for a given set of derived <see cref="ICoreObject"/>es.
        /// </summary>
        /// <param name="tagObj">The <see cref="ICoreObject"/> which is the second <see cref="ICoreObject"/>
        ///  that should be used for the lookup.</param>
        /// <param name="simpleaccesses">Provides a set of <see cref="SimpleAccess"/>es which should be used for the lookup.</param>
        /// <returns>All related <see cref="SimpleAccess"/>es.</returns>
        private static IEnumerable<SimpleAccess> GetRelatedIdentsForTag(ICoreObject tagObj, IEnumerable<IIdent> simpleaccesses)
        {
            // The input is turned into an array once, so the emptiness check and the loop do not
            // enumerate the source twice.
            var enumerable = simpleaccesses as IIdent[] ?? simpleaccesses.ToArray();
            if (!enumerable.Any())
            {
                // An empty source returns at once without synchronizing any access.
                return Enumerable.Empty<SimpleAccess>();
            }

            var synchronized = new IdentAttributes((Action<IdentAttributes>)null);
            synchronized.SetDirty(
                GeneralIdentAttributes.CoreLinkDirty);

            var rightSimpleAccessesWithTags = new List<SimpleAccess>();
            foreach (SimpleAccess simpleAccess in enumerable)
            {
                //We have to synchronize to ensure the CoreLink has been computed
                simpleAccess.BaseIdentManagerPrivate.StorageManager.SynchronizeExternalLinkOfIdent(simpleAccess, false);

                // Here the match is by equality with the tag's core object, unlike the name match
                // used for deleted tags.
                ICoreObject tagObj2 = simpleAccess.TagRef;
                if (tagObj2 != null && tagObj2.Equals(tagObj))
                {
                    rightSimpleAccessesWithTags.Add(simpleAccess);
                }
            }
            return rightSimpleAccessesWithTags;
        }

        /// <summary>
        /// Gets a list of the persistent <see cref="WelratorStorage"/>s whose first access object has the given name.
        /// </summary>
        /// <param name="refName">The name of the first access object.</param>
        /// <returns>The matching <see cref="WelratorStorage"/>s.</returns>
        private List<Ident> GetWelratorStoragesByFirstAccObjName(string refName)
        {
            // The name is lowercased with the invariant culture before the lookup, which is done
            // in NodeAndChilds mode and cast to Ident.
            var returnVal =
                new List<Ident>(IdentDictionaryFacade.GetPersistentSimaticStorages(refName.ToLowerInvariant(),
                                                                                   IdentTreeAccessMode.NodeAndChilds)
                                                     .Cast<Ident>());
            return returnVal;
        }

        /// <summary>
        /// Lazily yields structured tag accesses that have no core object behind their tag (no
        /// TagBL or one without a core object) and whose first access object name equals refName
        /// ignoring case with the invariant culture; nothing runs until the caller enumerates,
        /// which AddRange does at once, and each access needs at least one access object.
        /// </summary>
        private IEnumerable<Ident> GetUnlinkedStructuredTagAccessesByFirstAccObjName(string refName)
        {
            var structuredTagAccs = IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(IStructuredTagAccess), false);
            foreach (IStructuredTagAccess sacc in structuredTagAccs)
            {
                if (sacc.TagBL?.GetCoreObject() is null
                    && string.Compare(sacc.AccessObjects[0].Name, refName, true, CultureInfo.InvariantCulture) == 0)
                {
                    yield return (Ident)sacc;
                }
            }
        }

        #endregion
    }
}
