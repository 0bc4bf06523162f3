/*
 * Lets a caller cancel work, and raises events when the work is cancelled or optimized.
 */
using System;

namespace Siemens.Welrator.Lang.Online.Scheduling.Tokens;

internal interface IUserToken
{
    void Cancel();
    event Action Cancelled;
    event Action Optimized;
}
