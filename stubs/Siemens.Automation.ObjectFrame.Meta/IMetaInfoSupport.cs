// Stands in for the host framework's object frame: the meta model's lookup of custom data types.
namespace Siemens.Automation.ObjectFrame.Meta
{
    public interface IMetaInfoSupport
    {
        IDataTypeInfo GetCustomDataType(CustomDataTypeId id);
    }
}
