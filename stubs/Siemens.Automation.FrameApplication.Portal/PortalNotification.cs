// Stands in for the host framework's Siemens.Automation.FrameApplication.Portal enum PortalNotification: what a view
// shown in the portal tells the portal to do next.
namespace Siemens.Automation.FrameApplication.Portal
{
    public enum PortalNotification
    {
        Cancel,
        CloseView,
        Finish,
        CreateBlock,
        CreateAndOpenBlockEditor,
        OpenBlockEditor
    }
}
