// Stands in for the host framework's Siemens.Automation.ObjectFrame.BusinessLogic interface IInitializeHook, as the PLC languages name it.
using Siemens.Automation.ObjectFrame;
namespace Siemens.Automation.ObjectFrame.BusinessLogic
{
    public interface IInitializeHook
    {
        void OnInitialize(ICoreObject obj, IInitializeParams initParams);
    }
}
