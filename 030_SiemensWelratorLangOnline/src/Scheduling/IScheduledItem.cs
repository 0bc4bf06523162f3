/*
 * Represents queued work that can be executed, optimized or cancelled, and exposes its command
 * type.
 */
using System;

namespace Siemens.Welrator.Lang.Online.Scheduling;

internal interface IScheduledItem
{
    bool IsCancellationRequested { get; }
    void Execute();
    void Optimize();
    void Cancel();
    Type GetCommandType();
}
