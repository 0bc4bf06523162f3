// Stands in for the host framework's object frame: a data type of the meta model.
namespace Siemens.Automation.ObjectFrame.Meta
{
    public interface IDataTypeInfo
    {
        /// <summary>Whether values of the type are objects of the model.</summary>
        bool IsCoreObject { get; }

        /// <summary>The .NET type of the type's values.</summary>
        System.Type NativeType { get; }

        /// <summary>The assembly-qualified name of the type's values (053's model conversion resolves it with Type.GetType).</summary>
        string TypeString { get; }

        /// <summary>Whether the type is a custom data type of the model, whose values a converter of its own makes.</summary>
        bool IsCustom { get; }
    }
}
