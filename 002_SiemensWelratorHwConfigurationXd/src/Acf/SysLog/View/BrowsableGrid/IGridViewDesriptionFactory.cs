/*
 * Creates the grid's view description through a parameterless method.
 */
using Siemens.Automation.UI.Abstraction.Grid;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.View.BrowsableGrid
{
    interface IGridViewDesriptionFactory
    {
        IViewDescription CreateGridViewDesription();
    }
}
