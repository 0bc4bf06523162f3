/*
 * Lets a caller wait, up to a timeout, on work that IScheduler.QueueTask queued, with the outcome
 * given as a bool.
 */
using System;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.Tasks
{
	public interface IWaitHandle
	{
		bool WaitOne(TimeSpan timeout);
	}
}
