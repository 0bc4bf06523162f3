// Stands in for the host framework's Siemens.Automation.CommonServices delegate ListChangedEventHandler, as the PLC
// languages name it: a handler told that a message list changed.
namespace Siemens.Automation.CommonServices
{
    public delegate void ListChangedEventHandler(object sender, System.EventArgs e);
}
