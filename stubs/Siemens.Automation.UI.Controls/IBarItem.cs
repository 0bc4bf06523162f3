// Stands in for the host framework's Siemens.Automation.UI.Controls.IBarItem: an entry of a menu or tool bar and the action it runs.
namespace Siemens.Automation.UI.Controls
{
    public interface IBarItem
    {
        IActionItem ActionItem { get; }

        /// <summary>The control the entry holds (e.g. a search box); null for a plain entry.</summary>
        System.Windows.Forms.Control WrappedControl { get; }
    }
}
