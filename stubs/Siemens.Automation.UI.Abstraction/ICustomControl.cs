// Stand-in for the host framework: a place in a page's layout that holds a control the page's owner creates itself.
namespace Siemens.Automation.UI.Abstraction
{
    public interface ICustomControl : IControl
    {
        /// <summary>Fills the place of the id with the control the factory creates (called with the id).</summary>
        void Add(string controlId, System.Func<string, object> createControl);
    }
}
