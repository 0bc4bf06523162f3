/*
 * Reads the live mouse-button state through a Win32 call and positions a popup so it stays inside
 * a screen working area. The popup goes below its anchor by default and moves above only when the
 * bottom overflows by more than the top would.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace DevExpress.Utils
{
#pragma warning disable 1591
    public class ControlUtils
	{
		[DllImport("USER32.dll")]
		static extern short GetAsyncKeyState(int vKey);
    
		/// <summary>
		/// Virtual keys 1, 2 and 4 are the left, right and middle buttons. Only a set high-order
		/// bit counts as pressed.
		/// </summary>
		public static MouseButtons MouseButtons
		{
			get {
				MouseButtons mb = MouseButtons.None;
				if((GetAsyncKeyState(1) & 0x8000) != 0) mb |= MouseButtons.Left;
				if((GetAsyncKeyState(2) & 0x8000) != 0) mb |= MouseButtons.Right;
				if((GetAsyncKeyState(4) & 0x8000) != 0) mb |= MouseButtons.Middle;
				return mb;
			}
		}
		public static Point CalcLocation(Point bottomLocation, Point topLocation, Size popupSize) 		{
			Point loc = bottomLocation;
			Rectangle rect = SystemInformation.WorkingArea;
			// With several monitors, the work area comes from the screen under bottomLocation,
			// which is the same screen as topLocation's whenever both points share one.
			if(SystemInformation.MonitorCount > 1) 			{
				Screen scrBottom = Screen.FromPoint(bottomLocation);
				Screen scrTop = Screen.FromPoint(topLocation);
				if(scrBottom.Equals(scrTop)) rect = scrTop.WorkingArea;
				else rect = scrBottom.WorkingArea;
			}
			int bottom = bottomLocation.Y + popupSize.Height;
			int top = topLocation.Y - popupSize.Height;
			int yBottom = bottom - rect.Bottom;
			int ytop = rect.Top - top;
			// Example: work area 0..1000, popup height 200, bottomLocation.Y 900, topLocation.Y
			// 880 gives yBottom 100 and ytop -680, so the popup is placed above at Y 680.
			if(yBottom > 0 && yBottom > ytop) {
				loc = topLocation;
				loc.Y -= popupSize.Height;
			}
			// The right edge is clamped first and the left edge second, so a popup wider than the
			// work area ends up aligned to its left edge.
			if(loc.X + popupSize.Width > rect.Right) loc.X = rect.Right - popupSize.Width;
			if(loc.X < rect.Left) loc.X = rect.Left;
			return loc;
		}       
	}
#pragma warning restore 1591
}
