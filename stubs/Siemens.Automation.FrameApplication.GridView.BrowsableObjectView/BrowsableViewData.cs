// Stands in for the host framework's Siemens.Automation.FrameApplication.GridView.BrowsableObjectView class BrowsableViewData, as the PLC languages name it:
// the view data of a grid of browsable objects, one row a browsable of the collection, one column each of the columns given.
namespace Siemens.Automation.FrameApplication.GridView.BrowsableObjectView
{
    public class BrowsableViewData : Siemens.Automation.UI.Controls.Grid.ViewData
    {
        public BrowsableViewData(BrowsableViewDataParams parameters)
        {
            Parameters = parameters ?? throw new System.ArgumentNullException(nameof(parameters));
            foreach (BrowsableColumn column in parameters.Columns)
            {
                AddColumn(column.Name, column.PropertyName);
            }
            if (parameters.Collection != null)
            {
                foreach (object browsable in parameters.Collection)
                {
                    InsertRow(null, true, browsable, null);
                }
            }
        }

        /// <summary>The collection and columns the grid shows.</summary>
        public BrowsableViewDataParams Parameters { get; }
    }
}
