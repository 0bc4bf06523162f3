// Stands in for the host framework's Siemens.Automation.UI.Controls class ContextMenuHelper, as the PLC languages name it:
// shows a context menu (its entries, at a place of a control). The framework's menu window is not here: nothing is shown.
namespace Siemens.Automation.UI.Controls
{
    public static class ContextMenuHelper
    {
        /// <summary>Readies the menu window before a menu is built.</summary>
        public static void InitializeContextMenu()
        {
        }

        /// <summary>Shows the menu of the arguments at their location on their control.</summary>
        public static void ShowContextMenu(ContextMenuEventArgs contextMenuEventArgs)
        {
        }
    }
}
