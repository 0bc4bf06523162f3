// Stands in for the host framework's object frame: an attribute of an attribute set of the meta model.
namespace Siemens.Automation.ObjectFrame.Meta
{
    public interface IAttributeInfo
    {
        IAttributeSetInfo AttributeSet { get; }

        /// <summary>The full name of the attribute's set (its interface).</summary>
        string AttributeSetName { get; }

        /// <summary>The attribute's slot in its set.</summary>
        int Index { get; }

        string Name { get; }
    }
}
