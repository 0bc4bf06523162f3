// Stands in for the host framework's object frame: the meta model's lookup of custom data types.
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame.Private
{
    public interface IMetaInfoSupport
    {
        IDataTypeInfo GetCustomDataType(CustomDataTypeId id);
    }
}
