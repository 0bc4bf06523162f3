// Stands in for the host framework's Siemens.Automation.CommonServices.CommonObjectIdService class CommonObjectId, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.CommonObjectIdService
{
    public class CommonObjectId
    {
    }
}
