// Stands in for the host framework's Siemens.Automation.UI.Controls class IconicButton, as the PLC languages name it:
// a button that shows an icon for each of its states and, in switch mode, stays pressed once clicked.
namespace Siemens.Automation.UI.Controls
{
    public class IconicButton : Button
    {
        public System.Drawing.Image IconDefault { get; set; }

        public System.Drawing.Image IconNormal { get; set; }

        public System.Drawing.Image IconOver { get; set; }

        public System.Drawing.Image IconDown { get; set; }

        public IconicButtonLayout ButtonLayout { get; set; }

        /// <summary>Whether a click switches the button on (it then stays pressed) instead of only pressing it.</summary>
        public bool SwitchMode { get; set; }

        /// <summary>Whether the button is switched on.</summary>
        public bool SwitchState { get; set; }

        /// <summary>Whether the button is chosen when the pointer rests on it.</summary>
        public bool EnableAutoPreselect { get; set; }

        protected override void OnClick(System.EventArgs e)
        {
            if (SwitchMode)
                SwitchState = true;
            base.OnClick(e);
        }
    }
}
