namespace Siemens.Welrator.Lang.Platform.DOLInternal.Tasks
{
	/// <summary>
	/// Identifies a task scheduled through <see cref="IScheduler.ScheduleTask"/>, to cancel it later;
	/// tokens are compared by equality.
	/// </summary>
	public interface ITaskToken
	{
	}
}
