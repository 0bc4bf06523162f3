// Stands in for the host framework's Siemens.Automation.UI.Controls class IconicButton, as the PLC languages name it:
// a button that shows an icon for each of its states; in switch mode a click keeps it pressed (SwitchState).
using System.Drawing;

namespace Siemens.Automation.UI.Controls
{
    public class IconicButton : System.Windows.Forms.Button
    {
        private Image m_IconNormal;
        private Image m_IconDisabled;

        public IconicButtonLayout ButtonLayout { get; set; }

        /// <summary>The icon shown where no icon of the button's state is set.</summary>
        public Image IconDefault { get; set; }

        public Image IconNormal
        {
            get { return m_IconNormal; }
            set
            {
                m_IconNormal = value;
                ShowIcon();
            }
        }

        public Image IconDisabled
        {
            get { return m_IconDisabled; }
            set
            {
                m_IconDisabled = value;
                ShowIcon();
            }
        }

        public Image IconDown { get; set; }

        public Image IconOver { get; set; }

        /// <summary>Whether a click switches the button on (it stays pressed) rather than just clicking it.</summary>
        public bool SwitchMode { get; set; }

        /// <summary>Whether the button is switched on.</summary>
        public bool SwitchState { get; set; }

        /// <summary>Whether the button is chosen when the dialog opens.</summary>
        public bool EnableAutoPreselect { get; set; }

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

        protected override void OnClick(System.EventArgs e)
        {
            if (SwitchMode)
                SwitchState = true;
            base.OnClick(e);
        }

        protected override void OnEnabledChanged(System.EventArgs e)
        {
            base.OnEnabledChanged(e);
            ShowIcon();
        }

        private void ShowIcon()
        {
            Image = (Enabled ? m_IconNormal : m_IconDisabled) ?? IconDefault;
        }
    }
}
