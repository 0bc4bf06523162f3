// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed enum ESClasses, as the PLC languages name it:
// class ids of the controller's blocks, with the values the consistency check and the download's match rule test them
// by (data block 2574, callable code block 2592).
namespace Siemens.Automation.OMSPlus.Managed
{
    public enum ESClasses : uint
    {
        ES_CLASS_DB = 2574u,
        ES_CLASS_IEC_CALL = 2592u,
    }
}
