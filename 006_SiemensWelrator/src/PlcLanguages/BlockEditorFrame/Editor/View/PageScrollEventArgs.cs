using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View
{
    /// <summary>
    /// PageScroll event arguments
    /// </summary>
    public class PageScrollEventArgs : EventArgs
    {
        /// <summary>
        /// Assigned only in the constructor, so the direction stays fixed for the life of the event
        /// data.
        /// </summary>
        private ScrollType m_Direction;

        /// <summary>
        /// Initializes a new instance of the <see cref="PageScrollEventArgs"/> class.
        /// </summary>
        /// <param name="direction">The direction of scrolling as <see cref="ScrollType"/></param>
        public PageScrollEventArgs(ScrollType direction)
        {
            // Stored as given; the enum value is not checked, so handlers must cope with any
            // ScrollType value.
            m_Direction = direction;
        }

        /// <summary>
        /// Gets the direction the page should be scrolled
        /// </summary>
        /// <value>The direction.</value>
        public ScrollType Direction
        {
            get { return m_Direction; }
        }
    }
}
