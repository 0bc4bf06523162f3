/*
 * Available-features service for non-classic controllers; it adds no members and only passes the
 * MDD properties to its base.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class MddServicePlusAvailableFeatures :
        MddServiceAvailableFeatures,
        IMDDPlusServiceAvailableFeatures
    {
        internal MddServicePlusAvailableFeatures(IMddProperties mddProperties)
            : base(mddProperties)
        {
        }
    }
}
