using System;
using System.Windows.Forms;
using Siemens.Automation.Win32;

namespace Siemens.Welrator.Safety.UI
{
    ///<summary>
    /// Base class for all services
    ///</summary>
    public abstract class ViewService : AbstractViewService
    {
        /// <summary>
        /// Invoked, after the OnLoad method was called.
        /// </summary>
        /// <param name="e">Arguments of the load event.</param>
        protected override void OnLoad(EventArgs e)
        {
            // Subscribe to events that are called when a help (F1) is requested.
            SubscribeHelpRequest(Controls);

            // Subscription covers only controls present at load; controls added later do not reach
            // OnHelpRequestedOfChild.
            base.OnLoad(e);
        }

        /// <summary>
        /// Cleans up the all resources, which the current instance used
        /// <param name="disposing">If true the method is called from Dispose(), if false the method is called by the Finalize-method.</param>
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    // Unsubscribe form events that are called when a help (F1) is requested
                    UnsubscribeHelpRequest(Controls);
                }
            }
            finally
            {
                // In finally, so the base control is disposed even if unsubscribing throws.
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Called when a help event is triggered by a control. <br />
        /// <note type="inherit">Overwrite this method to implement your own help mechanism.</note>
        /// </summary>
        /// <remarks>
        /// This method will be called for every help event of all controls.
        /// If the user clicks with the right mouse button on a control and then selects the help item,
        /// HelpTopicsAvailable and HelpContext of the help event will be null.
        /// If the user presses F1 to request help for a control, HelpTopicsAvailable and HelpContext will not be null.
        /// </remarks>
        /// <param name="sender">Object triggering the event</param>
        /// <param name="helpEvent">Event arguments.</param>
        protected virtual void OnHelpRequestedOfChild(object sender, HelpEventArgs helpEvent)
        {
        }

        /// <summary>
        /// Subscribe help request from the specified controls.
        /// </summary>
        private void SubscribeHelpRequest(Control.ControlCollection collection)
        {
            // Depth first: each nested control and its container get the same handler, so a help
            // request is seen at every level that raises it.
            foreach (Control control in collection)
            {
                if (control.Controls.Count > 0)
                {
                    SubscribeHelpRequest(control.Controls);
                }
                control.HelpRequested += OnHelpRequestedOfChild;
            }
        }

        /// <summary>
        /// Unsubscribe the specified controls from help request.
        /// </summary>
        private void UnsubscribeHelpRequest(Control.ControlCollection collection)
        {
            foreach (Control control in collection)
            {
                if (control.Controls.Count > 0)
                {
                    UnsubscribeHelpRequest(control.Controls);
                }
                control.HelpRequested -= OnHelpRequestedOfChild;
            }
        }
    }
}
