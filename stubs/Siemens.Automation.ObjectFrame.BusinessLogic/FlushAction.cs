// Stands in for the host framework's Siemens.Automation.ObjectFrame.BusinessLogic.FlushAction.
namespace Siemens.Automation.ObjectFrame.BusinessLogic
{
    public enum FlushAction
    {
        Unknown,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        NoAction = 1,
        None = 2,
        ST_NoEffect = 3,
    }
}
