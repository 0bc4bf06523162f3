/*
 * Builds a modal WinForms dialog with two language code controls side by side, the current call on
 * the left and the updated call on the right, and OK and Cancel buttons at the bottom. Initialize
 * must succeed before ShowDialog shows anything; until then ShowDialog answers Cancel. Every
 * ICommandTarget member forwards to one CommandTargetDetour. Its target follows focus between the
 * two code controls, so editor commands reach whichever side the user last entered. Dispose
 * detaches that target and disposes the form.
 */
using System;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallUpdate
{
    /// <summary>
    /// The dialog that updates a call: it shows the call as it is (left code control) beside the call as it will be
    /// (right code control) and is closed with OK or Cancel. The commands it gets go to the code control that has
    /// the focus.
    /// </summary>
    internal sealed class UpdateCallDialogProxy : IUpdateCallDialog
    {
        private readonly IViewManager m_ViewManager;
        /// <summary>
        /// Shared by the Enter handlers and all command members: only its Target is switched, and
        /// the detour object itself is never replaced.
        /// </summary>
        private readonly CommandTargetDetour m_CommandTarget = new CommandTargetDetour();
        /// <summary>
        /// Null until Initialize succeeds, and null again after Dispose.
        /// </summary>
        private Form m_Dialog;

        public UpdateCallDialogProxy(IViewManager viewManager)
        {
            m_ViewManager = viewManager;
        }

        public int LeftControlUId { get; set; }

        public int RightControlUId { get; set; }

        public bool Initialize(int uId, ILanguageControl leftCodeControl, ILanguageControl rightCodeControl)
        {
            var leftControl = leftCodeControl as Control;
            var rightControl = rightCodeControl as Control;
            // Both code controls must be WinForms controls so they can be docked into the split
            // container; otherwise nothing is built and ShowDialog keeps answering Cancel.
            if (leftControl == null || rightControl == null)
            {
                return false;
            }

            LeftControlUId = uId;
            RightControlUId = uId;

            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            // The 8 pixels above the button height leave a margin around the buttons.
            var buttonPanel = new Panel { Dock = DockStyle.Bottom, Height = okButton.Height + 8 };
            buttonPanel.Controls.Add(okButton);
            // Right-docked controls are laid out from the last one added, so Cancel takes the
            // right edge and OK sits to its left.
            buttonPanel.Controls.Add(cancelButton);

            var codePanels = new SplitContainer { Dock = DockStyle.Fill };
            leftControl.Dock = DockStyle.Fill;
            rightControl.Dock = DockStyle.Fill;
            codePanels.Panel1.Controls.Add(leftControl);
            codePanels.Panel2.Controls.Add(rightControl);
            // Focus decides where commands go; a control that is not an ICommandTarget sets the
            // target to null.
            leftControl.Enter += (sender, e) => m_CommandTarget.Target = leftCodeControl as ICommandTarget;
            rightControl.Enter += (sender, e) => m_CommandTarget.Target = rightCodeControl as ICommandTarget;
            // The left side receives commands until the user enters either control.
            m_CommandTarget.Target = leftCodeControl as ICommandTarget;

            m_Dialog = new Form
            {
                AcceptButton = okButton,
                CancelButton = cancelButton,
                StartPosition = FormStartPosition.CenterParent,
                ShowInTaskbar = false,
                MinimizeBox = false
            };
            m_Dialog.Controls.Add(codePanels);
            // The button panel is added after the fill-docked split container, so it is docked
            // first and the container fills only the space above it.
            m_Dialog.Controls.Add(buttonPanel);
            return true;
        }

        public DialogResult ShowDialog()
        {
            return m_Dialog == null ? DialogResult.Cancel : m_Dialog.ShowDialog();
        }

        public CommandResult Execute(ICommand command)
        {
            return m_CommandTarget.Execute(command);
        }

        public bool IsResponsible(ICommand command)
        {
            return m_CommandTarget.IsResponsible(command);
        }

        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            return m_CommandTarget.UpdateCommandUI(command, updateUI);
        }

        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            return m_CommandTarget.GetUndoBehavior(command);
        }

        public string CreateMacro(ICommand command)
        {
            return m_CommandTarget.CreateMacro(command);
        }

        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            m_CommandTarget.GetDescription(command, out simpleDescription, out detailedDescription, out tooltipText);
        }

        public void Dispose()
        {
            m_CommandTarget.Target = null;
            // Disposing the form also disposes its child controls, including both code controls.
            m_Dialog?.Dispose();
            m_Dialog = null;
        }
    }
}
