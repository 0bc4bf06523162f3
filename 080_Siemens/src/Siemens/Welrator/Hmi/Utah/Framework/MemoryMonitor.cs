using System;
using System.Collections.Generic;
using System.Diagnostics;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// Watches the virtual memory of the process (one instance for all contexts); the contexts of
	/// simulations leave it as they are detached.
	/// </summary>
	public sealed class MemoryMonitor : IMemoryMonitor
	{
		/// <summary>The free virtual memory below which CheckVirtualMemory reports low memory (0.25 GB).</summary>
		private const long DefaultEnsureFree = 0x10000000;

		private static readonly MemoryMonitor instance = new MemoryMonitor();

		private readonly List<IContext> contexts = new List<IContext>();

		private MemoryMonitor()
		{
		}

		public static MemoryMonitor Instance
		{
			get { return instance; }
		}

		public bool CheckVirtualMemory()
		{
			return this.IsVirtualMemoryLimitExceeded(DefaultEnsureFree);
		}

		public bool IsVirtualMemoryLimitExceeded(long ensureFree)
		{
			// The address space of a 32 bit process is 2 GB; a 64 bit process has 128 TB.
			long addressSpace = Environment.Is64BitProcess ? 0x800000000000L : 0x80000000L;
			using (Process process = Process.GetCurrentProcess())
			{
				return addressSpace - process.VirtualMemorySize64 < ensureFree;
			}
		}

		public void RegisterContext(IContext context)
		{
			lock (this.contexts)
			{
				if (context != null && !this.contexts.Contains(context))
				{
					this.contexts.Add(context);
				}
			}
		}

		public void UnregisterContext(IContext context)
		{
			lock (this.contexts)
			{
				this.contexts.Remove(context);
			}
		}
	}
}
