// Stands in for the host framework's Siemens.Automation.FrameApplication.BrowsableGridSupport.ViewData class
// LineNumberCellDescriptionFactory, as the S7-1500 trace names it: the cells of a column (by its id) that show the rows'
// line numbers.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport.ViewData
{
    public class LineNumberCellDescriptionFactory : ICellDescriptionFactory
    {
        public LineNumberCellDescriptionFactory(string columnId)
        {
            ColumnId = columnId;
        }

        public string ColumnId { get; }
    }
}
