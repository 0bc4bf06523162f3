/*
 * Event data carrying a control's size before and after a resize. Both values are set once in the
 * constructor and are exposed read-only.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    using System;
    using System.Drawing;

    public class ControlResizeEventArgs : EventArgs
    {
        /// <summary>
        /// Shared instance built with the private constructor, so both sizes are the default Size
        /// of 0 by 0.
        /// </summary>
        public static readonly ControlResizeEventArgs EmptyArgs = new ControlResizeEventArgs();
        private readonly Size m_OldSize;
        private readonly Size m_NewSize;
        private ControlResizeEventArgs()
        {
            
        }

        /// <summary>
        /// The sizes are stored exactly as passed, with no check that they differ.
        /// </summary>
        public ControlResizeEventArgs(Size oldSize, Size newSize)
        {
            this.m_OldSize = oldSize;
            this.m_NewSize = newSize;
        }

        public Size OldSize
        {
            get
            {
                return this.m_OldSize;
            }
        }

        public Size NewSize
        {
            get
            {
                return this.m_NewSize;
            }
        }
    }

}
