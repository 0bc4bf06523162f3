// Stand-in for the host framework: the selection of a browsable grid for its commands.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public class GridSelectionProvider
    {
        public GridSelectionProvider(object grid)
        {
            Grid = grid;
        }

        /// <summary>The grid whose selection this provides.</summary>
        public object Grid { get; }


    }
}
