/*
 * Chooses a target-locating strategy by attribute name.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.RedundantAttributeSynchronizer
{
    internal interface ITargetLocatorFactory
    {
        ITargetLocatorStrategy GetTargetLocator(string attributeName);
    }
}
