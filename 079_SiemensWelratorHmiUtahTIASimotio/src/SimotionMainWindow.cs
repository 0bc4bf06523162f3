/*
 * Wraps the frame window handle fetched from the workbench server as an IWin32Window, so it can be
 * passed where Windows Forms expects one; after disposal the handle is cleared and reading it
 * throws.
 */
using System;
using System.Windows.Forms;

using MCOEMWorkbenchLib;


namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
    internal class SimotionMainWindow : IWin32Window, IDisposable
    {
        public SimotionMainWindow(IMCOEM_WBServer oemwbServer)
        {
            handle = IntPtr.Zero;
            // The handle starts at zero and GetFrameHWND fills it in by reference.
            oemwbServer.GetFrameHWND(ref handle);
        }

        ~SimotionMainWindow()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Clearing the stored handle is the only cleanup; no window is closed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                handle = IntPtr.Zero;
            }

            disposed = true;
        }

        public IntPtr Handle
        { 
            get 
            {
                // Once disposed, callers get an exception rather than the cleared zero handle.
                if (disposed)
                {
                    throw new ObjectDisposedException("SimotionMainWindow");
                }
                return handle;
            }
        }

        private bool disposed = false;
        private IntPtr handle;
    }
}
