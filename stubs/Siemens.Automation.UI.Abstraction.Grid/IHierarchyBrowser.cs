// Stands in for the host framework's Siemens.Automation.UI.Abstraction.Grid.IHierarchyBrowser: gives the rows
// below a row of a grid view.
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.UI.Abstraction.Grid
{
    public interface IHierarchyBrowser
    {
        IBrowsableCollection GetChildren(IBrowsable parent);
    }
}
