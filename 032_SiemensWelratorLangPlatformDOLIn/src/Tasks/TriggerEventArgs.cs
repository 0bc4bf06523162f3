/*
 * Event arguments for RunTask that carry the context passed to the trigger, null by default.
 */
using System;
namespace Siemens.Welrator.Lang.Platform.DOLInternal.Tasks
{
	public class TriggerEventArgs : EventArgs
	{
		public object Context { get; }

		public TriggerEventArgs(object context = null)
		{
			Context = context;
		}
	}
}
