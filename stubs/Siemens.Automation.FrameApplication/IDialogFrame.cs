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

        /// <summary>Raised when a button of the dialog is pressed; the handler sets the result the dialog closes with.</summary>
        event System.EventHandler<DialogFrameButtonEventArgs> ButtonPressed;

        /// <summary>The dialog's title.</summary>
        Siemens.Automation.Basics.MultiLanguageString Caption { get; set; }

        /// <summary>The control of the dialog's frame (the view sits in it).</summary>
        Control FrameControl { get; }

        /// <summary>The buttons of the dialog.</summary>
        System.Collections.Generic.IEnumerable<IDialogFrameButton> DialogButtons { get; }

        /// <summary>Whether the dialog's check box is checked.</summary>
        bool CheckBoxState { get; set; }
    }
}
