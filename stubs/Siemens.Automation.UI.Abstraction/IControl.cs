// Stands in for the host framework's Siemens.Automation.UI.Abstraction.IControl: a control of a dialog as the
// UI abstraction hands it out; the technology's own control is one of its services.
namespace Siemens.Automation.UI.Abstraction
{
    public interface IControl : System.IServiceProvider
    {
        /// <summary>The service of the type (e.g. the Windows Forms control), or null.</summary>
        T GetService<T>() where T : class;

        /// <summary>The control's name (its id in the page's layout).</summary>
        string Name { get; }
    }
}
