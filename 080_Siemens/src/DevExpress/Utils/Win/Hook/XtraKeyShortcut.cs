/*
 * Declares the Hook delegate, whose (int, IntPtr, IntPtr) to int shape matches a Windows hook
 * procedure, and two message-filter interfaces. IHookController checks a window message before and
 * after processing, given its id, handle and parameters, and returns a bool each time.
 * IHookController2 adds a check that can also pass back a result through a ref IntPtr.
 */
using System;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Win;
using DevExpress.Utils.Registrator;
using DevExpress.Utils.Design;
using DevExpress.Data.Design;
using DevExpress.Skins;
using DevExpress.Utils.Serializing;
using DevExpress.Utils.ViewInfo;
using DevExpress.Utils.Base;
using DevExpress.Utils.Drawing.Helpers;
namespace DevExpress.Utils.Win.Hook {
	public delegate int Hook(int ncode, IntPtr wParam, IntPtr lParam);
}
namespace DevExpress.Utils.Win.Hook {
	public interface IHookController {
		bool InternalPreFilterMessage(int Msg, IntPtr HWnd, IntPtr WParam, IntPtr LParam);
		bool InternalPostFilterMessage(int Msg, IntPtr HWnd, IntPtr WParam, IntPtr LParam);
	}
	public interface IHookController2 : IHookController {
		bool InternalProcessRetMessage(int Msg, IntPtr HWnd, IntPtr WParam, IntPtr LParam, ref IntPtr result);
	}
}
