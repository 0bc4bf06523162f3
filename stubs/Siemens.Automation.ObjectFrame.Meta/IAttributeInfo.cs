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

        /// <summary>The attribute's name behind the full name of its set ("Set.Attribute").</summary>
        string FullName { get; }

        /// <summary>Whether the object frame keeps the attribute itself (not to be copied between objects).</summary>
        bool IsIntrinsic { get; }

        bool IsWritable { get; }

        /// <summary>Whether the attribute keeps the value the type gives it (not to be copied).</summary>
        bool IsConstant { get; }

        /// <summary>The relations that hold the attribute's value (an attribute backed by links).</summary>
        IRelationInfoCollection Relations { get; }

        IDataTypeInfo DataType { get; }

        IConstraintInfoCollection Constraints { get; }
    }
}
