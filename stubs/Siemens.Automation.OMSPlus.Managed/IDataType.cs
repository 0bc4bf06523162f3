// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed interface IDataType, as the PLC languages name it: the data type of a type-information member.
namespace Siemens.Automation.OMSPlus.Managed
{
    public interface IDataType
    {
    }
}
