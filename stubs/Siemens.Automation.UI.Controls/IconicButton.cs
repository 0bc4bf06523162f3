// Stands in for the host framework's Siemens.Automation.UI.Controls class IconicButton, as the PLC languages name it: a button that shows
// one of its icons for each state.
namespace Siemens.Automation.UI.Controls
{
    public class IconicButton : System.Windows.Forms.Button
    {
        public IconicButtonLayout ButtonLayout { get; set; }

        public bool EnableAutoPreselect { get; set; }

        public System.Drawing.Image IconNormal { get; set; }

        public System.Drawing.Image IconOver { get; set; }

        public System.Drawing.Image IconDown { get; set; }

        public System.Drawing.Image IconDisabled { get; set; }
    }
}
