// Stands in for the Syncfusion control library (no registry serves it): which button of a
// ScrollButtons was pressed: 1 the left (or up) one, 2 the right (or down) one.
using System;

namespace Syncfusion.Windows.Forms.Tools
{
    public class UpDownEventArgs : EventArgs
    {
        public UpDownEventArgs(int buttonID)
        {
            ButtonID = buttonID;
        }

        public int ButtonID { get; }
    }
}
