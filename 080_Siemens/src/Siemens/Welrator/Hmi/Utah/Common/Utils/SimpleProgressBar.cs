using System;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;
using Siemens.Welrator.Hmi.Utah.Project;

namespace Siemens.Welrator.Hmi.Utah.Common.Utils
{
    /// <summary>
    /// Simple progressbar to show progress of operations in editor
    /// </summary>
    public class SimpleProgressBar : IDisposable, IMessageFilter
    {
        #region Constructors

        /// <summary>
        /// Constructor for Instantiating SimpleProgressbar
        /// </summary>
        /// <param name="id">to identify ProgressBar</param>
        /// <param name="context"> hmi context</param>
        public SimpleProgressBar(string id, IContext context)
        {
            Init(id, context, "", null);
        }

        /// <summary>
        /// Constructor for instantiating SimpleProgressbar
        /// </summary>
        /// <param name="id">to identify ProgressBar</param>
        /// <param name="context">hmi context</param>
        /// <param name="ownerWindow">ownerwindow for modal hmi instance, only this can handle ctrl breaks</param>
        public SimpleProgressBar(string id, IContext context, IWin32Window ownerWindow)
        {
            Init(id, context, "", ownerWindow);
        }

        /// <summary>
        /// Constructor for instantiating SimpleProgressbar
        /// </summary>
        /// <param name="id">to identify ProgressBar</param>
        /// <param name="context">hmi context</param>
        /// <param name="heading">heading to show</param>
        public SimpleProgressBar(string id, IContext context, string heading)
        {
            Init(id, context, heading, null);
        }

        /// <summary>
        /// Initializes the progress bar
        /// </summary>
        /// <param name="Id">to identify ProgressBar</param>
        /// <param name="context">context to get the event manager</param>
        /// <param name="heading">heading to show</param>
        /// <param name="ownerWindow">ownerwindow for modal hmi instance, only this can handle ctrl breaks</param>
        private void Init(string Id, IContext context, string heading, IWin32Window ownerWindow)
        {
            // The event manager is fetched once here, and every later Show, Update and Close goes
            // through this same instance.
            HmiSimplifier Simplifier = new HmiSimplifier(context);

            this.Id = Id;
            this.heading = heading;
            this.ownerWindow = ownerWindow;
            this.eventManager = Simplifier.Services.EventManager;
        }

        #endregion Constructors

        #region Properties

