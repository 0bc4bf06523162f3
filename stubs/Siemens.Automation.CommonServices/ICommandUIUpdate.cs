// Stands in for the host framework's UI state of a command (menu entry, button) that a target updates.
namespace Siemens.Automation.CommonServices
{
    public interface ICommandUIUpdate
    {
        bool Enabled { get; set; }
        bool Visible { get; set; }
    }
}
