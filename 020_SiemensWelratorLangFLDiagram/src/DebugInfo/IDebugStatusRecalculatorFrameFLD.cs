/*
 * Declares a single entry point that recalculates debug status for one recalculation network.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    using static DebugStatusRecalculatorFacade;

    internal interface IDebugStatusRecalculatorFrameFLD
    {
        #region interface methods
        void RecalculateNet(IRecalculationNetwork recalculationNetwork);
        #endregion
    }
}
