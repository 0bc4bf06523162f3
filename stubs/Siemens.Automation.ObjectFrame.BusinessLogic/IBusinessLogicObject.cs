// Stands in for the host framework's object frame: an object of business logic over a core object.
namespace Siemens.Automation.ObjectFrame.BusinessLogic
{
    public interface IBusinessLogicObject
    {
        Siemens.Automation.ObjectFrame.ICoreObject CoreObject { get; set; }
    }
}
