// Stands in for the host framework's Siemens.Automation.ObjectFrame enum CoreLibObjectState, as the PLC languages name it: the state of a library object's version.
namespace Siemens.Automation.ObjectFrame
{
    public enum CoreLibObjectState
    {
        Committed,
        Draft,
        IN_WORK,
        InTest,
        InWork,
        IntestVersion,
        NotLinked,
        Release,
        Released,
    }
}
