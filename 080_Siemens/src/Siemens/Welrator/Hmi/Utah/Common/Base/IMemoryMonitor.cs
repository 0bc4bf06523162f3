namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Watches the memory a context uses.
	/// </summary>
	public interface IMemoryMonitor
	{
	}
}
