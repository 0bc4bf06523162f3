// Stands in for the Syncfusion control library (no registry serves it): the data of
// TabControlAdv.SelectedIndexChanging; setting Cancel keeps the current tab.
using System.ComponentModel;

namespace Syncfusion.Windows.Forms.Tools
{
    public class SelectedIndexChangingEventArgs : CancelEventArgs
    {
        public SelectedIndexChangingEventArgs(int newSelectedIndex)
        {
            NewSelectedIndex = newSelectedIndex;
        }

        public int NewSelectedIndex { get; }
    }
}
