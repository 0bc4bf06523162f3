using System;

namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Thread
{
	/// <summary>
	/// A background thread that runs one piece of work; the work asks StopRequested between its steps,
	/// and Stop waits until it has ended.
	/// </summary>
	public class WorkerThread
	{
		private readonly Action<WorkerThread> work;
		private System.Threading.Thread thread;
		private volatile bool stopRequested;

		public WorkerThread(Action<WorkerThread> work)
		{
			this.work = work ?? throw new ArgumentNullException(nameof(work));
		}

		public bool StopRequested
		{
			get { return this.stopRequested; }
		}

		public bool IsRunning
		{
			get { return this.thread != null && this.thread.IsAlive; }
		}

		/// <summary>Starts the work unless it runs already.</summary>
		public void Start()
		{
			if (this.IsRunning)
			{
				return;
			}
			this.stopRequested = false;
			this.thread = new System.Threading.Thread(() => this.work(this)) { IsBackground = true, Name = "HMI background worker" };
			this.thread.Start();
		}

		/// <summary>Asks the work to stop and waits until it has ended.</summary>
		public void Stop()
		{
			this.stopRequested = true;
			if (this.thread != null && this.thread != System.Threading.Thread.CurrentThread)
			{
				this.thread.Join();
			}
			this.thread = null;
		}
	}
}
