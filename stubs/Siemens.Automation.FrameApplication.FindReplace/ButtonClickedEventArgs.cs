// Stands in for the host framework's Siemens.Automation.FrameApplication.FindReplace event data ButtonClickedEventArgs, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication.FindReplace
{
    public class ButtonClickedEventArgs : System.EventArgs
    {
        public ButtonClickedEventArgs()
        {
        }

        public ButtonClickedEventArgs(FindReplaceButton buttonClicked)
        {
            ButtonClicked = buttonClicked;
        }

        /// <summary>The button of the find-replace dialog that was clicked.</summary>
        public FindReplaceButton ButtonClicked { get; }
    }
}
