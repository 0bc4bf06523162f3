/*
 * Exposes the expand/collapse arrow of a tag comment element to accessibility clients as a push
 * button. Every member first checks Reference.AccCollapsible and throws a COMException with E_FAIL
 * when it is false, so a client still holding this object after the element stops being
 * collapsible gets a failure instead of stale data. Reference is not stored here: the base class
 * takes it from the parent chain. Bounds map the arrow rectangle to screen coordinates, and the
 * default action toggles Collapsed.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.TagComments
{
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using Automation.UI.Controls.WindowlessFramework;

    /// <summary>
    /// Implementation of accessibility object for expand/collapse button.
    /// </summary>
    /// <remarks>UIAutomation requires that there is only one object instance for the the same element of the user control.</remarks>
    internal class ExpandButtonAccObj : AbstractTagCommentAccObj
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExpandButtonAccObj"/> class.
        /// </summary>
        /// <param name="parent">Parent accessibility object.</param>
        public ExpandButtonAccObj(AbstractTagCommentAccObj parent)
            : base(parent)
        {
        }

        /// <inheritdoc/>
        public override Rectangle Bounds
        {
            get
            {
                if (!Reference.AccCollapsible)
                {
                    throw new COMException("AccessibleObject no more valid", E_FAIL);
                }

                // AccArrowBounds is relative to the element, so it is converted to screen
                // coordinates; the base HitTest compares screen points against these Bounds.
                return Reference.RectangleToScreen(Reference.AccArrowBounds);
            }
        }

        /// <inheritdoc/>
        public override string DefaultAction
        {
            get
            {
                if (!Reference.AccCollapsible)
                {
                    throw new COMException("AccessibleObject no more valid", E_FAIL);
                }

                // The label names the action that would happen next: a collapsed element offers
                // "Expand", an expanded one offers "Collapse".
                return Reference.Collapsed ? "Expand" : "Collapse";
            }
        }

        /// <inheritdoc/>
        public override void DoDefaultAction()
        {
            if (!Reference.AccCollapsible)
            {
                throw new COMException("AccessibleObject no more valid", E_FAIL);
            }

            // After this toggle, the next reads of DefaultAction and State reflect the new value.
            Reference.Collapsed = !Reference.Collapsed;
        }

        /// <inheritdoc/>
        public override AccessibleObject HitTest(int x, int y)
        {
            if (!Reference.AccCollapsible)
            {
                throw new COMException("AccessibleObject no more valid", E_FAIL);
            }

            // This class defines no children, so the base returns this button when the point lies
            // inside Bounds and the Invisible flag is not set, otherwise null.
            return base.HitTest(x, y);
        }

        /// <inheritdoc/>
        public override string Name
        {
            get
            {
                if (!Reference.AccCollapsible)
                {
                    throw new COMException("AccessibleObject no more valid", E_FAIL);
                }

                return "ExpandButton";
            }

            // Assigned names are ignored so the name stays fixed.
            set
            {
            }
        }

        /// <inheritdoc/>
        public override AccessibleRole Role
        {
            get
            {
                if (!Reference.AccCollapsible)
                {
                    throw new COMException("AccessibleObject no more valid", E_FAIL);
                }

                return AccessibleRole.PushButton;
            }
        }

        /// <inheritdoc/>
        public override AccessibleStates State
        {
            get
            {
                if (!Reference.AccCollapsible)
                {
                    throw new COMException("AccessibleObject no more valid", E_FAIL);
                }

                // The base state adds Invisible when the parent is invisible and Offscreen when
                // the bounds are outside the visible area.
                AccessibleStates state = base.State;

                if (Reference.Collapsed)
                {
                    // Pressed marks the collapsed state; for example, Collapsed true yields
                    // Pressed plus any inherited flags.
                    state |= AccessibleStates.Pressed;
                }

                return state;
            }
        }
    }
}
