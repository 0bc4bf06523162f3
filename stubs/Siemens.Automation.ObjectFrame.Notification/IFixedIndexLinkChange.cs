// Stands in for the host framework's object frame: a link at a fixed index that moved (objects in
// memory have no such links).
namespace Siemens.Automation.ObjectFrame.Notification
{
    public interface IFixedIndexLinkChange
    {
        /// <summary>The relation of the link.</summary>
        Meta.IRelationInfo Relation { get; }
    }
}
