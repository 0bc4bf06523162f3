// Stands in for the host framework's handler of a service added to or removed from a working context.
namespace Siemens.Automation.Basics
{
    public delegate void ServiceChangedEventHandler(object sender, ServiceChangedEventArgs args);
}
