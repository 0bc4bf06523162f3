// Stands in for the host framework's object frame: a data type of the meta model.
namespace Siemens.Automation.ObjectFrame.Meta
{
    public interface IDataTypeInfo
    {
        /// <summary>Whether values of the type are objects of the model.</summary>
        bool IsCoreObject { get; }

        /// <summary>The .NET type of the type's values.</summary>
        System.Type NativeType { get; }
    }
}
