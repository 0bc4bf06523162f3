// Stand-in for the .NET Framework's UI automation provider assembly (UIAutomationProvider): Mono lacks it.
namespace System.Windows.Automation.Provider
{
    /// <summary>
    /// The hook between a window and UI Automation. Mono has no UI Automation core: no client asks for a window's
    /// provider (WM_GETOBJECT), none is handed out, and a window has no base provider of the core's.
    /// </summary>
    public static class AutomationInteropProvider
    {
        /// <summary>The object id of a WM_GETOBJECT request for a window's own provider.</summary>
        public const int RootObjectId = -25;

        /// <summary>The core's provider of the window itself: none without the core.</summary>
        public static IRawElementProviderSimple HostProviderFromHandle(IntPtr hwnd)
        {
            if (hwnd == IntPtr.Zero)
            {
                throw new ArgumentException("no window handle", nameof(hwnd));
            }
            return null;
        }

        /// <summary>Hands a provider to the client that asked by WM_GETOBJECT, as the message's result: no client without the core.</summary>
        public static IntPtr ReturnRawElementProvider(IntPtr hwnd, IntPtr wParam, IntPtr lParam, IRawElementProviderSimple el)
        {
            if (hwnd == IntPtr.Zero)
            {
                throw new ArgumentException("no window handle", nameof(hwnd));
            }
            if (el == null)
            {
                throw new ArgumentNullException(nameof(el));
            }
            return IntPtr.Zero;
        }
    }
}
