// Stands in for the host framework's Siemens.Automation.UI.Controls control LinkLabel, as the PLC languages name it.
// It points at one Link (LinkContent) and raises LinkClicked with it when the label's link is clicked.
namespace Siemens.Automation.UI.Controls
{
    public class LinkLabel : System.Windows.Forms.LinkLabel
    {
        public Siemens.Automation.UI.Controls.Link LinkContent { get; set; }

        /// <summary>What the label leads to (e.g. an online-help link "oh-hlp:...").</summary>
        public object LinkLabelData { get; set; }

        /// <summary>How the label looks (e.g. as a link to the online help).</summary>
        public LabelStyle Style { get; set; }

        /// <summary>The theme the label is drawn in.</summary>
        public Siemens.Automation.UI.Theming.Theme Theme { get; set; }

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

        public new event System.EventHandler<LinkEventArgs> LinkClicked;

        protected override void OnLinkClicked(System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            base.OnLinkClicked(e);
            LinkClicked?.Invoke(this, new LinkEventArgs(LinkContent));
        }
    }
}
