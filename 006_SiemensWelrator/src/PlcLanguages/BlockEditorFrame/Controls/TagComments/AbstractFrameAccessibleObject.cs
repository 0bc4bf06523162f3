namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.TagComments
{
    using System.Windows.Forms;

    /// <summary>
    /// Root class for accessibility objects.
    /// </summary>
    /// <typeparam name="TReference">Type of reference to the control owning this Accessible objects.</typeparam>
    /// <remarks>UIAutomation requires that there is only one object instance for the the same element of the control.</remarks>
    internal class AbstractFrameAccessibleObject<TReference> : AccessibleObject, IFrameAccessibleObject<TReference>
    {
        /// <summary>
        /// General COM error code for failed operations.
        /// </summary>
        protected const int E_FAIL = unchecked((int)0x80004005);

        /// <summary>
        /// Parent accessible object.
        /// </summary>
        private readonly AbstractFrameAccessibleObject<TReference> m_Parent;

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractFrameAccessibleObject{TReference}"/> class.
        /// </summary>
        /// <param name="parent">Parent accessibility object.</param>
        protected AbstractFrameAccessibleObject(AbstractFrameAccessibleObject<TReference> parent)
        {
            // A null parent is allowed only for a root that overrides Reference and Parent,
            // because the base Reference getter dereferences this field.
            m_Parent = parent;
        }

        /// <inheritdoc/>
        public virtual TReference Reference
        {
            get
            {
                // Children share the root's element by walking up the chain, so only the root
                // needs to hold the reference.
                return m_Parent.Reference;
            }
        }

        /// <inheritdoc/>
        public override AccessibleObject Parent
        {
            get
            {
                return m_Parent;
            }
        }

        /// <inheritdoc/>
        public override AccessibleObject HitTest(int x, int y)
        {
            // Points outside this object's own bounds are rejected before any child is asked, so a
            // child whose bounds spill past its parent is never reached.
            if (!Bounds.Contains(x, y))
            {
                return null;
            }

            // An invisible object reports no hit, and neither do its children, even when the point
            // lies inside its bounds.
            if ((State & AccessibleStates.Invisible) != 0)
            {
                return null;
            }

            // Children are tried in index order, and the first one that reports a hit wins, so
            // when children overlap the lower index takes precedence.
            for (int i = 0; i < GetChildCount(); i++)
            {
                AccessibleObject child = GetChild(i);
                if (child != null)
                {
                    AccessibleObject hit = child.HitTest(x, y);
                    if (hit != null)
                    {
                        return hit;
                    }
                }
            }

            // No child claimed the point, so this object itself is the hit.
            return this;
        }
    }
}
