// Stands in for the host framework's Siemens.Automation.UI.Controls class IconicButton: a button that shows an image
// for each of its states and may stay pressed (switch mode).
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.Basics;

namespace Siemens.Automation.UI.Controls
{
    public class IconicButton : Button
    {
        public Image IconDefault { get; set; }

        public Image IconNormal { get; set; }

        public Image IconDisabled { get; set; }

        public Image IconDown { get; set; }

        public Image IconOver { get; set; }

        public IconicButtonLayout ButtonLayout { get; set; }

        /// <summary>Whether the button stays pressed when clicked (and SwitchState tells whether it is).</summary>
        public bool SwitchMode { get; set; }

        public bool SwitchState { get; set; }

        public bool EnableAutoPreselect { get; set; }

        /// <summary>The button's text in all languages; the text shown is its current one.</summary>
        public MultiLanguageString MultiLanguageText
        {
            get { return m_MultiLanguageText; }
            set
            {
                m_MultiLanguageText = value;
                Text = value == null ? string.Empty : value.ToString(System.Globalization.CultureInfo.CurrentUICulture);
            }
        }

        private MultiLanguageString m_MultiLanguageText;

        protected override void OnClick(System.EventArgs e)
        {
            if (SwitchMode)
            {
                SwitchState = !SwitchState;
            }
            base.OnClick(e);
        }
    }
}
