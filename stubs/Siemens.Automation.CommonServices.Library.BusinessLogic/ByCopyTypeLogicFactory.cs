// Stands in for the host framework's Siemens.Automation.CommonServices.Library.BusinessLogic class ByCopyTypeLogicFactory, as the PLC languages name it:
// creates the logic of a by-copy library type for its core object; which logic is the derived factory's.
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.CommonServices.Library.BusinessLogic
{
    public abstract class ByCopyTypeLogicFactory
    {
        protected abstract IByCopyTypeObject CreateTypeLogic(ICoreObject coreObject);
    }
}
