namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// A semaphore between processes that start silently: whether it is set.
	/// </summary>
	public interface ISmartStartSemaphore
	{
		bool IsSet { get; }
	}
}
