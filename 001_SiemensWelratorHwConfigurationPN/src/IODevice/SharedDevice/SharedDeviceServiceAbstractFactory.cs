/*
 * Maps each SharedAssignmentProvider value to a lambda that builds its service factory; the map is
 * filled once in the static constructor. Create looks up the value and invokes the lambda, so
 * every call returns a fresh factory.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice._Interfaces;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice
{
    static class SharedDeviceServiceAbstractFactory
    {
        /// <summary>
        /// Written only in the static constructor; afterwards it is only read.
        /// </summary>
        private static readonly IDictionary<SharedAssignmentProvider, Func<ISharedDeviceServiceFactory>> m_Factories;

        static SharedDeviceServiceAbstractFactory()
        {
            m_Factories = new Dictionary<SharedAssignmentProvider, Func<ISharedDeviceServiceFactory>>();
            m_Factories[SharedAssignmentProvider.OneHeadModule] = () => new OneHeadModuleSharedDeviceFactory();
            m_Factories[SharedAssignmentProvider.MoreHeadModules] = () => new MoreHeadModuleSharedDeviceFactory();
        }

        public static ISharedDeviceServiceFactory Create(SharedAssignmentProvider provider)
        {
            Func<ISharedDeviceServiceFactory> factoryMethod;
            if (m_Factories.TryGetValue(provider, out factoryMethod))
            {
                return factoryMethod();
            }

            // Any provider value other than OneHeadModule and MoreHeadModules ends here, so
            // callers must handle a null factory.
            return null;
        }
    }
}
