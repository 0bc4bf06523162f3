/*
 * Lets a uint communication mode be converted from text. Strings are accepted as a source type and
 * parsed as unsigned integers. Null input converts to null, and anything that does not parse is
 * passed on to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.Openness.PropertyAdapters.TypeConverters
{
    /// <summary>
    /// Converter class for CommunicationMode 
    /// <para>CommunicationMode is type of uint. Because of that a custom converter is defined 
    /// so that the converter checks uint for null conversion</para>
    /// </summary>
    public class OmsCommunicationModeTypeConverter : TypeConverter
    {
        #region TypeConverter Methods

        /// <inheritDoc />
        [SuppressMessage(
            "Microsoft.Design",
            "CA1062:Validate arguments of public methods",
            MessageId = "1",
            Justification = "sourceType has been checked in if condition")]
        public override bool CanConvertFrom(ITypeDescriptorContext? context, Type? sourceType)
        {
            if (sourceType == null)
            {
                return false;
            }

            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        /// <inheritDoc />
        public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object? value)
        {
            if (value == null)
            {
                return null;
            }

            // The as cast turns non-string input into null, which TryParse rejects; "-1", "abc"
            // and any number above uint.MaxValue are rejected too, while "3" returns 3u. The
            // culture argument is used only on the base path.
            if (uint.TryParse(value as string, out var result))
            {
                return result;
            }
            return base.ConvertFrom(context, culture, value);
        }

        #endregion

    }
}
