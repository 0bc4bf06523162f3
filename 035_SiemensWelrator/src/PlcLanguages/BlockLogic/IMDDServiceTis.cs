/*
 * Exposes limits for jobs run against the controller: request, result and trigger sizes, total
 * counts per job kind, and per-block counts for watch and break jobs. It also reports the
 * controller's byte order through LittleEndian.
 */
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    [PublicUse]
    public interface IMDDServiceTis
    {
        long JobList { get; }
        int MaxRequestSize { get; }
        int MaxResultSize { get; }
        int MaxTriggerSize { get; }
        int MaxTriggerCodeSize { get; }
        int TriggerConditionsForBreakPoints { get; }
        int MaxTotalJobs { get; }
        int MaxForceJobs { get; }
        int MaxWatchJobs { get; }
        int MaxBreakJobs { get; }
        int MaxWatchJobsPerBlock { get; }
        int MaxBreakJobsPerBlock { get; }
        int MaxBlocksWithBreakJobs { get; }
        bool LittleEndian { get; }
    }
}
