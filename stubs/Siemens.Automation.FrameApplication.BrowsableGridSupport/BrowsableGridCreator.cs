// Stand-in for the host framework: creates a grid for browsables from the supports a provider creates, and
// lays out an existing grid again after its browsables changed.
using Siemens.Automation.Basics;
using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public static class BrowsableGridCreator
    {
        public static Grid CreateGrid(IWorkingContext workingContext, AbstractSupportCreatorProvider provider)
        {
            return CreateGrid(workingContext, provider, Supports.BrowsableTreeList);
        }

        /// <summary>A new grid with its view data, created and laid out by the provider's initialization support (if it has one).</summary>
        public static Grid CreateGrid(IWorkingContext workingContext, AbstractSupportCreatorProvider provider, Supports supports)
        {
            var grid = new Grid();
            grid.Create();
            // The grid's view data, which the framework fills from the browsing support (the stand-in fills no rows).
            grid.GridData = new Siemens.Automation.UI.Controls.Grid.ViewData();
            UpdateGrid(grid, workingContext, provider, supports);
            return grid;
        }

        /// <summary>Lays the grid out again from the provider's supports and rebuilds it.</summary>
        public static void UpdateGrid(Grid grid, IWorkingContext workingContext, AbstractSupportCreatorProvider provider, Supports supports)
        {
            provider?.CreateInitializationSupport()?.SetLayout(grid);
            grid.Rebuild();
        }
    }
}
