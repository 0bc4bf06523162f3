/*
 * Classic-controller variant of the HSC technology service that adds no members and only forwards
 * the MDD properties.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class MddServiceClassicTechHsc :
        MddServiceTechHsc,
        IMDDClassicServiceTechHSC
    {
        internal MddServiceClassicTechHsc(IMddProperties mddProperties)
            : base(mddProperties)
        {
        }
    }
}
