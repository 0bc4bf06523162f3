// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed enum PlacementHint, as the PLC languages name it.
namespace Siemens.Automation.OMSPlus.Managed
{
    public enum PlacementHint
    {
        APPEND_TO_END,
        PlaceLast,
        POSITION_CHILD,
        /// <summary>The object may go anywhere among its siblings.</summary>
        DontCare,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        AddFirst = 4,
        AddLast = 5,
        CONST_STORAGE = 6,
        Child = 7,
        HINT_LAST_CHILD = 8,
        INSERTORREPLACE = 9,
        LAST = 10,
        Last = LAST,
        LastObject = 11,
        Overwrite = 12,
        PHintAppend = 13,
        PLACEMENTHINT_APPEND_LOGIC = 14,
        PLACEMENT_END = 15,
        PlaceAutomatic = 16,
        PlaceFirst = 17,
        PlacementContainerStart = 18,
        PreferredAtEnd = 19,
        cAtPlacementRid = 20,
        plcInFrontChild = 21,
    }
}
