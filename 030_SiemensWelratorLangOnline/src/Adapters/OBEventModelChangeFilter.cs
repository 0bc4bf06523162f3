using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Online.DomainModel;

namespace Siemens.Welrator.Lang.Online.Adapters
{
    /// <summary>
    /// A custom notification filter to filter changes to OB events in a specified target.
    /// </summary>
    internal class OBEventModelChangeFilter : IModelChangeFilter<ISoftwareBlock>
    {
        /// <summary>
        /// Held as a core object so TryResolveChangedObject can compare it with the target of each
        /// changed object.
        /// </summary>
        private readonly ICoreObject m_target;
        private readonly ICoreContext m_coreContext;
        private readonly IBlockFactory m_blockFactory;

        /// <summary>
        /// The kinds of model changes which are observed.
        /// </summary>
        public ModelChangeTypes ObservedChanges { get; }

        /// <summary>
        /// The object types which are observed.
        /// </summary>
        public IEnumerable<TypeId> ObservedObjectTypes { get; }

        /// <summary>
        /// Creates a new instance of the <see cref="T:Siemens.Simatic.Lang.Online.Adapters.OBEventModelChangeFilter"></see> class.
        /// </summary>
        /// <param name="target">The targeted context for which the changes on OB Events will be observed.</param>
        /// <param name="blockFactory">The factory to create the business logic blocks from the targeted context.</param>
        public OBEventModelChangeFilter(ISwControllerTarget target, IBlockFactory blockFactory)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            if (blockFactory == null)
            {
                throw new ArgumentNullException("blockFactory");
            }

            m_target = target.ToCoreObject();
            m_coreContext = m_target.Context;
            m_blockFactory = blockFactory;
            
            // If the context or its meta info is null, the type info is null and the observed
            // types end up empty; an observer then never subscribes for this filter.
            IObjectTypeInfo obTypeInfo = GetOBTypeInfo(m_coreContext);
            ObservedObjectTypes = GetObservedObjectTypes(obTypeInfo);
            // Only attribute changes of OB events are observed, so adding or removing an event by
            // itself does not reach this filter.
            ObservedChanges = ModelChangeTypes.Attributes;
        }

        /// <summary>
        /// Here no filtering is required and we return true to indicate there is a relevant change.
        /// </summary>
        /// <param name="changedObjectId">The OB Event object id to check the change for.</param>
        /// <param name="modelChanges">The model changes occurred for the OB Event object id.</param>
        /// <returns>
        /// Returns true if OB Event block has a relevant change, otherwise returns false.
        /// </returns>
        public bool HasRelevantChange(ObjectId changedObjectId, IModelChanges modelChanges)
        {
            // Every changed OB event is passed on; the real narrowing to this target and to linked
            // OBs happens in TryResolveChangedObject.
            return true;
        }

        /// <summary>
        /// Resolves the changed OB Event object id to business logic block.
        /// </summary>
        /// <param name="changedObjectID">The OB Event object id which has changes.</param>
        /// <param name="block">The resolved output OB business logic block of the OB Event object id.</param>
        /// <returns>Returns true if OB Event object id block resolved successfully, otherwise returns false.</returns>
        public bool TryResolveChangedObject(ObjectId changedObjectID, out ISoftwareBlock block)
        {
            block = null;
            ICoreObject changedObject = GetCoreObjectFromObjectId(changedObjectID);
            // Changes of OB events in other controllers come through the same type subscription,
            // so they are dropped by comparing targets by reference.
            if (changedObject == null || changedObject.GetTarget() != m_target)
            {
                return false;
            }

            // An event with no handler OB resolves to false and is left out of the reported list.
            ICoreObject linkedOB = GetLinkedOB(changedObject);
            if (linkedOB == null)
            {
                return false;
            }

            // The reported block is the OB that handles the event, not the event object itself.
            block = m_blockFactory.CreateOfflineBlock(linkedOB);
            return true;
        }

        /// <summary>
        /// Returns the OB linked to the OB event
        /// </summary>
        /// <param name="obEvent">The OB event</param>
        /// <returns>The linked OB.</returns>
        private ICoreObject GetLinkedOB(ICoreObject obEvent)
        {
            // Local changes are included so the link reflects edits that have not been saved yet;
            // the collection is disposed once the first entry is read.
            using (ICoreObjectCollection linkedObjs = obEvent.GetLinkedObjects(
                ControllerEventHandlerData.InRelations.Handler.Id,
                GetLinkedObjectsFlags.UseLocalChanges))
            {
                // When several handlers are linked, only the first is reported.
                return linkedObjs.Count == 0 ? null : linkedObjs[0];
            }
        }

        /// <summary>
        /// Retrieves the CoreObject for the given ObjectId.
        /// </summary>
        /// <param name="id">ObjectId of the object from which the CoreObject is retrieved.</param>
        /// <returns>The CoreObject, null if no CoreObject is found or coreContext is null.</returns>
        private ICoreObject GetCoreObjectFromObjectId(ObjectId id)
        {
            return m_coreContext?.LookupInstance(id);
        }

        /// <summary>
        /// Provides the meta info for the OB event.
        /// </summary>
        /// <param name="coreContext">The core context from which the IMetaInfo is retrieved.</param>
        /// <returns>The meta info of the OB event, null if no MetaInfo is found or coreContext is null.</returns>
        private IObjectTypeInfo GetOBTypeInfo(ICoreContext coreContext)
        {
            // The null-coalescing to null has no effect; the null-conditional alone already yields
            // null for a missing context.
            IMetaInfo metaInfo = coreContext?.Meta ?? null;
            return metaInfo?.GetObjectType(OrganizationBlockEventData.TypeId);
        }

        /// <summary>
        /// Provides the object types of the OB event and all its derived types.
        /// </summary>
        /// <param name="metaInfoOfBaseType">The meta info of the OB event.</param>
        /// <returns>The object type IDs of the OB event and all its derived types, empty if meta info is null.</returns>
        private IEnumerable<TypeId> GetObservedObjectTypes(IObjectTypeInfo metaInfoOfBaseType)
        {
            // The result is a lazy query over AllDerivedTypes, read again each time it is
            // enumerated, and the base type is only included if AllDerivedTypes itself holds it.
            return metaInfoOfBaseType?
                .AllDerivedTypes.Cast<IObjectTypeInfo>()
                .Select(objTypeInfo => objTypeInfo.Id) ?? new List<TypeId>();
        }
    }
}
