// Stands in for the host framework's Siemens.Automation.ObjectFrame.BusinessLogic interface ICopyHook, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame.BusinessLogic
{
    public interface ICopyHook
    {
    }
}
