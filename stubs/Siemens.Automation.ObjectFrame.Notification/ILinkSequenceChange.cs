// Stands in for the host framework's object frame: a change of the order of links (objects in memory
// keep their links in the order they were added).
namespace Siemens.Automation.ObjectFrame.Notification
{
    public interface ILinkSequenceChange
    {
    }
}
