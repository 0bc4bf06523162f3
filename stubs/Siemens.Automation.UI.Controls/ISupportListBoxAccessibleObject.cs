// Stands in for the host framework's Siemens.Automation.UI.Controls interface ISupportListBoxAccessibleObject: a
// list box whose items get accessible objects of their own.
namespace Siemens.Automation.UI.Controls
{
    public interface ISupportListBoxAccessibleObject
    {
        System.Windows.Forms.ListBox.ObjectCollection Items { get; }
    }
}
