/*
 * Drives progress dialogs kept as resources in the resource manager, each found by a resource id
 * together with the type given to the constructor. Create builds a dialog, freezes UI updates once
 * per id and, unless silent mode is on, disables the main window and shows the dialog. Init sets
 * the range, Update moves the bar and pumps messages, and Close re-enables the window that was
 * disabled, lifts the freeze for that id and releases the resource. The status event handler sends
 * CREATE, INIT, UPDATE and CLOSE events to these same methods. The snap-in context, configuration
 * and resource manager are looked up on first use and cached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;

using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;

using Siemens.Welrator.Hmi.Utah.Project;

using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog
{
    public class ProgressDialogHelper
    {
        #region Fields

        /// <summary>
        /// Cached on first lookup and then used to create, find and release dialogs by resource id
        /// and the helper's type.
        /// </summary>
        private IResourceManager resourceManager;
        /// <summary>
        /// The type passed with every resource manager call, so dialogs with the same resource id
        /// but a different type stay separate.
        /// </summary>
        private Type type;
        private IConfiguration configService;
        private IContext appContext;
        /// <summary>
        /// Holds the resource ids that currently have a UI freeze active. An id is added once in
        /// Create and removed once in Close, so freeze and unfreeze calls stay paired per id even
        /// if Create runs more than once for it.
        /// </summary>
        private ArrayList freezeResxIdCounter = new ArrayList();
        /// <summary>
        /// Keys of Update calls that are pumping messages right now, guarded by a lock on the list
        /// itself.
        /// </summary>
        private List<string> recallList = new List<string>();

        #endregion

        #region Lifecycle

        public ProgressDialogHelper(Type t)
        {
            type = t;
        }

        #endregion

        #region Own Methods

        /// <summary>
        /// Enables or disables the supplied window
        /// </summary>
        /// <param name="win32">the win32 window</param>
        /// <param name="enable">if true enable control window, otherwise disable it</param>
        private void EnableWindow(IWin32Window win32, bool enable)
        {
            // A null window or a zero handle is ignored. Otherwise the handle is passed to the
            // Win32 EnableWindow with 1 to enable or 0 to disable it.
            if (win32 != null)
            {
                IntPtr handle = win32.Handle;
                if (handle != IntPtr.Zero)
                {
                    if (enable)
                        User32.EnableWindow(handle, 1);
                    else
                        User32.EnableWindow(handle, 0);
                }
            }

        }/*EnableWindow*/

        /// <summary>
        /// Enables or disables the Main Window. 
        /// </summary>
        private bool EnableMainWindow
        {
            set
            {
                // Does nothing if the context offers no workbench frame.
                IWorkbenchFrame wb = AppContext.GetService(typeof(IWorkbenchFrame)) as IWorkbenchFrame;
                if (wb != null)
                    this.EnableWindow(wb.MainWindow, value);
            }
        }/*EnableMainWindow*/

        #endregion

        #region Own Properties

        private IContext AppContext
        {
            get
            {
                // Caches the snap-in context on first access. If it was null, the lookup runs
                // again on the next access.
                if (this.appContext == null)
                    this.appContext = UtahApplication.SnapinContext;
                return this.appContext;
            }
        }/*AppContext*/

        IConfiguration ConfigService
        {
            get
            {
                // The service is cached only once it is found, so a null result leads to another
                // lookup on the next access. When it is null, Create, Init and Update never show
                // or update the dialog.
                if (configService == null)
                {
                    configService = AppContext.GetService(typeof(IConfiguration)) as IConfiguration;
                }
                return configService;
            }
        }/*ConfigService*/

        private IResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                {
                    resourceManager = AppContext.GetService(typeof(IResourceManager)) as IResourceManager;
                }
                return resourceManager;
            }
        }/*ResourceManager*/

        #endregion

        #region Callbacks
        internal void ProgressBarStatusEventHandler(object Source, ProgressBarStatusEventArgs e)
        {
            switch (e.ProgressBarStatus)
            {
                // Dialogs created from the event are always shown, unless silent mode is on.
                // Status values outside these four cases are ignored.
                case ProgressBarStatus.CREATE:
                    this.Create(e.ResourceID, e.ProgressDialogTitel, e.OnCancel, false, e.CancelButtonText, e.OwnerWindow);
                    break;
                case ProgressBarStatus.CLOSE:
                    this.Close(e.ResourceID);
                    break;
                case ProgressBarStatus.INIT:
                    this.Init(e.ResourceID, e.AllSteps, e.ProgressDialogTitel, e.ShowDialogOnInit);
                    break;
                case ProgressBarStatus.UPDATE:
                    this.Update(e.ResourceID, e.CurrentStep, e.SaveMessage);
                    break;
            }
        }
        #endregion
        #region Methods
        internal IProgressDialog Create(string resID, string title, System.ComponentModel.CancelEventHandler cancelEventHandler, bool skipShow)
        {
            return Create(resID, title, cancelEventHandler, skipShow, null, null);
        }

        private IProgressDialog Create(string resID, string title, System.ComponentModel.CancelEventHandler cancelEventHandler, bool skipShow, string cancelButtonText)
        {
            return Create(resID, title, cancelEventHandler, skipShow, cancelButtonText, null);
        }

        private IProgressDialog Create(string resID, string title, System.ComponentModel.CancelEventHandler cancel, bool skipShow, string cancelButtonText, IWin32Window owner)
        {
            ResourceType resType = ResourceType.Dialog;
            IProgressDialog progressDialog = null;

            // Returns null if the resource manager cannot create the dialog or the result is not
            // an IProgressDialog. In that case no freeze or show takes place.
            progressDialog = ResourceManager.CreateResource(resID, resType, "", type) as IProgressDialog;
            if (progressDialog != null)
            {
                // Adding a null handler leaves the event unchanged, so dialogs created without a
                // cancel callback simply raise nothing.
                progressDialog.OnCancel += cancel;
                progressDialog.Title = title;
                progressDialog.CurrentActivity = title;
                // The cancel button is turned on only when a callback exists, and custom button
                // text is used only when it is non-empty.
                if (cancel != null)
                {
                    if (cancelButtonText != null && cancelButtonText.Length > 0)
                        progressDialog.CancelButtonText = cancelButtonText;
                    progressDialog.AllowCancel = true;
                }

                if (!freezeResxIdCounter.Contains(resID))
                {
                    //Freeze all GUI modifications...
                    UIFreezeHandler.FreezeUI();
                    freezeResxIdCounter.Add(resID);
                }

                //show directly if silent mode is false
                if (ConfigService != null && !ConfigService.SilentMode && !skipShow)
                {
                    //Disable the parent to prevent parent of the dialog comming to front.
                    if (owner == null)
                    {
                        // The main window is disabled only when no owner is given. Close
                        // re-enables it when the dialog's OwnerWindow is null.
                        EnableMainWindow = false;
                    }
                    progressDialog.Show(owner);
                }
            }

            return progressDialog;
        }/*Create*/

        internal void Init(string resID, int steps, string title, bool showDialog)
        {
            IProgressDialog progressDialog = null;

            // Works on a dialog that already exists. An unknown id does nothing.
            progressDialog = ResourceManager.GetResource(resID, type) as IProgressDialog;
            if (progressDialog != null)
            {
                // An empty title leaves the current title in place, which is how the overloads
                // that pass string.Empty keep it unchanged.
                if (title != null && title != "" && title != string.Empty)
                    progressDialog.Title = title;
                // The range is always 0 to steps, so Update values count steps from zero.
                progressDialog.SetRange(0, steps);
                if (showDialog)
                {
                    if (ConfigService != null && !ConfigService.SilentMode)
                    {
                        if (progressDialog.OwnerWindow == null)
                        {
                            this.EnableMainWindow = false;
                        }
                        progressDialog.Show();
                    }
                }
            }
        }/*Init*/

        private bool IsRecall(string checkString)
        {
            // Returns false and records the key when it was not present, and true when it was. The
            // lock makes the check and the add one atomic step, so of two threads with the same
            // key only one gets false.
            bool returnValue = true;
            lock (this.recallList)
            {
                if (!this.recallList.Contains(checkString))
                {
                    this.recallList.Add(checkString);
                    returnValue = false;
                }
            }
            return returnValue;
        }

        private void RemoveFromRecall(string checkString)
        {
            lock (this.recallList)
            {
                if (this.recallList.Contains(checkString))
                    this.recallList.Remove(checkString);
            }
        }

        internal void Update(string resID, int currentStep, string currentActivity)
        {
            // In silent mode nothing happens, and neither the bar nor the activity text change.
            if (ConfigService != null && !ConfigService.SilentMode)
            {
                IProgressDialog progressDialog = null;

                progressDialog = ResourceManager.GetResource(resID, type) as IProgressDialog;
                if (progressDialog != null)
                {
                    progressDialog.CurrentActivity = currentActivity;
                    // A step of 0 adds one to the current value and -1 leaves it alone. Any other
                    // value is set directly: from 4, a step of 0 gives 5 and a step of 7 gives 7.
                    if (currentStep == 0)
                        progressDialog.ProgressValue = progressDialog.ProgressValue + 1;
                    else if (currentStep != -1)
                        progressDialog.ProgressValue = currentStep;
                    
                    //progress dialogs can lock up after there have been 
                    //many updates quickly, Application.DoEvents has an 
                    //internal counter it uses to decided whether to pump messages, but 
                    //it can be lost if allomst at the same time it was already being called from another thread. 
                    //the only fix to this problem is to make sure these things are completely locked from
                    //multiple threads
                    string recallstring = resID + type.ToString();
                    // Application.DoEvents runs only if no other Update for the same resource id
                    // and type is pumping messages. A nested or parallel call skips pumping but
                    // has already updated the dialog.
                    if (!IsRecall(recallstring))
                    {
                        try
                        {
                            System.Windows.Forms.Application.DoEvents();
                        }
                        catch (Exception ex)
                        {
                            // On failure the main window is re-enabled when it was the window that
                            // Create or Init disabled, so it does not stay locked.
                            if (progressDialog.OwnerWindow == null)
                            {
                                this.EnableMainWindow = true;
                            }
                            if (ex is OutOfMemoryException) // started randomly in the emulator (not reproducable)
                                throw;
                            if (ex is StackOverflowException) // started randomly in the emulator (not reproducable)
                                throw;
                            //else...
                            ErrorService.AddMessageToLogFile(this, ex);
                        }
                        finally
                        {
                            // Always clears the key so later updates can pump messages again, even
                            // after an exception.
                            RemoveFromRecall(recallstring);
                        }
                    }
                }
            }
        }/*Update*/

        internal void Close(string resID)
        {
            bool mainWindowIsVisible = true;
            IProgressDialog progressDialog = null;

            //Check for existing progress dialog
            progressDialog = ResourceManager.GetResource(resID, type) as IProgressDialog;
            // A dialog with its own owner window means that owner should be re-enabled. If the
            // dialog is missing or has no owner, the main window is re-enabled instead.
            if (progressDialog != null && progressDialog.OwnerWindow != null)
            {
                mainWindowIsVisible = false;
            }
            // Restore main window (only if not overlapped by current progress dialog).
            if (mainWindowIsVisible)
            {
                this.EnableMainWindow = true;
            }
            else
            {
                this.EnableWindow(progressDialog.OwnerWindow, true);
            }
            // The freeze is lifted only for an id that Create froze, so closing an unknown id or
            // closing twice does not unfreeze again.
            if (freezeResxIdCounter.Contains(resID))
            {
                //Refresh now is allowed again...
                UIFreezeHandler.UnFreezeUI();
                freezeResxIdCounter.Remove(resID);
            }

            //Remove the progressdialog
            //
            if (progressDialog != null)
            {
                //Release current progressdialog...
                //
                ResourceManager.ReleaseResource(resID, type);
                // The dialog is released only if it was found, so Close on an unknown id only
                // re-enables the main window.
                progressDialog = null;
            }
        }/*Close*/
        #endregion
    }
}
