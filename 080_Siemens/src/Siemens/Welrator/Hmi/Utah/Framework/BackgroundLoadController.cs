namespace Siemens.Welrator.Hmi.Utah.Framework
{
	using System;
	using Siemens.Welrator.Hmi.Utah.Common.Base;
	using Siemens.Welrator.Hmi.Utah.Common.Utils.Thread;

	/// <summary>
	/// Loads the managers that the project had loaded before (the manager host's load state) on a
	/// background thread; the load waits while the project is being saved.
	/// </summary>
	internal class BackgroundLoadController : BackgroundControllerBase
	{
		private volatile bool finished;

		public BackgroundLoadController(IContext projectContext)
			: base(projectContext)
		{
			this.Init();
			this.workerThread = new WorkerThread(this.Load);
		}

		/// <summary>True while the load waits for a project save to end.</summary>
		public bool IsPaused
		{
			get { return this.projectSaving && this.workerThread.IsRunning; }
		}

		public bool IsBackgroundLoadFinished()
		{
			return this.finished;
		}

		public void Start()
		{
			this.HookProjectSaveEvents();
			this.workerThread.Start();
		}

		public void Stop()
		{
			this.workerThread.Stop();
			this.UnHookProjectSaveEvents();
		}

		private void Load(WorkerThread worker)
		{
			while (this.projectSaving && !worker.StopRequested)
			{
				System.Threading.Thread.Sleep(50);
			}
			if (!worker.StopRequested)
			{
				this.assignedManagerHost.ReloadFormerlyLoadedManagers();
				this.finished = true;
			}
		}
	}
}
