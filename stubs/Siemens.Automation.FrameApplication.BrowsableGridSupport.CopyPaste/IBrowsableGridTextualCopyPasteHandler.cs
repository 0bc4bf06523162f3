// Stands in for the host framework's Siemens.Automation.FrameApplication.BrowsableGridSupport.CopyPaste.IBrowsableGridTextualCopyPasteHandler.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport.CopyPaste
{
    public interface IBrowsableGridTextualCopyPasteHandler
    {
    }
}
