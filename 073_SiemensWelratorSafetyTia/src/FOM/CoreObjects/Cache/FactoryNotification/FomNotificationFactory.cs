/*
 * Builds the notification services and per-type id sets that the FOM core-object cache uses, one
 * notification service per persistence. CreateFomNotificationService chooses one of three
 * implementations from the core object's persistence: a read-only service, a transient service, or
 * a persistence service backed by a failsafe notification service. The failsafe service comes from
 * the interface-common factory, which is resolved from the service container each time the
 * property is read. The factory passes itself into the persistence service so that service can
 * create its own FomTypeId entries later.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.FailsafeNotification;
using Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Cache.FactoryNotification
{
    internal class FomNotificationFactory : AbstractFactory, IFomNotificationFactory
    {
        private IInterfaceCommonFactory InterfaceCommonFactory
        {
            get { return Resolve<IInterfaceCommonFactory>(); }
        }

        public FomNotificationFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }

        protected override void RegisterServices()
        {
        }

        public IFomTypeId CreateFomTypeId(TypeId typeId)
        {
            return new FomTypeId(typeId);
        }

        public IFomNotificationService CreateFomNotificationService(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            // The read-only test runs before the transient test, so an object in a read-only
            // persistence gets the read-only service even if it is also transient.
            if (coreObject.Persistence.IsReadOnly)
            {
                return new FomNotificationServiceReadOnly(coreObject.Persistence);
            }

            if (coreObject.IsTransient)
            {
                return new FomNotificationServiceTransient(coreObject.Persistence);
            }

            // Only objects that are neither read-only nor transient reach this branch, and it is
            // the only branch that creates a failsafe notification service.
            return new FomNotificationServicePersistence(
                CreateFailsafeNotificationService(coreObject),
                this,
                coreObject.Persistence);
        }

        private IFailsafeNotificationService CreateFailsafeNotificationService(ICoreObject coreObject)
        {
            // The core object's extracted notification service is wrapped with two notification
            // types, Delete and CommonChange, and with the combined flags Add | Delete as model
            // change types.
            var failsafeNotificationServiceCreation = new FailsafeNotificationServiceCreation(
                InterfaceCommonFactory.NotificationServiceExtractor.GetNotificationService(coreObject),
                new List<Automation.ObjectFrame.Notification.NotificationType>
                {
                    Automation.ObjectFrame.Notification.NotificationType.Delete,
                    Automation.ObjectFrame.Notification.NotificationType.CommonChange
                },
                (Automation.ObjectFrame.Notification.ModelChangeTypes.Add |
                 Automation.ObjectFrame.Notification.ModelChangeTypes.Delete));

            return InterfaceCommonFactory.CreateFailsafeNotificationService(failsafeNotificationServiceCreation);
        }
    }
}
