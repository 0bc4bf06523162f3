// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor interface ICommandHandler: a
// command target the text editor hands its commands to, as the PLC languages' editor commands implement it.
namespace Siemens.Automation.CommonServices.TextEditor
{
    public interface ICommandHandler : ICommandTarget
    {
    }
}
