// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.InitializationEventArgs: the grid's
// handlers an editor control is hooked to while it edits a cell.
using System;
using System.Windows.Forms;

namespace Siemens.Automation.UI.Controls.Grid
{
    public class InitializationEventArgs : EventArgs
    {
        public InitializationEventArgs(KeyEventHandler keyHandler, MouseEventHandler mouseHandler, EventHandler gotFocusHandler)
        {
            KeyHandler = keyHandler;
            MouseHandler = mouseHandler;
            GotFocusHandler = gotFocusHandler;
        }

        /// <summary>With the grid's handler of the characters typed in the editor as well.</summary>
        public InitializationEventArgs(KeyEventHandler keyHandler, KeyPressEventHandler keyPressHandler, MouseEventHandler mouseHandler, EventHandler gotFocusHandler)
            : this(keyHandler, mouseHandler, gotFocusHandler)
        {
            KeyPressHandler = keyPressHandler;
        }

        public KeyPressEventHandler KeyPressHandler { get; }

        public KeyEventHandler KeyHandler { get; }
        public MouseEventHandler MouseHandler { get; }
        public EventHandler GotFocusHandler { get; }
    }
}
