// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface enum OamJobType, as the PLC languages
// name it: whether a job runs in cycles or on continuously.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public enum OamJobType
    {
        JobTypeCyclic,
        JobTypeContinuous,
    }
}
