// Stands in for the host framework's Siemens.Automation.DomainServices interface IElementaryDataTypeService, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public interface IElementaryDataTypeService
    {
        /// <summary>The default data type of tags of the controller target.</summary>
        IBLDataType GetDefaultDataType(Siemens.Automation.ObjectFrame.ICoreObject target);

        /// <summary>The elementary data type of the name on the controller target; null for a name it has none of.</summary>
        IBLDataType FindDataType(Siemens.Automation.ObjectFrame.ICoreObject target, string dataTypeName);
    }
}
