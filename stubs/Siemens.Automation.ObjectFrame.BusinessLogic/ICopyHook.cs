// Stands in for the host framework's Siemens.Automation.ObjectFrame.BusinessLogic interface ICopyHook, as the PLC languages name it.
using Siemens.Automation.ObjectFrame;
using Action = Siemens.Automation.ObjectFrame.Meta.Action;
namespace Siemens.Automation.ObjectFrame.BusinessLogic
{
    public interface ICopyHook
    {
        void OnCopy(Action action, ICoreObject sourceObject, ICoreObject targetObject, ICopyContext copyContext);
    }
}
