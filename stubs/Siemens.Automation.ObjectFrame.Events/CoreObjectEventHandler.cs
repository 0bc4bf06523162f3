// Stand-in for the host framework: the handler of an event of a core object (e.g. its deletion).
namespace Siemens.Automation.ObjectFrame.Events
{
    public delegate void CoreObjectEventHandler(object sender, CoreObjectEventArgs e);
}
