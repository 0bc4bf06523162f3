// Stands in for the host framework's Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject.
namespace Siemens.Automation.ObjectFrame.BusinessLogic
{
    public interface IBusinessLogicObject
    {
        Siemens.Automation.ObjectFrame.ICoreObject CoreObject { get; set; }
    }
}
