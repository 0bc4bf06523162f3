// Stands in for the host framework's Siemens.Automation.ObjectFrame.BusinessLogic interface ICanCopyHook, as the PLC languages name it.
using Siemens.Automation.ObjectFrame;
using Action = Siemens.Automation.ObjectFrame.Meta.Action;
namespace Siemens.Automation.ObjectFrame.BusinessLogic
{
    public interface ICanCopyHook
    {
        bool OnCanCopy(Action action, ICoreObject sourceObject, ICoreObject targetParent, ICopyContext copyContext);
    }
}
