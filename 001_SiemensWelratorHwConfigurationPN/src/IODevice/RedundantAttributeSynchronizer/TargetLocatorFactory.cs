/*
 * Returns the interfaces strategy for every attribute name: the name is ignored and a new strategy
 * instance is created on each call.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.RedundantAttributeSynchronizer.Strategies;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.RedundantAttributeSynchronizer
{
    internal class TargetLocatorFactory : ITargetLocatorFactory
    {
        public ITargetLocatorStrategy GetTargetLocator(string attributeName)
        {
            return new SyncRedundantInterfacesStrategy();
        }
    }
}
