// Stand-in for the host framework: the handler of a change of a core object's attributes.
namespace Siemens.Automation.ObjectFrame.Events
{
    public delegate void ObjectChangedEventHandler(object sender, ObjectChangedEventArgs e);
}
