/*
 * Classic-controller variant of the SMC technology service that adds no members and only forwards
 * the MDD properties.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class MddServiceClassicTechSmc :
        MddServiceTechSmc,
        IMDDClassicServiceTechSMC
    {
        internal MddServiceClassicTechSmc(IMddProperties mddProperties)
            : base(mddProperties)
        {
        }
    }
}
