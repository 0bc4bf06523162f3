using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    // Summary:
    //     Represents an HSL color.
    public class Hsl
    {
        private float hue;
        private float saturation;
        private float lightness;

        // Summary:
        //     Initializes a new instance of the Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.Hsl
        //     class.
        //
        // Parameters:
        //   hue:
        //     The hue in degrees.
        //
        //   saturation:
        //     The saturation percentage.
        //
        //   lightness:
        //     The lightness percentage.
        public Hsl(float hue = 0, float saturation = 0, float lightness = 0)
        {
            // Each setter validates on its own, so an out-of-range argument throws from the
            // constructor and leaves no instance.
            Hue = hue;
            Saturation = saturation;
            Lightness = lightness;
        }

        //
        // Summary:
        //     Gets or sets the hue in degrees.
        public float Hue
        {
            get { return this.hue; }
            set
            {
                // Valid hue is the closed range 0 to 360; both ends are accepted, so 360 and 0 are
                // stored as distinct values.
                if (value < 0)
                    throw new ArgumentException(new MultiLanguageString("HUE_CANNOT_LESS_THAN_0", typeof(Hsl)).ToString(), "Hue");

                if (value > 360)
                    throw new ArgumentException(new MultiLanguageString("HUE_CANNOT_GREATER_THAN_360", typeof(Hsl)).ToString(), "Hue");

                SetField(ref this.hue, value);
            }
        }
        //
        // Summary:
        //     Gets or sets the saturation percentage.
        public float Saturation
        {
            get { return this.saturation; }
            set
            {
                // Saturation is a percentage from 0 to 100 inclusive, not a 0 to 1 fraction; 0.5
                // means half a percent.
                if (value < 0)
                    throw new ArgumentException(new MultiLanguageString("SATURATION_CANNOT_LESS_THAN_0", typeof(Hsl)).ToString(), "Saturation");

                if (value > 100)
                    throw new ArgumentException(new MultiLanguageString("SATURATION_CANNOT_GREATER_THAN_100", typeof(Hsl)).ToString(), "Saturation");

                SetField(ref this.saturation, value);
            }
        }
        //
        // Summary:
        //     Gets or sets the lightness percentage.
        public float Lightness
        {
            get { return this.lightness; }
            set
            {
                // Lightness uses the same 0 to 100 inclusive percentage range as saturation.
                if (value < 0)
                    throw new ArgumentException(new MultiLanguageString("LIGHTNESS_CANNOT_LESS_THAN_0", typeof(Hsl)).ToString(), "Lightness");

                if (value > 100)
                    throw new ArgumentException(new MultiLanguageString("LIGHTNESS_CANNOT_GREATER_THAN_100", typeof(Hsl)).ToString(), "Lightness");

                SetField(ref this.lightness, value);
            }
        }

        // Summary:
        //     Returns a text representation of this HSL color.
        //
        // Returns:
        //     A System.String with the hue, saturation and lightness.
        public override string ToString()
        {
            return $"HSL(Hue={Hue}, Saturation={Saturation}, Lightness={Lightness})";
        }

        /// <summary>
        /// Stores the value only when it differs from the current one and reports whether a change
        /// happened; the setters ignore the result.
        /// </summary>
        protected bool SetField<T>(ref T field, T value)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;
            field = value;
            return true;
        }
    } ;

    /// <summary>
    /// Property grid editor that paints a color swatch beside the value and uses a drop-down form
    /// as its editing control.
    /// </summary>
    public class ColorEditor : HmiUITypeEditor
    {

        public ColorEditor() { }

        protected override Base.IHmiUITypeEditorControl CreateEditorControl()
        {
            // The drop-down is the solid color picker, as UIColorEditor shows it without a context.
            return new ColorPickerDropDown(null, null, ColorDialogType.Solid, null, null);
        }

        /// <summary>
        /// Returning true makes the property grid call PaintValue to draw the swatch.
        /// </summary>
        public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return true;
        }


        public override void PaintValue(System.Drawing.Design.PaintValueEventArgs pe)
        {
            // White is the fallback swatch when the value is not a Color, so painting never throws
            // on a bad cast.
            Color olor = Color.White;
            try
            {
                // A null value lands in the second catch, because unboxing null to a struct throws
                // NullReferenceException.
                olor = (Color)pe.Value;
            }
            catch (InvalidCastException castEx)
            {
                ErrorService.AddMessageToLogFile(this, castEx);
            }
            catch (NullReferenceException nullEx)
            {
                ErrorService.AddMessageToLogFile(this, nullEx);
            }

            using (SolidBrush brush = new SolidBrush(olor))
            {
                // Fills the bounds passed in.
                pe.Graphics.FillRectangle(brush, pe.Bounds);
            }
        }

    }
}
