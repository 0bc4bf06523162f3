/*
 * Maps the stored numeric connection state to a bool for a check box and back. Conversions to or
 * from any type other than bool go to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC
{
    /// <summary>
    /// Converts the stored connection state (a number: 0 or 1) to the check box's value (false or
    /// true) and back.
    /// </summary>
    internal class UmcConnectionStateTypeConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(bool) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(bool))
            {
                // Any nonzero number reads as checked: 0 gives false, 1 or 5 give true, and null
                // converts to 0, so false. A negative or non-numeric value makes Convert.ToUInt32
                // throw.
                return Convert.ToUInt32(value, CultureInfo.InvariantCulture) != 0;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(bool) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is bool isChecked)
            {
                // The value goes back as a uint, the type of IUmcDataAccess.UmcConnectionState:
                // true stores 1 and false stores 0. The u suffix boxes a uint, not an int.
                return isChecked ? 1u : 0u;
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
