// Stands in for the host framework's Siemens.Automation.CommonServices.CommonObjectIdService interface ICommonObjectIdService, as the PLC languages name it:
// the id of an object (e.g. a structure item) that stands for it outside the project, in the format asked.
namespace Siemens.Automation.CommonServices.CommonObjectIdService
{
    public interface ICommonObjectIdService
    {
        CommonObjectId GetCommonObjectId(object commonObject, CommonObjectIdFormat format);
    }
}
