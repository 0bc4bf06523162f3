// Stands in for the host framework's Siemens.Automation.UI.Controls.MessageBoxArguments: the text, caption and icon
// of a message that MessageBox.Show(MessageBoxArguments) shows.
namespace Siemens.Automation.UI.Controls
{
    public class MessageBoxArguments
    {
        /// <summary>The icon shown beside the message.</summary>
        public MessageBoxIcon MessageBoxIcon { get; set; }

        /// <summary>The message's text.</summary>
        public string MessageText { get; set; }

        /// <summary>The window's caption.</summary>
        public string MessageBoxCaption { get; set; }
    }
}
