// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface: the job control of a connection, which
// makes the jobs its items run in.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface IOamJobControl
    {
        IOamJob CreateJob(OamJobType jobType, int waitTime, bool suspended, OamJobFlags flags);
    }
}
