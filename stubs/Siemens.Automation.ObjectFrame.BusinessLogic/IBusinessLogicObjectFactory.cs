// Stands in for the host framework's Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObjectFactory.
namespace Siemens.Automation.ObjectFrame.BusinessLogic
{
    public interface IBusinessLogicObjectFactory
    {
        IBusinessLogicObject CreateBusinessLogicObject(Siemens.Automation.ObjectFrame.ICoreObject coreObject, int serviceCookie);
    }
}
