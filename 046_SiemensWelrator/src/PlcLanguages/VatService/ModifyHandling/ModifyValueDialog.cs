using System;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.VAT.UI;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.VatService.ModifyHandling
{
    /// <summary>
    /// The dialog that asks for the value to modify or force an operand to: it shows the operand,
    /// takes the value as text and, on OK, parses it with the debug syntax check of the handler; a
    /// value that does not parse keeps the dialog open with the parser's message. The value box
    /// offers no autocompletion here (the factory is taken as the callers give it).
    /// </summary>
    internal sealed class ModifyValueDialog : Form, IModifyValueDialog
    {
        private readonly HandlerBase m_Handler;
        private readonly Label m_OperandLabel;
        private readonly TextBox m_ValueTextBox;
        private readonly Label m_MessageLabel;

        public ModifyValueDialog(HandlerBase handler, JobType jobType, IModifyValueDialogAutoCompletionFactory autoCompletionFactory)
        {
            m_Handler = handler ?? throw new ArgumentNullException(nameof(handler));
            JobType = jobType;

            Text = jobType.ToString();
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 120);

            m_OperandLabel = new Label { Location = new Point(12, 12), Size = new Size(336, 20) };
            m_ValueTextBox = new TextBox { Location = new Point(12, 36), Size = new Size(336, 20) };
            m_MessageLabel = new Label { Location = new Point(12, 60), Size = new Size(336, 20), ForeColor = Color.Red };
            var okButton = new Button { Text = "OK", Location = new Point(192, 86), Size = new Size(75, 23) };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(273, 86), Size = new Size(75, 23) };
            okButton.Click += OnOkClick;
            Controls.AddRange(new Control[] { m_OperandLabel, m_ValueTextBox, m_MessageLabel, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        /// <summary>Whether the value is to modify or to force the operand.</summary>
        internal JobType JobType { get; }

        /// <summary>The value entered, parsed; null until OK was pressed with a valid value, and after ReleaseConstant.</summary>
        public IConstant ModifyConstant { get; private set; }

        public void SetOperand(IOperand operand, IDebugDataAddress debugDataAddress)
        {
            if (operand == null)
            {
                throw new ArgumentNullException(nameof(operand));
            }
            m_OperandLabel.Text = operand.Display();
        }

        public void SetPredefinedModifyValue(string predefinedValue)
        {
            m_ValueTextBox.Text = predefinedValue ?? string.Empty;
        }

        public void ReleaseConstant()
        {
            if (ModifyConstant != null)
            {
                m_Handler.DebugSyntaxCheck.ReleaseIdent(ModifyConstant);
                ModifyConstant = null;
            }
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            ReleaseConstant();
            if (m_Handler.DebugSyntaxCheck.ParseValue(m_ValueTextBox.Text, out IConstant constant, out IMessageCell error) && constant != null)
            {
                ModifyConstant = constant;
                DialogResult = DialogResult.OK;
                return;
            }

            // The dialog stays open; the message says why the value was refused.
            m_MessageLabel.Text = error?.ToString() ?? string.Empty;
            m_ValueTextBox.Focus();
        }
    }
}
