// Stands in for the host framework's Siemens.Automation.ObjectFrame.BusinessLogic interface IDeleteHook, as the PLC languages name it.
using Siemens.Automation.ObjectFrame;
namespace Siemens.Automation.ObjectFrame.BusinessLogic
{
    public interface IDeleteHook
    {
        void OnDelete(ICoreObject deletedObject, IDeleteContext deleteContext);
    }
}
