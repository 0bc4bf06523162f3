using System;
using System.ComponentModel;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// Runs calls on the main (user interface) thread of the application.
	/// </summary>
	public static class MainThreadSynchronizer
	{
		private static ISynchronizeInvoke synchronizer;

		public static void Initialize(ISynchronizeInvoke mainThreadSynchronizer)
		{
			synchronizer = mainThreadSynchronizer;
		}

		/// <summary>True on another thread than the main thread (false before Initialize).</summary>
		public static bool InvokeRequired
		{
			get { return synchronizer != null && synchronizer.InvokeRequired; }
		}

		/// <summary>Runs the call on the main thread and waits for it (the timeout in milliseconds; 0 waits without end).</summary>
		public static object Invoke(Delegate method, object[] args, int timeout)
		{
			if (!InvokeRequired)
			{
				return method.DynamicInvoke(args);
			}
			if (timeout <= 0)
			{
				return synchronizer.Invoke(method, args);
			}
			IAsyncResult result = synchronizer.BeginInvoke(method, args);
			if (!result.AsyncWaitHandle.WaitOne(timeout))
			{
				throw new TimeoutException();
			}
			return synchronizer.EndInvoke(result);
		}
	}
}
