namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    using System.Drawing;
    using System.Runtime.InteropServices;

    public class DefaultCaretPositionProvider : ICaretPositionProvider
    {
        #region members

        private static DefaultCaretPositionProvider s_Instance;

        /// <summary>
        /// Restricts the search for user32 to the system directory when it is loaded.
        /// </summary>
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("user32.dll")]
        private static extern bool GetCaretPos(out Point caretPos);

        #endregion

        public static DefaultCaretPositionProvider Instance
        {
            // Lazily created without locking; intended for use from the UI thread.
            get { return s_Instance ?? (s_Instance = new DefaultCaretPositionProvider()); }
        }

        private DefaultCaretPositionProvider()
        {
        }

        /// <summary>
        /// Returns the position of the text caret relative to a client window of the currently active thread.
        /// </summary>
        /// <returns>A client window relative position of the text caret.</returns>
        public Point GetCaretPosition()
        {
            Point point;
            // A failed call reports no caret as Point.Empty, the same as a hidden caret.
            if (!GetCaretPos(out point))
                return Point.Empty;

            // if the caret is not visible, it has an x or y coordinate of -20000
            if (point.X == -20000 || point.Y == -20000)
                return Point.Empty;

            return point;
        }
    }
}
