/*
 * Gives read-only access to a cancellation flag; the token itself cannot cancel anything.
 */
namespace Siemens.Welrator.Lang.Online.Scheduling.Tokens;

internal interface ICancellationToken
{
	bool IsCancellationRequested { get; }
}
