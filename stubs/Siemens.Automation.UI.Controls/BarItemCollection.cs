// Stands in for the host framework's entries of a menu (Siemens.Automation.UI.Controls), in order, and whether the
// menu may show them in several columns.
namespace Siemens.Automation.UI.Controls
{
    public class BarItemCollection : System.Collections.Generic.List<IBarItem>, IContextMenu
    {
        public bool Multiline { get; set; } = true;

        /// <summary>Makes the entries to add to the menu.</summary>
        public BarItemBuilder BarItemBuilder { get; } = new BarItemBuilder();
    }
}
