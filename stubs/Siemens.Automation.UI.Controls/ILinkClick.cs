// Stands in for the host framework's Siemens.Automation.UI.Controls.ILinkClick.
namespace Siemens.Automation.UI.Controls
{
    public interface ILinkClick
    {
        event System.EventHandler<LinkClickedEventArgs> LinkClicked;
    }
}
