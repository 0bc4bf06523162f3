// Stands in for the host framework's Siemens.Automation.ObjectFrame.BusinessLogic interface ICanMoveHook, as the PLC languages name it.
using Siemens.Automation.ObjectFrame;
namespace Siemens.Automation.ObjectFrame.BusinessLogic
{
    public interface ICanMoveHook
    {
        bool OnCanMove(Siemens.Automation.ObjectFrame.Meta.Action action, ICoreObject moveObject, ICopyContext copyContext);
    }
}
