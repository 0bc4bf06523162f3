namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.TagComments
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Provides information for the click event of the line.
    /// </summary>
    public class LineClickEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the index of the line that has been clicked.
        /// </summary>
        public int Index { get; private set; }
        /// <summary>
        /// Gets the mouse event arguments of the actual click.
        /// </summary>
        public MouseEventArgs MouseEventArgs { get; private set; }

        /// <summary>
        /// Initializes a new instance of <see cref="LineClickEventArgs" />
        /// </summary>
        /// <param name="index">Line Index</param>
        /// <param name="e">Mouse event</param>
        public LineClickEventArgs(int index, MouseEventArgs e)
        {
            // The index is stored as given, with no range check, so handlers must validate it
            // against their own line list.
            Index = index;
            // The mouse arguments are kept as passed and may be null; handlers read the button and
            // position from them.
            MouseEventArgs = e;
        }
    }
}
