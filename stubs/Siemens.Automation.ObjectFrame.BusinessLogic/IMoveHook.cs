// Stands in for the host framework's Siemens.Automation.ObjectFrame.BusinessLogic interface IMoveHook, as the PLC languages name it.
using Siemens.Automation.ObjectFrame;
using Action = Siemens.Automation.ObjectFrame.Meta.Action;
namespace Siemens.Automation.ObjectFrame.BusinessLogic
{
    public interface IMoveHook
    {
        void OnMove(Action action, ICoreObject moveObject, ICopyContext copyContext);
    }
}
