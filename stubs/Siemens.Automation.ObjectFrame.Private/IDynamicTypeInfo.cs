// Stands in for the host framework's object frame: a value that tells its data type from the meta model.
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame.Private
{
    public interface IDynamicTypeInfo
    {
        IDataTypeInfo GetDataType(IMetaInfo meta);
    }
}
