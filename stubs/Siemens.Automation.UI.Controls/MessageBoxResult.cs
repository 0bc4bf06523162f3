// Stand-in for the host framework: what Siemens.Automation.UI.Controls.MessageBox.Show gives back.
using System.Windows.Forms;

namespace Siemens.Automation.UI.Controls
{
    public class MessageBoxResult
    {
        public MessageBoxResult(DialogResult dialogResult)
        {
            // The two enums name the buttons alike and in the same order.
            MessageBoxDialogResult = (MessageBoxDialogResult)(int)dialogResult;
        }

        public MessageBoxDialogResult MessageBoxDialogResult { get; private set; }
    }
}
