/*
 * Classic-controller variant of the available-features service that adds no members of its own and
 * only passes the MDD properties to its base.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class MddServiceClassicAvailableFeatures :
        MddServiceAvailableFeatures,
        IMDDClassicServiceAvailableFeatures
    {
        internal MddServiceClassicAvailableFeatures(IMddProperties mddProperties)
            : base(mddProperties)
        {
        }
    }
}
