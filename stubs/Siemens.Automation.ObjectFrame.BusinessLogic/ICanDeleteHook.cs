// Stands in for the host framework's Siemens.Automation.ObjectFrame.BusinessLogic interface ICanDeleteHook, as the PLC languages name it.
using Siemens.Automation.ObjectFrame;
namespace Siemens.Automation.ObjectFrame.BusinessLogic
{
    public interface ICanDeleteHook
    {
        bool OnCanDelete(ICoreObject objectToDelete, IDeleteContext deleteContext);
    }
}
