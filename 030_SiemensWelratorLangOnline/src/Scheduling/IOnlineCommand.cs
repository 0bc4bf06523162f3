/*
 * Runs without a result and checks the given token for cancellation.
 */
using Siemens.Welrator.Lang.Online.Scheduling.Tokens;
using System;

namespace Siemens.Welrator.Lang.Online.Scheduling;

internal interface IOnlineCommand
{
    Type GetCommandType();

    void Execute(ICancellationToken token);
}
