/*
 * Property-grid editor for ComplexColor values. PaintValue draws a small swatch in the grid cell
 * over a white background: a solid fill for a simple color, or a linear gradient built from the
 * value's gradient stops. CreateEditorControl builds a ColorPickerDropDown and chooses its dialog
 * type from a ComplexColorTypeAttribute on the edited property, if one is present.
 * OnEditTerminated then enables in-place editing of the grid control only while the chosen color
 * is a simple, solid one. The typeContext, UtahContext and EditorControl members it reads are
 * inherited from HmiUITypeEditor.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;

using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using System.Linq;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    /// <summary>
    /// UITypeEditor for GDI+ Color objects consistent with the Microsoft Word 2000 color picker. 
    /// </summary>
    public class UIComplexColorEditor : HmiUITypeEditor
    {

        /// <summary>
        /// Retrieves an indication if the value can be paint.
        /// </summary>
        /// <param name="context">The context.</param>
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            // Returning true makes the grid reserve room for the swatch and call PaintValue for
            // every value.
            return true;
        }
        /// <summary>
        /// Paint the value.
        /// </summary>
        /// <param name="e">The <see cref="PaintValueEventArgs"/> instance containing the event data.</param>
        public override void PaintValue(PaintValueEventArgs e)
        {
            // A white simple color is the fallback, so a value that neither is nor converts to a
            // ComplexColor still gets a white swatch.
            ComplexColor complexColor = new ComplexColor(new SimpleColor(Color.White));
            Graphics graphics = e.Graphics;

            if (e.Value == null)
            {
                return;
            }

            // A value that already is a ComplexColor is used directly; any other value goes
            // through its TypeConverter.
            if ((ComplexColor)(e.Value as ComplexColor) != null)
            {
                complexColor = (ComplexColor)(e.Value as ComplexColor);
            }
            else
            {
                TypeConverter tc = TypeDescriptor.GetConverter(e.Value);

                // If the converter cannot produce a ComplexColor, the white default is kept.
                if (tc.CanConvertTo(typeof(ComplexColor)))
                {
                    complexColor = (ComplexColor)tc.ConvertTo(typeContext, null, e.Value, typeof(ComplexColor));
                }
            }

            // A converter may return null, and in that case nothing is painted.
            if (complexColor == null)
            {
                return;
            }

            if (complexColor.IsSimpleColor)
            {
                using (Brush simpleColorBrush = new SolidBrush(complexColor.SimpleColor.ColorValue))
                {
                    // The swatch is 22x14 pixels at the cell's top-left. Intersect clips it to the
                    // cell, so bounds of 20x12 give a 20x12 swatch.
                    Rectangle r = new Rectangle(e.Bounds.Location.X, e.Bounds.Location.Y, 22, 14);

                    r.Intersect(e.Bounds);

                    // Painting white first means a semi-transparent color is shown blended with
                    // white rather than with the grid background.
                    graphics.FillRectangle(Brushes.White, r);
                    graphics.FillRectangle(simpleColorBrush, r);
                }
            }
            else
            {
                // The ColorBlend carries the stop colors and their positions for the gradient
                // brush.
                ColorBlend colorBlend = complexColor.GradientColor.ToColorBlend();
                Rectangle r = new Rectangle(e.Bounds.Location.X, e.Bounds.Location.Y, 22, 14);

                LinearGradientMode gradientMode;
                // Only Horizontal maps to a horizontal brush; every other orientation is painted
                // vertically.
                if (complexColor.GradientColor.GradientOrientation == GradientOrientation.Horizontal)
                {
                    gradientMode = LinearGradientMode.Horizontal;
                }
                else
                {
                    gradientMode = LinearGradientMode.Vertical;
                }

                // The brush is first built from the first and last blend colors, and then
                // InterpolationColors replaces those with the full list of stops.
                using (LinearGradientBrush gradientBrush = new LinearGradientBrush(
                    r, colorBlend.Colors[0], colorBlend.Colors[colorBlend.Colors.Length - 1], gradientMode))
                {
                    gradientBrush.InterpolationColors = colorBlend;

                    graphics.FillRectangle(Brushes.White, r);
                    graphics.FillRectangle(gradientBrush, r);
                }
            }
        }

        /// <summary>
        /// Creates the control used to edit the value
        /// </summary>
        /// <returns></returns>
        protected override IHmiUITypeEditorControl CreateEditorControl()
        {
            // Solid is used when there is no context or when the property has no
            // ComplexColorTypeAttribute.
            ColorDialogType colorDialogType = ColorDialogType.Solid;
            if (typeContext == null)
            {
                // Without a context there is no property descriptor, so neither the UtahContext
                // nor a property name is passed.
                return new ColorPickerDropDown(null, null, colorDialogType, null, null);
            }

            // Only the first ComplexColorTypeAttribute is used. The null-conditional yields null
            // when the property has none.
            ComplexColorType? complexColorType = typeContext.PropertyDescriptor.Attributes
                                .OfType<ComplexColorTypeAttribute>()
                                .FirstOrDefault()?.ComplexColorType;

            if(complexColorType != null)
            {
                // NonTransparent selects the Transparent dialog, NonGradient selects the Gradient
                // dialog, and any other value selects Solid.
                switch(complexColorType.Value)
                {
                    case ComplexColorType.NonTransparent:
                        {
                            colorDialogType = ColorDialogType.Transparent;
                            break;
                        }
                    case ComplexColorType.NonGradient:
                        {
                            colorDialogType = ColorDialogType.Gradient;
                            break;
                        }
                    default:
                        {
                            colorDialogType = ColorDialogType.Solid;
                            break;
                        }
                }
            }

            // The property's name is passed for both string arguments.
            return new ColorPickerDropDown(UtahContext, null, colorDialogType,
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
                // The picker is read back from EditorControl so the color just chosen can be
                // inspected.
                ColorPickerDropDown picker = this.EditorControl as ColorPickerDropDown;
                Debug.Assert(picker != null, "EditorControl is no ColorPicker");

                // A null ComplexColor counts as not simple, which leaves editing disabled.
                if (picker != null)
                {
                    // editing is only enabled for simple solid colors
                    control.EditEnabled = (picker.ComplexColor?.IsSimpleColor ?? false) && picker.ComplexColor?.SimpleColor.IsSolidColor == true;
                }
            }
            // The base call comes after EditEnabled is set, so it already sees the new state of
            // the control.
            base.OnEditTerminated(sender);
        }
    }
}
