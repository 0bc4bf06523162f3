/*
 * Queues commands with a scheduler token, and clears pending work.
 */
using Siemens.Welrator.Lang.Online.Scheduling.Tokens;
using System;

namespace Siemens.Welrator.Lang.Online.Scheduling;

internal interface IOnlineCommandScheduler
{
    void Post(IOnlineCommand command, ISchedulerToken token);
    /// <summary>
    /// The callback receives the TResponse that the command's Execute returns.
    /// </summary>
    void Post<TResponse>(IOnlineCommand<TResponse> command, Action<TResponse> callback, ISchedulerToken token);
    void Clear();
}
