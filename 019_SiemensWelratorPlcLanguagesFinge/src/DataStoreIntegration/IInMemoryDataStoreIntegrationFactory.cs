using System;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.DataStoreIntegration
{
    /// <summary>Interface for creating a DataStoreRegister and DataStoreNotifier</summary>
    internal interface IInMemoryDataStoreIntegrationFactory
    {
        /// <summary>
        /// Create the per project and staticly its singleton instance
        /// </summary>
        /// <returns>write and notify </returns>
        Tuple<IRegisterDataStore, INotifyDataStores> GetOrCreateInstance();
    }

    /// <summary>Interface for registration of data stores</summary>
    internal interface IRegisterDataStore
    {
        /// <summary>
        /// Register a data store with the infrastructure. Used to ensure up2date data access and conversion of data store to newer format if required.
        /// </summary>
        /// <param name="registerOperation">DataStore registration operation. DataStoreName can be changed if required, TargetId and Version should match the store</param>
        /// <returns>Result of registration, with releted actions</returns>
        DataStoreRegistrationData Register(Action<DataStoreRegistrationData> registerOperation);
    }

    /// <summary>Interface for notfications about changes in data stores</summary>
    internal interface INotifyDataStores
    {
        /// <summary>
        /// Notifies all sinks. Used after unregister or register of DataStoreRegistrationData.
        /// </summary>
        void NotifyAllSinks();
    }
}
