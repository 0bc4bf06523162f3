/*
 * Watches model change notifications that can alter a block comment and, for each affected object,
 * clears the Comments fingerprint on the object that holds it. Startup opens four subscriptions:
 * link or creation changes on blocks, the same on compile units, creation, change or deletion of
 * core texts, and attribute changes on comment owners. Shutdown drops them. Each handler turns a
 * changed object into a fingerprint container and hands it to one static routine. Compile units
 * map to their parent, and other owners map to themselves. That routine resets the compile head
 * timestamp, then invalidates the fingerprint unless a lockout or block protection stops it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.OOP;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Invalidation.KnowHowProtection;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Fingerprints.Invalidation;
using Siemens.Welrator.PlcLanguages.SwCore.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Invalidation {
   /// <summary>
   /// This class listens for modifications of comments (document timestamp) and invalidates the corresponding fingerprint.
   /// </summary>
   /// <remarks>
   /// Recomputation of the fingerprint is implicitly triggered by validation of the block.
   /// </remarks>
   internal sealed class CommentFingerprintInvalidator : IFingerprintInvalidator {

      /// <summary>
      /// The only fingerprint touched here, passed to both InvalidateFingerprints and
      /// ComputeFingerprints so no other fingerprint of the container is disturbed.
      /// </summary>
      private static readonly FingerprintId[] s_FingerprintsToProcess = { FingerprintId.Comments };

      /// <summary>
      /// TypeDefinitions of blocks for which this class listens for comment changes
      /// </summary>
      private static readonly TypeId[] s_CommentOwnerTypeIDsOfInterest = {
         DataBlockData.TypeId, CodeBlockData.TypeId, ClassData.TypeId, MethodData.TypeId, UserTypeData.TypeId, 
         TechnologicalDataBlockData.TypeId, CompileUnitData.TypeId
      };

      /// <summary>
      /// Contains the type IDs used within <see cref="Notification.ModelChangedNotificationHandler"/> that handles model changes for block texts
      /// </summary>
      private static readonly TypeId[] s_TypeIDsToSubscribeForCoreText = { CoreText.TypeId, };

      /// <summary>
      /// Contains the type IDs used within <see cref="Notification.ModelChangedNotificationHandler"/> that handles model changes for block texts
      /// </summary>
      private static readonly TypeId[] s_TypeIDsToSubscribeForBlockTexts = {
         DataBlockData.TypeId, CodeBlockData.TypeId, ClassData.TypeId, MethodData.TypeId, UserTypeData.TypeId,
         TechnologicalDataBlockData.TypeId
      };

      /// <summary>
      /// Contains the type IDs used within <see cref="Notification.ModelChangedNotificationHandler"/> that handles model changes for BRIVOBEX compile units
      /// </summary>
      private static readonly TypeId[] s_TypeIDsToSubscribeForCompileUnits = { CompileUnitData.TypeId, };

      /// <summary>
      /// Attribute names within the core attribute set that count as a comment edit; a change to
      /// any other attribute name is ignored by IsRelevantAttributeChange.
      /// </summary>
      private static readonly String[] s_ICoreAttributesOfInterest = { "Comment" };

      /// <summary>
      /// Resolved once in the constructor from the metadata, so each attribute change can be
      /// matched by a cheap id comparison instead of looking the set up again.
      /// </summary>
      private readonly AttributeSetId m_CoreAttributesAttributeSetId;
      /// <summary>
      /// Null before Startup and after Shutdown, and every handler returns early while it is null;
      /// otherwise holds four entries whose positions the handlers read by fixed index.
      /// </summary>
      private NotificationSubscriptionData[] m_NotificationSubscriptions;

      private readonly IFingerprintInvalidatorInfrastructure m_InvalidatorInfrastructure;

      public CommentFingerprintInvalidator(IFingerprintInvalidatorInfrastructure invalidatorInfrastructure) {
         if (invalidatorInfrastructure == null) {
            throw new ArgumentNullException("invalidatorInfrastructure", "The parameter must not be NULL!");
         }
         m_InvalidatorInfrastructure = invalidatorInfrastructure;
         m_CoreAttributesAttributeSetId = m_InvalidatorInfrastructure.MetaInfo.GetAttributeSet(typeof(ICoreAttributes).FullName).Id;
      }

      void IFingerprintInvalidator.Startup() {
         INotificationService notificationService = m_InvalidatorInfrastructure.NotificationService;
         // Without a notification service no subscription is made, so the invalidator stays inert
         // and none of its handlers ever runs.
         if (notificationService != null) {
            InitializeFromNotificationService(notificationService);
         }
      }

      void IFingerprintInvalidator.Shutdown() {
         Unsubscribe();
      }

      /// <summary>
      /// Subscribes to the model change notifications of the given <see cref="ObjectFrame.Notification.INotificationService"/>.
      /// </summary>
      /// <param name="notificationService"></param>
      private void InitializeFromNotificationService(INotificationService notificationService) {
         // notification subscriptions for changed blocks, compile units and block texts
         Unsubscribe();
         // Slot order is a contract: the handlers read NotificationID from slots 0 to 3, each
         // expecting the subscription created for it here, so reordering these lines would make
         // handlers read the wrong changes.
         m_NotificationSubscriptions = new NotificationSubscriptionData[4];
         m_NotificationSubscriptions[0] = new NotificationSubscriptionData(notificationService, notificationService.SubscribeNotification(
            NotificationType.Model,
            ModelChangeTypes.Link | ModelChangeTypes.Creation,
            s_TypeIDsToSubscribeForBlockTexts,
            ModelChangedNotificationHandlerForBlockObjects));
         m_NotificationSubscriptions[1] = new NotificationSubscriptionData(notificationService, notificationService.SubscribeNotification(
            NotificationType.Model,
            ModelChangeTypes.Link | ModelChangeTypes.Creation,
            s_TypeIDsToSubscribeForCompileUnits,
            ModelChangedNotificationHandlerForCompileUnits));
         // Core texts are watched separately because a comment text can be edited without any link
         // on its owner changing; the owner is found later through the text's own links.
         m_NotificationSubscriptions[2] = new NotificationSubscriptionData(notificationService, notificationService.SubscribeNotification(
            NotificationType.Model,
            ModelChangeTypes.Creation | ModelChangeTypes.Change | ModelChangeTypes.Deletion,
            s_TypeIDsToSubscribeForCoreText,
            ModelChangedNotificationHandlerForCoreTextObjects));
         // Catches comments kept as the Comment attribute on the owner itself rather than in a
         // separate text object.
         m_NotificationSubscriptions[3] = new NotificationSubscriptionData(notificationService, notificationService.SubscribeNotification(
            NotificationType.Model,
            ModelChangeTypes.Attribute,
            s_CommentOwnerTypeIDsOfInterest,
            ModelAttributeChangedNotificationHandlerForCommentOwners));
      }

      private void Unsubscribe() {
         if (m_NotificationSubscriptions == null) {
            return;
         }
         foreach (NotificationSubscriptionData notificationSubscriptionData in m_NotificationSubscriptions) {
            notificationSubscriptionData.Unsubscribe();
         }
         // Clearing the array makes a second Unsubscribe a no-op and makes any notification that
         // still arrives return early in its handler.
         m_NotificationSubscriptions = null;
      }

      private void ModelChangedNotificationHandlerForBlockObjects(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges) {
         if (m_NotificationSubscriptions == null) {
            return;
         }
         // Only objects reported under this handler's own subscription id are considered, not
         // every object in the change set.
         IEnumerable<ObjectId> changedObjects = modelChanges.GetChangedObjects(m_NotificationSubscriptions[0].NotificationID);
         foreach (ObjectId changedObjectID in changedObjects) {
            IObjectChanges objectChanges = modelChanges.GetObjectChanges(changedObjectID);
            IList<ILinkChange> changedLinks = objectChanges.GetChangedLinks().ToList();
            foreach (ILinkChange linkChange in changedLinks) {
               // Only a change to the block comment relation matters; the break stops after the
               // first match so a block is invalidated at most once per notification.
               if (linkChange.Relation.Id == GeneralBlockSourceData.BlockComment.Id) {
                  InvalidateFingerprintForFingerprintContainerCoreObject(m_InvalidatorInfrastructure.CoreObjectFromObjectID(changedObjectID));
                  break;
               }
            }
         }
      }

      private void ModelChangedNotificationHandlerForCompileUnits(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges) {
         if (m_NotificationSubscriptions == null) {
            return;
         }
         IEnumerable<ObjectId> changedObjects = modelChanges.GetChangedObjects(m_NotificationSubscriptions[1].NotificationID);
         foreach (ObjectId changedObjectID in changedObjects) {
            IObjectChanges objectChanges = modelChanges.GetObjectChanges(changedObjectID);
            IList<ILinkChange> changedLinks = objectChanges.GetChangedLinks().ToList();
            foreach (ILinkChange linkChange in changedLinks) {
               // Either the compile unit's own comment or its element comments qualify; every
               // other link change on the unit is skipped.
               if (linkChange.Relation.Id != CompileUnitData.CompileUnitComment.Id &&
                   linkChange.Relation.Id != CompileUnitData.ElementComments.Id) {
                  continue;
               }
               // The compile unit holds no fingerprint of its own, so invalidation is redirected
               // to its container.
               InvalidateFingerprintForCompileUnit(m_InvalidatorInfrastructure.CoreObjectFromObjectID(changedObjectID));
               break;
            }
         }
      }

      private void ModelChangedNotificationHandlerForCoreTextObjects(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges) {
         if (m_NotificationSubscriptions == null) {
            return;
         }
         IEnumerable<ObjectId> changedObjects = modelChanges.GetChangedObjects(m_NotificationSubscriptions[2].NotificationID);
         foreach (ObjectId changedObjectID in changedObjects) {
            // Null here means the object is not a core text, is not a block comment, has no owner,
            // or belongs to an unwatched type, and it is then skipped.
            ICoreObject fingerprintContainerCoreObject = FingerprintContainerCoreObjectFromCoreText(changedObjectID);
            if (fingerprintContainerCoreObject != null) {
               InvalidateFingerprintForFingerprintContainerCoreObject(fingerprintContainerCoreObject);
            }
         }
      }

      private ICoreObject FingerprintContainerCoreObjectFromCoreText(ObjectId changedObjectID) {
         ICoreText modifiedText = m_InvalidatorInfrastructure.CoreObjectFromObjectID(changedObjectID) as ICoreText;
         if (modifiedText == null) {
            return null;
         }
         // Texts in any other category, or with no category at all, do not feed the comment
         // fingerprint.
         if (!IsRelevantCategory(modifiedText.Category)) {
            return null;
         }

         ICoreObject modifiedTextCoreObject = modifiedText;
         // Prefers the object linked through the inverse comment relation and falls back to the
         // text's parent when no such link exists.
         ICoreObject coreTextOwner = modifiedTextCoreObject.GetLinkedObject(CoreText.InRelations.InverseComment) ?? modifiedTextCoreObject.GetParent();
         if (coreTextOwner == null) {
            return null;
         }
         // Restricts owners to the same block and compile unit types the attribute subscription
         // uses, so a text owned by any other object type is ignored.
         if (!s_CommentOwnerTypeIDsOfInterest.Contains(coreTextOwner.GetObjectType().Id)) {
            return null;
         }
         return FingerprintContainerCoreObjectForForCoreTextOwner(coreTextOwner);
      }

      private void ModelAttributeChangedNotificationHandlerForCommentOwners(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges) {
         if (m_NotificationSubscriptions == null) {
            return;
         }
         IEnumerable<ObjectId> changedObjects = modelChanges.GetChangedObjects(m_NotificationSubscriptions[3].NotificationID);
         foreach (ObjectId changedObjectID in changedObjects) {
            IObjectChanges objectChanges = modelChanges.GetObjectChanges(changedObjectID);
            if (!objectChanges.IsAttributesChanged) {
               continue;
            }
            IEnumerable<IAttributeChange> changedAttributes = objectChanges.GetChangedAttributes();
            if (!IsRelevantAttributeChange(changedAttributes)) {
               continue;
            }
            // The object may no longer resolve to a core object; such entries are skipped rather
            // than failing the whole notification.
            ICoreObject attributesOwnerCoreObject = m_InvalidatorInfrastructure.CoreObjectFromObjectID(changedObjectID);
            if (attributesOwnerCoreObject == null) {
               continue;
            }
            ICoreObject fingerprintContainerCoreObject = FingerprintContainerCoreObjectForForCoreTextOwner(attributesOwnerCoreObject);
            if (fingerprintContainerCoreObject == null) {
               continue;
            }
            InvalidateFingerprintForFingerprintContainerCoreObject(fingerprintContainerCoreObject);
            // Only this handler also calls SetMakeBlock with true on the container; the link and
            // text handlers invalidate without it.
            MakeUtilities.SetMakeBlock(fingerprintContainerCoreObject, true);
         }
      }

      /// <summary>
      /// A missing category counts as irrelevant, so a text with no category never triggers
      /// invalidation.
      /// </summary>
      private static bool IsRelevantCategory(ICoreObject categoryCoreObject) {
         if (categoryCoreObject == null) {
            return false;
         }
         return categoryCoreObject.GetObjectType().Id == BlockCommentCategoryData.TypeId;
      }

      /// <summary>
      /// Compile units are redirected to their container; every other owner type is returned
      /// unchanged as its own fingerprint container.
      /// </summary>
      private static ICoreObject FingerprintContainerCoreObjectForForCoreTextOwner(ICoreObject coreTextOwner) {
         TypeId coreTextOwnerTypeId = coreTextOwner.GetObjectType().Id;
         if (coreTextOwnerTypeId == CompileUnitData.TypeId) {
            return FingerprintContainerCoreObjectForCompileUnit(coreTextOwner);
         }
         return coreTextOwner;
      }

      private static ICoreObject FingerprintContainerCoreObjectForCompileUnit(ICoreObject coreObjectCompileUnit) {
         // Tries the SWObjectData.Parent link first and falls back to GetParent; the result is
         // null when neither yields an object.
         ICoreObject containerCoreObject = coreObjectCompileUnit.GetLinkedObject(SWObjectData.Parent);
         containerCoreObject = containerCoreObject ?? coreObjectCompileUnit.GetParent();
         return containerCoreObject;
      }

      private static void InvalidateFingerprintForCompileUnit(ICoreObject coreObjectCompileUnit) {
         ICoreObject compilUnitContainerCoreObject = FingerprintContainerCoreObjectForCompileUnit(coreObjectCompileUnit);
         // A compile unit with no container has no fingerprint to clear, so nothing happens.
         if (compilUnitContainerCoreObject == null) {
            return;
         }
         InvalidateFingerprintForFingerprintContainerCoreObject(compilUnitContainerCoreObject);
      }

      /// <summary>
      /// Renews the compile head timestamp before any of the checks below, so even a lockout, a
      /// missing fingerprint container or a locked protected block still gets its compile timestamp
      /// renewed.
      /// </summary>
      private static void InvalidateFingerprintForFingerprintContainerCoreObject(ICoreObject containerCoreObject) {
         // When no IECPL object is found, the null-conditional access leaves tsTarget null and the
         // timestamp step is skipped.
         var blockIecpl = IecplUtilities.GetIECPLObject(containerCoreObject);
         IIECPLTimeStamps tsTarget = blockIecpl?.TimeStamps;
         if (tsTarget != null) {
            // The compile head timestamp is set to default(DateTime), which is DateTime.MinValue.
            tsTarget.Set(PlcLanguages.OMS.Timestamps.CompileHead, default(DateTime));
         } 
         IFingerprintContainer fingerprintContainerService = containerCoreObject.GetService<IFingerprintContainer>();
         if (fingerprintContainerService == null) {
            return;
         }
         // An active comment-change lockout on the container suppresses both invalidation and
         // recomputation, though the compile timestamp above has already been renewed.
         if (FingerprintInvalidationLockout.IsCommentChangeInvalidationLockoutActive(containerCoreObject)) {
            return;
         }
         var protectionInfo = ProtectionSupport.GetCodeBlockProtectionInfo(containerCoreObject);
         // A locked protected block is left as is, while a UDT continues regardless of lock state.
         // For example, a locked code block returns here, but a locked UDT goes on to
         // invalidation.
         if (!protectionInfo.IsUnlocked && IecplUtilities.GetIECPLObject(containerCoreObject).Blocktype != BlockClass.UDT)
         {
            return;
         }
         fingerprintContainerService.InvalidateFingerprints(s_FingerprintsToProcess);
         // Know-how-protected content gets its Comments fingerprint recomputed at once after
         // invalidation; in every other mode it stays invalidated at this point.
         if (protectionInfo.ProtectionMode == ProtectionMode.KnowHowProtectionContent) {
            fingerprintContainerService.ComputeFingerprints(s_FingerprintsToProcess);
         }
      }

      /// <summary>
      /// Returns true at the first change whose set id equals the core attribute set and whose name
      /// is in the list of interest. An empty sequence yields false. A "Comment" change in a
      /// different attribute set also yields false.
      /// </summary>
      private bool IsRelevantAttributeChange(IEnumerable<IAttributeChange> attributeChanges) {
         foreach (IAttributeChange attributeChange in attributeChanges) {
            AttributeSetId attributeSetID = attributeChange.AttributeSetInfo.Id;
            if (attributeSetID == m_CoreAttributesAttributeSetId &&
                s_ICoreAttributesOfInterest.Contains(attributeChange.AttributeName)) {
               return true;
            }
         }
         return false;
      }
   }
}
