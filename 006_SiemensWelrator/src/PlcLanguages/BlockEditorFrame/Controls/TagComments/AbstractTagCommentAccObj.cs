namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.TagComments
{
    using System.Windows.Forms;
    using Automation.UI.Controls.WindowlessFramework;

    /// <summary>
    /// Implementation of accessibility objects for tag comment area.
    /// </summary>
    /// <remarks>UIAutomation requires that there is only one object instance for the the same element of the user control.</remarks>
    internal abstract class AbstractTagCommentAccObj : AbstractFrameAccessibleObject<TagCommentElement>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractTagCommentAccObj"/> class.
        /// </summary>
        /// <param name="parent">Parent accessibility object.</param>
        protected AbstractTagCommentAccObj(AbstractTagCommentAccObj parent)
            : base(parent)
        {
        }

        /// <inheritdoc/>
        public override AccessibleStates State
        {
            get
            {
                AccessibleStates state = AccessibleStates.None;

                // Invisibility is inherited from the parent. Because each parent's State does the
                // same check, it flows down the whole chain, so collapsed lines also hide their
                // segments.
                if (Parent != null && (Parent.State & AccessibleStates.Invisible) != 0)
                {
                    state |= AccessibleStates.Invisible;
                }

                // Offscreen is worked out separately for every object from its own screen bounds;
                // it is not inherited from the parent.
                if (AccessibilityUtility.GetOffScreenStateForUIElement(Reference, Bounds))
                {
                    state |= AccessibleStates.Offscreen;
                }

                return state;
            }
        }
    }
}
