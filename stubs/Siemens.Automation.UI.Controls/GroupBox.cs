// Stands in for the host framework's Siemens.Automation.UI.Controls control GroupBox, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public class GroupBox : System.Windows.Forms.GroupBox
    {
        public GroupBoxStyles GroupBoxStyle { get; set; }

        /// <summary>The colour of the group's frame line.</summary>
        public System.Drawing.Color LineColor { get; set; }

        /// <summary>The width of the group's frame line.</summary>
        public int LineWeight { get; set; }

        private Siemens.Automation.Basics.MultiLanguageString m_MultiLanguageText;

        /// <summary>The heading in all languages; setting it shows its text.</summary>
        public Siemens.Automation.Basics.MultiLanguageString MultiLanguageText
        {
            get { return m_MultiLanguageText; }
            set
            {
                m_MultiLanguageText = value;
                Text = value?.ToString() ?? string.Empty;
            }
        }
    }
}
