/*
 * Classic-controller variant of the NetCp technology service that adds no members and only
 * forwards the MDD properties.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal sealed class MddServiceClassicTechNetCp : 
        MddServiceTechNetCp,
        IMDDClassicServiceTechNetCp
    {
        internal MddServiceClassicTechNetCp(IMddProperties mddProperties)
            : base(mddProperties)
        {
        }
    }
}
