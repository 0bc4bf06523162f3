using System;
using System.Windows.Forms;

namespace Siemens.Welrator.Safety.UI.Controls
{
	/// <summary>
	/// Object Picker Controls can only work correctly when they have been extended by the feature to pass the information down the line so that the picker can show the correct information
	/// in the tool tips. For the F-UI we don't have this functionality. To circumvent problems connected with the mouse hover we extend the text box class in a way that the implementation
	/// of the object picker behaves as if this class was a picker control derivate.
	/// </summary>
	internal class FailsafeObjectPickerTextBox : Automation.UI.Controls.TextBox
    {
        private const int WM_NCMOUSEMOVE = 0x00A0;
        private const int WM_NCMOUSEHOVER = 0x02A0;
        private const int WM_NCMOUSELEAVE = 0x02A2;

        /// <summary>
        /// Shuffles the messages the picker control expects to be around a bit.
        /// </summary>
        /// <param name="m">the windows message</param>
        protected override void WndProc(ref Message m)
        {
            // The base handles the message first; the picker events are raised afterwards as an
            // addition, not as a replacement.
            base.WndProc(ref m);

            switch (m.Msg)
            {
                // PE object picker controls don't recognize the non-client mouse move message correctly.
                // We have therefore to inform the picker implementation manually.
                case WM_NCMOUSEMOVE:
                    // The event carries screen coordinates from Cursor.Position, not client
                    // coordinates as usual for MouseMove.
                    this.OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, Cursor.Position.X, Cursor.Position.Y, 0));
                    break;

                // PE object picker controls don't recognize the non-client mouse hover/leave messages as mouse entering/leaving correctly.
                // We have therefore to inform the picker implementation manually.
                case WM_NCMOUSEHOVER:
                    this.OnMouseEnter(new EventArgs());
                    break;

                case WM_NCMOUSELEAVE:
                    this.OnMouseLeave(new EventArgs());
                    break;
            }
        }
    }
}
