// Stands in for the host framework's UI state of a command (menu entry, button) that a target updates.
namespace Siemens.Automation.CommonServices
{
    public interface ICommandUIUpdate
    {
        bool Enabled { get; set; }
        bool Visible { get; set; }
        bool Checked { get; set; }
        bool RadioChecked { get; set; }
        System.Drawing.Icon Icon { get; set; }
        Siemens.Automation.Basics.MultiLanguageString Text { get; set; }
    }
}
