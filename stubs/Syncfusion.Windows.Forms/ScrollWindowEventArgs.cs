// Stands in for the Syncfusion control library (no registry serves it): the data of
// ScrollControl.OnWindowScrolled, how far the window content moved.
using System;

namespace Syncfusion.Windows.Forms
{
    public class ScrollWindowEventArgs : EventArgs
    {
        public ScrollWindowEventArgs(int xAmount, int yAmount)
        {
            XAmount = xAmount;
            YAmount = yAmount;
        }

        public int XAmount { get; }

        public int YAmount { get; }
    }
}
