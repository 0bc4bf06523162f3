/*
 * Classic-controller variant of the BMC technology service that adds no members and only forwards
 * the MDD properties.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class MddServiceClassicTechBmc :
        MddServiceTechBmc,
        IMDDClassicServiceTechBMC
    {
        internal MddServiceClassicTechBmc(IMddProperties mddProperties)
            : base(mddProperties)
        {
        }
    }
}
