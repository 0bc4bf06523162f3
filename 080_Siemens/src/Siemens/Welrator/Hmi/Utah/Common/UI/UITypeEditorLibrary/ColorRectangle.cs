using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using Siemens.Welrator.Hmi.Utah.Common.ColorParser;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    /// <summary>
    /// Represents a rectangle that draws a user-specified color.
    /// </summary>
    public class ColorRectangle
    {

        #region Public Methods

        /// <summary>
        /// Initializes a new instance of the ColorRectangle class.
        /// </summary>
        /// <param name="color">The Color to draw.</param>
        /// <param name="unsorted_index">The position of the color before sorting.</param>
        public ColorRectangle(Color color, int unsorted_index)
        {
            Color = color;
            // Squared distance from black in RGB, with alpha ignored. It ranges from 0 to 3 * 255
            // * 255 = 195075. Pure red (255,0,0) gives 65025 and mid gray (128,128,128) gives
            // 49152, so red sorts after that gray.
            this.distance = color.R * color.R + color.B * color.B + color.G * color.G;
            this.unsorted_index = unsorted_index;
            this.borderStyle = Border3DStyle.Flat;
            this.rectangleSize = ColorRectangle.defaultRectangleSize;
        }

        #endregion

        #region Constants

        /// <summary>
        /// Size is a struct, so each instance gets its own copy of this default.
        /// </summary>
        internal static readonly Size defaultRectangleSize = new Size(16,16);

        #endregion

        #region Fields

        private int unsorted_index;
        private long distance; // used to index for distance comparer
        private Color color;
        private Border3DStyle borderStyle;
        private Size rectangleSize;
        private Rectangle rectangle;


        #endregion

        #region Comparer Classes

        /// <summary>
        /// Implements the IComparer interface to provide a the method used to compare this ColorRectangle to another
        /// by Distance (R * R + G * G + B * B).
        /// </summary>
        private class DistanceComparer : IComparer
        {
            public int Compare(Object a, Object b)
            {
                // Array.Sort passes in the array elements, so anything other than a ColorRectangle
                // throws InvalidCastException here.
                ColorRectangle colorRectangleA = (ColorRectangle)a;
                ColorRectangle colorRectangleB = (ColorRectangle)b;

                return colorRectangleA.distance.CompareTo(colorRectangleB.distance);
            }
        }

        /// <summary>
        /// Implements the IComparer interface to provide a the method used to compare this ColorRectangle to another
        /// by Name.
        /// </summary>
        private class NameComparer : IComparer
        {
            public int Compare(Object a, Object b)
            {
                ColorRectangle colorRectangleA = (ColorRectangle)a;
                ColorRectangle colorRectangleB = (ColorRectangle)b;

                // string.CompareTo compares using the current culture. A color not created from a
                // name has a hexadecimal ARGB string as its Name, so it sorts among the names by
                // its digits.
                return colorRectangleA.Color.Name.CompareTo(colorRectangleB.Color.Name);
            }
        }

        /// <summary>
        /// Implements the IComparer interface to provide a the method used to compare this ColorRectangle to another
        /// by Saturation.
        /// </summary>
        private class SaturationComparer : IComparer
        {
            public int Compare(Object a, Object b)
            {

                ColorRectangle colorRectangleA = (ColorRectangle)a;
                ColorRectangle colorRectangleB = (ColorRectangle)b;

                System.Drawing.Color saturationColorRectangleA = colorRectangleA.Color;
                float saturationA = saturationColorRectangleA.GetSaturation();
                // GetSaturation returns 0 to 1 in HSL terms. All grays score 0, and Array.Sort is
                // not stable, so their relative order after sorting is not fixed.
                return saturationA.CompareTo(colorRectangleB.Color.GetSaturation());
            }
        }

        /// <summary>
        /// Implements the IComparer interface to provide a the method used to compare this ColorRectangle to another
        /// by Hue.
        /// </summary>
        private class HueComparer : IComparer
        {
            public int Compare(Object a, Object b)
            {
                ColorRectangle colorRectangleA = (ColorRectangle)a;
                ColorRectangle colorRectangleB = (ColorRectangle)b;

                System.Drawing.Color hueColorRectangleA = colorRectangleA.Color;

                float hueA = hueColorRectangleA.GetHue();
                // GetHue returns degrees from 0 up to 360. Grays return 0, so they sort among the
                // reds.
                return hueA.CompareTo(colorRectangleB.Color.GetHue());
            }
        }

        /// <summary>
        /// Implements the IComparer interface to provide a the method used to compare this ColorRectangle to another
        /// by Brightness.
        /// </summary>
        private class BrightnessComparer : IComparer
        {
            public int Compare(Object a, Object b)
            {
                ColorRectangle colorRectangleA = (ColorRectangle)a;
                ColorRectangle colorRectangleB = (ColorRectangle)b;

                System.Drawing.Color brightnessColorRectangleA = colorRectangleA.Color;

                float brightnessA = brightnessColorRectangleA.GetBrightness();
                // GetBrightness is HSL lightness, (max + min) / 2 in the range 0 to 1. Pure red
                // gives 0.5 and white gives 1.
                return brightnessA.CompareTo(colorRectangleB.Color.GetBrightness());
            }
        }

        private class UnsortedComparer : IComparer
        {
            public int Compare(Object a, Object b)
            {
                ColorRectangle colorRectangleA = (ColorRectangle)a;
                ColorRectangle colorRectangleB = (ColorRectangle)b;

                // Indexes are unique within one list built by the factory methods, so this order
                // has no ties.
                return colorRectangleA.unsorted_index.CompareTo(colorRectangleB.unsorted_index);
            }
        }

        #endregion

        #region Comparer Methods

        /// <summary>
        /// Returns an implementation of the IComparer interface that compares ColorRectangle objects by distance.
        /// </summary>
        public static IComparer CompareColorDistance()
        {
            return (IComparer)new DistanceComparer();
        }

        /// <summary>
        /// Returns an implementation of the IComparer interface that compares ColorRectangle objects by Color name(the text 
        /// that would be displayed in the property grid for that Color).
        /// </summary>
        public static IComparer CompareColorName()
        {
            return (IComparer)new NameComparer();
        }

        /// <summary>
        /// Returns an implementation of the IComparer interface that compares ColorRectangle objects by 
        /// the Color's saturation.
        /// </summary>
        public static IComparer CompareColorSaturation()
        {
            return (IComparer)new SaturationComparer();
        }

        /// <summary>
        /// Returns an implementation of the IComparer interface that compares ColorRectangle objects by 
        /// the Color's Hue.
        /// </summary>
        public static IComparer CompareColorHue()
        {
            return (IComparer)new HueComparer();
        }

        /// <summary>
        /// Returns an implementation of the IComparer interface that compares ColorRectangle objects by 
        /// the Color's Brightness.
        /// </summary>
        public static IComparer CompareColorBrightness()
        {
            return (IComparer)new BrightnessComparer();
        }

        /// <summary>
        /// Returns an implementation of the IComparer interface that compares ColorRectangle objects by 
        /// their original, unsorted position.
        /// </summary>
        public static IComparer CompareUnsorted()
        {
            return (IComparer)new UnsortedComparer();
        }

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Duplicate colors are kept, each with its own index. An empty input returns an empty
        /// array.
        /// </summary>
        public static ColorRectangle[] GetCustomColorRectangles(Color[] customColors, ColorSortOrder colorSortOrder)
        {
            ColorRectangle[] sortedColorRectangles = new ColorRectangle[customColors.Length];

            //-------------------------------------------------------------------------------------------------------------------------
            // copy ColorRectangles over to an array
            //-------------------------------------------------------------------------------------------------------------------------
            for (int i = 0; i < customColors.Length; i++)
            {
                sortedColorRectangles[i] = new ColorRectangle(customColors[i], i);
            }

            //-------------------------------------------------------------------------------------------------------------------------
            // Sort the colors by the sortType
            //-------------------------------------------------------------------------------------------------------------------------
            ColorRectangle.SortColorRectangles(sortedColorRectangles, colorSortOrder);

            return sortedColorRectangles;
        }

        public static ColorRectangle[] GetColorRectangles(ColorSet colorSet, ColorSortOrder colorSortOrder)
        {

            System.Array colorNamesA;
            // Enum.GetValues returns the values in ascending numeric order, which fixes the build
            // order used by Unsorted.
            colorNamesA = Enum.GetValues(typeof(KnownColor));
            // The counting pass and the filling pass must use the same filter. Otherwise the array
            // is too short and throws IndexOutOfRangeException, or it ends in null entries. A
            // ColorSet other than Web or System yields an empty array.
            int numberOfColorsToLoad = 0;
            switch (colorSet)
            {
                case ColorSet.Web:
                    foreach (KnownColor knownColor in colorNamesA)
                    {
                        Color color = Color.FromKnownColor(knownColor);
                        // Transparent has alpha 0 and would draw as an invisible swatch.
                        if (!color.IsSystemColor)
                            if (color.A > 0)// ignore full transparent color
                                numberOfColorsToLoad++;
                    }
                    break;
                case ColorSet.System:
                    foreach (KnownColor knownColor in colorNamesA)
                    {
                        Color color = Color.FromKnownColor(knownColor);
                        if (color.IsSystemColor)
                            if (color.A > 0)// ignore full transparent color
                                numberOfColorsToLoad++;
                    }
                    break;
            }

            ColorRectangle[] sortedColorRectangles = new ColorRectangle[numberOfColorsToLoad];
            int counter = 0;

            //-------------------------------------------------------------------------------------------------------------------------
            // get all Color values for the user-specified colors
            //-------------------------------------------------------------------------------------------------------------------------
            switch (colorSet)
            {
                case ColorSet.Web:
                    foreach (KnownColor knownColor in colorNamesA)
                    {
                        Color color = Color.FromKnownColor(knownColor);
                        if (!color.IsSystemColor)
                        {
                            if (color.A > 0)// ignore full transparent color
                            {
                                // The index is the position among the loaded colors, not the
                                // KnownColor value, so Unsorted restores enumeration order.
                                sortedColorRectangles[counter] = new ColorRectangle(color, counter);
                                counter++;
                            }
                        }
                    }
                    break;
                case ColorSet.System:
                    foreach (KnownColor knownColor in colorNamesA)
                    {
                        Color color = Color.FromKnownColor(knownColor);
                        if (color.IsSystemColor)
                        {
                            if (color.A > 0)// ignore full transparent color
                            {
                                sortedColorRectangles[counter] = new ColorRectangle(color, counter);
                                counter++;
                            }
                        }
                    }
                    break;
            }


            //-------------------------------------------------------------------------------------------------------------------------
            // Sort the colors by the sortType
            //-------------------------------------------------------------------------------------------------------------------------
            SortColorRectangles(sortedColorRectangles, colorSortOrder);

            return sortedColorRectangles;
        }

        public static void SortColorRectangles(ColorRectangle[] colorRectangles, ColorSortOrder colorSortOrder)
        {
            // Any other sort order leaves the array in build order.
            switch (colorSortOrder)
            {
                case ColorSortOrder.Brightness:
                    // Sorting happens in place, so the caller's array is reordered.
                    Array.Sort(colorRectangles, CompareColorBrightness());
                    break;
                case ColorSortOrder.Distance:
                    Array.Sort(colorRectangles, CompareColorDistance());
                    break;
                case ColorSortOrder.Hue:
                    Array.Sort(colorRectangles, CompareColorHue());
                    break;
                case ColorSortOrder.Name:
                    Array.Sort(colorRectangles, CompareColorName());
                    break;
                case ColorSortOrder.Saturation:
                    Array.Sort(colorRectangles, CompareColorSaturation());
                    break;
                case ColorSortOrder.Unsorted:
                    Array.Sort(colorRectangles, CompareUnsorted());
                    break;
            }
        }

        #endregion

        #region Public Methods

        public void DrawColorRectangle(Graphics g, bool enabled, bool selected, bool pickColor)
        {
            SolidBrush backBrush = new SolidBrush(this.Color);

            Rectangle innerRectangle;

            // A disabled swatch only has its style reset to Flat and paints nothing.
            if (enabled == false)
            {
                this.borderStyle = Border3DStyle.Flat;
                backBrush.Dispose();
                return;
            }
            else
            {
                // pickColor takes precedence over selected when both are true.
                if (pickColor)
                {
                    this.borderStyle = Border3DStyle.Sunken;
                }
                else if (selected)
                {
                    this.borderStyle = Border3DStyle.Raised;
                }
                else
                {
                    this.borderStyle = Border3DStyle.Flat;
                }
            }

            // Rectangle must be set before drawing, since RectangleSize plays no part here.
            // Rectangle is a struct, so only this copy is inflated and the stored bounds stay
            // unchanged.
            innerRectangle = this.Rectangle;
            // The first inset places the 3D border inside the bounds, and the second inset keeps
            // the fill from painting over it. With 16x16 bounds and a 1x1 border size, the border
            // is drawn on 14x14 and the color fills 12x12.
            innerRectangle.Inflate(-SystemInformation.BorderSize.Width, -SystemInformation.BorderSize.Height);
            ControlPaint.DrawBorder3D(g, innerRectangle, this.borderStyle);
            innerRectangle.Inflate(-SystemInformation.BorderSize.Width, -SystemInformation.BorderSize.Height);
            g.FillRectangle(backBrush, innerRectangle);
            backBrush.Dispose();
            backBrush = null;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a Border3DStyle that represents the display style for this ColorRectangle.
        /// </summary>
        public Border3DStyle BorderStyle
        {
            get
            {
                return this.borderStyle;
            }
            set
            {
                this.borderStyle = value;
            }
        }

        /// <summary>
        /// Gets or sets a Color that represents the rectangle color of this ColorRectangle.
        /// </summary>
        public Color Color
        {
            get
            {
                return this.color;
            }
            set
            {
                this.color = value;
            }
        }

        /// <summary>
        /// Gets or sets the coordinates of this rectangle.
        /// </summary>
        public Rectangle Rectangle
        {
            get
            {
                return this.rectangle;
            }
            set
            {
                this.rectangle = value;
            }
        }

        /// <summary>
        /// Gets or sets the dimensions of the picture, or square of color, displayed next to the text in the property grid.
        /// </summary>
        public Size RectangleSize
        {
            get
            {
                return this.rectangleSize;
            }
            set
            {
                this.rectangleSize = value;
            }
        }

        #endregion

    }
}
