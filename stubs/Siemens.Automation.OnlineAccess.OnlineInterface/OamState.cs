// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface enum OamState, as the safety online
// access names it: the state of an online access object such as a memory card drive.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public enum OamState
    {
        Unknown,
        AlreadyAttached,
    }
}
