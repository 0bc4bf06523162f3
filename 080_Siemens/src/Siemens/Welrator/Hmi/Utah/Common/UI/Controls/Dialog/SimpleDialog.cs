/*
 * Implements a dialog that hosts a single content control above the base dialog buttons and can
 * attach help to those buttons. LayoutDialog sizes the client area to the content control plus a
 * 5-pixel padding on every side, then runs the base layout. Help registrations go through the help
 * system passed to the constructor and are tracked in a list, so Dispose can unregister each one.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.Resources;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog
{
    public class SimpleDialog : DialogBase, Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog.IDialog, IDialogBase, IDialogHelp
    {
        #region private fields

        /// <summary>
        /// Stays null when the parameterless constructor is used, and RegisterButtonHelp then
        /// throws.
        /// </summary>
        private Siemens.Welrator.Hmi.Utah.Common.Base.IHmiHelp helpSystem = null;
        /// <summary>
        /// Buttons that currently have help registered. It is created on the first registration and
        /// cleared and nulled when the dialog is disposed.
        /// </summary>
        private List<Control> controlsWithHelp = null;

        #endregion

        #region constructor/destructor

        public SimpleDialog()
        {
        }
        public SimpleDialog(Siemens.Welrator.Hmi.Utah.Common.Base.IHmiHelp helpSystem)
        {
            InitializeHelpSystem(helpSystem);
        }

        protected override void Dispose(bool disposing)
        {
            // Help is unregistered only on explicit disposal, before the base class releases the
            // controls.
            if (disposing)
                UninitializeHelpSystem();

            base.Dispose(disposing);
        }

        #endregion

        #region private methods

        void IDialog.Add(Control dlgControl)
        {
            // A null control is ignored. A non-null one replaces any earlier control, so the
            // dialog hosts only one.
            if (dlgControl != null)
                this.dlgControl = dlgControl;
        }/*Add*/

        public void SetButtonText(Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog.DialogButtons button, string buttonText)
        {
            // Does nothing if no button with that ID has a control.
            Button buttonControl = GetButtonControl(button);

            if (buttonControl != null)
                buttonControl.Text = buttonText;
        }/*SetButtonText*/

        void IDialog.SetButtonSize(Size szButtonSize)
        {
            // Only stores the size, for later use in button layout.
            customButtonSize = szButtonSize;
        }/*SetButtonSize*/

        public void RegisterButtonHelp(DialogButtons button, string helpKeywords, MultiLanguageString toolTipText)
        {
            RegisterButtonHelp(button, helpKeywords, toolTipText, null, false);
        }

        public void RegisterButtonHelp(DialogButtons button, string helpKeywords, MultiLanguageString toolTipText, string helpFile)
        {
            RegisterButtonHelp(button, helpKeywords, toolTipText, helpFile, false);
        }

        public void RegisterButtonHelp(DialogButtons button, string helpKeywords, MultiLanguageString toolTipText, string helpFile, bool autoRegister)
        {
            // Requires the constructor that takes a help system.
            if (helpSystem == null)
                throw new InvalidOperationException("Help system not initialized.");

            Button buttonControl = GetButtonControl(button);

            // Check if the Button has already HMI Help assigned and use a call for UnregisterHelp
            if (controlsWithHelp != null && controlsWithHelp.Contains(buttonControl))
            {
                // Registering help again for the same button first removes the old registration,
                // so each button appears in the list at most once and is unregistered once.
                helpSystem.UnregisterHelp(buttonControl);
                controlsWithHelp.Remove(buttonControl);
            }

            // Register now the new HMI Help for the button
            helpSystem.RegisterHelp(buttonControl, helpKeywords, toolTipText, helpFile, autoRegister);

            if (controlsWithHelp == null)
                controlsWithHelp = new List<Control>();

            controlsWithHelp.Add(buttonControl);
        }/*RegisterButtonHelp*/

        protected override void LayoutDialog()
        {
            SuspendLayout();

            DockPadding.All = 5;
            // Starts from the padding alone (10x10) and grows by the content control's size: a
            // 200x100 control gives a 210x110 client area.
            ClientSize = new Size(DockPadding.Left + DockPadding.Right, DockPadding.Top + DockPadding.Bottom);
            if (dlgControl != null)
            {
                if (dlgControl is Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator.IDecorator)
                {
                    Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator.IDecorator dlgDecorator = (Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator.IDecorator)dlgControl;
                    // A decorated content control loses its own decoration and uses the
                    // item-separator style inside the dialog.
                    dlgDecorator.DecorationType = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator.DecoratorType.None;
                    dlgDecorator.DecorationStyle = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator.DecoratorStyle.ItemSeparator;
                }
                dlgControl.Visible = true;
                dlgControl.Location = new Point(DockPadding.Left, DockPadding.Top);
                // Anchoring on all sides makes the content control resize along with the dialog.
                dlgControl.Anchor = AnchorStyles.Left
                    | AnchorStyles.Right
                    | AnchorStyles.Top
                    | AnchorStyles.Bottom;

                Controls.Add(dlgControl);
                ClientSize = new Size(ClientSize.Width + dlgControl.Width, ClientSize.Height + dlgControl.Height);
            }

            // Layout is resumed without performing it, and the base layout then arranges the
            // buttons.
            ResumeLayout(false);			// button layout

            base.LayoutDialog();				// dialog specific layout
        }/*LayoutDialog*/

        private Button GetButtonControl(DialogButtons button)
        {
            Button retval = null;

            // Linear search that returns the first entry with a matching ID and a non-null
            // control, or null if there is none.
            for (int i = 0; i < buttonList.Length; ++i)
            {
                if (buttonList[i].btnControl != null
                    && buttonList[i].btnID == button)
                {
                    retval = buttonList[i].btnControl;
                    break;
                }
            }

            return retval;
        }/*GetButtonControl*/

        private void InitializeHelpSystem(Siemens.Welrator.Hmi.Utah.Common.Base.IHmiHelp helpSystem)
        {
            this.helpSystem = helpSystem;
        }

        private void UninitializeHelpSystem()
        {
            // Unregisters each tracked control, then sets both fields to null whether or not
            // anything was registered.
            if (helpSystem != null && controlsWithHelp != null && controlsWithHelp.Count > 0)
            {
                foreach (Control helpEnabledControl in controlsWithHelp)
                    helpSystem.UnregisterHelp(helpEnabledControl);

                controlsWithHelp.Clear();
            }

            helpSystem = null;
            controlsWithHelp = null;
        }
        #endregion
    }
}
