// Stands in for the host framework's Siemens.Automation.CommonServices.Library.BusinessLogic class ByCopyInstanceLogicFactory, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.Library.BusinessLogic
{
    public class ByCopyInstanceLogicFactory
    {
    }
}
