// Stands in for the host framework's Siemens.Automation.ObjectFrame.BusinessLogic interface IDeletingHook, as the PLC languages name it.
using Siemens.Automation.ObjectFrame;
namespace Siemens.Automation.ObjectFrame.BusinessLogic
{
    public interface IDeletingHook
    {
        void OnDeleting(ICoreObject objectToDelete, IDeleteContext deleteContext);
    }
}
