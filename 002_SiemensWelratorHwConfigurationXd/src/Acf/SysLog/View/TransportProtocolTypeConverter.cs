/*
 * Converts SysLogTransportProtocolTypes to and from values and also accepts raw ints, so a stored
 * integer turns into the enum directly. Other sources, such as a name string, are handled by
 * EnumConverter. The editor offers a closed list of three protocols.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Constant;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.View
{
    /// <summary>
    /// Converts the transport protocol between its enum value, its name and the int the role stores; the
    /// choices offered are the protocols, without None (nothing selected).
    /// </summary>
    internal class TransportProtocolTypeConverter : EnumConverter
    {
        internal TransportProtocolTypeConverter()
            : base(typeof(SysLogTransportProtocolTypes))
        {
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Adds int to what EnumConverter already accepts; without it, ConvertFrom would never
            // be offered an int.
            return sourceType == typeof(int) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is int number)
            {
                // The cast is not checked against the declared members, so any int gives an enum
                // value.
                return (SysLogTransportProtocolTypes)number;
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // True makes the list closed: the editor offers only the standard values, with no free
            // text.
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Choices appear in the order of this array.
            return new StandardValuesCollection(new[]
            {
                SysLogTransportProtocolTypes.TLSServerAndClientAuthentication,
                SysLogTransportProtocolTypes.TLSOnlyServerAuthentication,
                SysLogTransportProtocolTypes.UDP
            });
        }
    }
}
