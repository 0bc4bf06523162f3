// Stands in for the constants of the managed core wrapper of the framework's online object model
// (OMSp_core_managed; a native wrapper no registry serves). The PLC languages and the safety online access import its
// namespace; the debugging reads its job states from the program's own PLDebug.JobState, so no member is called.
namespace OMSp_core_managed
{
    public static class Constants
    {
    }
}
