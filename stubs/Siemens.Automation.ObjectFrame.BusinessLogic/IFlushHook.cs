// Stands in for the host framework's Siemens.Automation.ObjectFrame.BusinessLogic.IFlushHook.
namespace Siemens.Automation.ObjectFrame.BusinessLogic
{
    public interface IFlushHook
    {
        FlushAction Flush(Siemens.Automation.ObjectFrame.ICoreObject target, bool flushAll);
    }
}
