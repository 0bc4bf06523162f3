// Stands in for the host framework's Siemens.Automation.UI.Controls class MessageBox, as the PLC languages name it:
// a message with its main text and a detail text below it, shown in the Windows Forms message box.
using System.Windows.Forms;

namespace Siemens.Automation.UI.Controls
{
    public class MessageBox
    {
        public static MessageBoxResult Show(string text, string detailText, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, IWin32Window owner = null)
        {
            string message = string.IsNullOrEmpty(text) ? detailText ?? string.Empty
                : string.IsNullOrEmpty(detailText) ? text : text + "\n\n" + detailText;
            return new MessageBoxResult(System.Windows.Forms.MessageBox.Show(owner, message, caption ?? string.Empty, ToForms(buttons), ToForms(icon), defaultButton));
        }

        /// <summary>The message with the first button as the default.</summary>
        public static MessageBoxResult Show(string text, string detailText, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Show(text, detailText, caption, buttons, icon, MessageBoxDefaultButton.Button1);
        }

        /// <summary>The message with an OK button and no icon.</summary>
        public static MessageBoxResult Show(string text, string detailText, string caption)
        {
            return Show(text, detailText, caption, MessageBoxButtons.OK, MessageBoxIcon.None);
        }

        /// <summary>The text and its detail, with an OK button.</summary>
        public static MessageBoxResult Show(string text, string detailText)
        {
            return Show(text, detailText, null);
        }

        /// <summary>The message the arguments describe (text, caption, icon), with an OK button.</summary>
        public static MessageBoxResult Show(MessageBoxArguments arguments)
        {
            return Show(arguments.MessageText, null, arguments.MessageBoxCaption, MessageBoxButtons.OK, arguments.MessageBoxIcon);
        }

        /// <summary>The text alone, with an OK button.</summary>
        public static MessageBoxResult Show(string text)
        {
            return Show(text, null, null);
        }

        private static System.Windows.Forms.MessageBoxButtons ToForms(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel:
                    return System.Windows.Forms.MessageBoxButtons.OKCancel;
                case MessageBoxButtons.YesNo:
                    return System.Windows.Forms.MessageBoxButtons.YesNo;
                case MessageBoxButtons.YesNoCancel:
                    return System.Windows.Forms.MessageBoxButtons.YesNoCancel;
                default:
                    return System.Windows.Forms.MessageBoxButtons.OK;
            }
        }

        private static System.Windows.Forms.MessageBoxIcon ToForms(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Information:
                    return System.Windows.Forms.MessageBoxIcon.Information;
                case MessageBoxIcon.Warning:
                    return System.Windows.Forms.MessageBoxIcon.Warning;
                case MessageBoxIcon.Error:
                    return System.Windows.Forms.MessageBoxIcon.Error;
                case MessageBoxIcon.Question:
                    return System.Windows.Forms.MessageBoxIcon.Question;
                default:
                    return System.Windows.Forms.MessageBoxIcon.None;
            }
        }
    }
}
