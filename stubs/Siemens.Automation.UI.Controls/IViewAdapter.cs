// Stands in for the host framework's Siemens.Automation.UI.Controls interface IViewAdapter: binds the controls of a view to the
// property adapters of a container, through facades it keeps until disposed.
namespace Siemens.Automation.UI.Controls
{
    public interface IViewAdapter : System.IDisposable
    {
        void CreateFacades(System.Windows.Forms.Control control, Siemens.Automation.Basics.DataBinding.IPropertyContainer propertyContainer);
        void Register(IControlFacade controlFacade);
    }
}
