using System;
using System.Runtime.InteropServices;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// The window messages the block editor's controls send themselves (the favourites' list view sets its extended
    /// style with one).
    /// </summary>
    internal static class UnsafeNativeMethods
    {
        internal enum WindowsMessages
        {
            /// <summary>LVM_FIRST (0x1000) + 54: sets a list view's extended style.</summary>
            LVM_SETEXTENDEDLISTVIEWSTYLE = 0x1036
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern IntPtr SendMessage(IntPtr hWnd, WindowsMessages msg, int wParam, int lParam);
    }
}
