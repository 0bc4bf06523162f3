// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class ObjectPlacement, as the PLC languages name it.
namespace Siemens.Automation.OMSPlus.Managed
{
    /// <summary>Where a new object is placed among its siblings.</summary>
    public class ObjectPlacement
    {
        public PlacementHint NewPosition { get; set; }
    }
}
