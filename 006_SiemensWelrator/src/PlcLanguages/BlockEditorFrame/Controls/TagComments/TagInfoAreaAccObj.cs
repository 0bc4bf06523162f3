namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.TagComments
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;
    using Automation.Basics.Collections.Generic;
    using Automation.UI.Controls.WindowlessFramework;

    /// <summary>
    /// Implementation of accessibility object for the tag info area (upper part of the text editor control).
    /// </summary>
    /// <remarks>UIAutomation requires that there is only one object instance for the the same element of the user control.</remarks>
    internal class TagInfoAreaAccObj : AbstractTagCommentAccObj
    {
        /// <summary>
        /// Accessibility object for expand/collapse button.
        /// </summary>
        private readonly ExpandButtonAccObj m_ExpandButton;

        /// <summary>
        /// Children accessibility objects = accessibility object for tag info lines.
        /// </summary>
        private readonly PEList<TagInfoLineAccObj> m_Children = new PEList<TagInfoLineAccObj>();

        /// <summary>
        /// Initializes a new instance of the <see cref="TagInfoAreaAccObj"/> class.
        /// </summary>
        /// <param name="parent">Parent accessibility object.</param>
        public TagInfoAreaAccObj(AbstractTagCommentAccObj parent)
            : base(parent)
        {
            // The button is created once here, even when the area is not collapsible, so its
            // identity stays stable whenever collapsibility is switched on and off.
            m_ExpandButton = new ExpandButtonAccObj(this);
        }

        /// <inheritdoc/>
        public override Rectangle Bounds
        {
            get
            {
                return Reference.RectangleToScreen(Reference.AccTagInfoAreaBounds);
            }
        }

        /// <inheritdoc/>
        public override string Description
        {
            get
            {
                // The fixed description prefix identifies this element for UI tests.
                StringBuilder description = new StringBuilder("#AD.IEC:TagInfoArea"); // description for UITests
                if (Reference.AccCollapsible)
                {
                    description.Append(";Collapsible"); // see remarks on AccCollapsible regarding description for UITests
                }

                return description.ToString();
            }
        }

        /// <inheritdoc/>
        public override AccessibleObject GetChild(int index)
        {
            if (index < 0)
            {
                return null;
            }

            // While collapsible, index 0 is the expand button and line objects start at 1. For
            // example, with 2 lines GetChildCount is 3 and GetChild(2) returns line 1.
            if (Reference.AccCollapsible)
            {
                if (index == 0)
                {
                    return m_ExpandButton;
                }

                index--;
            }

            IList<TagInfoLineAccObj> children = GetObjects();
            if (index >= children.Count)
            {
                return null;
            }

            return children[index];
        }

        /// <inheritdoc/>
        public override int GetChildCount()
        {
            IList<TagInfoLineAccObj> children = GetObjects();
            // This count must match the index shift in GetChild: one extra child only while
            // collapsible.
            return children.Count + (Reference.AccCollapsible ? 1 : 0);
        }

        /// <inheritdoc/>
        public override string Name
        {
            get
            {
                return "TagInfoArea";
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
                return AccessibleRole.Client;
            }
        }

        /// <inheritdoc/>
        public override AccessibleStates State
        {
            get
            {
                AccessibleStates state = base.State;

                // Exactly one of Collapsed or Expanded is always reported, even when the area is
                // not collapsible.
                if (Reference.Collapsed)
                {
                    state |= AccessibleStates.Collapsed;
                }
                else
                {
                    state |= AccessibleStates.Expanded;
                }

                return state;
            }
        }

        /// <summary>
        /// Initialization of accessibility objects for all lines of the area.
        /// </summary>
        /// <returns>All accessibility objects.</returns>
        private IList<TagInfoLineAccObj> GetObjects()
        {
            // Line objects are kept in sync with the current line count on every call, without
            // being rebuilt. Existing instances are reused so UIAutomation sees the same object
            // for the same line.
            int count = Reference.AccLineCount;
            if (count == 0)
            {
                // A count of zero still yields one line object, so the area never has zero lines.
                // Segments treat zero lines as a single segment.
                count = 1;
            }

            // New lines are appended at the end. Line objects only ever map to their own index, so
            // objects at lower indices stay valid.
            for (int i = m_Children.Count; i < count; i++)
            {
                m_Children.Add(new TagInfoLineAccObj(this, i));
            }

            // Surplus lines are removed from the end and disposed, so any client still holding one
            // receives E_FAIL instead of data from another line.
            for (int i = m_Children.Count - 1; i >= count; i--)
            {
                m_Children[i].Dispose();
                m_Children.RemoveAt(i);
            }

            return m_Children;
        }
    }
}
