// Stands in for the host framework's Siemens.Automation.FrameApplication.BrowsableGridSupport.ViewData interface
// ICellDescriptionFactory: makes the cell descriptions of one column of a browsable grid.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport.ViewData
{
    public interface ICellDescriptionFactory
    {
    }
}
