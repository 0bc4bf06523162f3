namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.TagComments
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Implementation of accessibility object for tag comment text.
    /// </summary>
    /// <remarks>UIAutomation requires that there is only one object instance for the the same element of the user control.</remarks>
    internal class TagCommentAccObj : AbstractTagCommentAccObj
    {
        /// <summary>
        /// Comment element.
        /// </summary>
        private readonly TagCommentElement m_CommentElement;

        /// <summary>
        /// All children accessibility objects for the comment area.
        /// </summary>
        private readonly List<AbstractTagCommentAccObj> m_Children = new List<AbstractTagCommentAccObj>();

        /// <summary>
        /// Initializes a new instance of the <see cref="TagCommentAccObj"/> class.
        /// </summary>
        /// <param name="commentElement">Comment element.</param>
        public TagCommentAccObj(TagCommentElement commentElement)
            : base(null)
        {
            // This object is the root of the tree, so it must hold the element itself; every
            // descendant reads the element through it.
            if (commentElement == null)
            {
                throw new ArgumentNullException(nameof(commentElement));
            }

            m_CommentElement = commentElement;
            // The info area is the only child and is created once. UIAutomation needs one object
            // instance per element, so it must never be recreated.
            m_Children.Add(new TagInfoAreaAccObj(this));
        }

        /// <inheritdoc/>
        public override TagCommentElement Reference
        {
            get
            {
                return m_CommentElement;
            }
        }

        /// <inheritdoc/>
        public override Rectangle Bounds
        {
            get
            {
                // Bounds, description, name, role, state, value, focus and parent are all
                // delegated to the element's base accessible object. This node only inserts the
                // info area as a child beneath it.
                return Reference.AccBaseObject.Bounds;
            }
        }

        /// <inheritdoc/>
        public override string Description
        {
            get
            {
                return Reference.AccBaseObject.Description;
            }
        }

        /// <inheritdoc/>
        public override AccessibleObject GetChild(int index)
        {
            if (index >= 0 && index < m_Children.Count)
            {
                return m_Children[index];
            }

            return null;
        }

        /// <inheritdoc/>
        public override int GetChildCount()
        {
            return m_Children.Count;
        }

        /// <inheritdoc/>
        public override AccessibleObject GetFocused()
        {
            return Reference.AccBaseObject.GetFocused();
        }

        /// <inheritdoc/>
        public override string Name
        {
            get
            {
                return Reference.AccBaseObject.Name;
            }

            set
            {
                Reference.AccBaseObject.Name = value;
            }
        }

        /// <inheritdoc/>
        public override AccessibleObject Parent
        {
            get
            {
                // Parent is taken from the base object because the field set by base(null) is null
                // for this root.
                return Reference.AccBaseObject.Parent;
            }
        }

        /// <inheritdoc/>
        public override AccessibleRole Role
        {
            get
            {
                return Reference.AccBaseObject.Role;
            }
        }

        /// <inheritdoc/>
        public override AccessibleStates State
        {
            get
            {
                return Reference.AccBaseObject.State;
            }
        }

        /// <inheritdoc/>
        public override string Value
        {
            get
            {
                return Reference.AccBaseObject.Value;
            }

            set
            {
                Reference.AccBaseObject.Value = value;
            }
        }
    }
}
