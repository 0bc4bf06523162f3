namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Watches the memory a context uses.
	/// </summary>
	public interface IMemoryMonitor
	{
		/// <summary>True when the free virtual memory of the process has fallen below the monitor's limit.</summary>
		bool CheckVirtualMemory();
		/// <summary>True when less than the given number of bytes of virtual memory is free.</summary>
		bool IsVirtualMemoryLimitExceeded(long ensureFree);
	}
}
