// Stands in for the host framework's Siemens.Automation.UI.Controls control RadioButton, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public class RadioButton : System.Windows.Forms.RadioButton
    {
        /// <summary>The area the button and its text take.</summary>
        public System.Drawing.Rectangle AreaRectangle { get; set; }

        /// <summary>How many lines the text takes.</summary>
        public LabelLine LabelLines { get; set; }

        private bool m_ReadOnly;

        /// <summary>Whether the user can't change the button's state (it then takes no clicks).</summary>
        public bool ReadOnly
        {
            get { return m_ReadOnly; }
            set
            {
                m_ReadOnly = value;
                AutoCheck = !value;
            }
        }

        private Siemens.Automation.Basics.MultiLanguageString m_MultiLanguageText;

        /// <summary>The text in all languages; setting it shows it as the control's text.</summary>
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
