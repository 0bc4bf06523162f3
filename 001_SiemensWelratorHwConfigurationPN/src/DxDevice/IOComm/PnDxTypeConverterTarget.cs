/*
 * Converts DX partner values for a grid cell in both directions. Toward string, a config object
 * shows its name and any other value uses its own ToString; text typed in comes back as the same
 * string. The facade passed in is only stored and exposed.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.IOComm
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;

    /// <summary>
    /// Shows the partner of a DX cell (a device item, or an entry of the partner list) by its name; text typed
    /// into the cell stays text.
    /// </summary>
    internal class PnDxTypeConverterTarget : TypeConverter
    {
        public PnDxTypeConverterTarget(IHwcnBasicsFacade hwcnBasicsFacade)
        {
            HwcnBasicsFacade = hwcnBasicsFacade;
        }

        public IHwcnBasicsFacade HwcnBasicsFacade { get; }

        /// <summary>
        /// String is added to whatever targets the base converter already supports.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) => destinationType == typeof(string) || base.CanConvertTo(context, destinationType);

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                switch (value)
                {
                    // A null value shows as an empty cell, not as an error.
                    case null:
                        return string.Empty;
                    // Config objects are matched before the general case, so they show their name
                    // rather than their type's ToString.
                    case IConfigObject configObject:
                        return AttributeUtilities.GetName(configObject);
                    default:
                        // Other values, such as a partner list entry, show their own ToString.
                        return value.ToString();
                }
            }
            // Non-string targets fall back to the base converter.
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// A string is handed back unchanged and nothing is looked up from it; other source types
        /// go to the base converter.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) => value is string ? value : base.ConvertFrom(context, culture, value);
    }
}
