// Stands in for the DevExpress control library (no registry serves it): an item about to run by its
// shortcut; a handler can cancel it.
using System.ComponentModel;
namespace DevExpress.XtraBars
{
    public class ShortcutItemClickEventArgs : CancelEventArgs
    {
        // The shortcut is the manager's shortcut object; handlers use its text.
        public ShortcutItemClickEventArgs(BarItem item, BarItemLink link, object shortcut)
        {
            Item = item;
            Link = link;
            Shortcut = shortcut;
        }

        public BarItem Item { get; }

        public BarItemLink Link { get; }

        public object Shortcut { get; }
    }
}
