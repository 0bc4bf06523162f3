/*
 * Presents a CollapseArrow to accessibility clients as a push button whose default action toggles
 * its Collapsed flag, but only while the arrow is Active. Its name comes from the arrow, and its
 * parent and position come from the control that hosts the arrow.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View
{
    internal class CollapseArrowAccessibleObject : AccessibleObject
    {
        private readonly CollapseArrow m_CollapseArrow;

        public CollapseArrowAccessibleObject(CollapseArrow collapseArrow)
        {
            m_CollapseArrow = collapseArrow;
        }

        /// <summary>
        /// An inactive arrow is left unchanged, so the action reported as "NotActive" really does
        /// nothing.
        /// </summary>
        public override void DoDefaultAction()
        {
            if (m_CollapseArrow.Active)
            {
                m_CollapseArrow.Collapsed = !m_CollapseArrow.Collapsed;
            }
        }

        public override string DefaultAction
        {
            get
            {
                if (m_CollapseArrow.Active)
                {
                    // Names the action a toggle would perform, so a collapsed arrow reports
                    // "Expand".
                    return m_CollapseArrow.Collapsed ? "Expand" : "Collapse";
                }
                else
                {
                    return "NotActive";
                }
            }
        }

        public override string Name
        {
            get
            {
                return m_CollapseArrow.Name;
            }
            // Assigned names are discarded, so Name always reflects the arrow.
            set
            {
            }
        }

        public override AccessibleObject Parent
        {
            get { return m_CollapseArrow.Parent.AccessibilityObject; }
        }

        /// <summary>
        /// Adjust the bounds to increase the clickable area
        /// </summary>
        public override Rectangle Bounds
        {
            // Sits at the parent's accessible origin, not the arrow's own offset, and a 10x10
            // arrow yields a 14x14 rectangle.
            get { return new Rectangle(m_CollapseArrow.Parent.AccessibilityObject.Bounds.X, m_CollapseArrow.Parent.AccessibilityObject.Bounds.Y, m_CollapseArrow.Bounds.Width + 4, m_CollapseArrow.Bounds.Height + 4); }
        }

        public override AccessibleRole Role
        {
            get
            {
                return AccessibleRole.PushButton;
            }
        }
    }
}
