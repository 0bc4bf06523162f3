/*
 * Returns a TResponse from Execute, which gets a token to check for cancellation.
 */
using Siemens.Welrator.Lang.Online.Scheduling.Tokens;
using System;

namespace Siemens.Welrator.Lang.Online.Scheduling;

internal interface IOnlineCommand<TResponse>
{
	Type GetCommandType();

	TResponse Execute(ICancellationToken token);
}
