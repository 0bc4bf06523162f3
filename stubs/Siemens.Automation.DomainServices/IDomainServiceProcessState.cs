// Stands in for the host framework's Siemens.Automation.DomainServices interface IDomainServiceProcessState, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public interface IDomainServiceProcessState
    {
        /// <summary>The text that tells what the process does now.</summary>
        string ActionInfo { get; set; }

        /// <summary>The state the process is in (scheduled, running, canceled ...).</summary>
        ProcessState ActualProcessState { get; }

        /// <summary>Moves the sender's progress on by the step; the sender's progress so far.</summary>
        long IncreaseProgressValue(object sender, long step);
    }
}
