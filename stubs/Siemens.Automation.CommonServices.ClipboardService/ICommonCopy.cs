// Stands in for the host framework's Siemens.Automation.CommonServices.ClipboardService interface ICommonCopy, as the S7-1500
// trace names it: the common copy of a command's objects to the clipboard, served by the source site's clipboard utility.
namespace Siemens.Automation.CommonServices.ClipboardService
{
    public interface ICommonCopy
    {
        bool CanCopy(ICommand command);

        bool AddObjects(ICommand command);

        bool CopyToClipboard();
    }
}
