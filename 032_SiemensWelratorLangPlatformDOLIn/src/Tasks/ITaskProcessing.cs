namespace Siemens.Welrator.Lang.Platform.DOLInternal.Tasks
{
	/// <summary>
	/// A task started through <see cref="ITaskFactory"/> or <see cref="ITaskProcessor"/>: prepared and
	/// finished in the foreground, done in the background.
	/// </summary>
	/// <typeparam name="T">the type of the context</typeparam>
	public interface ITaskProcessing<in T> : ITaskForegroundProcessing<T>, ITaskBackgroundProcessing<T>
	{
	}
}