        public bool CancelPressed
        {
            get
            {
                return cancelPressed;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Called, when cancel button was pressed
        /// </summary>
        /// <param name="sender">The Sender Object</param>
        /// <param name="args">CancelEventArgs</param>
        private void ProgressBarCancelPressed(object sender, System.ComponentModel.CancelEventArgs args)
        {
            // The flag is set before OnCancel is raised, so a handler reading CancelPressed
            // already sees true. This handler is only attached when Show was asked for a cancel
            // button.
            cancelPressed = true;
            if (OnCancel != null)
            {
                OnCancel(this, new System.ComponentModel.CancelEventArgs(true));
            }
        }

        /// <summary>
        /// Shows the simple progressbar in editor
        /// </summary>
        public void Show()
        {
            Show(this.heading);
        }

        /// <summary>
        /// Shows the simple progressbar in the editor
        /// </summary>
        /// <param name="heading">description text that is shown for progressing process</param>
        public void Show(string heading)
        {
            Show(heading, false);
        }

        /// <summary>
        /// hows the simple progressbar in the editor
        /// </summary>
        /// <param name="heading">description text that is shown for progressing process</param>
        /// <param name="showCancelButton">if true shows cancel button</param>
        public void Show(string heading, bool showCancelButton)
        {
            Show(heading, showCancelButton, null);
        }

        /// <summary>
        /// Shows the simple progressbar in the editor
        /// </summary>
        /// <param name="heading">description text that is shown for progressing process</param>
        /// <param name="showCancelButton">if true shows cancel button</param>
        /// <param name="owner">owner window (parent)</param>
        public void Show(string heading, bool showCancelButton, IWin32Window owner)
        {
            // Show sends two events in order. Start carries the owner and the optional cancel
            // callback. Heading then carries the title in ProgressDialogTitel, with empty part
            // info.
            ProgressBarStatusEventArgs eventArgs = new ProgressBarStatusEventArgs(heading, ProgressBarStatus.Start, owner);
            if (showCancelButton)
            {
                eventArgs.OnCancel = new System.ComponentModel.CancelEventHandler(this.ProgressBarCancelPressed);
            }

            Send(eventArgs);

            eventArgs = new ProgressBarStatusEventArgs(ProgressBarStatus.Heading, "");
            eventArgs.ProgressDialogTitel = heading;
            Send(eventArgs);
        }

        /// <summary>
        /// Updates the value of the progressbar
        /// </summary>
        /// <param name="percentage">percentage value between 1 and 100</param>
        public void Update(int percentage)
        {
            // Repeats the part info from the last Update call. Before any such call it is null.
            Update(percentage, lastPartInfo);
        }

        /// <summary>
        /// Updates the value of the progressbar
        /// </summary>
        /// <param name="percentage">percentage value between 1 and 100</param>
        public void Update(int percentage, string actualPartInfo)
        {
            // 0x1B: escape key
            if (User32.GetAsyncKeyState(0x1B) != 0 && !cancelPressed)
            {
                cancelPressed = true;

                if (OnCancel != null)
                {
                    OnCancel(this, new System.ComponentModel.CancelEventArgs(true));
                }
            }

            // Zero is sent as 1, and other values pass through unclamped. Against the fixed total
            // of 100 set in Send, Update(0) shows step 1 of 100 and Update(40) shows step 40.
            if (percentage == 0)
                percentage = 1;
            
            this.lastPartInfo = actualPartInfo;
            ProgressBarStatusEventArgs eventArgs = new ProgressBarStatusEventArgs(ProgressBarStatus.Step, actualPartInfo);
            eventArgs.CurrentStep = percentage;
            Send(eventArgs);
        }

        /// <summary>
        /// Closes the simple progressbar in the editor
        /// </summary>
        public void Close()
        {
            // closed is set first, so a later Dispose or the finalizer does not send a second
            // Finish.
            this.closed = true;
            ProgressBarStatusEventArgs eventArgs = new ProgressBarStatusEventArgs(ProgressBarStatus.Finish, "");
            Send(eventArgs);
        }

        /// <summary>
        /// sends the progress status event to eventmanager
        /// </summary>
        /// <param name="progressBarStatusEventArgs">The Argument for the progressbar</param>
        private void Send(ProgressBarStatusEventArgs progressBarStatusEventArgs)
        {
            // Every event is stamped with a total of 100 and this bar's Id. This lets receivers
            // tell bars apart and makes Update values read as percentages.
            progressBarStatusEventArgs.AllSteps = 100;
            progressBarStatusEventArgs.ResourceID = Id;
            IEvent mEvent = eventManager["ProgressBarStatus"];
            // If no "ProgressBarStatus" event is registered, the status is dropped without error.
            if (mEvent != null)
            {
                mEvent.Targets.Invoke(this, progressBarStatusEventArgs);
            }
        }

        #endregion Methods

        #region IDisposable Members

        /// <summary>
        /// Interface Method of IDispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Destructor Of SimpleProgressBar
        /// </summary>
        ~SimpleProgressBar()
        {
            Dispose(false);
        }

        /// <summary>
        /// Dispose Pattern implementation
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Dispose and the finalizer both end here; only Dispose sends Finish for a bar that was
            // never closed. A bar already closed sends nothing more.
            if (disposing && !closed)
                Close();
        }

        #endregion IDisposable Members

        #region IMessageFilter Members

        /// <summary>
        /// For handling the keyboard messages
        /// </summary>
        /// <param name="m">Message received</param>
        /// <returns>true if processed, else false</returns>
        public bool PreFilterMessage(ref Message m)
        {
            // 0x0100: WM_KEYDOWN
            if (m.Msg == 0x0100 && (int)m.LParam == 0x00010001 && !cancelPressed)
            {
                // Unlike the cancel button path, OnCancel is raised here before cancelPressed is
                // set, so a handler reading CancelPressed still sees false.
                if (OnCancel != null)
                {
                    OnCancel(this, new System.ComponentModel.CancelEventArgs(true));
                }
                
                this.cancelPressed = true;
            }
            // Returning true stops the message from being dispatched. While this filter is
            // installed, every message strictly between 0x0200 and 0x02B0 is swallowed.
            if ((m.Msg > 0x0200 && m.Msg < 0x02B0))
                return true;

            return false;
        }

        #endregion IMessageFilter Members

        #region Members

        /// <summary>
        /// This event is thrown when the cancel button is pressed.
        /// </summary>
        public event System.ComponentModel.CancelEventHandler OnCancel;

        private bool closed;

        /// <summary>
        /// user has clicked cancel button
        /// </summary>
        private bool cancelPressed;

        /// <summary>
        /// unique identifier for this progressbar
        /// </summary>
        private string Id;

        /// <summary>
        /// last part info for updates from outside
        /// </summary>
        string lastPartInfo;

        /// <summary>
        /// heading given at construction
        /// </summary>
        private string heading;

        /// <summary>
        /// the window where the progressbar is opened to handle the ctrl breaks. 
        /// this is only used if the progressbar is modal for a dialog
        /// </summary>
        IWin32Window ownerWindow;

        /// <summary>
        /// event manager instance to send progressbar events
        /// </summary>
        IEventManager eventManager;

        #endregion Members
    }
}
