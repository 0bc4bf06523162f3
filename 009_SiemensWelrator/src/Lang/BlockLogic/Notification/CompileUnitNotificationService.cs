/*
 * Lets callers subscribe to change notifications for the compile units of one parent object,
 * either a single unit picked by net id or every unit related to the parent. Each request builds a
 * CompileUnitSubscription whose Subscribe call comes back into this service. The service then
 * turns the subscription's flags and attributes into a meta description and registers it with the
 * notification broker. Integer ids from a unique-id provider map to live subscriptions so
 * UnsubscribeNotification can undo them. Subscriptions returned by CreateSubscription are never
 * put in that map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Common.Notification;
using Siemens.Welrator.Lang.Loader;
using Siemens.Welrator.Lang.Loader.PlcContent;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Notification;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Toolbox.Tia;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.CompileUnit;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using NotificationType = Siemens.Automation.ObjectFrame.Notification.NotificationType;

namespace Siemens.Welrator.Lang.BlockLogic.Notification
{
    internal sealed class CompileUnitNotificationService :
        Siemens.Welrator.PlcLanguages.BlockLogic.Notifications.ICompileUnitNotificationService,
        Siemens.Welrator.PlcLanguages.BlockLogic.Notifications.INotificationServiceCompileUnits,
        ICompileUnitObservationService
    {
        /// <summary>
        /// Resolves a core object id to its compile unit; it is handed to each
        /// CompileUnitNotification built for the broker.
        /// </summary>
        private Func<ObjectId, ICompileUnit> CompileUnitByObjectId { get; }

        /// <summary>
        /// Resolves a net id to its compile unit; in this class only SubscribeForCompileUnit uses
        /// it.
        /// </summary>
        private Func<int, ICompileUnit> CompileUnitByNetId { get; }

        public CompileUnitNotificationConverter NotificationConverter { get; }

        /// <summary>
        /// Sole valid type passed to every meta description, which restricts broker notifications
        /// to compile unit data objects.
        /// </summary>
        private static readonly TypeId[] s_ValidTypes = new[]
        {
            CompileUnitData.TypeId
        };

        internal CompileUnitNotificationService(
            ICoreObjectLookup lookup,
            ObjectId parentId,
            IMetaNotificationBroker broker,
            Func<string, IAttributeSetInfo> getAttributeSetInfoFunc,
            Func<ObjectId, ICompileUnit> compileUnitByObjectId,
            Func<int, ICompileUnit> compileUnitByNetId)
        {
            m_IdToSubscription = new Dictionary<int, ICompileUnitSubscription>();
            m_CommonUIdProvider = new CommonUIdProvider();

            m_Lookup = lookup;
            m_ParentId = parentId;
            m_Broker = broker;

            CompileUnitByObjectId = compileUnitByObjectId;
            CompileUnitByNetId = compileUnitByNetId;

            // The converter turns compile unit attributes into broker attribute descriptors
            // whenever a description is built.
            NotificationConverter = new CompileUnitNotificationConverter(getAttributeSetInfoFunc);
        }

        /// <summary>
        /// Wires a service to the collection's parent. The broker comes from a factory loaded by
        /// name through the parent's locator, and the lookup wraps the core context's lookup
        /// instance in both of its roles. The two resolver delegates are the collection's own
        /// lookup methods.
        /// </summary>
        internal static CompileUnitNotificationService Create(CompileUnitCollection compileUnitCollection)
        {
            var parent = compileUnitCollection.Parent;
            var dlcLocater = parent.DlcLocater();

            var broker = dlcLocater.LoadDlc<IMetaNotificationBrokerFactory>("Siemens.Simatic.Lang.Common.Notification.MetaNotificationBrokerFactory").GetInstance();
            var coreContext = parent.CoreObject.Context;
            var context = coreContext.Meta;
            return new CompileUnitNotificationService(
                CoreObjectLookup.Create(coreContext.LookupInstance, coreContext.LookupInstance),
                parent.CoreObject.Id,
                broker,
                context.GetAttributeSet,
                compileUnitCollection.GetCompileUnitFromCoreObjectId,
                compileUnitCollection.GetCompileUnit);
        }

        public int SubscribeForCompileUnit(NotificationType notificationType, CompileUnitChangeTypes changesOfInterest, int netId, CompileUnitNotificationHandler notificationHandler)
        {
            // The net id must resolve to a unit, because its core object id is read directly to
            // build a filter that matches only that one object.
            var compileUnit = CompileUnitByNetId(netId);
            var filter = ObjectIdFilter.CreateValidByObjectId(new[] {compileUnit.CoreObject.Id});

            var subscription = new CompileUnitSubscription(this, notificationType, filter);
            // Change types are added before Subscribe because the meta description is built from
            // the flags and attributes during that call; anything added later never reaches the
            // broker.
            subscription.AddChangeTypes(changesOfInterest);
            subscription.Subscribe(notificationHandler);

            bool isFreshUId;
            int id = m_CommonUIdProvider.GetOneUId(out isFreshUId);

            // Dictionary.Add throws if the provider hands out an id that is already in the map.
            m_IdToSubscription.Add(id, subscription);
            return id;
        }

        public int SubscribeForCompileUnitsOfBlock(NotificationType notificationType,
                                                   CompileUnitChangeTypes changesOfInterest,
                                                   CompileUnitNotificationHandler notificationHandler)
        {
            // Instead of a fixed object id, the filter follows the Parent4SourceData.Sources
            // relation from the parent object, so it covers the units related to that parent.
            var descriptor = new ObjectDescriptor(m_ParentId, IecplObjectNotificationConverter.ValidTypes);
            var filter = RelationFilter.Create(m_Broker, m_Lookup, descriptor, Parent4SourceData.Sources);
            var subscription = new CompileUnitSubscription(this, notificationType, filter);
            subscription.AddChangeTypes(changesOfInterest);
            subscription.Subscribe(notificationHandler);

            bool isFreshUId;
            int id = m_CommonUIdProvider.GetOneUId(out isFreshUId);
            m_IdToSubscription.Add(id, subscription);
            return id;
        }

        public void UnsubscribeNotification(int notificationId)
        {
            ICompileUnitSubscription subscription;
            // Unknown or already removed ids are ignored, so a second call with the same id does
            // nothing.
            if (m_IdToSubscription.TryGetValue(notificationId, out subscription))
            {
                subscription.Unsubscribe();
                m_IdToSubscription.Remove(notificationId);
            }
        }

        /// <summary>
        /// The returned subscription matches any instance and is not tracked here; the caller must
        /// subscribe and unsubscribe it directly.
        /// </summary>
        public ICompileUnitSubscription CreateSubscription(NotificationType notificationType)
        {
            return new CompileUnitSubscription(this, notificationType, ObjectIdFilter.AnyInstance);
        }

        public ICompileUnitSubscription CreateSubscription(NotificationType notificationType, IInstanceFilter filter)
        {
            return new CompileUnitSubscription(this, notificationType, filter);
        }

        /// <summary>
        /// Called back from CompileUnitSubscription.Subscribe. The broker's handle is stored on the
        /// subscription so Unsubscribe can hand it back later.
        /// </summary>
        internal void Subscribe(CompileUnitSubscription compileUnitSubscription)
        {
            var description = CreateMetaDescription(CompileUnitByObjectId, compileUnitSubscription);
            compileUnitSubscription.MetaSubscription = m_Broker.Subscribe(description);
        }

        private IMetaDescription CreateMetaDescription(Func<ObjectId, ICompileUnit> compileUnitFromObjectId, ICompileUnitNotificationSubscriber subscriber)
        {
            var notificationType = subscriber.NotificationType;
            var filter = subscriber.Filter;

            // The factory delegate gives the broker a fresh CompileUnitNotification each time,
            // bound to this subscriber and the shared converter.
            var description = new MetaDescriptor(
                () => new CompileUnitNotification(compileUnitFromObjectId, NotificationConverter, subscriber.NotificationType, subscriber),
                notificationType,
                s_ValidTypes,
                filter);

            if (subscriber.NotifyCreation)
            {
                description.AddCreated();
            }
            if (subscriber.NotifyDeletion)
            {
                description.AddDeleted();
            }

            // The attribute list is snapshotted at subscribe time. ElementComment also registers
            // the comment text relation to the parent code block, and it still goes through the
            // converter along with every other attribute.
            var attributes = subscriber.NotifyAttributes.ToArray();
            if (attributes.Contains(CompileUnitAttribute.ElementComment))
            {
                description.AddCoreText(BlockCommentCategoryData.TypeId,
                                        CompileUnitData.ElementComments,
                                        CompileUnitData.InRelations.ElementComments2ParentCodeBlock);
            }

            foreach (var attributeDescriptor in NotificationConverter.Convert(attributes))
            {
                description.AddAttributeDescription(attributeDescriptor);
            }

            return description;
        }

        internal void Unsubscribe(CompileUnitSubscription compileUnitSubscription)
        {
            // Only the broker registration is removed here; the subscription itself releases its
            // filter and clears its callback afterwards.
            m_Broker.Unsubscribe(compileUnitSubscription.MetaSubscription);
        }

        private readonly CommonUIdProvider m_CommonUIdProvider;

        private readonly ICoreObjectLookup m_Lookup;
        private readonly ObjectId m_ParentId;

        private readonly IMetaNotificationBroker m_Broker;

        private readonly IDictionary<int, ICompileUnitSubscription> m_IdToSubscription;
    }
}
