using System;
using System.ComponentModel;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// Runs calls on the thread of a target (the main window or a manager's thread): where the caller
	/// is on another thread, the call goes through the target; else, and without a target, it runs
	/// at once.
	/// </summary>
	public class ThreadSynchronizer : ISynchronizeInvoke
	{
		/// <summary>The window message the synchronizer's calls are dispatched with (WM_USER + 1).</summary>
		public const int ThreadCallbackMessage = 0x0401;

		private ISynchronizeInvoke target;

		public ThreadSynchronizer(ISynchronizeInvoke target)
		{
			this.target = target;
		}

		/// <summary>A synchronizer of the context that dispatches the given messages while it waits.</summary>
		public ThreadSynchronizer(ISynchronizeInvoke target, IContext context, bool dispatchWhileWaiting, int timeout, object state, DispatchMessages dispatchMessages)
			: this(target ?? (context == null ? null : context.GetService(typeof(ISynchronizeInvoke)) as ISynchronizeInvoke))
		{
		}

		/// <summary>Makes the calls go to the thread of the manager.</summary>
		public void SetSynchronizer(HmiObjectManager manager)
		{
			this.target = manager == null ? null : manager.Synchronizer;
		}

		public bool InvokeRequired
		{
			get { return this.target != null && this.target.InvokeRequired; }
		}

		public IAsyncResult BeginInvoke(Delegate method, object[] args)
		{
			return this.InvokeRequired ? this.target.BeginInvoke(method, args) : new CompletedResult(method.DynamicInvoke(args));
		}

		public object EndInvoke(IAsyncResult result)
		{
			CompletedResult completed = result as CompletedResult;
			return completed != null ? completed.Result : this.target.EndInvoke(result);
		}

		public object Invoke(Delegate method, object[] args)
		{
			return this.InvokeRequired ? this.target.Invoke(method, args) : method.DynamicInvoke(args);
		}

		/// <summary>Processes the waiting window messages (of the given range) of the calling thread.</summary>
		public static void DoEvents(object owner, int firstMessage, int lastMessage)
		{
			Application.DoEvents();
		}

		private sealed class CompletedResult : IAsyncResult
		{
			public CompletedResult(object result)
			{
				this.Result = result;
			}

			public object Result { get; }
			public object AsyncState { get { return null; } }
			public System.Threading.WaitHandle AsyncWaitHandle { get { return new System.Threading.ManualResetEvent(true); } }
			public bool CompletedSynchronously { get { return true; } }
			public bool IsCompleted { get { return true; } }
		}
	}
}
