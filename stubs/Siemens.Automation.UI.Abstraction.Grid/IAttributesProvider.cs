// Stands in for the host framework's Siemens.Automation.UI.Abstraction.Grid.IAttributesProvider: gives the
// look of a grid view.
namespace Siemens.Automation.UI.Abstraction.Grid
{
    public interface IAttributesProvider
    {
        Attributes GetAttributes();
    }
}
