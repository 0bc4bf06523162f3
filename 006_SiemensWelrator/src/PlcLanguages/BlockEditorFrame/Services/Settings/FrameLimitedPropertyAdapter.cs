using System;
using System.Collections;
using System.ComponentModel;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Settings {
    /// <summary>
    /// Adapter for properties that can be limited
    /// </summary>
    public class FrameLimitedPropertyAdapter : FramePropertyAdapter {

        #region Properties
        /// <summary>
        /// Gets or sets the minimum value
        /// </summary>
        public int Minimum { get; set; }
        /// <summary>
        /// Gets or sets the maximum value
        /// </summary>
        public int Maximum { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor taking a property name, a collection of standard values and a minimum value
        /// </summary>
        /// <param name="propertyname">Name of the property</param>
        /// <param name="standardvalues">Collection of standard values</param>
        /// <param name="min">Minimum value</param>
        public FrameLimitedPropertyAdapter(string propertyname, ICollection standardvalues, int min)
            : base(propertyname, new PropertyInt32Converter(standardvalues)) {
            // Only a lower bound; with Maximum at Int32.MaxValue the upper clamp can never
            // trigger.
            Minimum = min;
            Maximum = Int32.MaxValue;
        }

        /// <summary>
        /// Constructor taking a property name, a collection of standard values and a minimum and maximum value
        /// </summary>
        /// <param name="propertyname">Name of the property</param>
        /// <param name="standardvalues">Collection of standard values</param>
        /// <param name="min">Minimum value</param>
        /// <param name="max">Maximum value</param>
        public FrameLimitedPropertyAdapter(string propertyname, ICollection standardvalues, int min, int max)
            : base(propertyname, new PropertyInt32Converter(standardvalues)) {
            // Minimum is checked before Maximum, so if min > max, a value below min becomes min.
            Minimum = min;
            Maximum = max;
        }

        /// <summary>
        /// Constructor taking a property name, a typeconverter and a minimum value
        /// </summary>
        /// <param name="propertyname">Name of the property</param>
        /// <param name="converter">Type converter</param>
        /// <param name="min">Minimum value</param>
        public FrameLimitedPropertyAdapter(string propertyname, Int32Converter converter, int min)
            : base(propertyname, converter) {
            Minimum = min;
            Maximum = Int32.MaxValue;
        }

        /// <summary>
        /// Constructor taking a property name, a typeconverter and a minimum and maximum value
        /// </summary>
        /// <param name="propertyname">Name of the property</param>
        /// <param name="converter">Type converter</param>
        /// <param name="min">Minimum value</param>
        /// <param name="max">Maximum value</param>
        public FrameLimitedPropertyAdapter(string propertyname, Int32Converter converter, int min, int max)
            : base(propertyname, converter) {
            Minimum = min;
            Maximum = max;
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Gets the type of the property
        /// </summary>
        public override Type PropertyType {
            // Always int, whatever converter is passed, unlike the base class, which checks for
            // StringConverter.
            get {
                return typeof(int);
            }
        }

        /// <summary>
        /// Gets or sets the value of the property and enforces that the boundary values are not exceeded
        /// </summary>
        public override object PropertyValue {
            get {
                return base.PropertyValue;
            }
            set {
                if(value == null) {
                    throw new ArgumentNullException("value");
                }

                // Parsing uses Int32.Parse on the text, so "50%", non-numeric text or values
                // beyond int range throw before any clamping. With Minimum 10 and Maximum 400: "5"
                // becomes 10, "500" becomes 400, and "50" is passed on unchanged.
                int intval = Int32.Parse(value.ToString());
                if(intval < Minimum) {
                    value = Minimum;
                } else if(intval > Maximum) {
                    value = Maximum;
                }
                // A clamped value arrives here as a boxed int; an in-range value keeps its
                // original object, and the base setter converts either one.
                base.PropertyValue = value;
            }
        }

        #endregion
    }
}
