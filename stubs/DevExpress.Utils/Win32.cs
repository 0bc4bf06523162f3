// Stands in for the DevExpress control library (no registry serves it): the Windows messages and answers
// its controls look at.
namespace DevExpress.Utils
{
    public static class Win32
    {
        public enum MSG
        {
            WM_MOUSEACTIVATE = 0x0021
        }

        // The answers to WM_MOUSEACTIVATE.
        public enum MA
        {
            MA_ACTIVATE = 1,
            MA_ACTIVATEANDEAT = 2,
            MA_NOACTIVATE = 3,
            MA_NOACTIVATEANDEAT = 4
        }
    }
}
