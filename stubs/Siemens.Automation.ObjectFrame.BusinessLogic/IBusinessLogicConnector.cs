// Stands in for the host framework's Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicConnector.
namespace Siemens.Automation.ObjectFrame.BusinessLogic
{
    public interface IBusinessLogicConnector
    {
        /// <summary>The object's business logic (the first one set, where it has several); null if none.</summary>
        IBusinessLogicObject GetBusinessLogic();

        IBusinessLogicObject GetBusinessLogic(string serviceId);

        /// <summary>The business logic of the service of the cookie (CoreContext.BusinessLogicCookie); null if none.</summary>
        IBusinessLogicObject GetBusinessLogic(int serviceCookie);

        void SetBusinessLogic(int serviceId, IBusinessLogicObject businessLogic);
    }
}
