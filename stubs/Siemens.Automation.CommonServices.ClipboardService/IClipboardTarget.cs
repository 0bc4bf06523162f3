// Stands in for the host framework's Siemens.Automation.CommonServices.ClipboardService interface IClipboardTarget: an object that
// takes drops and pastes.
using System.Windows.Forms;

namespace Siemens.Automation.CommonServices.ClipboardService
{
    public interface IClipboardTarget
    {
        void DoDragDrop(object targetObject, object alternateTargetObject, DragEventArgs dragEventArgs, IFormatterCache formatterCache, PasteBehaviour pasteBehaviour, MouseButton mouseButton, IViewDescription viewDescription);
        void DoDragOver(object targetObject, object alternateTargetObject, DragEventArgs dragEventArgs, IFormatterCache formatterCache, PasteBehaviour pasteBehaviour, MouseButton mouseButton, IViewDescription viewDescription);
        Siemens.Automation.CommonServices.CommandResult DoPasteExecute(Siemens.Automation.CommonServices.ICommand command);
        void DoPasteUpdateUI(Siemens.Automation.CommonServices.ICommand command, Siemens.Automation.CommonServices.ICommandUIUpdate updateUI);
    }
}
