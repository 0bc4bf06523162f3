// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class OmsDefines, as the PLC languages name it:
// fixed ids of the controller's object model. The PLC program folder's id is the one the download strategies and the
// online cache read it by (3).
namespace Siemens.Automation.OMSPlus.Managed
{
    public static class OmsDefines
    {
        public const uint PlcProgramId = 3u;
    }
}
