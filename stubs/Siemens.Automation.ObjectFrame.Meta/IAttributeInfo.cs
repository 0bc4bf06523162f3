// Stands in for the host framework's object frame: the meta information of an attribute of an
// attribute set.
namespace Siemens.Automation.ObjectFrame.Meta
{
    public interface IAttributeInfo
    {
        string AttributeSetName { get; }

        string Name { get; }
    }
}
