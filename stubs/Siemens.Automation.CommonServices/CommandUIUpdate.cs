// Stands in for the host framework's UI state of a command, as the command processor hands it to the
// targets; a command starts disabled until a target enables it.
namespace Siemens.Automation.CommonServices
{
    public class CommandUIUpdate : ICommandUIUpdate
    {
        public bool Enabled { get; set; }

        /// <summary>Whether the menu entry or button shows at all; shown until a target hides it.</summary>
        public bool Visible { get; set; } = true;

        public bool Checked { get; set; }

        public bool RadioChecked { get; set; }

        public System.Drawing.Icon Icon { get; set; }

        public Siemens.Automation.Basics.MultiLanguageString Text { get; set; }
    }
}
