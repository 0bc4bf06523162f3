namespace Siemens.Welrator.Hmi.Utah.Framework
{
	using System;
	using Siemens.Welrator.Hmi.Utah.Common.Base;
	using Siemens.Welrator.Hmi.Utah.Common.Utils.Thread;

	/// <summary>
	/// Keeps the background save worker of the project: it runs from Start to Stop and holds still
	/// while the project is being saved (the saving itself is the project's persistence).
	/// </summary>
	internal class BackgroundSaveController : BackgroundControllerBase
	{
		public BackgroundSaveController(IContext projectContext)
			: base(projectContext)
		{
			this.Init();
			this.workerThread = new WorkerThread(this.Run);
		}

		public bool IsPaused
		{
			get { return this.projectSaving; }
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

		private void Run(WorkerThread worker)
		{
			while (!worker.StopRequested)
			{
				System.Threading.Thread.Sleep(50);
			}
		}
	}
}
