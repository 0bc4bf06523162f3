using System;
using System.Drawing;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    ///<summary>Provides mechanisms to handle a HSB (Hue, Saturation, Brightness) colour.</summary>

    public class HSB
    {
        ///<summary>
        ///Gets the H field.
        ///</summary>
        public int H;

        ///<summary>
        ///Gets the S field.
        ///</summary>
        public int S;

        ///<summary>
        ///Gets the B field.
        ///</summary>        
        public int B;

        ///<summary>
        ///Converts from HSB to RGB.
        ///</summary>
        ///<returns>Returns the corresponding RGB color?</returns>

        internal Color toRGB ()
        {
            int r, g, b; //Red, Green, Blue

            //If H and S are zero, R,G and B are Brightness.
            if (this.H == 0 && this.S == 0)
            {
                // This branch sets grey values, but execution carries on into the hue branches
                // below, which overwrite them.
                int brightness = B;
                r = g = b = brightness;
            } // end if

            double v1, v2;
            int hi;
            double bri;

            bri = B;
            // f is the spread between the largest and smallest channel; for B 255 and S 128, f is
            // 128 and v1 is 127.
            double f = bri * S / 255.0;

            v1 = bri - f;

            double hue = this.H;
            // Hue is split into three 120-degree sectors, each led by one channel at full
            // brightness, with the 60-degree halves deciding which of the other two is fixed at
            // the minimum.
            if (H > 300 || H <= 60)
            {
                r = (int) (bri);
                if (H > 300)
                {
                    g = ((int) v1);
                    // Hue above 300 is shifted to a negative offset from 360 so blue falls as hue
                    // nears 360.
                    hue = (hue - 360.0) / 60.0;
                    b = (int) ((hue * f - v1) * -1);
                }
                else
                {
                    b = ((int) v1);
                    hue = hue / 60.0;
                    g = (int) (hue * f + v1);
                }
            }
            else if (H > 60 && H < 180)
            {
                g = (int) bri;
                if (H < 120)
                {
                    b = ((int) v1);
                    // Subtracting 2 measures hue from 120 degrees, the pure green point; below it
                    // the offset is negative and red rises above v1.
                    hue = (hue / 60.0 - 2.0) * f;
                    r = (int) (v1 - hue);
                }
                else
                {
                    r = (int) (v1);
                    hue = (hue / 60.0 - 2.0) * f;
                    b = ((int) (v1 + hue));
                }
            }
            else
            {
                b = (int) bri;
                if (H < 240)
                {
                    r = ((int) v1);
                    // Subtracting 4 measures hue from 240 degrees, the pure blue point, in the
                    // same way as the green sector.
                    hue = (hue / 60.0 - 4.0) * f;
                    g = ((int) (v1 - hue));
                }
                else
                {
                    g = ((int) v1);
                    hue = (hue / 60.0 - 4.0) * f;
                    r = ((int) (v1 + hue));
                }
            } // end if-else

            // FromArgb throws if any channel falls outside 0 to 255, so H, S and B are expected to
            // stay within the ranges the wheel produces.
            return Color.FromArgb (r, g, b);
        } // end toRGB	

        /// <summary>
        /// Converts from RGB to HSB format.
        /// </summary>
        /// <param name="color">RGB colour value to convert.</param>
        /// <returns>HSB Value for colour specified.</returns>
        internal static HSB toHSB (Color color)
        {
            return toHSB ((int) color.R, (int) color.G, (int) color.B);
        }
        internal static HSB toHSB (int r, int g, int b)
        {
            //Holds HSB color
            HSB color = new HSB ();


            //Determine the Saturation and Brightness
            double min = Math.Min (r, Math.Min (g, b));
            double max = Math.Max (r, Math.Max (g, b));
            //Delta RGB value
            double delta = max - min;
            // Brightness is the largest channel, so it ranges 0 to 255.
            color.B = ((int) max);

            //If delta is nearly black, no hue or saturation
            if (delta < 1)
            {
                // With all channels equal the colour is grey, so hue and saturation are both zero.
                color.H = color.S = 0;
            }
            else
            {
                //Determine hue of color
                double hue;
                double sat;

                // delta is at least 1 here, so max is never zero and the division is defined.
                sat = (delta) / max;
                color.S = (int) (sat * 255);


                // Channel comparison picks the sector: red leading gives -1 to 1, green 1 to 3,
                // blue 3 to 5, each later multiplied by 60 degrees.
                if (r == (int) max)
                    hue = (g - b) / delta;

                else if (g == (int) max)
                    hue = 2 + (b - r) / delta;

                else
                    hue = 4 + (r - g) / delta;
                hue *= 60;
                if (hue < 0.0)
                    hue += 360;
                // Hue is kept in 0 to 359 so that 360 and 0 describe the same red.
                if (hue == 360)
                    hue = 0;
                color.H = ((int) hue);


            }

            return color;
        } // end toHSB			

    }
}
