// Stands in for the Syncfusion control library (no registry serves it): window message numbers.
namespace Syncfusion.Runtime.InteropServices
{
    public enum Msg
    {
        WM_CONTEXTMENU = 0x007B,
        WM_NCPAINT = 0x0085,
        /// <summary>A private message (WM_USER based) that asks a control to repaint its frame.</summary>
        WM_NCPAINT_INVALIDATE = 0x0400 + 0x0100
    }
}
