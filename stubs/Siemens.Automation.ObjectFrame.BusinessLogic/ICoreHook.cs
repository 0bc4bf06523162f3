// Stands in for the host framework's Siemens.Automation.ObjectFrame.BusinessLogic.ICoreHook.
namespace Siemens.Automation.ObjectFrame.BusinessLogic
{
    public interface ICoreHook
    {
    }
}
