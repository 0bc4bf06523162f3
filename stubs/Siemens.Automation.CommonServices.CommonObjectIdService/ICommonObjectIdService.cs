// Stands in for the host framework's Siemens.Automation.CommonServices.CommonObjectIdService interface ICommonObjectIdService, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.CommonObjectIdService
{
    public interface ICommonObjectIdService
    {
    }
}
