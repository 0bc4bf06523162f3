/*
 * Queues a task and returns a wait handle, or ties it to a trigger and returns a cancellable
 * token.
 */
namespace Siemens.Welrator.Lang.Platform.DOLInternal.Tasks
{
	public interface IScheduler
	{
		IWaitHandle QueueTask(IBackgroundTask task, object context=null);
		ITaskToken ScheduleTask(ITaskTrigger trigger, IBackgroundTask task);
		void CancelTask(ITaskToken token);
	}
}
