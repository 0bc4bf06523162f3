// Stands in for the host framework's Siemens.Automation.UI.Controls interface IControlFacade, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public interface IControlFacade : System.IDisposable
    {
        string Tag { get; set; }
        Siemens.Automation.Basics.DataBinding.IPropertyAdapter Adapter { get; set; }
    }
}
