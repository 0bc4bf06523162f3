/*
 * Clears runtime fingerprints when the program sources or their loadable binaries change. Startup
 * makes two model-change subscriptions on the infrastructure's notification service. The source
 * subscription feeds SourceObserver. The binary subscription feeds ClassicBinaryObserver and then
 * PlusBinaryObserver with the same change set. Each observer filters the changed objects by the
 * attribute indices it cached at construction, resolves the objects it keeps, and calls
 * InvalidateFingerprints on an IFingerprintContainer: the object's own container for sources, the
 * parent's container for binaries. Shutdown and every Startup unsubscribe first, through the
 * shared two-slot subscription array.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Invalidation
{
   using System;
   using System.Linq;
   using System.Collections.Generic;
   using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
   using Siemens.Automation.Basics.Extensions;
   using Siemens.Automation.DomainModel;
   using Siemens.Automation.ObjectFrame;
   using Siemens.Automation.ObjectFrame.Meta;
   using Siemens.Automation.ObjectFrame.Notification;
   using Siemens.Welrator.Lang.Model.Blocks;
   using Siemens.Welrator.Lang.Model.Structures;
   using Siemens.Welrator.Lang.Model;
   using Siemens.Welrator.PlcLanguages.Fingerprints;
   using Siemens.Welrator.PlcLanguages.Fingerprints.Invalidation;

   internal sealed partial class RuntimeArtifactInvalidator : IFingerprintInvalidator
   {
      /// <summary>
      /// Only stores the infrastructure. Nothing is subscribed until Startup runs.
      /// </summary>
      internal RuntimeArtifactInvalidator (IFingerprintInvalidatorInfrastructure invalidatorInfrastructure)
      {
         if (invalidatorInfrastructure == null)
         {
            throw new ArgumentNullException (nameof(invalidatorInfrastructure), "The parameter must not be NULL!");
         }

         this.m_InvalidatorInfrastructure = invalidatorInfrastructure;
      }

      /// <summary>
      /// Two subscriptions: the block sources and types (created or changed, watched by the source observer) and the
      /// loadable binaries (changed, watched by the classic and the plus binary observer; the classic types are among
      /// the plus ones). Earlier subscriptions are dropped first, so a repeated Startup never leaves two handlers.
      /// </summary>
      void IFingerprintInvalidator.Startup ()
      {
         // This runs before the service check, so a Startup that finds no service still leaves no
         // handler from an earlier call.
         UnsubscribeNotifications (ref this.m_NotificationSubscriptions);

         INotificationService notificationService = this.m_InvalidatorInfrastructure.NotificationService;
         // Without a service, both slots keep the values that Unsubscribe returned and no observer
         // is created.
         if (notificationService == null)
         {
            return;
         }

         // The observers are built anew on each Startup and are captured by the lambdas below.
         // Their constructors look up attribute sets in this MetaInfo at once.
         IMetaInfo metaInfo = this.m_InvalidatorInfrastructure.MetaInfo;
         Func<ObjectId, ICoreObject> resolver = this.m_InvalidatorInfrastructure.CoreObjectFromObjectID;
         var sourceObserver = new SourceObserver (resolver, metaInfo);
         var classicBinaryObserver = new ClassicBinaryObserver (resolver, metaInfo);
         var plusBinaryObserver = new PlusBinaryObserver (resolver, metaInfo);

         // The lambda reads slot 0 when it runs, not when it is created, so it sees the entry
         // stored just after this call. Slot 0 must stay the source subscription.
         NotificationId sourceNotificationID = notificationService.SubscribeNotification (NotificationType.Model, ModelChangeTypes.Created | ModelChangeTypes.Attribute,
            SourceObserver.s_TypeIDsToSubscribeTo,
            (notificationType, modelChangeTypes, modelChanges) => sourceObserver.HandleNotification (notificationType, modelChangeTypes, modelChanges, this.m_NotificationSubscriptions[0]));
         this.m_NotificationSubscriptions[0] = new NotificationSubscriptionData (notificationService, sourceNotificationID);

         // One subscription serves both binary observers. For each notification the classic
         // observer runs before the plus observer, and both may invalidate the same parent
         // container.
         NotificationId binaryNotificationID = notificationService.SubscribeNotification (NotificationType.Model, ModelChangeTypes.Attribute,
            PlusBinaryObserver.s_TypeIDsToSubscribeTo,
            (notificationType, modelChangeTypes, modelChanges) =>
            {
               classicBinaryObserver.HandleNotification (notificationType, modelChangeTypes, modelChanges, this.m_NotificationSubscriptions[1]);
               plusBinaryObserver.HandleNotification (notificationType, modelChangeTypes, modelChanges, this.m_NotificationSubscriptions[1]);
            });
         this.m_NotificationSubscriptions[1] = new NotificationSubscriptionData (notificationService, binaryNotificationID);
      }

      void IFingerprintInvalidator.Shutdown ()
      {
         UnsubscribeNotifications (ref this.m_NotificationSubscriptions);
      }

      /// <summary>
      /// Each slot is overwritten with the value Unsubscribe returns, so the array keeps its two
      /// slots for the next Startup.
      /// </summary>
      private static void UnsubscribeNotifications (ref NotificationSubscriptionData[] notificationSubscriptions)
      {
         for (int i = 0; i < notificationSubscriptions.Length; i++)
         {
            notificationSubscriptions[i] = notificationSubscriptions[i].Unsubscribe ();
         }
      }

      /// <summary>
      /// Shared base of the three observers. It only holds the resolver that turns an object ID
      /// from a change set into a core object.
      /// </summary>
      private abstract class NotificationHandlerBase
      {
         /// <summary>
         /// The subscription data gives the handler the notification ID used to fetch the changed
         /// objects, and tells it whether the subscription is still active.
         /// </summary>
         public abstract void HandleNotification (NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges, NotificationSubscriptionData subscriptionData);

         public NotificationHandlerBase (Func<ObjectId, ICoreObject> objectIDToCoreObjectResolver)
         {
            this.m_ObjectIDToCoreObjectResolver = objectIDToCoreObjectResolver;
         }

         /// <summary>
         /// The result is whatever the infrastructure resolver returns, and callers treat null as
         /// nothing to invalidate.
         /// </summary>
         protected ICoreObject ResolveObjectID (ObjectId objectID)
         {
            return this.m_ObjectIDToCoreObjectResolver (objectID);
         }

         private readonly Func<ObjectId, ICoreObject> m_ObjectIDToCoreObjectResolver;
      }

      /// <summary>
      /// Reacts only to changes of the BinaryData attribute in the ILoadableObjectS7 attribute set.
      /// It clears just two fingerprints on the container of the binary object's parent.
      /// </summary>
      private sealed class ClassicBinaryObserver : NotificationHandlerBase
      {
         public ClassicBinaryObserver (Func<ObjectId, ICoreObject> objectIDToCoreObjectResolver, IMetaInfo metaInfo) : base (objectIDToCoreObjectResolver)
         {
            // The attribute set is looked up by the interface's full type name, and a single
            // attribute name is tracked in it.
            IAttributeSetInfo attributeSet = metaInfo.GetAttributeSet (typeof(ILoadableObjectS7).FullName);
            this.m_AttributeSetInfoToTrack = new ObservedAttributeSetInfo (attributeSet, new string[] {
               "BinaryData"
            });
         }

         public override void HandleNotification (NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges, NotificationSubscriptionData subscriptionData)
         {
            if (subscriptionData.IsSubscriptionActive)
            {
               IEnumerable<ObjectId> changedObjects = modelChanges.GetChangedObjects (subscriptionData.NotificationID);
               // Select maps each ID lazily to a resolved object or null, so the filtering and
               // resolving happen one object at a time during the loop.
               foreach (var changedCoreObject in changedObjects.Select (a => IsBinaryRelevantChange (a, modelChanges.GetObjectChanges (a))))
               {
                  // A null element means the object had no relevant change and is skipped.
                  IFingerprintContainer fingerprintContainer = changedCoreObject is null ? null : FingerprintContainerForBinaryTypeModelChange (changedCoreObject);
                  fingerprintContainer?.InvalidateFingerprints (s_RuntimeFingerprintIDsAffectedByChange);
               }
            }
         }

         /// <summary>
         /// Returns the resolved object, not a flag, on the first BinaryData change. For example, a
         /// change list holding a timestamp attribute and BinaryData resolves the object when it
         /// reaches BinaryData. A list with only other attributes of that set returns null.
         /// </summary>
         private ICoreObject IsBinaryRelevantChange (ObjectId changedObjectId, IObjectChanges objectChanges)
         {
            // do not evaluate object creation or deletion
            if (!objectChanges.IsAttributesChanged)
            {
               return null;
            }

            foreach (IAttributeChange attributeChange in objectChanges.GetChangedAttributes ())
            {
               AttributeSetId changedSetID = attributeChange.AttributeSetInfo.Id;
               if (changedSetID == m_AttributeSetInfoToTrack.AttributeSetID)
               {
                  // is the attribute we are interested in?
                  if (m_AttributeSetInfoToTrack.AttributeIDs.Contains (attributeChange.AttributeInfo.Index))
                  {
                     return ResolveObjectID (changedObjectId);
                  }
               }
            }

            return null;
         }

         // Get the IFingerprintContainer of the parent object  
         static private IFingerprintContainer FingerprintContainerForBinaryTypeModelChange (ICoreObject changedCoreObject)
         {
            IFingerprintContainer fpService = null;
            if (changedCoreObject != null)
            {
               ICoreObject parent = changedCoreObject?.GetParent ();
               changedCoreObject = parent;
               changedCoreObject?.TryGetService (out fpService);
            }

            return fpService;
         }

         /// <summary>
         /// Only these two fingerprints, whereas the plus observer clears the whole program runtime
         /// list.
         /// </summary>
         private static readonly FingerprintId[] s_RuntimeFingerprintIDsAffectedByChange = {
            new FingerprintId ("RuntimeEx"),
            new FingerprintId ("STEP7Binary")
         };
         internal static readonly TypeId[] s_TypeIDsToSubscribeTo = {
            LoadableCodeBlockData.TypeId,
            LoadableDataBlockData.TypeId
         };
         private readonly ObservedAttributeSetInfo m_AttributeSetInfoToTrack;
      }

      /// <summary>
      /// Watches block, type and source objects. A created object is judged by its stored compile
      /// state, and a changed object by which tracked attributes changed. It clears all program
      /// runtime fingerprints on the object's own container.
      /// </summary>
      private sealed class SourceObserver : NotificationHandlerBase
      {
         public SourceObserver (Func<ObjectId, ICoreObject> objectIDToCoreObjectResolver, IMetaInfo metaInfo) : base (objectIDToCoreObjectResolver)
         {
            // Fills the three fixed slots in order: timestamp modifications, source compile
            // artifacts, body compile state.
            IAttributeSetInfo attributeSet = metaInfo.GetAttributeSet (typeof(ITimestampData).FullName);
            this.m_ObservedAttributeSetInfos[0] = new ObservedAttributeSetInfo (attributeSet, new string[] {
               "StructureModified",
               "InterfaceModified",
               "ParameterModified",
               "OffsetRelevantModified",
               "CodeModified"
            });

            attributeSet = metaInfo.GetAttributeSet (typeof(IGeneralBlockSourceData).FullName);
            this.m_ObservedAttributeSetInfos[1] = new ObservedAttributeSetInfo (attributeSet, new string[] {
               "CompileArtifacts"
            });

            attributeSet = metaInfo.GetAttributeSet (typeof(IMakeData).FullName);
            this.m_ObservedAttributeSetInfos[2] = new ObservedAttributeSetInfo (attributeSet, new string[] {
               "BodyCompileState"
            });
         }

         public override void HandleNotification (NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges, NotificationSubscriptionData subscriptionData)
         {
            if (subscriptionData.IsSubscriptionActive)
            {
               IEnumerable<ObjectId> changedObjects = modelChanges.GetChangedObjects (subscriptionData.NotificationID);
               foreach (ObjectId changedObjectID in changedObjects)
               {
                  ICoreObject coreObject = null;
                  IObjectChanges objectChanges = modelChanges.GetObjectChanges (changedObjectID);
                  // A created object is tested first. The ref argument keeps the object resolved
                  // during that test, so the attribute branch reuses it through ?? instead of
                  // resolving again. A created object that fails the test still goes on to the
                  // attribute check.
                  if (objectChanges.IsCreated && this.IsRuntimeFingerprintRelevanceForCreatedObject (ref coreObject, changedObjectID))
                  {
                     InvalidateFingerprints (coreObject);
                  }
                  else if (objectChanges.IsAttributesChanged && this.IsRuntimeFingerprintRelevantChange (objectChanges.GetChangedAttributes ()))
                  {
                     InvalidateFingerprints (coreObject ?? ResolveObjectID (changedObjectID));
                  }
               }
            }
         }

         /// <summary>
         /// Returns true on the first change whose attribute set and index both match a tracked
         /// pair. For example, CodeModified in the timestamp set gives true, while another
         /// timestamp attribute keeps the search going.
         /// </summary>
         private bool IsRuntimeFingerprintRelevantChange (IEnumerable<IAttributeChange> changedAttributes)
         {
            foreach (IAttributeChange attributeChange in changedAttributes)
            {
               for (int i = 0; i < this.m_ObservedAttributeSetInfos.Length; i++)
               {
                  ObservedAttributeSetInfo observedAttributeSetInfo = this.m_ObservedAttributeSetInfos[i];
                  if (attributeChange.AttributeSetInfo.Id == observedAttributeSetInfo.AttributeSetID)
                  {
                     // is the attribute we are interested in?
                     if (observedAttributeSetInfo.AttributeIDs.Contains (attributeChange.AttributeInfo.Index))
                     {
                        return true;
                     }
                  }
               }
            }

            return false;
         }

         /// <summary>
         /// Returns true when the body compile state is anything but PartialCompiled, or when the
         /// compile artifacts are Runtime, Static or Simulation. For example, PartialCompiled with
         /// Runtime gives true at the switch. An object with neither attribute set gives false.
         /// </summary>
         private bool IsRuntimeFingerprintRelevanceForCreatedObject (ref ICoreObject coreObject, ObjectId changedObjectID)
         {
            if (coreObject is null)
            {
               coreObject = this.ResolveObjectID (changedObjectID);
            }

            if (coreObject != null)
            {
               IMakeData makeData = (IMakeData)coreObject.GetAttributeSet (typeof(IMakeData), false);
               // A missing IMakeData counts as PartialCompiled, which does not make the object
               // relevant by itself.
               BodyCompileState bodyCompileState = makeData?.BodyCompileState ?? BodyCompileState.PartialCompiled;
               if (bodyCompileState != BodyCompileState.PartialCompiled)
               {
                  return true;
               }

               IGeneralBlockSourceData blockSourceData = (IGeneralBlockSourceData)coreObject.GetAttributeSet (typeof(IGeneralBlockSourceData), false);
               // A missing source data set counts as Type, which is not one of the cases below, so
               // the method then returns false.
               CompileNeededFor compileArtifacts = blockSourceData?.CompileArtifacts ?? CompileNeededFor.Type;
               switch (compileArtifacts)
               {
                  case CompileNeededFor.Runtime:
                  case CompileNeededFor.Static:
                  case CompileNeededFor.Simulation:
                     return true;
               }
            }  // if (coreObject != null); 

            return false;
         }

         /// <summary>
         /// Does nothing when the object or its container is null.
         /// </summary>
         private static void InvalidateFingerprints (ICoreObject coreObject)
         {
            IFingerprintContainer fingerprintContainer = coreObject?.GetService<IFingerprintContainer> ();
            fingerprintContainer?.InvalidateFingerprints (s_RuntimeFingerprintIDs);
         }

         /// <summary>
         /// The type list passed to the source subscription in Startup.
         /// </summary>
         internal static readonly TypeId[] s_TypeIDsToSubscribeTo = {
            DataBlockData.TypeId,
            CodeBlockData.TypeId,
            UserTypeData.TypeId,
            SystemDatatypeData.TypeId,
            FunctionBlockTemplateData.TypeId,
            TechnologicalDataBlockData.TypeId,
            GeneralBlockSourceData.TypeId,
            Siemens.Welrator.Lang.Model.OOP.ClassData.TypeId,
            Siemens.Welrator.Lang.Model.OOP.MethodData.TypeId
         };
         /// <summary>
         /// The slot order matches the constructor, and the relevance check loops over all three
         /// slots.
         /// </summary>
         private readonly ObservedAttributeSetInfo[] m_ObservedAttributeSetInfos = new ObservedAttributeSetInfo[3];
      }

      /// <summary>
      /// Counts any attribute change on the subscribed loadable types except the download and
      /// compile times. It clears the full runtime list on the parent's container, or on the
      /// grandparent's container for dependent data.
      /// </summary>
      private sealed class PlusBinaryObserver : NotificationHandlerBase
      {
         public PlusBinaryObserver (Func<ObjectId, ICoreObject> objectIDToCoreObjectResolver, IMetaInfo metaInfo) : base (objectIDToCoreObjectResolver)
         {
            IAttributeSetInfo attributeSet = metaInfo.GetAttributeSet (typeof(IGeneralBlockResultData).FullName);
            // The attributes of this set are exclusions, not triggers.
            this.m_IgnoreBinaryDownloadAttributeSetInfo = new ObservedAttributeSetInfo (attributeSet, new string[] {
               "DownloadTime",
               "CompileTime"
            });
         }

         public override void HandleNotification (NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges, NotificationSubscriptionData subscriptionData)
         {
            if (subscriptionData.IsSubscriptionActive)
            {
               IEnumerable<ObjectId> changedObjects = modelChanges.GetChangedObjects (subscriptionData.NotificationID);
               foreach (var changedCoreObject in changedObjects.Select (a => IsBinaryRelevantChange (a, modelChanges.GetObjectChanges (a))))
               {
                  IFingerprintContainer fingerprintContainer = changedCoreObject is null ? null : FingerprintContainerForBinaryTypeModelChange (changedCoreObject);
                  fingerprintContainer?.InvalidateFingerprints (s_RuntimeFingerprintIDs);
               }
            }
         }

         /// <summary>
         /// Returns the resolved object on the first change that is not an excluded time. For
         /// example, a list with only DownloadTime and CompileTime returns null, while DownloadTime
         /// plus any other attribute returns the object.
         /// </summary>
         private ICoreObject IsBinaryRelevantChange (ObjectId changedObjectID, IObjectChanges objectChanges)
         {
            // do not evaluate object creation or deletion
            if (!objectChanges.IsAttributesChanged)
            {
               return null;
            }

            foreach (IAttributeChange attributeChange in objectChanges.GetChangedAttributes ())
            {
               // Changes from other attribute sets, and other attributes of this set, fall through
               // to the return below.
               if (attributeChange.AttributeSetInfo.Id == m_IgnoreBinaryDownloadAttributeSetInfo.AttributeSetID)
               {
                  // download and compile times are ignored
                  if (m_IgnoreBinaryDownloadAttributeSetInfo.AttributeIDs.Contains (attributeChange.AttributeInfo.Index))
                  {
                     continue;
                  }
               }
               return ResolveObjectID (changedObjectID);
            }

            return null;
         }

         // Get the IFingerprintContainer of the parent object
         static private IFingerprintContainer FingerprintContainerForBinaryTypeModelChange (ICoreObject changedCoreObject)
         {
            IFingerprintContainer fpService = null;
            if (changedCoreObject != null)
            {
               // if the provided object is the PlusBinary object, then use its parent, otherwise use the provided object 
               if (changedCoreObject.GetObjectType ().Id == LoadableDependentData.TypeId)
               {
                  // A LoadableDependentData object sits one level deeper, so it steps up once
                  // here. For dependent data the container then comes from the grandparent.
                  changedCoreObject = changedCoreObject.GetParent ();
               }

               ICoreObject parent = changedCoreObject?.GetParent ();
               changedCoreObject = parent;
               changedCoreObject?.TryGetService (out fpService);
            }

            return fpService;
         }

         /// <summary>
         /// Lists the plus and dependent types together with the classic loadable types, so the one
         /// binary subscription in Startup covers both binary observers.
         /// </summary>
         internal static readonly TypeId[] s_TypeIDsToSubscribeTo = {
            LoadableDependentData.TypeId,
            LoadablePlusCodeBlockData.TypeId,
            LoadablePlusDataBlockData.TypeId,
            LoadablePlusDataTypeData.TypeId,
            LoadableCodeBlockData.TypeId,
            LoadableDataBlockData.TypeId
         };

         private readonly ObservedAttributeSetInfo m_IgnoreBinaryDownloadAttributeSetInfo;
      }

      /// <summary>
      /// Used by both the source and the plus observer.
      /// </summary>
      private static readonly FingerprintId[] s_RuntimeFingerprintIDs = FingerprintLists.AllProgramRuntimeFingerprints;

      private readonly IFingerprintInvalidatorInfrastructure m_InvalidatorInfrastructure;
      /// <summary>
      /// Slot 0 holds the source subscription and slot 1 the binary one. The handlers index into
      /// this array each time they run.
      /// </summary>
      private NotificationSubscriptionData[] m_NotificationSubscriptions = new NotificationSubscriptionData[2];
   }
}
