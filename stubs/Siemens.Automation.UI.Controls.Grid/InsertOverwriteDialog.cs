// Stand-in for the host framework: Siemens.Automation.UI.Controls.Grid.InsertOverwriteDialog, asks whether an autofill or
// a paste fills only the empty rows (insert) or overwrites the rows that hold values already.
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Automation.UI.Controls.Grid
{
    public class InsertOverwriteDialog : Form
    {
        private readonly RadioButton m_Insert = new RadioButton { Location = new Point(12, 12), AutoSize = true, Checked = true };
        private readonly RadioButton m_Overwrite = new RadioButton { Location = new Point(12, 40), AutoSize = true };

        public InsertOverwriteDialog()
        {
            var ok = new System.Windows.Forms.Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(112, 76) };
            var cancel = new System.Windows.Forms.Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(196, 76) };
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(284, 112);
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.AddRange(new Control[] { m_Insert, m_Overwrite, ok, cancel });
        }

        public string InsertRadioButtonText
        {
            get => m_Insert.Text;
            set => m_Insert.Text = value;
        }

        public string OverwriteRadioButtonText
        {
            get => m_Overwrite.Text;
            set => m_Overwrite.Text = value;
        }

        /// <summary>The choice: only the empty rows (insert), or overwriting; None when neither is chosen.</summary>
        public AutoFilloutMode FillOutMode
        {
            get => m_Insert.Checked ? AutoFilloutMode.OnlyFillRows : m_Overwrite.Checked ? AutoFilloutMode.InsertAndOverwrite : AutoFilloutMode.None;
            set
            {
                m_Insert.Checked = value == AutoFilloutMode.OnlyFillRows;
                m_Overwrite.Checked = value == AutoFilloutMode.InsertAndOverwrite;
            }
        }
    }
}
