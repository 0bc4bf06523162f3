// Stands in for the host framework's message box of the feedback service (the box its confirmations are shown in):
// what the last shown box's "do not show again" checkbox was left at.
namespace Siemens.Automation.CommonServices
{
    public interface IMessageBoxObject
    {
        bool CheckboxValue { get; }
    }
}
