// Stand-in for the host framework: Siemens.Automation.UI.Controls class BarItemBuilder, which makes the entries of a
// menu for action items.
namespace Siemens.Automation.UI.Controls
{
    public class BarItemBuilder
    {
        /// <summary>A plain entry that shows the action item's text and runs it.</summary>
        public IBarItem CreateLabel(IActionItem actionItem)
        {
            return new LabelBarItem(actionItem);
        }

        private sealed class LabelBarItem : IBarItem
        {
            internal LabelBarItem(IActionItem actionItem)
            {
                ActionItem = actionItem;
            }

            public IActionItem ActionItem { get; }

            public System.Windows.Forms.Control WrappedControl => null;
        }
    }
}
