// Stands in for the host framework's Siemens.Automation.UI.Controls dialog window DialogWindow (a form), as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public class DialogWindow : Form
    {
        private System.Windows.Forms.FlowLayoutPanel m_AcknowledgeArea;

        private Siemens.Automation.Basics.MultiLanguageString m_MultiLanguageText;

        /// <summary>The theme the dialog draws with.</summary>
        public Siemens.Automation.UI.Theming.Theme Theme => Siemens.Automation.UI.Theming.ThemeManager.Instance.GetTheme();

        /// <summary>The dialog's title in all languages; setting it shows the title.</summary>
        public Siemens.Automation.Basics.MultiLanguageString MultiLanguageText
        {
            get { return m_MultiLanguageText; }
            set
            {
                m_MultiLanguageText = value;
                Text = value?.ToString() ?? string.Empty;
            }
        }

        /// <summary>The button that accepts the dialog, in the acknowledge area.</summary>
        public Button OkButton => AcknowledgeArea.Controls[0] as Button;

        /// <summary>The button that rejects (cancels) the dialog, in the acknowledge area.</summary>
        public Button RejectButton => AcknowledgeArea.Controls[1] as Button;

        /// <summary>Whether the area with the OK and the reject button shows at the dialog's bottom.</summary>
        public bool ShowAcknowledgeArea
        {
            get { return m_AcknowledgeArea != null && m_AcknowledgeArea.Visible; }
            set { AcknowledgeArea.Visible = value; }
        }

        private System.Windows.Forms.FlowLayoutPanel AcknowledgeArea
        {
            get
            {
                if (m_AcknowledgeArea == null)
                {
                    m_AcknowledgeArea = new System.Windows.Forms.FlowLayoutPanel
                    {
                        Dock = System.Windows.Forms.DockStyle.Bottom,
                        FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft,
                        Height = 40,
                        Visible = false
                    };
                    m_AcknowledgeArea.Controls.Add(new Button { Text = "OK", DialogResult = System.Windows.Forms.DialogResult.OK });
                    m_AcknowledgeArea.Controls.Add(new Button { Text = "Cancel", DialogResult = System.Windows.Forms.DialogResult.Cancel });
                    Controls.Add(m_AcknowledgeArea);
                }
                return m_AcknowledgeArea;
            }
        }
    }
}
