// Stands in for the host framework's Siemens.Automation.FrameApplication interface IMenuService, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication
{
    public interface IMenuService
    {
        /// <summary>The context menu of the view for the objects, with only the items the view itself defines.</summary>
        Siemens.Automation.UI.Controls.IContextMenu CreateContextMenuWithoutDefaultAvailableItems(string viewId, System.Collections.IList objects);

        /// <summary>The context menu of the view for the objects, with the items the view defines and the default ones.</summary>
        Siemens.Automation.UI.Controls.IContextMenu CreateContextMenu(string viewId, System.Collections.IList objects);

        /// <summary>The context menu of the view for the objects, its items given the named parameters (the S7-1500 trace).</summary>
        Siemens.Automation.UI.Controls.IContextMenu CreateContextMenu(string viewId, System.Collections.IList objects, Siemens.Automation.Basics.NameObjectCollection parameters);
    }
}
