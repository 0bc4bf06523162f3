// Stands in for the host framework's Siemens.Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs.
namespace Siemens.Automation.Basics.DataBinding
{
    public class PropertyAdapterUpdateEventArgs : System.EventArgs
    {
    }
}
