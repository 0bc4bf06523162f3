// Stands in for the host framework's Siemens.Automation.CommonServices interface IReadOnlySelectionSupport: tells
// the property view whether a selected object is shown read only.
namespace Siemens.Automation.CommonServices
{
    public interface IReadOnlySelectionSupport
    {
        bool IsReadOnly(object selectedObject);
    }
}
