// Stands in for the host framework's Siemens.Automation.FrameApplication interface IDialogFrame: the frame that shows a
// view as a modal dialog.
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Automation.FrameApplication
{
    public interface IDialogFrame
    {
        /// <summary>The size the dialog opens with.</summary>
        Size DefaultSize { get; set; }

        /// <summary>Shows the dialog modally; gives how the user closed it.</summary>
        DialogResult Show();
    }
}
