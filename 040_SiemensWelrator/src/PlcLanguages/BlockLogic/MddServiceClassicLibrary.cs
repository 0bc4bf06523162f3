/*
 * Classic-controller library service that adds nothing of its own and hands the MDD properties to
 * its base.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal sealed class MddServiceClassicLibrary :
        MddServiceLibrary,
        IMDDClassicServiceLibrary
   {
        internal MddServiceClassicLibrary(IMddProperties mddProperties)
            : base(mddProperties)
        {
        }
    }
}
