// Stands in for the host framework's Siemens.Automation.FrameApplication interface IMenuService, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication
{
    public interface IMenuService
    {
        /// <summary>The context menu of the view for the objects, with only the items the view itself defines.</summary>
        Siemens.Automation.FrameApplication.BrowsableGridSupport.IContextMenu CreateContextMenuWithoutDefaultAvailableItems(string viewId, System.Collections.IList objects);
    }
}
