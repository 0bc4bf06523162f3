namespace Siemens.Welrator.Hmi.Utah.Common.UI.InstanceViewGrid
{
	using System;
	using Siemens.Welrator.Hmi.Utah.Common.Base;
    using Siemens.Welrator.Hmi.Utah.Common.Services;
    using Siemens.Welrator.Hmi.Utah.Framework;
	using Siemens.Welrator.Hmi.Utah.Project;


	/// <summary>
	/// SelfClearingHashtable is a Hashtable that will clear itself when a proj is closed
	/// </summary>
	public class SelfClearingHashtable : System.Collections.Hashtable
	{
        private HmiObjectEventHandler objectCreatedEventHandler;

	    /// <summary>
        /// Constructor
        /// </summary>
        public SelfClearingHashtable()
        {
            // Hooks the event at construction; if there is no main project context or event
            // manager, the table never clears itself.
            this.HookProjectClosed();
        }

        /// <summary>
        /// Connect to "ProjectClosed" event of EventManager
        /// </summary>
        private void HookProjectClosed()
        {
            if (UtahApplication.MainProjectContext != null)
            {
                IEventManager eventManager = UtahApplication.MainProjectContext.GetService(typeof(IEventManager)) as IEventManager;

                if (eventManager != null)
                {
                    this.objectCreatedEventHandler = new HmiObjectEventHandler(this.CreatedObjectEventHandler);
                    // The delegate is kept in a field so that the same instance can be removed
                    // later with -=.
                    eventManager.GetEvent("ProjectClosed", true, EventPromoteFlags.PromoteToProject).Targets += this.objectCreatedEventHandler;
                }
            }
        }

        /// <summary>
        /// Disconnect from "ProjectClosed" event of EventManager
        /// </summary>
        private void UnHookProjectClosed()
        {
            if (UtahApplication.MainProjectContext != null)
            {
                IEventManager eventManager = UtahApplication.MainProjectContext.GetService(typeof(IEventManager)) as IEventManager;

                if (eventManager != null)
                {
                    eventManager.GetEvent("ProjectClosed", true, EventPromoteFlags.PromoteToProject).Targets -= this.objectCreatedEventHandler;
                }
            }
        }

        /// <summary>
        /// Reacts on "ProjectClosed" event.
        /// Client is ready to clear its hashtable
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void CreatedObjectEventHandler(object sender, HmiObjectEventArgs args)
        {	
            // Only the main HMI project closing clears the table; other projects closing are
            // ignored.
            if (( args.Object != null ) && (args.Object is IHmiProject))
            {
                // Project is closed
                if (((IHmiProject)args.Object).ProjectTarget == ProjectTargets.MainHmiProject)
                {
                    // Clear the hashtable
                    this.Clear();

                    // Unhooks after the first clear, so later projects will not clear this table
                    // again.
                    this.UnHookProjectClosed();
                }
            }
        }
	}
}
