// Stands in for the host framework's Siemens.Automation.UI.Controls control RadioButton, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public class RadioButton : System.Windows.Forms.RadioButton
    {
        private Siemens.Automation.Basics.MultiLanguageString m_MultiLanguageText;

        /// <summary>The button's text in all languages; setting it shows its text.</summary>
        public Siemens.Automation.Basics.MultiLanguageString MultiLanguageText
        {
            get { return m_MultiLanguageText; }
            set
            {
                m_MultiLanguageText = value;
                Text = value?.ToString() ?? string.Empty;
            }
        }

        /// <summary>On how many lines the text is laid out.</summary>
        public LabelLine LabelLines { get; set; }

        /// <summary>The area the button and its text take.</summary>
        public System.Drawing.Rectangle AreaRectangle { get; set; }
    }
}
