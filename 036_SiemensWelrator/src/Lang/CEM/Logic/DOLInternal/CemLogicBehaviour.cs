/*
 * Selects one of three logic behaviours passed to ICemLogicService; Dynamic is 0 and so is the
 * default value.
 */
namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal
{
    public enum CemLogicBehaviour
    {
        Dynamic = 0,
        DynamicIfPresentElseSnapshot = 1,
        Snapshot = 2
    }
}
