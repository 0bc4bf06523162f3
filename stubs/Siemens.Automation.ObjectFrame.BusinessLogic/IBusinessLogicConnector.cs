// Stands in for the host framework's Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicConnector.
namespace Siemens.Automation.ObjectFrame.BusinessLogic
{
    public interface IBusinessLogicConnector
    {
        IBusinessLogicObject GetBusinessLogic(string serviceId);
        void SetBusinessLogic(int serviceId, IBusinessLogicObject businessLogic);
    }
}
