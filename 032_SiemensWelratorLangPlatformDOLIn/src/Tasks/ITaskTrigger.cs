/*
 * A source of RunTask events whose arguments carry a context.
 */
using System;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.Tasks
{
	public interface ITaskTrigger
	{
		event EventHandler<TriggerEventArgs> RunTask;
	}
}
