/*
 * Subscribes callers to changes of IECPL objects through one core object notification broker,
 * created on first use for the project's core context. Each subscription pairs a broker
 * subscription with a converter. External converters take a change mask and an
 * IecplObjectNotificationHandler, and the caller gets back a broker id that
 * UnsubscribeNotification ends. Internal converters take a descriptor made by Create and a
 * callback, and the caller gets back a Subscriptions object whose Close ends every broker
 * subscription it holds. The attribute set converter is also built once, from the object types the
 * project's meta info resolves for the valid IECPL types. Suspending and resuming a target's
 * notifications go through the same broker and the same target-to-block relation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.BlockHandling.Services.NotificationBroker;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;
using Siemens.Welrator.PlcLanguages.BlockLogic.NotificationBroker;
using BrokerSubscription = Siemens.Welrator.PlcLanguages.BlockLogic.NotificationBroker.ISubscription;
using ISubscription = Siemens.Welrator.PlcLanguages.BlockLogic.ISubscription;

namespace Siemens.Welrator.Lang.Notification
{
    /// <summary>
    /// The subscriptions of the PLC languages' notification service for IECPL objects (one object, the
    /// objects of a controller target, the objects of given types) and the suspension of a target's
    /// notifications while blocks are created. They go to the core object notification broker of the
    /// project, with the IECPL object converters: the external ones call an IecplObjectNotificationHandler
    /// for the changes of interest, the internal ones a callback for what a notification descriptor
    /// describes.
    /// </summary>
    internal partial class IecplObjectNotificationService
    {
        /// <summary>
        /// Null until ObjectBroker is first read. From then on, every subscription and
        /// unsubscription of this service uses the same broker, so an id is always unsubscribed on
        /// the broker that issued it.
        /// </summary>
        private ICoreObjectNotificationBroker m_ObjectBroker;
        private IecplObjectAttributeSetConverter m_AttributeSetConverter;

        private ICoreObjectNotificationBroker ObjectBroker
        {
            get
            {
                // The factory is resolved and asked for a broker only on the first read; the ??
                // assignment caches the result.
                return m_ObjectBroker ?? (m_ObjectBroker = WorkingContext.DlcResolver.Get<ICoreObjectNotificationBrokerFactory>().Create(GetProjectCoreContext()));
            }
        }

        private IMetaInfo Meta
        {
            // Not cached: each read asks the project core context again.
            get { return GetProjectCoreContext().Meta; }
        }

        /// <summary>
        /// Converts the attribute sets of the IECPL object types (blocks, data types, templates).
        /// </summary>
        private IecplObjectAttributeSetConverter AttributeSetConverter
        {
            get
            {
                // Built once, from the meta object types of
                // IecplObjectNotificationConverter.ValidTypes. GetObjectTypes leaves out the ids
                // the meta info does not resolve.
                return m_AttributeSetConverter ?? (m_AttributeSetConverter = new IecplObjectAttributeSetConverter(Meta, GetObjectTypes(IecplObjectNotificationConverter.ValidTypes)));
            }
        }

        #region INotificationServiceIecplObjects

        public int SubscribeForObject(NotificationType notificationType, IecplObjectChangeTypes changesOfInterest, IIECPLObject iecplObject, IecplObjectNotificationHandler notificationHandler)
        {
            // Checked before the converter and the broker are touched, so a null object throws
            // without creating the broker.
            if (iecplObject == null)
            {
                throw new ArgumentNullException(nameof(iecplObject));
            }
            var converter = IecplObjectNotificationConverterExternal.Create(AttributeSetConverter, changesOfInterest, notificationHandler);
            // Only the broker subscription's Id is returned. It is the key that
            // UnsubscribeNotification later takes.
            return ObjectBroker.Subscribe(notificationType, iecplObject.CoreObject, converter).Id;
        }

        public int SubscribeForObjectsInTarget(NotificationType notificationType, IecplObjectChangeTypes changesOfInterest, ICoreObject controllerTarget, IecplObjectNotificationHandler notificationHandler)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException(nameof(controllerTarget));
            }
            // Same flow as SubscribeForObject, but the subscription is on the controller target
            // object and uses the target converter instead of the object converter.
            var converter = TargetNotificatonConverterExternal.Create(AttributeSetConverter, changesOfInterest, notificationHandler);
            return ObjectBroker.Subscribe(notificationType, controllerTarget, converter).Id;
        }

        public void UnsubscribeNotification(int notificationId)
        {
            // No local bookkeeping is kept for external subscriptions; the id goes straight to the
            // broker.
            ObjectBroker.Unsubscribe(notificationId);
        }

        #endregion

        #region observation services

        public INotificationDescriptor Create(NotificationType initialiser)
        {
            // Only descriptors created here are accepted by the subscribe methods below; see
            // ToIecplDescriptor.
            return new IecplNotificationDescriptor(initialiser);
        }

        public ISubscription SubscribeForObject(IIECPLObject observedObject, INotificationDescriptor descriptor, Action<IObjectChanges<IIECPLObject>> callback)
        {
            if (observedObject == null)
            {
                throw new ArgumentNullException(nameof(observedObject));
            }
            // ToIecplDescriptor runs before the broker subscribes. A foreign or null descriptor
            // therefore throws ArgumentException, and nothing is subscribed.
            var converter = IecplObjectNotificationConverterInternal.Create(Meta, ToIecplDescriptor(descriptor), AttributeSetConverter, callback);
            // The single broker subscription is passed into the params array of Subscriptions, so
            // Close ends it just like a multi-type subscription.
            return new Subscriptions(ObjectBroker, descriptor.NotificationType, ObjectBroker.Subscribe(descriptor.NotificationType, observedObject.CoreObject, converter));
        }

        public ISubscription SubscribeForObjectsInTarget(ICoreObject target, INotificationDescriptor descriptor, Action<IObjectChanges<IIECPLObject>> callback)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }
            var converter = TargetNotificatonConverterInternal.Create(Meta, ToIecplDescriptor(descriptor), AttributeSetConverter, callback);
            return new Subscriptions(ObjectBroker, descriptor.NotificationType, ObjectBroker.Subscribe(descriptor.NotificationType, target, converter));
        }

        /// <summary>
        /// All IECPL objects of the project.
        /// </summary>
        public ISubscription Subscribe(INotificationDescriptor descriptor, Action<IObjectChanges<IIECPLObject>> callback)
        {
            // Delegates with every valid IECPL type id, which gives one broker subscription per
            // valid type.
            return Subscribe(descriptor, IecplObjectNotificationConverter.ValidTypes.ToArray(), callback);
        }

        /// <summary>
        /// The objects of the given types: one type subscription each.
        /// </summary>
        public ISubscription Subscribe(INotificationDescriptor descriptor, TypeId[] typeIds, Action<IObjectChanges<IIECPLObject>> callback)
        {
            if (typeIds == null)
            {
                throw new ArgumentNullException(nameof(typeIds));
            }
            IecplNotificationDescriptor iecplDescriptor = ToIecplDescriptor(descriptor);
            // Resolved once for all ids and passed to every broker subscription. Ids without a
            // type info are missing from this array but still get their own subscription in the
            // loop.
            IObjectTypeInfo[] validTypes = GetObjectTypes(typeIds);
            var subscriptions = new List<BrokerSubscription>();
            foreach (TypeId typeId in typeIds)
            {
                // A new converter is made per type id, so the broker subscriptions share the
                // descriptor and callback but no converter instance. Example: typeIds {A, B} gives
                // two converters and two broker subscriptions, both ended by one Close. An empty
                // array gives a Subscriptions that holds nothing.
                var converter = IecplObjectNotificationConverterInternal.Create(Meta, iecplDescriptor, AttributeSetConverter, callback);
                subscriptions.Add(ObjectBroker.Subscribe(descriptor.NotificationType, new TypeSubscriptionToken(typeId, false), converter, validTypes));
            }
            return new Subscriptions(ObjectBroker, descriptor.NotificationType, subscriptions.ToArray());
        }

        #endregion

        #region suspension

        /// <summary>
        /// The notifications about the target's blocks wait while blocks are created in it.
        /// </summary>
        public void SuspendNotificationsForTarget(ICoreObject controllerTarget, bool excludeDeclarationDataProvider)
        {
            // Uses the target-to-block relation of the external target converter.
            // ResumeNotificationsFor passes the same relation id, so a suspension and its resume
            // must name the same object.
            ObjectBroker.SuspendForCreation(controllerTarget, TargetNotificatonConverterExternal.TargetToBlockRelationId, excludeDeclarationDataProvider);
        }

        /// <summary>
        /// Ends the suspension; the waiting notifications are sent when <paramref name="sendNotifications"/> is set.
        /// </summary>
        public void ResumeNotificationsFor(ICoreObject coreObject, bool sendNotifications)
        {
            ObjectBroker.ResumeFromCreation(coreObject, TargetNotificatonConverterExternal.TargetToBlockRelationId, sendNotifications);
        }

        #endregion

        private static IecplNotificationDescriptor ToIecplDescriptor(INotificationDescriptor descriptor)
        {
            // A null descriptor also fails this cast and ends in the ArgumentException below, not
            // an ArgumentNullException.
            var iecplDescriptor = descriptor as IecplNotificationDescriptor;
            if (iecplDescriptor == null)
            {
                throw new ArgumentException("The descriptor was not made by this service (Create).", nameof(descriptor));
            }
            return iecplDescriptor;
        }

        private IObjectTypeInfo[] GetObjectTypes(IEnumerable<TypeId> typeIds)
        {
            IMetaInfo meta = Meta;
            // Unknown type ids give null from GetObjectType and are filtered out, so the result
            // can be shorter than the input.
            return typeIds.Select(typeId => meta.GetObjectType(typeId)).Where(typeInfo => typeInfo != null).ToArray();
        }

        /// <summary>
        /// The broker subscriptions behind one subscription of this service; closing it ends them all.
        /// </summary>
        private sealed class Subscriptions : ISubscription
        {
            private readonly ICoreObjectNotificationBroker m_Broker;
            /// <summary>
            /// Not readonly, because Close sets it to null to mark the subscription as closed.
            /// </summary>
            private BrokerSubscription[] m_Subscriptions;

            public Subscriptions(ICoreObjectNotificationBroker broker, NotificationType notification, params BrokerSubscription[] subscriptions)
            {
                m_Broker = broker;
                Notification = notification;
                m_Subscriptions = subscriptions;
            }

            public NotificationType Notification { get; }

            public void Close()
            {
                BrokerSubscription[] subscriptions = m_Subscriptions;
                // The field is cleared before unsubscribing. A second Close, or a Dispose after
                // Close, then finds null and returns without unsubscribing again.
                m_Subscriptions = null;
                if (subscriptions == null)
                {
                    return;
                }
                foreach (BrokerSubscription subscription in subscriptions)
                {
                    m_Broker.Unsubscribe(subscription);
                }
            }

            public void Dispose()
            {
                // Lets the subscription be ended by a using block, with the same effect as calling
                // Close.
                Close();
            }
        }
    }
}
