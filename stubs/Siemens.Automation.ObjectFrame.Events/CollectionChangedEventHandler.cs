// Stands in for the host framework's object frame: the handler of a change of a list of objects.
namespace Siemens.Automation.ObjectFrame.Events
{
    public delegate void CollectionChangedEventHandler(object sender, CoreObjectCollectionChangedEventArgs e);
}
