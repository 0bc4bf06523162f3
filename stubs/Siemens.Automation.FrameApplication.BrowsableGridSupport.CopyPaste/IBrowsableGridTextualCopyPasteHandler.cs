// Stands in for the host framework's Siemens.Automation.FrameApplication.BrowsableGridSupport.CopyPaste.IBrowsableGridTextualCopyPasteHandler.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport.CopyPaste
{
    public interface IBrowsableGridTextualCopyPasteHandler
    {
        bool ProvideCopyData(Siemens.Automation.CommonServices.ClipboardService.IFormatterCache formatterCache);
        void ShowCannotProvideCopyDataMessageBox();
        bool CanProvideCopyData();
        bool CanPaste(Siemens.Automation.CommonServices.ClipboardService.IFormatterCache formatterCache);
        bool Paste(Siemens.Automation.CommonServices.ClipboardService.IFormatterCache formatterCache);
    }
}
