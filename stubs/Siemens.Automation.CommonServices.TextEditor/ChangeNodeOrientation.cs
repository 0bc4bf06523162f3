// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor enum ChangeNodeOrientation, as the PLC languages name it:
// whether a copied range end lies before or after its node.
namespace Siemens.Automation.CommonServices.TextEditor
{
    public enum ChangeNodeOrientation
    {
        Before,
        After,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Left = 2,
    }
}
