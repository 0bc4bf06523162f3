// Stands in for the host framework's Siemens.Automation.UI.Controls control Label, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public class Label : System.Windows.Forms.Label
    {
        /// <summary>Draws the label; a label that draws itself overrides this.</summary>
        protected virtual void OnDrawControl(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            OnDrawControl(e);
        }

        /// <summary>How many lines the label's text takes.</summary>
        public LabelLine LabelLines { get; set; }

        public SchemaType SchemaType { get; set; }

        /// <summary>How the label looks.</summary>
        public LabelStyle Style { get; set; }

        private Siemens.Automation.Basics.MultiLanguageString m_MultiLanguageText;

        /// <summary>The label's text in all languages; setting it shows its text.</summary>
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
