using System;
using System.ComponentModel;
using System.Globalization;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.UI.Controls.Grid;

using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.UI.Resources;

namespace Siemens.Welrator.Safety.UI.DataBinding
{
    /// <summary>
    /// This converts a FBaseId from FCpu.
    /// </summary>
    public class FBaseIdConverter : TypeConverter
    {
        #region fields

        /// <summary>
        /// When support is given, a value equal to this constant is shown as the BaseId1990
        /// resource text instead of hex digits.
        /// </summary>
        private long m_BaseId1990 = 1990L;

        #endregion fields

        #region construction / destruction

        /// <summary>Initializes a new instance of the <see cref="FBaseIdConverter" /> class.</summary>
        public FBaseIdConverter()
        {
        }

        #endregion construction & destruction

        #region methods

        /// <summary>Returns whether this converter can convert an object of the given source type to the type of this converter, using the specified context.</summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"></see> that provides a format context.</param>
        /// <param name="sourceType">A <see cref="T:System.Type"></see> that represents the type you wish to convert from.</param>
        /// <returns>
        ///   <see langword="true"></see> if this converter can perform the conversion; otherwise, <see langword="false"></see>.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(long) || sourceType == typeof(string);
        }

        /// <summary>Returns whether this converter can convert the object to the specified type, using the specified context.</summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"></see> that provides a format context.</param>
        /// <param name="destinationType">A <see cref="T:System.Type"></see> that represents the type you wish to convert to.</param>
        /// <returns>
        ///   <see langword="true"></see> if this converter can perform the conversion; otherwise, <see langword="false"></see>.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string);
        }

        /// <summary>Converts the given object to the type of this converter, using the specified context and culture information.</summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"></see> that provides a format context.</param>
        /// <param name="culture">The <see cref="T:System.Globalization.CultureInfo"></see> to use as the current culture.</param>
        /// <param name="value">The <see name="System.Object"></see> to convert.</param>
        /// <returns>An <see cref="T:System.Object" /> that represents the converted value.</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // Support information comes only from an FBase ID cell adapter in the context. Without
            // one, both flags fall back to false.
            AbstractFBaseIdCellAdapter fBaseAdapter = (context as IPETypeDescriptorContext)?.PropertyAdapter as AbstractFBaseIdCellAdapter;
            bool isBaseIdSupported = fBaseAdapter?.ProfiSafeGridLogic?.OfflineFCpu?.IsBaseIdSupported ?? false;
            bool hasFBaseId = fBaseAdapter?.ProfiSafeGridLogic?.TryGetFBaseId(out _) ?? false;
            // The ID is shown if the offline CPU supports it or an ID exists. The | operator
            // evaluates both operands.
            bool isBaseIdShown = isBaseIdSupported | hasFBaseId;

            if (value is long longValue)
            {
                // A long becomes formatted text, or a "not supported" text when isBaseIdShown is
                // false.
                return ConvertFromLongToString(longValue, isBaseIdShown);
            }

            if (value is string stringValue)
            {
                // A string passes through unchanged as a MultiLanguageString.
                return new MultiLanguageString(stringValue);
            }

            throw new NotSupportedException("Invalid value type");
        }

        /// <summary>Converts the given value object to the specified type, using the specified context and culture information.</summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"></see> that provides a format context.</param>
        /// <param name="culture">A <see cref="T:System.Globalization.CultureInfo"></see>. If null is passed, the current culture is assumed.</param>
        /// <param name="value">The <see cref="T:System.Object"></see> to convert.</param>
        /// <param name="destinationType">The <see cref="T:System.Type"></see> to convert the value parameter to.</param>
        /// <returns>An <see cref="T:System.Object"></see> that represents the converted value.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                // Conversion to string reuses ConvertFrom, so both directions give the same text.
                return ConvertFrom(context, culture, value);
            }

            throw new NotSupportedException("Invalid destination type");
        }

        /// <summary>Convert fBaseId from long value to a string representation</summary>
        /// <param name="value">The long value to convert.</param>
        /// <param name="isBaseIdSupported">currently BaseId supported by F-CPU</param>
        /// <returns>FBaseId as String representation</returns>
        private MultiLanguageString ConvertFromLongToString(long value, bool isBaseIdSupported)
        {
            // When not supported, the value itself is ignored.
            if (!isBaseIdSupported)
            {
                return new MultiLanguageString("BaseIdNotSupported", typeof(Global));
            }

            if (value == m_BaseId1990)
            {
                return new MultiLanguageString("BaseId1990", typeof(Global));
            }

            // The value is written as lowercase hex padded to 16 digits. For example, 0x1234
            // becomes "0000000000001234".
            string baseIdAsString = value.ToString("X").ToLower().PadLeft(16, '0');

            // A dash is inserted after every 4 digits, since each insert shifts the next position
            // by 5. For example, "0000000000001234" becomes "0000-0000-0000-1234".
            for (int i = 4; i < baseIdAsString.Length; baseIdAsString = baseIdAsString.Insert(i, "-"), i += 5)
            {
            }

            return new MultiLanguageString(baseIdAsString);
        }
        #endregion methods
    }
}
