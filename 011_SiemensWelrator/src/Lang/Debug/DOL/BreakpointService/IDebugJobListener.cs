/*
 * Job handler that raises JobsDetected with the number of break jobs it detected.
 */
namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    internal interface IDebugJobListener : IJobHandler
    {
        event MarkJobEventHandler JobsDetected;
    }

    internal delegate void MarkJobEventHandler(int numberOfBreakJobs);
}
