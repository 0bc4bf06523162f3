/*
 * Gathers the changes of an undo into one UndoChangesForIdentContainer entry per IDENT container
 * and hands them to undo handlers. CollectRelevantNotifications reads an IModelChanges batch
 * through three notification subscriptions and runs five collectors: created parts, deleted parts,
 * changed parts, external links and container attribute changes. Each collector fills its own
 * property of the shared entry via GetOrCreateChangeContainer and raises one of the Has… flags.
 * HandleNotification then passes a per-container handler the entry under its IdentContainerId, or
 * passes a global handler the whole dictionary, so collecting must come first or nothing is
 * dispatched.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Business;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.ObjectFrame.Storage;
using Siemens.Automation.ObjectFrame.Operation.Internal;
using Siemens.Automation.ObjectFrame.Transaction.DO.Internal;
using Siemens.Automation.ObjectFrame.Transaction.DO;
using Siemens.Welrator.Lang.Internal.ModelDebugging;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Context;
using Siemens.Welrator.Lang.IdentManager.DAC.Providers.LinkInformation;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Utils;
using Siemens.Welrator.PlcLanguages.OrganizationBlocks.Sorter;
using Siemens.Welrator.Lang.Hardware.Data;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Operation;
using Siemens.Welrator.Lang.Block;
using Siemens.Welrator.Lang.IdentManager.DAC.Utilities;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification.Undo;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.Notification;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification {
    internal class UndoNotificationManager : IUndoNotificationManager {
        /// <summary>
        /// These four flags start false and are only ever set to true by the collectors, so once
        /// raised they stay true for the lifetime of the instance, even across later collections.
        /// </summary>
        public bool HasCreatedDeletedParts { get; private set; }
        public bool HasExternalLinkChanges { get; private set; }
        public bool HasChangedParts { get; private set; }
        public bool HasChangedIdentContainerData { get; private set; }

        /// <summary>
        /// Key is the container's ObjectId as each collector derives it: the parent of created or
        /// deleted links, the parent of a changed part, or the changed object of the
        /// container-attribute subscription.
        /// </summary>
        protected readonly PEDictionary<ObjectId, UndoChangesForIdentContainer> m_UndoChangesByIdentContainer;
        /// <summary>
        /// Returns the field itself rather than a copy, so callers see later collections and any
        /// change they make alters the manager's state.
        /// </summary>
        public System.Collections.Generic.IDictionary<ObjectId, UndoChangesForIdentContainer> UndoChanges {
            get { return m_UndoChangesByIdentContainer; }
        }
        protected readonly ICoreContext m_Context;

        public UndoNotificationManager(ICoreContext context) {
            m_UndoChangesByIdentContainer = new PEDictionary<ObjectId, UndoChangesForIdentContainer>();
            m_Context = context;
            HasCreatedDeletedParts = false;
            HasExternalLinkChanges = false;
            HasChangedParts = false;
            HasChangedIdentContainerData = false;
        }

        /// <summary>
        /// A handler whose container has no entry is not called at all; IdentContainerId is read
        /// twice, once for the lookup and once for the indexer.
        /// </summary>
        public void HandleNotification(IUndoNotificationHandler notificationHandler) {
            UndoChangesForIdentContainer undoChangesMaybeNull = null;
            if (m_UndoChangesByIdentContainer.ContainsKey(notificationHandler.IdentContainerId)) {
                undoChangesMaybeNull = m_UndoChangesByIdentContainer[notificationHandler.IdentContainerId];
            }
            if (undoChangesMaybeNull != null) {
                notificationHandler.OnUndo(undoChangesMaybeNull);
            }
        }

        /// <summary>
        /// The global handler is skipped when no container has collected changes; otherwise it
        /// receives the full dictionary at once.
        /// </summary>
        internal void HandleNotification(IGlobalUndoNotificationHandler notificationHandler) {
            if (m_UndoChangesByIdentContainer.Count != 0) {
                notificationHandler.HandleNotification(m_UndoChangesByIdentContainer);
            }
        }

        /// <summary>
        /// The created/deleted subscription feeds three collectors (created parts, deleted parts,
        /// external links). Each collector assigns a separate property, so their order does not
        /// change the result, but calling this again replaces those properties for containers
        /// present in the new batch while entries from earlier batches remain.
        /// </summary>
        public void CollectRelevantNotifications(IModelChanges modelChanges,
                                                 NotificationId createdDeletedIdentsOrPartsUndoSubscription,
                                                 NotificationId changedContainerAttributes,
                                                 NotificationId changedPartsUndoSubscription) {
            CollectCreatedXmlParts(modelChanges, createdDeletedIdentsOrPartsUndoSubscription);
            CollectDeletedXmlParts(modelChanges, createdDeletedIdentsOrPartsUndoSubscription);
            CollectChangedXmlParts(modelChanges, changedPartsUndoSubscription);
            CollectExternalLinkChanges(modelChanges, createdDeletedIdentsOrPartsUndoSubscription);
            Collect_FILCMetaChange_OnIdentContainer(modelChanges, changedContainerAttributes);
        }

        public bool HasChangesForIdentContainer(ObjectId identContainer) {
            return m_UndoChangesByIdentContainer.ContainsKey(identContainer);
        }

        /// <summary>
        /// Guarantees a single entry per container that all collectors share; an entry exists only
        /// once some collector has something to record for that container.
        /// </summary>
        protected UndoChangesForIdentContainer GetOrCreateChangeContainer(ObjectId identContainer) {
            if (m_UndoChangesByIdentContainer.ContainsKey(identContainer)) {
                return m_UndoChangesByIdentContainer[identContainer];
            } else {
                UndoChangesForIdentContainer undoChanges = new UndoChangesForIdentContainer();
                m_UndoChangesByIdentContainer.Add(identContainer, undoChanges);
                return undoChanges;
            }
        }

        /// <summary>
        /// Collects container attribute changes. HasChangedIdentContainerData is set as soon as the
        /// subscription lists any object, before its attributes are inspected. For example, a
        /// container whose only changed attribute has some other name raises the flag but gets no
        /// entry.
        /// </summary>
        private void Collect_FILCMetaChange_OnIdentContainer(IModelChanges modelChanges, NotificationId changedContainerAttributes) {
            IList<ObjectId> rootsOfContainers = modelChanges.GetChangedObjects(changedContainerAttributes).ToList();
            if (rootsOfContainers.Count == 0) {
                return;
            }
            HasChangedIdentContainerData = true;
            foreach(ObjectId rootOfContainer in rootsOfContainers) {
                IEnumerable<IAttributeChange> changedAttributes = modelChanges.GetObjectChanges(rootOfContainer).GetChangedAttributes();
                foreach(IAttributeChange attributeChange in changedAttributes) {
                    // Names are matched exactly and case-sensitively: "FilcMetaPayload" marks
                    // FilcMetaChanged, "PayLoad" marks PayloadChanged, and every other attribute
                    // is ignored.
                    switch(attributeChange.AttributeName) {
                        case "FilcMetaPayload":
                            GetOrCreateChangeContainer(rootOfContainer).FilcMetaChanged = true;
                            break;
                        case "PayLoad":
                            GetOrCreateChangeContainer(rootOfContainer).PayloadChanged = true;
                            break;
                    }
                }
            }
        }


        /// <summary>
        /// Created link objects of the IdentParts relation, limited to the IdentPartData type, come
        /// back grouped by parent container id; each part object is turned into its XmlPartId
        /// through PartStorageObjectUsingObjectFrame.
        /// </summary>
        private void CollectCreatedXmlParts(IModelChanges modelChanges, NotificationId createdDeletedIdentsOrPartsUndoSubscription) {
            IDictionary<ObjectId, IList<ICoreObject>> valueAndParentForCreatedParts = OFNotificationServiceUtilities.GetLinkAddDeleteObjectsByParent(createdDeletedIdentsOrPartsUndoSubscription,
                                                                                                                  ModelChangeTypes.Create,
                                                                                                                  modelChanges,
                                                                                                                  IdentPartData.FullName,
                                                                                                                  IdentContainerData.IdentParts.Id);
            foreach (var createdPartsOfContainer in valueAndParentForCreatedParts) {
                IList<XmlPartId> createdPartIds = new List<XmlPartId>();
                foreach (ICoreObject createdPart in createdPartsOfContainer.Value) {
                    createdPartIds.Add(new PartStorageObjectUsingObjectFrame(createdPart).Id);
                }
                // Assigns a new list, replacing any CreatedParts already stored for this
                // container.
                GetOrCreateChangeContainer(createdPartsOfContainer.Key).CreatedParts = createdPartIds;
            }
            // An empty result leaves the flag as it was; it is never reset here.
            if (valueAndParentForCreatedParts.Any()) {
                HasCreatedDeletedParts = true;
            }
        }


        /// <summary>
        /// Same shape as CollectCreatedXmlParts but with ModelChangeTypes.Delete; both share
        /// HasCreatedDeletedParts, so that flag is raised when either finds at least one container.
        /// </summary>
        private void CollectDeletedXmlParts(IModelChanges modelChanges,
                                            NotificationId createdDeletedIdentsOrPartsUndoSubscription) {
            IDictionary<ObjectId, IList<ICoreObject>> valueAndParentForDeletedParts = OFNotificationServiceUtilities.GetLinkAddDeleteObjectsByParent(createdDeletedIdentsOrPartsUndoSubscription,
                                                                                                                  ModelChangeTypes.Delete,
                                                                                                                  modelChanges,
                                                                                                                  IdentPartData.FullName,
                                                                                                                  IdentContainerData.IdentParts.Id);
            foreach (var deletedPartsOfContainer in valueAndParentForDeletedParts) {
                IList<XmlPartId> deletedPartIds = new List<XmlPartId>();
                foreach (ICoreObject deletedPart in deletedPartsOfContainer.Value) {
                    deletedPartIds.Add(new PartStorageObjectUsingObjectFrame(deletedPart).Id);
                }
                GetOrCreateChangeContainer(deletedPartsOfContainer.Key).DeletedParts = deletedPartIds;
            }
            if (valueAndParentForDeletedParts.Any()) {
                HasCreatedDeletedParts = true;
            }
        }

        /// <summary>
        /// Changed parts arrive as a flat id list, so they are grouped here by the parent of each
        /// looked-up part. For example, parts P1 and P2 under container C and P3 under D give {C:
        /// [P1, P2], D: [P3]}.
        /// </summary>
        private void CollectChangedXmlParts(IModelChanges modelChanges, NotificationId changedPartsUndoSubscription) {
            PEDictionary<ObjectId, IList<XmlPartId>> changedPartIdsByContainer = new PEDictionary<ObjectId, IList<XmlPartId>>();
            foreach (ObjectId changedPart in modelChanges.GetChangedObjects(changedPartsUndoSubscription).ToList()) {
                ICoreObject changedPartCO = m_Context.LookupInstance(changedPart);
                XmlPartId changedPartId = new PartStorageObjectUsingObjectFrame(changedPartCO).Id;
                // The part's parent is taken as the owning container, so every changed part
                // reported by this subscription must have a parent in the context.
                ObjectId identContainer = changedPartCO.GetParent().Id;
                IList<XmlPartId> partIds;
                if (changedPartIdsByContainer.ContainsKey(identContainer)) {
                    partIds = changedPartIdsByContainer[identContainer];
                } else {
                    partIds = new PEList<XmlPartId>();
                    changedPartIdsByContainer.Add(identContainer, partIds);
                }
                partIds.Add(changedPartId);
            }
            foreach (var valueAndParentForChangedPart in changedPartIdsByContainer) {
                // Replaces any ChangedParts list previously stored for the container with the
                // grouped list.
                GetOrCreateChangeContainer(valueAndParentForChangedPart.Key).ChangedParts = valueAndParentForChangedPart.Value;
            }
            if (changedPartIdsByContainer.Any()) {
                HasChangedParts = true;
            }
        }


        private void CollectExternalLinkChanges(IModelChanges modelChanges,
                                                NotificationId createdDeletedIdentsOrPartsUndoSubscription) {
            PEDictionary<ObjectId, ExternalLinkChanges> linkChangesByContainer = new PEDictionary<ObjectId, ExternalLinkChanges>();
            bool changesExists = OFNotificationServiceUtilities.DoesChangesExistsForSubscription(createdDeletedIdentsOrPartsUndoSubscription,
                                                                                                 modelChanges);
            // When the subscription reports no changes at all, neither the flag nor any entry is
            // touched.
            if (!changesExists) {
                return;
            }
            // The flag is raised as soon as the subscription has changes, before the four link
            // kinds are examined, so it can be true even when none of them yields a container.
            HasExternalLinkChanges = true;

            // The four collectors share linkChangesByContainer, so a container that shows up in
            // several of them gets one ExternalLinkChanges carrying all kinds. Each collector asks
            // only for created links and passes no type name filter.
            CollectExternalLinkChangesToGlobalConstants(modelChanges, createdDeletedIdentsOrPartsUndoSubscription, linkChangesByContainer);
            CollectExternalLinkChangesToInstructions(modelChanges, createdDeletedIdentsOrPartsUndoSubscription, linkChangesByContainer);
            CollectExternalLinkChangesToTags(modelChanges, createdDeletedIdentsOrPartsUndoSubscription, linkChangesByContainer);
            CollectExternalLinkChangesToTypes(modelChanges, createdDeletedIdentsOrPartsUndoSubscription, linkChangesByContainer);

            // Replaces any ChangedExternalLinks already stored for the container with the combined
            // instance.
            foreach (var externalLinkChangesOfContainer in linkChangesByContainer) {
                GetOrCreateChangeContainer(externalLinkChangesOfContainer.Key).ChangedExternalLinks = externalLinkChangesOfContainer.Value;
            }
        }

        /// <summary>
        /// Records links of the GlobalConstDataToTagData relation; an ExternalLinkChanges created
        /// by an earlier collector for the same container is reused, otherwise an empty one is
        /// added.
        /// </summary>
        private void CollectExternalLinkChangesToGlobalConstants(IModelChanges modelChanges,
                                                                 NotificationId createdDeletedIdentsOrPartsUndoSubscription,
                                                                 PEDictionary<ObjectId, ExternalLinkChanges> linkChangesByContainer) {
            IDictionary<ObjectId, IList<ICoreObject>> valueAndParentPairs = OFNotificationServiceUtilities.GetLinkAddDeleteObjectsByParent(createdDeletedIdentsOrPartsUndoSubscription,
                                                                                                       ModelChangeTypes.Create,
                                                                                                       modelChanges,
                                                                                                       null,
                                                                                                       IdentContainerData.GlobalConstDataToTagData.Id);
            foreach (var valueAndParentPair in valueAndParentPairs) {
                ExternalLinkChanges externalLinkChanges;
                if (linkChangesByContainer.ContainsKey(valueAndParentPair.Key)) {
                    externalLinkChanges = linkChangesByContainer[valueAndParentPair.Key];
                } else {
                    externalLinkChanges = ExternalLinkChanges.CreateEmptyInstance();
                    linkChangesByContainer.Add(valueAndParentPair.Key, externalLinkChanges);
                }
                // Overwrites rather than appends, so only the last list seen per container is
                // kept.
                externalLinkChanges.ChangedGlobalConstants = valueAndParentPair.Value;
            }
        }

        /// <summary>
        /// Same pattern for links of the InstructionToInstrProxy relation, stored as
        /// ChangedInstructions.
        /// </summary>
        private void CollectExternalLinkChangesToInstructions(IModelChanges modelChanges,
                                                              NotificationId createdDeletedIdentsOrPartsUndoSubscription,
                                                              PEDictionary<ObjectId, ExternalLinkChanges> linkChangesByContainer) {
            IDictionary<ObjectId, IList<ICoreObject>> valueAndParentPairs = OFNotificationServiceUtilities.GetLinkAddDeleteObjectsByParent(createdDeletedIdentsOrPartsUndoSubscription,
                                                                                                       ModelChangeTypes.Create,
                                                                                                       modelChanges,
                                                                                                       null,
                                                                                                       IdentContainerData.InstructionToInstrProxy.Id);
            foreach (var valueAndParentPair in valueAndParentPairs) {
                ExternalLinkChanges externalLinkChanges;
                if (linkChangesByContainer.ContainsKey(valueAndParentPair.Key)) {
                    externalLinkChanges = linkChangesByContainer[valueAndParentPair.Key];
                } else {
                    externalLinkChanges = ExternalLinkChanges.CreateEmptyInstance();
                    linkChangesByContainer.Add(valueAndParentPair.Key, externalLinkChanges);
                }
                externalLinkChanges.ChangedInstructions = valueAndParentPair.Value;
            }
        }

        /// <summary>
        /// Same pattern for links of the SimpleAccessDataToTagData relation, stored as ChangedTags.
        /// </summary>
        private void CollectExternalLinkChangesToTags(IModelChanges modelChanges,
                                                      NotificationId createdDeletedIdentsOrPartsUndoSubscription,
                                                      PEDictionary<ObjectId, ExternalLinkChanges> linkChangesByContainer) {
            IDictionary<ObjectId, IList<ICoreObject>> valueAndParentPairs = OFNotificationServiceUtilities.GetLinkAddDeleteObjectsByParent(createdDeletedIdentsOrPartsUndoSubscription,
                                                                                                       ModelChangeTypes.Create,
                                                                                                       modelChanges,
                                                                                                       null,
                                                                                                       IdentContainerData.SimpleAccessDataToTagData.Id);
            foreach (var valueAndParentPair in valueAndParentPairs) {
                ExternalLinkChanges externalLinkChanges;
                if (linkChangesByContainer.ContainsKey(valueAndParentPair.Key)) {
                    externalLinkChanges = linkChangesByContainer[valueAndParentPair.Key];
                } else {
                    externalLinkChanges = ExternalLinkChanges.CreateEmptyInstance();
                    linkChangesByContainer.Add(valueAndParentPair.Key, externalLinkChanges);
                }
                externalLinkChanges.ChangedTags = valueAndParentPair.Value;
            }
        }

        /// <summary>
        /// Same pattern for links of the TypeOperandToProgramObj relation, stored as ChangedTypes;
        /// it runs last, so each container's instance already holds the kinds found before.
        /// </summary>
        private void CollectExternalLinkChangesToTypes(IModelChanges modelChanges,
                                                       NotificationId createdDeletedIdentsOrPartsUndoSubscription,
                                                       PEDictionary<ObjectId, ExternalLinkChanges> linkChangesByContainer) {
            IDictionary<ObjectId, IList<ICoreObject>> valueAndParentPairs = OFNotificationServiceUtilities.GetLinkAddDeleteObjectsByParent(createdDeletedIdentsOrPartsUndoSubscription,
                                                                                                       ModelChangeTypes.Create,
                                                                                                       modelChanges,
                                                                                                       null,
                                                                                                       IdentContainerData.TypeOperandToProgramObj.Id);
            foreach (var valueAndParentPair in valueAndParentPairs) {
                ExternalLinkChanges externalLinkChanges;
                if (linkChangesByContainer.ContainsKey(valueAndParentPair.Key)) {
                    externalLinkChanges = linkChangesByContainer[valueAndParentPair.Key];
                } else {
                    externalLinkChanges = ExternalLinkChanges.CreateEmptyInstance();
                    linkChangesByContainer.Add(valueAndParentPair.Key, externalLinkChanges);
                }
                externalLinkChanges.ChangedTypes = valueAndParentPair.Value;
            }
        }
    }
}
