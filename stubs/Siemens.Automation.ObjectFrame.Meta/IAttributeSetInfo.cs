// Stands in for the host framework's object frame: an attribute set of the meta model.
namespace Siemens.Automation.ObjectFrame.Meta
{
    public interface IAttributeSetInfo
    {
        AttributeSetId Id { get; }

        /// <summary>Whether the set is an expando set, whose attributes are known by name only.</summary>
        bool IsExpando { get; }
    }
}
