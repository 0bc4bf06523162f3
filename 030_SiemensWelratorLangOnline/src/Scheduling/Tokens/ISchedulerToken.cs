/*
 * Extends the cancellation token with callbacks for the cancelled and optimized outcomes.
 */
namespace Siemens.Welrator.Lang.Online.Scheduling.Tokens;

internal interface ISchedulerToken : ICancellationToken
{
    void HandleCancelled();
    void HandleOptimized();
}
