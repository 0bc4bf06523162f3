/*
 * Adjusts WinForms controls after layout. It walks a control collection depth-first and picks an
 * adjustment by each control's exact runtime type. The controls library's Label is shifted down 2
 * pixels or widened by 5 depending on its alignment, its LinkLabel is shifted left 1 pixel, and a
 * PictureBox gets an accessible name copied from its Name. The offsets are added to the current
 * values, so applying twice doubles them.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.UI.Controls;
using Label = Siemens.Automation.UI.Controls.Label;
using LinkLabel = Siemens.Automation.UI.Controls.LinkLabel;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    public static class UIHelper
    {
        public static void ApplyFix(Control.ControlCollection controls)
        {
            if (controls == null)
            {
                return;
            }

            // Handles each control before its children, recursing through every nesting level.
            foreach (Control control in controls)
            {
                ApplyFix(control);

                ApplyFix(control.Controls);
            }
        }

        public static void ApplyFix(Control control)
        {
            if (control == null)
            {
                return;
            }

            // Currently there are just a few fixes needed.
            // If there are more fixes needed in the future the code has be refactored e.g. by using the chain of responsibility pattern.

            var controlType = control.GetType();
            // Exact type comparison: subclasses are not matched, and Label here is the aliased
            // controls-library type.
            if (controlType == typeof(Label))
            {
                var alignment = ((System.Windows.Forms.Label) control).TextAlign;
                // Centre-aligned labels fall through every case and stay unchanged.
                switch (alignment)
                {
                    case ContentAlignment.TopLeft:
                    case ContentAlignment.MiddleLeft:
                    case ContentAlignment.BottomLeft:
                        // Moves the label down, e.g. a Location of (10,20) becomes (10,22).
                        ApplyLocationFix(control, s_LabelLeftFix);
                        break;
                    case ContentAlignment.TopRight:
                    case ContentAlignment.MiddleRight:
                    case ContentAlignment.BottomRight:
                        // Widens the label, e.g. a Size of (100,20) becomes (105,20).
                        ApplySizeFix(control, s_LabelRightFix);
                        break;
                }
            }
            else if (controlType == typeof(LinkLabel))
            {
                // Moves the link label left, e.g. (10,20) becomes (9,20).
                ApplyLocationFix(control, s_LinkLabelFix);
            }
            else if (controlType == typeof(System.Windows.Forms.PictureBox))
            {
                ApplyAccessibilityFix(control);
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        static void ApplyLocationFix(Control control, Size fix)
        {
            control.Location = Point.Add(control.Location, fix);
        }

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        static void ApplySizeFix(Control control, Size fix)
        {
            control.Size = Size.Add(control.Size, fix);
        }

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        static void ApplyAccessibilityFix(Control control)
        {
            control.AccessibleName = control.Name;
        }
        
        /// <summary>
        /// Offsets added to Location or Size by the methods above.
        /// </summary>
        static readonly Size s_LabelLeftFix = new Size(0, 2);
        static readonly Size s_LabelRightFix = new Size(5, 0);
        static readonly Size s_LinkLabelFix = new Size(-1, 0);
    }
}
