// Stands in for the host framework's Siemens.Automation.UI.Controls control Button, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public class Button : System.Windows.Forms.Button, IControlToolTipSupport
    {
        /// <summary>The tool tip support the control has of its own (none until one is set).</summary>
        public ControlToolTipSupport ControlToolTipSupport { get; set; }

        /// <summary>The icon the button shows while disabled.</summary>
        public System.Drawing.Image IconDisabled { get; set; }

        /// <summary>The icons the button shows normally, under the mouse and while pressed.</summary>
        public System.Drawing.Image IconNormal { get; set; }

        public System.Drawing.Image IconOver { get; set; }

        public System.Drawing.Image IconDown { get; set; }

        /// <summary>When the button shows its icon.</summary>
        public ShowIcon ShowIcon { get; set; }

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
    }
}
