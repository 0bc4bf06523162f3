// Stands in for the host framework's Siemens.Automation.ObjectFrame.BusinessLogic.FlushAction.
namespace Siemens.Automation.ObjectFrame.BusinessLogic
{
    public enum FlushAction
    {
        Unknown
    }
}
