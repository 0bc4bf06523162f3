namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The state of a step that may finish later (e.g. a manager preparing its save).
	/// </summary>
	public class AsyncState
	{
		public static readonly AsyncState Completed = new AsyncState(true);

		public AsyncState(bool isCompleted)
		{
			this.IsCompleted = isCompleted;
		}

		public bool IsCompleted { get; set; }
	}
}
