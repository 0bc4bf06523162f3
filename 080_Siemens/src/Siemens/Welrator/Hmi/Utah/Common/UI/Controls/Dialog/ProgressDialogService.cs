using System;
using System.ComponentModel;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;

using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Framework;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog
{
	/// <summary>
	/// Service providing progress dialogs.
	/// </summary>
	public class ProgressDialogService : IResourceGenerator, ILoadable, IProgressDialogService
    {
        #region Private Fields
        /// <summary>
        /// The context set in Attach. PostAttach reads services from it, so Attach must run first.
        /// </summary>
        protected IContext context = null;
        protected IConfiguration configService = null;
        
        protected Siemens.Welrator.Hmi.Utah.Project.ProgressBarStatusEventHandler progressBarEventHandler = null;

		/// <summary>
		/// Resource id used by every overload that takes no resID. All of those calls share a
		/// single dialog.
		/// </summary>
		const string internalProgressDialogName = "Create.New.ProgressDialog";

        /// <summary>
        /// Used by every Create, Init, Update and Close call and by the event handler. It is
        /// dereferenced without a null check, so it must be assigned before any of them is called.
        /// </summary>
        protected ProgressDialogHelper dlgHelper = null;
        protected IEventManager eventManager;
        protected IResourceManager resourceManager;
        #endregion

        #region Public Properties
        public IEventManager EventManager
        {
            get
            {
                if (eventManager == null && context != null)
                {
                    eventManager = (IEventManager)context.GetService(typeof(IEventManager));
                }
                return eventManager;
            }
        }
        #endregion

        #region ILoadable Members

        public virtual bool Attach(Siemens.Welrator.Hmi.Utah.Common.Base.IContext context)
        {
            this.context = context;
            return true;
        }

        public virtual void PostAttach()
        {
            configService = context.GetService(typeof(IConfiguration)) as IConfiguration;
            // The delegate is kept in a field so PreDetach can remove the same instance from the
            // event targets.
            progressBarEventHandler = new ProgressBarStatusEventHandler(ProgressBarStatusEventHandler);
            EventManager["ProgressBarStatus"].Targets += progressBarEventHandler;
        }

        public virtual Siemens.Welrator.Hmi.Utah.Common.Base.PreDetachResult PreDetach(bool canCloseQuery)
        {
            // The handler is unsubscribed only on a real detach. A close query, where
            // canCloseQuery is true, keeps it attached.
            if (!canCloseQuery && this.progressBarEventHandler != null)
            {
                EventManager["ProgressBarStatus"].Targets -= progressBarEventHandler;
            }
            return Siemens.Welrator.Hmi.Utah.Common.Base.PreDetachResult.OK;
        }

        public virtual void Detach()
        {
        }

        #endregion

        #region IResourceGenerator implementation

        /// <summary>
        /// This service creates no resources through the generator interface, so every Generate
        /// returns null and the Remove methods do nothing.
        /// </summary>
        public virtual object Generate(string descriptionFile)
        {
            return null;
        }

        public virtual object Generate(string resourceName, string descriptionFile)
        {
            return null;
        }

        public virtual IResource[] Generate(Siemens.Welrator.Hmi.Utah.Common.Base.IContext comContext, System.Resources.ResourceManager resManager)
        {
            return null;
        }

        public virtual IResource[] Generate(Siemens.Welrator.Hmi.Utah.Common.Base.IContext comContext, System.Resources.ResourceManager resManager, System.Data.DataSet dataSet)
        {
            return null;
        }

        public virtual object Generate(string resourceName, string parentName, Siemens.Welrator.Hmi.Utah.Framework.Resources.CommandEventHandler handler, string descriptionFile)
        {
            return null;
        }

        public virtual void Remove(IResource target)
        {
        }

        public virtual void Remove(string resourceName, Type destinationID)
        {
        }

        #endregion

        #region IProgressDialogService Members
		/// <summary>
		/// Creates a ProgressDialog without cancel button.
		/// </summary>
        IProgressDialog IProgressDialogService.Create(string title)
		{
            // Every overload without a resource id shares internalProgressDialogName, so
            // concurrent users of these overloads act on the same dialog.
            return dlgHelper.Create(internalProgressDialogName, title, null, false);
        }
	
		/// <summary>
		/// Creates a ProgressDialog without cancel button and with the possibility to suppress the display.
		/// </summary>
        IProgressDialog IProgressDialogService.Create(string title, bool skipShow)
		{
            return dlgHelper.Create(internalProgressDialogName, title, null, skipShow);
        }
	
		/// <summary>
		/// Creates a ProgressDialog with the given resource id without cancel button.
		/// </summary>
		IProgressDialog IProgressDialogService.Create(string resID, string title)
		{
            return dlgHelper.Create(resID, title, null, false);
        }
	
		/// <summary>
		/// Creates a ProgressDialog with the given resource id without cancel button and with the possibility to suppress the display.
		/// </summary>
		IProgressDialog IProgressDialogService.Create(string resID, string title, bool skipShow)
		{
            return dlgHelper.Create(resID, title, null, skipShow);
        }
	
		/// <summary>
		/// Creates a ProgressDialog with cancel button and cancel callback. AllowCancel is set to true.
		/// </summary>
        IProgressDialog IProgressDialogService.Create(string resID, string title, CancelEventHandler cancelEventHandler, bool skipShow)
		{
            return dlgHelper.Create(resID, title, cancelEventHandler, skipShow);
        }

        /// <summary>
        /// Initializes the ProgressDialog with the overall steps and sets the title and its visibility.
        /// </summary>
        void IProgressDialogService.Init(int step, string title, bool showDialog)
        {
            dlgHelper.Init(internalProgressDialogName, step, title, showDialog);
        }
        /// <summary>
        /// Initializes the ProgressDialog with the overall steps. Title is left unchanged.
        /// </summary>
        void IProgressDialogService.Init(string resID, int steps)
        {
            // An empty title leaves the current title as it is, and false skips showing the
            // dialog.
            dlgHelper.Init(resID, steps, string.Empty, false);
        }
        /// <summary>
        /// Initializes the ProgressDialog with the overall steps. Title is left unchanged.
        /// </summary>
        void IProgressDialogService.Init(int step)
        {
            dlgHelper.Init(internalProgressDialogName, step, String.Empty, false);
        }
        /// <summary>
        /// Initializes the ProgressDialog with the overall steps and sets the title and its visibility.
        /// </summary>
        void IProgressDialogService.Init(string resID, int steps, string title, bool showDialog)
        {
            dlgHelper.Init(resID, steps, title, showDialog);
        }
        /// <summary>
        /// Updates the Progress Dialog internal status to a given value. If it is 0 the status is incremented by one, -1 leaves it unchanged.
        /// </summary>
        void IProgressDialogService.Update(int val, string actionText)
        {
            dlgHelper.Update(internalProgressDialogName, val, actionText);
        }
        /// <summary>
        /// Updates the Progress Dialog internal status to a given value. If it is 0 the status is incremented by one, -1 leaves it unchanged.
        /// </summary>
        void IProgressDialogService.Update(string resID, int currentStep, string currentActivity)
        {
            dlgHelper.Update(resID, currentStep, currentActivity);
        }

        /// <summary>
        /// Closes the ProgressDialog and releases the instance.
        /// </summary>
        void IProgressDialogService.Close()
		{
            dlgHelper.Close(internalProgressDialogName);
        }
	
		/// <summary>
		/// Closes the ProgressDialog and releases the instance.
		/// </summary>
		void IProgressDialogService.Close(string resID)
		{
            dlgHelper.Close(resID);
        }
    #endregion

    #region eventhandler
        /// <summary>
        /// Receives ProgressBarStatus events from other modules and passes them to the helper.
        /// </summary>
        private void ProgressBarStatusEventHandler(object source, ProgressBarStatusEventArgs e)
        {
            dlgHelper.ProgressBarStatusEventHandler(source, e);
        }
        #endregion
    }
}
