using System;
using System.Runtime.InteropServices;

namespace Siemens.Welrator.Safety.UI.Controls
{
    /// <summary>
    /// The GDI calls the header label measures its text with: selecting a font into a device context (the one
    /// selected before is returned) and deleting a font handle.
    /// </summary>
    internal static class UnsafeNativeMethods
    {
        [DllImport("gdi32.dll")]
        internal static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

        [DllImport("gdi32.dll")]
        internal static extern bool DeleteObject(IntPtr hObject);
    }
}
