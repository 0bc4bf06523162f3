// Stands in for the host framework's Siemens.Automation.UI.Controls control Button, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public class Button : System.Windows.Forms.Button
    {
        /// <summary>The icon the button shows while disabled.</summary>
        public System.Drawing.Image IconDisabled { get; set; }

        /// <summary>When the button shows its icon.</summary>
        public ShowIcon ShowIcon { get; set; }
    }
}
