using System.Windows.Forms;

namespace Siemens.Welrator.Safety.UI.Controls
{
    /// <summary>
    /// This is the base class of the user control implementations. Adds some basic behavior like centralized registering
    /// of the help request event handling.
    /// </summary>
    internal abstract class FailsafeUserControlBase : Automation.UI.Controls.UserControl
    {

        /// <summary>
        /// Registers the help request of child to the message loop.
        /// </summary>
        /// <param name="collection">The collection to be added</param>
        private void RegisterHelpRequest(Control.ControlCollection collection)
        {
            // Children are visited depth first, so every nested control is hooked regardless of
            // depth.
            foreach (Control childControl in collection)
            {
                // recursively when there are controls in the list
                if(childControl.Controls.Count != 0)
                {
                    RegisterHelpRequest(childControl.Controls);
                }

                // register
                childControl.HelpRequested += OnHelpRequestedOfChild;
            }
        }

        /// <summary>
        /// Unregisters the help request of child from the message loop.
        /// </summary>
        /// <param name="collection">The collection to be removed</param>
        private void UnregisterHelpRequest(Control.ControlCollection collection)
        {
            foreach (Control childControl in collection)
            {
                // recursively when there are controls in the list
                if (childControl.Controls.Count != 0)
                {
                    UnregisterHelpRequest(childControl.Controls);
                }

                // unregister
                childControl.HelpRequested -= OnHelpRequestedOfChild;
            }
        }

        /// <summary>
        /// The help request event handler. This method can be overridden by inheriting classes.
        /// </summary>
        /// <param name="sender">Event issuer</param>
        /// <param name="helpEvent">Event data</param>
        protected virtual void OnHelpRequestedOfChild(object sender, HelpEventArgs helpEvent)
        {
        }

        /// <summary>
        /// Clean up if called to dispose all controls.
        /// </summary>
        /// <param name="disposing">dispose all controls</param>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    // unregister all controls for help
                    UnregisterHelpRequest(Controls);
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Automatically register all child controls for help when the control has finished loading.
        /// </summary>
        /// <param name="e">Additional event parameters</param>
        protected override void OnLoad(System.EventArgs e)
        {
            // Registration happens before the base load so handlers are in place when Load
            // subscribers run.
            RegisterHelpRequest(this.Controls);
            base.OnLoad(e);
        }
    }
}
