// Stands in for the host framework's Siemens.Automation.CommonServices.ClipboardService interface IClipboardSource, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.ClipboardService
{
    public interface IClipboardSource
    {
        bool CanCut { get; }
        bool CanCopy { get; }
        void ProvideCopyData(IFormatterCache formatterCache, bool byRef);
        void ProvideCutData(IFormatterCache formatterCache, bool byRef);
        System.Windows.Forms.DragDropEffects DoBeginDrag(IFormatterCache formatterCache);
    }
}
