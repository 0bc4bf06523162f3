using Siemens.Automation.UI.Abstraction.Grid;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid.Interface 
{
    /// <summary>
    /// IGridViewDesriptionFactory
    /// </summary>
    internal interface IGridViewDesriptionFactory
    {
        /// <summary>
        /// CreateGridViewDesription
        /// </summary>
        /// <returns></returns>
        IViewDescription CreateGridViewDesription();
    }
}
