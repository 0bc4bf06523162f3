// Stands in for the host framework's Siemens.Automation.DomainServices interface IElementaryDataTypeService, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public interface IElementaryDataTypeService : IDataTypeService
    {
        /// <summary>The default data type of tags of the controller target.</summary>
        IBLDataType GetDefaultDataType(Siemens.Automation.ObjectFrame.ICoreObject target);

        /// <summary>The default data type of tags in the address scope (a controller family).</summary>
        IBLBuildInDataType GetDefaultDataType(string addressScope, string dataTypeNamespace);
    }
}
