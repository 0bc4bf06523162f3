// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed enum RootOIDs, as the PLC languages name it: the
// ids of the root objects of the controller's object model, with the values the download transformator reads them by
// (PLC program 3, configured types 537). The other roots' values are the stand-in controller's (no file gives the
// device's): ids no other object or attribute of the stand-in and the loader holds.
namespace Siemens.Automation.OMSPlus.Managed
{
    public enum RootOIDs : uint
    {
        PlcProgram = 3u,
        ConfiguredTypes = 537u,
        /// <summary>The program interface (PI) object below the PLC program, which the download links the program cycle OB to.</summary>
        ProgramPI = 9119u,
        /// <summary>The single program cycle OB (the download searches it by its class below this id where it isn't there).</summary>
        ProgramCycleOB = 9120u,
    }
}
