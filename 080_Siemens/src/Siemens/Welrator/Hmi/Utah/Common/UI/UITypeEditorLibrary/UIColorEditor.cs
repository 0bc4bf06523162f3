using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    /// <summary>
    /// UITypeEditor for GDI+ Color objects consistent with the Microsoft Word 2000 color picker. 
    /// </summary>
    public class UIColorEditor : HmiUITypeEditor
    {
        /// <summary>
        /// Retrieves an indication if the value can be paint.
        /// </summary>
        /// <param name="context">The context.</param>
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        /// <summary>
        /// PaintValue
        /// </summary>
        /// <param name="e">PaintValueEventArgs</param>
        public override void PaintValue(PaintValueEventArgs e)
        {
            Color c = Color.White;
            Graphics graphics = e.Graphics;

            // A null value paints nothing, leaving the swatch area blank instead of white.
            if (e.Value == null)
            {
                return;
            }

            if (e.Value.GetType() == typeof(Color))
            {
                c = (Color)e.Value;
            }
            else
            {
                // Values that are not a Color are painted through their converter; when none can
                // convert, the swatch stays white.
                TypeConverter tc = TypeDescriptor.GetConverter(e.Value);

                if (tc != null && tc.CanConvertTo(typeof(Color)))
                {
                    c = (Color)tc.ConvertTo(typeContext, null, e.Value, typeof(Color));
                }
            }

            using (Brush brush = new SolidBrush(c))
            {
                // The swatch is fixed at 22 by 14 pixels and is clipped to the cell bounds so it
                // never paints outside a smaller cell.
                Rectangle r = new Rectangle(e.Bounds.Location.X, e.Bounds.Location.Y, 22, 14);

                r.Intersect(e.Bounds);

                graphics.FillRectangle(brush, r);
            }
        }

        
        /// <summary>
        /// CTor of the UIColorEditor
        /// </summary>
        public UIColorEditor()
            : base()
        {
        }

        /// <summary>
        /// Creates the control used to edit the value
        /// </summary>
        /// <returns></returns>
        protected override IHmiUITypeEditorControl CreateEditorControl()
        {
            // Without a context there is no property name to pass, so the picker is built with no
            // Utah context and no names.
            if(typeContext == null)
            {
                return new ColorPickerDropDown(null, null, ColorDialogType.Solid, null, null);
            }

            return new ColorPickerDropDown(UtahContext, null, ColorDialogType.Solid,
                typeContext.PropertyDescriptor.Name, typeContext.PropertyDescriptor.Name);
        }

        /// <summary>
        /// Is called if the value of the close dropdown editor was selected.
        /// Here the values of the property will be updated and Terminate of the UITypeControl will be called.
        /// </summary>
        public override void OnEditTerminated(object sender)
        {
            UITypeControl.UITypeControl control = sender as UITypeControl.UITypeControl;
            Debug.Assert(control != null, "UITypeControl is no member of the sender");

            if (control != null)
            {
                ColorPickerDropDown picker = this.EditorControl as ColorPickerDropDown;
                Debug.Assert(picker != null, "EditorControl is no ColorPicker");

                if (picker != null)
                {
                    // editing is only enabled for simple solid colors
                    control.EditEnabled = picker.ComplexColor.IsSimpleColor && picker.ComplexColor.SimpleColor.IsSolidColor;
                }
            }
            // The base call runs last so the edit-enabled state is already set when the value is
            // written back.
            base.OnEditTerminated(sender);
        }
    }
}
