/*
 * Builds the concrete storages and behaviors the containers use, creating new objects on every
 * call.
 */
using System;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Safety.Interface.ServiceContainer.Storages
{
    internal class StorageFactory : IStorageFactory
    {
        public IDlcStorage CreateDlcStorage(IWorkingContext workingContext, string serviceId,
            IDlcStorageBehavior dlcStorageBehavior)
        {
            // The info and the storage are bound to the same working context and id; argument
            // checks happen in the constructors, so a null context or empty id throws from
            // DlcStorageInfo before the storage is built.
            var dlcStorageInfo = CreateDlcStorageInfo(workingContext, serviceId);

            // Each storage gets its own setup, but the behavior object passed in is shared, so one
            // behavior given to several calls is common to all their storages.
            return new DlcStorage(workingContext, dlcStorageInfo, CreateDlcStorageSetup(dlcStorageBehavior));
        }

        public IMultipleDlcStorage CreateMultipleDlcStorage(IWorkingContext workingContext, Type dlcType)
        {
            return new MultipleDlcStorage(workingContext, dlcType);
        }

        public IFactoryStorage CreateFactoryStorage(IServiceContainer serviceContainer, Type factoryType)
        {
            return new FactoryStorage(serviceContainer, factoryType);
        }

        public IDlcStorageBehavior CreateDlcStorageBehavior(bool allowServiceNotPresent)
        {
            return new DlcStorageBehavior(allowServiceNotPresent);
        }

        private IDlcStorageInfo CreateDlcStorageInfo(IWorkingContext workingContext, string serviceId)
        {
            return new DlcStorageInfo(workingContext, serviceId);
        }

        private IDlcStorageSetup CreateDlcStorageSetup(IDlcStorageBehavior dlcStorageBehavior)
        {
            return new DlcStorageSetup(dlcStorageBehavior);
        }
    }
}
