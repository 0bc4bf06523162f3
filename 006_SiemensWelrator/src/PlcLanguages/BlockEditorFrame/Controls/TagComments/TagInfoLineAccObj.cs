namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.TagComments
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows.Forms;
    using Automation.Basics.Collections.Generic;
    using Automation.UI.Controls.WindowlessFramework;

    /// <summary>
    /// Implementation of accessibility objects for tag info lines.
    /// </summary>
    /// <remarks>UIAutomation requires that there is only one object instance for the the same element of the user control.</remarks>
    internal class TagInfoLineAccObj : AbstractTagCommentAccObj, IDisposable
    {
        /// <summary>
        /// Zero based line index in the tag info area.
        /// </summary>
        private readonly int m_LineNumber;

        /// <summary>
        /// Children accessibility objects = accessibility objects for segments.
        /// </summary>
        private readonly PEList<TagInfoSegmentAccObj> m_Children = new PEList<TagInfoSegmentAccObj>();

        /// <summary>
        /// Initializes a new instance of the <see cref="TagInfoLineAccObj"/> class.
        /// </summary>
        /// <param name="parent">Parent accessibility object.</param>
        /// <param name="lineNumber">Zero based line index in the tag info area.</param>
        public TagInfoLineAccObj(AbstractTagCommentAccObj parent, int lineNumber)
            : base(parent)
        {
            m_LineNumber = lineNumber;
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
            // Segments are disposed together with the line, so references clients still hold to
            // them are invalidated as well.
            foreach (TagInfoSegmentAccObj child in m_Children)
            {
                child.Dispose();
            }

            IsDisposed = true;
        }

        /// <inheritdoc/>
        public override Rectangle Bounds
        {
            get
            {
                // Every member checks this flag first. A line dropped by the area's GetObjects
                // must fail with E_FAIL rather than report values for an index that no longer
                // exists.
                if (IsDisposed)
                {
                    throw new COMException("AccessibleObject no more valid", E_FAIL);
                }

                return Reference.RectangleToScreen(Reference.AccGetLineBounds(m_LineNumber));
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

                return "#AD.IEC:TagInfoLine"; // description for UITests
            }
        }

        /// <inheritdoc/>
        public override AccessibleObject GetChild(int index)
        {
            if (IsDisposed)
            {
                throw new COMException("AccessibleObject no more valid", E_FAIL);
            }

            if (index < 0)
            {
                return null;
            }

            IList<TagInfoSegmentAccObj> children = GetObjects();
            if (index >= children.Count)
            {
                return null;
            }

            return children[index];
        }

        /// <inheritdoc/>
        public override int GetChildCount()
        {
            if (IsDisposed)
            {
                throw new COMException("AccessibleObject no more valid", E_FAIL);
            }

            IList<TagInfoSegmentAccObj> children = GetObjects();
            return children.Count;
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

                return string.Format("TagInfoLine_{0}", m_LineNumber);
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

                return AccessibleRole.Row;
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

                // Line 0 stays visible while collapsed, and every other line is hidden. Segments
                // apply the same rule, and they also inherit it through the parent state.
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

                // The row value joins the segment values with single spaces, and null segments
                // count as empty. For example, "a", null, "c" gives "a  c", with two spaces,
                // because the separator depends only on whether the builder already holds text.
                StringBuilder sb = new StringBuilder();
                IList<TagInfoSegmentAccObj> children = GetObjects();
                foreach (TagInfoSegmentAccObj child in children)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(' ');
                    }

                    sb.Append(child.Value ?? string.Empty);
                }

                return sb.ToString();
            }

            set
            {
            }
        }

        /// <summary>
        /// Initialization of accessibility objects for all segments of the line.
        /// </summary>
        /// <returns>All accessibility objects.</returns>
        private IList<TagInfoSegmentAccObj> GetObjects()
        {
            // A line normally has three segments. When the area has no lines, the single
            // placeholder line gets one segment.
            int count = 3;
            if (Reference.AccLineCount == 0)
            {
                count = 1;
            }

            // Existing segment objects are kept and only resized, which preserves one instance per
            // element for UIAutomation.
            for (int i = m_Children.Count; i < count; i++)
            {
                m_Children.Add(new TagInfoSegmentAccObj(this, m_LineNumber, i));
            }

            // Removed segments are disposed so that held references fail with E_FAIL.
            for (int i = m_Children.Count - 1; i >= count; i--)
            {
                m_Children[i].Dispose();
                m_Children.RemoveAt(i);
            }

            return m_Children;
        }
    }
}
