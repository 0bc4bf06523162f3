using System;
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement
{
    /// <summary>
    /// The control that edits an OPC UA user's password: the password and its confirmation, masked,
    /// with Ok and Cancel. Ok takes the password only when both are the same; either button closes
    /// the editor's drop-down.
    /// </summary>
    internal class UserPasswordEditControl : UserControl
    {
        private readonly PasswordTypeEditor m_TypeEditor;
        private readonly TextBox m_Password = new TextBox { PasswordChar = '*', Location = new Point(8, 8), Width = 180, TabIndex = 0 };
        private readonly TextBox m_Confirmation = new TextBox { PasswordChar = '*', Location = new Point(8, 36), Width = 180, TabIndex = 1 };
        private readonly Button m_Ok = new Button { Text = "OK", Location = new Point(8, 64), Width = 86, TabIndex = 2 };
        private readonly Button m_Cancel = new Button { Text = "Cancel", Location = new Point(102, 64), Width = 86, TabIndex = 3 };
        private string m_Value;

        internal UserPasswordEditControl(PasswordTypeEditor typeEditor)
        {
            m_TypeEditor = typeEditor;
            Size = new Size(196, 96);
            Controls.AddRange(new Control[] { m_Password, m_Confirmation, m_Ok, m_Cancel });
            m_Ok.Click += OkClick;
            m_Cancel.Click += CancelClick;
        }

        /// <summary>The password taken with Ok; null when none was (cancelled, or the two did not match).</summary>
        internal string Value => m_Value;

        private void OkClick(object sender, EventArgs e)
        {
            m_Value = string.Equals(m_Password.Text, m_Confirmation.Text, StringComparison.Ordinal) ? m_Password.Text : null;
            m_TypeEditor?.CloseEditUserTypeEditor(sender, e);
        }

        private void CancelClick(object sender, EventArgs e)
        {
            m_Value = null;
            m_TypeEditor?.CloseEditUserTypeEditor(sender, e);
        }
    }
}
