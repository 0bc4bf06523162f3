/*
 * Two converters turn attribute changes on a text core object into a property change on the IECPL
 * object of its parent, which owns the text. The reported property is fixed for each converter:
 * the relation id given at construction is mapped through the attribute-set converter, and nothing
 * is added when it maps to IecplProperty.None. Link changes are ignored, and the internal variant
 * also ignores creation and deletion. The external variant skips changes whose parent has no IECPL
 * object.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class CoreTextConverterExternal : IecplObjectBaseConverterExternal
    {
        /// <summary>
        /// This relation id alone selects the reported IecplProperty; the changed attribute itself
        /// plays no part.
        /// </summary>
        readonly int m_RelationId;

        public CoreTextConverterExternal(IecplObjectAttributeSetConverter attributeSetConverter,
                                         IecplObjectNotificationHandler notificationHandler,
                                         int relationId)
                : base(false, false, new Dictionary<int, RelationDescriptor>() /* important! needs to stay empty, see below*/,
                    NotificationConverter.AnyAttribute, attributeSetConverter, notificationHandler)
        {
            m_RelationId = relationId;
        }

        /// <summary>
        /// The relation id is included so that converters for different text relations can be told
        /// apart when printed.
        /// </summary>
        public override string ToString() => string.Format("{0} RelationId: {1}", GetType().Name, m_RelationId);

        /// <summary>
        /// This is empty, so link changes on the text object produce no IECPL change.
        /// </summary>
        public override void ProcessLinkChange(IecplObjectChanges iecplObjectChanges, ICoreObject changedObject, ILinkChange linkChange)
        {
        }

        public override void ProcessPropertyChange(IecplObjectChanges iecplObjectChanges, ICoreObject changedObject,
                            ISafeAttributeChange attributeChange)
        {
            //this processor processes property (text) changes (relative to block!!) not on the own block
            if (changedObject != null)
            {
                // The owner is the parent of the text object; a null changedObject skips the whole
                // method.
                IIECPLObject propertyOwner = IecplConverter.GetIecplObject(changedObject.GetParent());
                // A NullIecplObject counts as not found, the same as null.
                if (propertyOwner == null || propertyOwner is NullIecplObject)
                {
                    //ignore: we're not found in data acccess
                    return;
                }

                // Only m_RelationId is mapped, and attributeChange is never inspected, so every
                // attribute change on the text yields the same property. For example, if the id
                // maps to property P, each call records one (owner, P) change.
                IecplProperty iecplProperty = AttributeSetConverter.ConvertToChangeType(m_RelationId);
                if (iecplProperty != IecplProperty.None)
                {
                    iecplObjectChanges.AddPropertyChange(new IecplObjectPropertyChange(propertyOwner, iecplProperty));
                }
            }
        }
    }

    internal sealed class CoreTextConverterInternal : IecplObjectBaseConverterInternal
    {
        readonly int m_RelationId;

        /// <summary>
        /// Here notificationHandler is a delegate that receives the change collection, unlike the
        /// handler object of the external variant, and the third base argument is null.
        /// </summary>
        public CoreTextConverterInternal(IecplObjectAttributeSetConverter attributeSetConverter, Action<IObjectChanges<IIECPLObject>> notificationHandler, int relationId)
                : base(false, 
                    false,
                    null, 
                    new Dictionary<int, RelationDescriptor>() /* important! needs to stay empty, see below*/,
                    NotificationConverter.AnyAttribute, 
                    attributeSetConverter, 
                    notificationHandler)
        {
            m_RelationId = relationId;
        }

        public override string ToString() => string.Format("{0} RelationId: {1}", GetType().Name, m_RelationId);

        public override void ProcessLinkChange(IecplObjectChanges iecplObjectChanges, ICoreObject changedObject, ILinkChange linkChange)
        {
        }

        public override void ProcessPropertyChange(IecplObjectChanges iecplObjectChanges, ICoreObject changedObject,
                            ISafeAttributeChange attributeChange)
        {
            // The owner is looked up through IecplUtilities rather than IecplConverter, and
            // changedObject must not be null here.
            IIECPLObject propertyOwner = IecplUtilities.GetIECPLObject(changedObject.GetParent());
            IecplProperty iecplProperty = AttributeSetConverter.ConvertToChangeType(m_RelationId);
            if (iecplProperty != IecplProperty.None)
            {
                iecplObjectChanges.AddPropertyChange(new IecplObjectPropertyChange(propertyOwner, iecplProperty));
            }
        }

        /// <summary>
        /// Creation of the text object adds no IECPL change.
        /// </summary>
        public override void ProcessCreation(IecplObjectChanges iecplObjectChanges, ICoreObject createdObject)
        {
        }

        /// <summary>
        /// Deletion of the text object adds no IECPL change.
        /// </summary>
        public override void ProcessDeletion(IecplObjectChanges iecplObjectChanges, ICoreObject deletedObject)
        {
        }
    }
}
