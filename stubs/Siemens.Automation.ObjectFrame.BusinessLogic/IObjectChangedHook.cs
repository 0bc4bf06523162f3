// Stands in for the host framework's Siemens.Automation.ObjectFrame.BusinessLogic interface IObjectChangedHook, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame.BusinessLogic
{
    public interface IObjectChangedHook
    {
    }
}
