// Stands in for the host framework's Siemens.Automation.UI.Controls.LinkClickedEventArgs: the link clicked in a tip.
namespace Siemens.Automation.UI.Controls
{
    public class LinkClickedEventArgs : System.EventArgs
    {
        public LinkClickedEventArgs()
        {
        }

        public LinkClickedEventArgs(string linkText)
        {
            LinkText = linkText;
        }

        public string LinkText { get; }
    }
}
