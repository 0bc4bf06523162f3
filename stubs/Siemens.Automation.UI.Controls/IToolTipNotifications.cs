// Stands in for the host framework's Siemens.Automation.UI.Controls.IToolTipNotifications.
namespace Siemens.Automation.UI.Controls
{
    public interface IToolTipNotifications<T> : ILinkClick
    {
        event System.EventHandler<T> ToolTipInfoRequest;
    }
}
