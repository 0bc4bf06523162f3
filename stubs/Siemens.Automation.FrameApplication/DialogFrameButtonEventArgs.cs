// Stands in for the host framework's Siemens.Automation.FrameApplication class DialogFrameButtonEventArgs: a button of
// a dialog frame was pressed; the handler sets the result the dialog closes with (None keeps it open).
using System.Windows.Forms;

namespace Siemens.Automation.FrameApplication
{
    public class DialogFrameButtonEventArgs : System.EventArgs
    {
        public DialogFrameButtonEventArgs(IDialogFrameButton dialogFrameButton, DialogResult dialogResult)
        {
            DialogFrameButton = dialogFrameButton;
            DialogResult = dialogResult;
        }

        public IDialogFrameButton DialogFrameButton { get; }

        public DialogResult DialogResult { get; set; }
    }
}
