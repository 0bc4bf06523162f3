// Stands in for the host framework's Siemens.Automation.UI.Controls control CheckBox, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public class CheckBox : System.Windows.Forms.CheckBox, IControlToolTipSupport
    {
        /// <summary>The tool tip support the control has of its own (none until one is set).</summary>
        public ControlToolTipSupport ControlToolTipSupport { get; set; }

        /// <summary>The area the check box and its text take.</summary>
        public System.Drawing.Rectangle AreaRectangle { get; set; }

        /// <summary>How many lines the text takes.</summary>
        public LabelLine LabelLines { get; set; }

        /// <summary>Whether the check box only shows its state: a click doesn't change it.</summary>
        public bool ReadOnly { get; set; }

        protected override void OnClick(System.EventArgs e)
        {
            if (!ReadOnly)
                base.OnClick(e);
        }

        private Siemens.Automation.Basics.MultiLanguageString m_MultiLanguageText;

        /// <summary>The text in the user's language; setting it shows it as the check box's text.</summary>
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
