// Stands in for the host framework's Siemens.Automation.CommonServices.ClipboardService enum PasteBehaviour: whether a drop copies or moves.
namespace Siemens.Automation.CommonServices.ClipboardService
{
    public enum PasteBehaviour
    {
        Copy,
        Move,
        // Members the S7-1500 trace (076) names (values after the highest, or aliases):
        RootObjects,
    }
}
