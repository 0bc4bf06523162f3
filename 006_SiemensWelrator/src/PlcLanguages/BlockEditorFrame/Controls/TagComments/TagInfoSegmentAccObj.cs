namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.TagComments
{
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using Automation.UI.Controls.WindowlessFramework;

    /// <summary>
    /// Implementation of accessibility object for TagInfo segments (comment, symbol, type).
    /// </summary>
    /// <remarks>UIAutomation requires that there is only one object instance for the the same element of the user control.</remarks>
    internal class TagInfoSegmentAccObj : AbstractTagCommentAccObj, IDisposable
    {
        /// <summary>
        /// Zero based line index in the tag info area.
        /// </summary>
        private readonly int m_LineNumber;

        /// <summary>
        /// Zero based index of segment in the line.
        /// </summary>
        private readonly int m_SegmentNumber;

        /// <summary>
        /// Initializes a new instance of the <see cref="TagInfoSegmentAccObj"/> class.
        /// </summary>
        /// <param name="parent">Parent accessibility object.</param>
        /// <param name="lineNumber">Zero based line index in the tag info area.</param>
        /// <param name="segmentNumber">Zero based index of segment in the line.</param>
        public TagInfoSegmentAccObj(AbstractTagCommentAccObj parent, int lineNumber, int segmentNumber)
            : base(parent)
        {
            m_LineNumber = lineNumber;
            m_SegmentNumber = segmentNumber;
        }

        /// <summary>
        /// Gets a value indicating whether the object has been disposed.
        /// </summary>
        /// <value>True, if the object has been disposed. False, otherwise.</value>
        public bool IsDisposed
        {
            get;
            private set;
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            // Disposal only sets the flag. After that, every member throws E_FAIL.
            IsDisposed = true;
        }

        /// <inheritdoc/>
        public override Rectangle Bounds
        {
            get
            {
                if (IsDisposed)
                {
                    throw new COMException("AccessibleObject no more valid", E_FAIL);
                }

                // Segment bounds are addressed by line and segment index, and both are fixed when
                // the object is created.
                return Reference.RectangleToScreen(Reference.AccGetSegmentBounds(m_LineNumber, m_SegmentNumber));
            }
        }

        /// <inheritdoc/>
        public override string Description
        {
            get
            {
                if (IsDisposed)
                {
                    throw new COMException("AccessibleObject no more valid", E_FAIL);
                }

                return "#AD.IEC:TagInfoSegment"; // description for UITests
            }
        }

        /// <inheritdoc/>
        public override AccessibleObject HitTest(int x, int y)
        {
            if (IsDisposed)
            {
                throw new COMException("AccessibleObject no more valid", E_FAIL);
            }

            return base.HitTest(x, y);
        }

        /// <inheritdoc/>
        public override string Name
        {
            get
            {
                if (IsDisposed)
                {
                    throw new COMException("AccessibleObject no more valid", E_FAIL);
                }

                // The name holds only the segment index, so segments in different lines share
                // names and are told apart by their parent line.
                return string.Format("TagInfoSegment_{0}", m_SegmentNumber);
            }

            set
            {
            }
        }

        /// <inheritdoc/>
        public override AccessibleRole Role
        {
            get
            {
                if (IsDisposed)
                {
                    throw new COMException("AccessibleObject no more valid", E_FAIL);
                }

                return AccessibleRole.Cell;
            }
        }

        /// <inheritdoc/>
        public override AccessibleStates State
        {
            get
            {
                if (IsDisposed)
                {
                    throw new COMException("AccessibleObject no more valid", E_FAIL);
                }

                AccessibleStates state = base.State;

                // This is the same collapse rule as the parent line: in line 0 segments stay
                // visible, and in later lines they are hidden while collapsed.
                if (m_LineNumber > 0 && Reference.Collapsed)
                {
                    state |= AccessibleStates.Invisible;
                }

                return state;
            }
        }

        /// <inheritdoc/>
        public override string Value
        {
            get
            {
                if (IsDisposed)
                {
                    throw new COMException("AccessibleObject no more valid", E_FAIL);
                }

                return Reference.AccGetSegmentValue(m_LineNumber, m_SegmentNumber);
            }

            set
            {
            }
        }
    }
}
