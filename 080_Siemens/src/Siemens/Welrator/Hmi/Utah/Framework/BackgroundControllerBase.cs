namespace Siemens.Welrator.Hmi.Utah.Framework
{
	using System;
	using Siemens.Welrator.Hmi.Utah.Common.Base;
	using Siemens.Welrator.Hmi.Utah.Common.Services;

	/// <summary>
	///	Summary of BackgroundControllerBase. 
	/// </summary>
	internal abstract class BackgroundControllerBase
	{
	    /// <summary>
	    /// Project context
	    /// </summary>
	    protected readonly IContext projectContext;

	    /// <summary>
	    /// Manager host service
	    /// </summary>
	    protected readonly ManagerHost assignedManagerHost;

	    /// <summary>
	    /// Event Manager service
	    /// </summary>
	    protected readonly IEventManager eventManager;

		/// <summary>
		/// Background operation thread.
		/// </summary>
		protected Common.Utils.Thread.WorkerThread workerThread;

	    /// <summary>
		/// Indicating if project is saving.
		/// </summary>
		protected bool projectSaving;

	    /// <summary>
	    /// Keeping track if save events were already registered.
	    /// </summary>
	    private bool saveEventsRegistered;

		/// <summary>
		/// Standard constructor.
		/// </summary>
	    public BackgroundControllerBase(IContext projectContext)
	    {
			// Each check throws so a controller can never exist without a live runtime project
			// context, a manager host and an event manager.
			if(null == projectContext)
			{
				throw new ArgumentNullException("No valid context because it is a null reference.");
			}
			if (projectContext.IsDetached || !projectContext.IsProjectContext)
			{
				throw new ArgumentException("No valid project context.");
			}
			if (projectContext.ProjectTarget != ProjectTargets.Runtime)
			{
				throw new ArgumentException("Cannot use background load with project target: " + projectContext.ProjectTarget.ToString());
			}

			this.projectContext = projectContext;
			
			this.assignedManagerHost = this.projectContext.GetService(typeof(IManagerHost)) as ManagerHost;
			if (null == this.assignedManagerHost)
			{
				throw new ArgumentNullException("No valid manager host because it is a null reference.");
			}

			// Get the event manager to receive events (like project save) if no event manager is available we
			// also will not save objects (projectId is set in event manager).
			eventManager = this.projectContext.GetService(typeof(IEventManager)) as IEventManager;
			// The event manager is needed to receive project save events; without it the
			// controller cannot pause during saving.
			if (null == eventManager)
			{
				throw new ArgumentNullException("No valid event manager because it is a null reference.");
			}
	    }

		/// <summary>
		/// Basic initialization, must be called later in all derived classes.
		/// </summary>
		protected virtual void Init()
	    {
			// Hook project save events
			this.HookProjectSaveEvents();
	    }

	    /// <summary>
		/// Event handling for project saving event
		/// </summary>
		protected virtual void DoOnProjectSavingEventhandler(object sender, HmiObjectEventArgs args)
		{
			// Set on ProjectSaving and cleared on ProjectSaved or ProjectSaveCancelled, so
			// background work can pause while the project is saved.
			projectSaving = true;
		}

		/// <summary>
		/// Event handling for project save finished
		///(either ProjectSaved or ProjectSaveCancelled event)
		/// </summary>
		protected virtual void DoOnProjectSaveFinishedEventhandler(object sender, HmiObjectEventArgs args)
		{
			projectSaving = false;
		}

		/// <summary>
		/// Hook up project save/save cancelled event
		/// </summary>
		protected void HookProjectSaveEvents()
		{
			// The flag keeps repeated calls from subscribing the handlers twice.
			if (!saveEventsRegistered)
			{
				eventManager["ProjectSaving"].Targets += new HmiObjectEventHandler(this.OnProjectSavingEventhandler);
				eventManager["ProjectSaved"].Targets += new HmiObjectEventHandler(this.OnProjectSaveFinishedEventhandler);
				eventManager["ProjectSaveCancelled"].Targets += new HmiObjectEventHandler(this.OnProjectSaveFinishedEventhandler);
				saveEventsRegistered = true;
			}
		}

		/// <summary>
		/// Unhook project save/save cancelled event, must be invoked in DisposeOKOnly.
		/// </summary>
		protected void UnHookProjectSaveEvents()
		{
			if (saveEventsRegistered)
			{
				// Each event is looked up again and skipped when it no longer exists.
				if (null != eventManager["ProjectSaving"])
				{
					// Removing a new delegate instance works because delegates with the same
					// target and method compare equal.
					eventManager["ProjectSaving"].Targets -= new HmiObjectEventHandler(this.OnProjectSavingEventhandler);
				}
				if (null != eventManager["ProjectSaved"])
				{
					eventManager["ProjectSaved"].Targets -= new HmiObjectEventHandler(this.OnProjectSaveFinishedEventhandler);
				}
				if (null != eventManager["ProjectSaveCancelled"])
				{
					eventManager["ProjectSaveCancelled"].Targets -= new HmiObjectEventHandler(this.OnProjectSaveFinishedEventhandler);
				}
				saveEventsRegistered = false;
			}
		}
    
		/// <summary>
		/// Private forwarders give a fixed delegate to subscribe and unsubscribe, while derived
		/// classes override the virtual handlers.
		/// </summary>
		private void OnProjectSavingEventhandler(object sender, HmiObjectEventArgs args)
		{
			this.DoOnProjectSavingEventhandler(sender, args);
		}

		private void OnProjectSaveFinishedEventhandler(object sender, HmiObjectEventArgs args)
		{
			this.DoOnProjectSaveFinishedEventhandler(sender, args);
		}
	}
}
