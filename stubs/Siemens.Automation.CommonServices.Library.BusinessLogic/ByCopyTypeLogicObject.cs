// Stands in for the host framework's Siemens.Automation.CommonServices.Library.BusinessLogic class ByCopyTypeLogicObject, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.Library.BusinessLogic
{
    public class ByCopyTypeLogicObject
    {
    }
}
