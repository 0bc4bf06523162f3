// Stands in for the host framework's Siemens.Automation.UI.Win32 class Gdi32, as the PLC languages name it.
namespace Siemens.Automation.UI.Win32
{
    public class Gdi32
    {
        /// <summary>The format flags of Win32 DrawText (the values of the Win32 DT_ constants) the overlays draw with.</summary>
        [System.Flags]
        public enum DrawTextFormatFlags
        {
            DT_TOP = 0x0,
            DT_LEFT = 0x0,
            DT_CENTER = 0x1,
            DT_RIGHT = 0x2,
            DT_NOPREFIX = 0x800,
            DT_END_ELLIPSIS = 0x8000
        }
    }
}
