// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed enum PlacementHint, as the PLC languages name it.
namespace Siemens.Automation.OMSPlus.Managed
{
    public enum PlacementHint
    {
        APPEND_TO_END,
        PlaceLast,
        POSITION_CHILD,
        /// <summary>The object may go anywhere among its siblings.</summary>
        DontCare
    }
}
