/*
 * Shows the application-wide WinForms wait cursor while an instance lives: the constructor
 * switches it on and Dispose switches it off. Both go through the static Enabled property, which
 * wraps Application.UseWaitCursor and is not counted per instance, so disposing any instance
 * clears it for all.
 */
using System;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;


namespace Siemens.Welrator.Hmi.Utah.Transfer
// ReSharper restore once CheckNamespace
{
    /// <summary>
    /// Shows a wait cursor during its lifetime
    /// </summary>
    public class WaitCursorHelper : IDisposable
    {
        public WaitCursorHelper()
        {
            Enabled = true;
        }

        #region IDisposable Members

        public void Dispose()
        {
            Enabled = false;
        }

        #endregion

        public static bool Enabled
        {
            get
            {
                return Application.UseWaitCursor;
            }
            set
            {
                // Returning early when nothing changes avoids sending a redundant cursor message.
                if (value == Application.UseWaitCursor)
                {
                    return;
                }
                Application.UseWaitCursor = value;

                // need to update the cursor with sending the WM_SETCURSOR message
                Form activeForm = Form.ActiveForm;
                if (activeForm != null && activeForm.Handle != IntPtr.Zero)
                {
                    // Passing HTCLIENT makes the form treat the pointer as over its client area
                    // and reapply the current cursor without waiting for mouse movement.
                    User32.SendMessage(activeForm.Handle, (uint) WindowsMessages.WM_SETCURSOR, activeForm.Handle, (IntPtr) NCHitTestValues.HTCLIENT);
                }
            }
        }
    }
}
