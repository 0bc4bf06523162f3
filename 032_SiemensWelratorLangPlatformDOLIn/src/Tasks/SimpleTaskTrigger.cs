/*
 * Manual trigger: each Trigger call raises RunTask with the given context, and does nothing while
 * no handler is subscribed.
 */
using System;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.Tasks
{
	public class SimpleTaskTrigger : ITaskTrigger
	{
        public event EventHandler<TriggerEventArgs> RunTask;

		public void Trigger(object context = null)
		{
			RunTask?.Invoke(this, new TriggerEventArgs(context));
		}

        public SimpleTaskTrigger()
        {
        }

	}
}
