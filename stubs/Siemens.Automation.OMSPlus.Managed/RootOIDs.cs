// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed enum RootOIDs, as the PLC languages name it: the
// ids of the root objects of the controller's object model, with the values the download transformator reads them by
// (PLC program 3, configured types 537). The other roots the callers name hold values nothing here gives.
namespace Siemens.Automation.OMSPlus.Managed
{
    public enum RootOIDs : uint
    {
        PlcProgram = 3u,
        ConfiguredTypes = 537u,
    }
}
