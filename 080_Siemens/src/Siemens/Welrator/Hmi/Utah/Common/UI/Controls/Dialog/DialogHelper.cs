using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog
{
    /// <summary>
    /// Helper class for simpler access to Dialog functions. Implemented as static class
    /// so that other controls can directly access the Dialog functions
    /// without the need for a class variable.
    /// </summary>
    public static class DialogHelper
    {
        /// <summary>
        /// This method enables a dialog button (marks it as enabled).
        /// </summary>
        /// <param name="dialogPage">Parent control.</param>
        /// <param name="dialogButton">Button to mark as enabled.</param>
        public static void EnableButton(Control dialogPage, DialogButtons dialogButton)
        {
            UpdateButtonEnableState(dialogPage, dialogButton, true);
        }

        /// <summary>
        /// This method disables a dialog button (marks it as disabled).
        /// </summary>
        /// <param name="dialogPage">Parent control.</param>
        /// <param name="dialogButton">Button to mark as disabled.</param>
        public static void DisableButton(Control dialogPage, DialogButtons dialogButton)
        {
            UpdateButtonEnableState(dialogPage, dialogButton, false);
        }

        /// <summary>
        /// Updates the button enable state to either enabled or disabled.
        /// </summary>
        /// <param name="dialogPage">Parent control.</param>
        /// <param name="dialogButton">Button to update.</param>
        /// <param name="bEnable">Enable state. If bEnable is equivalent to true then
        /// mark the button as enabled. False means to mark the button as disabled.</param>
        private static void UpdateButtonEnableState(Control dialogPage, DialogButtons dialogButton, bool bEnable)
        {
            // Returns silently when the control is not inside an IDialogBase, so it is harmless to
            // call from pages hosted elsewhere.
            IDialogBase dialogBase = GetIDialogBaseFromControl(dialogPage);

            // Did we get the Dialog interface?
            if (dialogBase != null)
            {
                // We found ourselves in a dialog and can manipulate the dialog buttons
                // directly.
                if (bEnable)
                {
                    dialogBase.Enable(dialogButton);
                }
                else
                {
                    dialogBase.Disable(dialogButton);
                }
            }

            // Nothing to do in the else case here.
        }

        /// <summary>
        /// Walks up the parent chain to get the dialog that encloses all controls.
        /// </summary>
        /// <param name="startControl">The child control used as acceptance of the
        /// recursive search.</param>
        private static IDialogBase GetIDialogBaseFromControl(Control startControl)
        {
            IDialogBase dialogBase = null;

            // Walk the control chain until we find a Dialog control or run to NULL.
            if (startControl != null)
            {
                // The search starts at the parent, so passing the dialog itself finds nothing
                // unless an outer ancestor also implements IDialogBase. It stops at the first
                // match, which is the nearest enclosing dialog.
                Control parentControl = startControl.Parent;
                dialogBase = parentControl as IDialogBase;

                while ((parentControl != null) && (dialogBase == null))
                {
                    parentControl = parentControl.Parent;
                    dialogBase = parentControl as IDialogBase;
                }

            }

            return dialogBase;
        }

        /// <summary>
        /// Called by wizardpage to update the autotest info to the wizard dialog buttons.
        /// </summary>
        public static void UpdateAutoTestInfo(Control dialogPage, string autoTestInfo)
        {
            IDialogBase dialogBase = GetIDialogBaseFromControl(dialogPage);

            if (dialogBase != null)
            {
                // Stored on the dialog and pushed to all of its current buttons. Buttons created
                // later receive it too.
                dialogBase.AutoTestInfo = autoTestInfo;
            }
        }

        /// <summary>
        /// Method called the dialog having the Page as child
        /// Issues : Any one of the pages are directly calling this dialog to close with different DialogResult.
        /// So, the calling method has to explicitly evalute the DialogResult property of the dialog and compare
        /// if it is set to DialogResult.Cancel or DialogResult.OK and then call this call to close the dialog.
        /// Since, the wizard pages can not close the Dialog directly, it has to rely on this method to close 
        /// the Dialog
        /// </summary>
        /// <param name="dialogPage">Child control.</param>
        /// <param name="bOKClose">The result code to be set for closing the dialog.</param>
        public static void CloseDialog(Control dialogPage, bool bOKClose)
        {
            // Closing relies on the button existing and being enabled. If it is disabled or
            // absent, the dialog stays open and nothing reports it.
            SimulateDialogButtonActivity(dialogPage, bOKClose ? DialogButtons.OK : DialogButtons.Cancel);
        }

        /// <summary>
        /// Simulate the dialog button activity to close the Dialog with the close result.
        /// </summary>
        /// <param name="dialogPage">Child Control</param>
        /// <param name="dlgButton">Button to be simulated</param>
        public static void SimulateDialogButtonActivity(Control dialogPage, DialogButtons dlgButton)
        {
            IDialogBase dialogBase = GetIDialogBaseFromControl(dialogPage);

            // Did we get the Dialog interface?
            if (dialogBase != null)
            {
                dialogBase.SimulateDialogButtonActivity(dlgButton);
            }
        }
    }
}
