// Stands in for the host framework's Siemens.Automation.UI.Win32 class User32, as the PLC languages name it: Win32 text
// drawing scaled to the graphics' resolution (here with GDI through TextRenderer).
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Automation.UI.Win32
{
    public static class User32
    {
        /// <summary>
        /// Draws the text into the bounds in the colours with the flags. The stand-in draws vertical text as horizontal
        /// text.
        /// </summary>
        public static void DrawTextScaled(Graphics grfx, string text, Font font, Rectangle bounds, Color foreColor, Color backColor, TextFormatFlags flags = TextFormatFlags.Default, bool isVertical = false)
        {
            TextRenderer.DrawText(grfx, text, font, bounds, foreColor, backColor, flags);
        }
    }
}
