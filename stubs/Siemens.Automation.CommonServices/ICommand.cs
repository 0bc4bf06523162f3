// Stands in for the host framework's command: what a menu entry, button or script asks the command
// targets to do, known by its id.
namespace Siemens.Automation.CommonServices
{
    public interface ICommand
    {
        string CommandID { get; }
    }
}
