// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.ServiceProviderHelper.
namespace Siemens.Automation.UI.Controls.Grid
{
    public class ServiceProviderHelper
    {
    }
}
