/*
 * Supplies the optimize service; it only forwards the MDD properties to the base, with no
 * controller target.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class MddServiceOptimize : MDDServiceBase, IMDDServiceOptimize
    {
        internal MddServiceOptimize(MddPersistentCache.IMddProperties mddProperties)
            : base(mddProperties, null)
        {
        }
    }
}
