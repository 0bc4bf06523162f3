// Stands in for the Syncfusion control library's native methods (no registry serves it). The
// program runs under Mono, where gdi32 and user32 are not there, so these do the same work in
// managed code: a region handle names a GDI+ Region kept here until DeleteObject frees it, and
// RedrawWindow invalidates (and updates) the control that owns the window handle.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Runtime.InteropServices
{
    public static class NativeMethods
    {
        static readonly Dictionary<IntPtr, Region> s_Regions = new Dictionary<IntPtr, Region>();
        static long s_NextRegion = 1;

        public static IntPtr CreateRectRgn(int left, int top, int right, int bottom)
        {
            lock (s_Regions)
            {
                IntPtr handle = new IntPtr(s_NextRegion++);
                s_Regions[handle] = new Region(Rectangle.FromLTRB(left, top, right, bottom));
                return handle;
            }
        }

        /// <summary>The region a handle of CreateRectRgn names, or null when it was deleted.</summary>
        internal static Region RegionFromHandle(IntPtr handle)
        {
            lock (s_Regions)
            {
                return s_Regions.TryGetValue(handle, out Region region) ? region : null;
            }
        }

        public static bool DeleteObject(IntPtr handle)
        {
            lock (s_Regions)
            {
                if (!s_Regions.TryGetValue(handle, out Region region))
                {
                    return false;
                }
                s_Regions.Remove(handle);
                region.Dispose();
                return true;
            }
        }

        public static bool RedrawWindow(IntPtr hWnd, IntPtr lprcUpdate, IntPtr hrgnUpdate, uint flags)
        {
            Control control = Control.FromHandle(hWnd);
            if (control == null)
            {
                return false;
            }
            if ((flags & (uint)RedrawWindowFlags.Invalidate) != 0)
            {
                Region region = RegionFromHandle(hrgnUpdate);
                if (region != null)
                {
                    control.Invalidate(region, true);
                }
                else
                {
                    control.Invalidate(true);
                }
            }
            if ((flags & (uint)RedrawWindowFlags.UpdateNow) != 0)
            {
                control.Update();
            }
            return true;
        }
    }
}
