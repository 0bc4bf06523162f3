/*
 * Classic-controller web service that adds no members and only forwards the MDD properties to its
 * base.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class MddServiceClassicWeb :
        MddServiceWeb,
        IMDDClassicServiceWeb
    {
        internal MddServiceClassicWeb(IMddProperties mddProperties)
            : base(mddProperties)
        {
        }
    }
}
