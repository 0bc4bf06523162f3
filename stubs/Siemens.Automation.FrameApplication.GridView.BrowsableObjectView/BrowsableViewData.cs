// Stands in for the host framework's Siemens.Automation.FrameApplication.GridView.BrowsableObjectView class BrowsableViewData, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication.GridView.BrowsableObjectView
{
    public class BrowsableViewData
    {
        public BrowsableViewData(BrowsableViewDataParams parameters)
        {
            Parameters = parameters ?? throw new System.ArgumentNullException(nameof(parameters));
        }

        /// <summary>The collection and columns the grid shows.</summary>
        public BrowsableViewDataParams Parameters { get; }
    }
}
