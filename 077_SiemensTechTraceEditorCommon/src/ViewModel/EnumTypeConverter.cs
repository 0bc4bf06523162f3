/*
 * Converts between the values of enum type T, their MultiLanguageString texts and plain strings,
 * and offers the enum values as an exclusive standard-value list for UI controls. A value-to-text
 * map is either passed in or built by position from texts, and those texts can come from resources
 * named from a base id plus each enum name. ConvertTo first turns string input back into T through
 * ConvertFrom, then looks up the text. ConvertFrom accepts enum names or numbers, then matches
 * localized texts. SetStandardValues replaces the offered list and raises StandardValuesChanged.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.TechTrace.Editor.Common.CultureVariant;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Globalization;

namespace Siemens.TechTrace.Editor.Common.ViewModel
{
    internal class EnumTypeConverter<T> :
        TypeConverter
        where T : struct
    {
        /// <summary>
        /// Maps enum values to their display texts; values without an entry are shown by their enum
        /// name.
        /// </summary>
        private readonly IDictionary<T, MultiLanguageString> m_LanguageStrings;
        /// <summary>
        /// Values returned by GetStandardValues; this starts as every enum value, or the keys of
        /// the given map, until SetStandardValues replaces it.
        /// </summary>
        private TypeConverter.StandardValuesCollection m_StandardValuesCollection;

        internal IDictionary<T, MultiLanguageString> LanguageStrings
        {
            get { return m_LanguageStrings; }
        }

        /// <summary>
        /// Uses the map as given, and its keys become the standard values, so enum values missing
        /// from the map are not offered.
        /// </summary>
        public EnumTypeConverter(IDictionary<T, MultiLanguageString> enumMultiLanguageStringMap)
        {
            m_LanguageStrings = enumMultiLanguageStringMap;
            m_StandardValuesCollection = 
                new TypeConverter.StandardValuesCollection(enumMultiLanguageStringMap.Keys.ToArray());
        }

        public EnumTypeConverter(MultiLanguageString[] languageTexts)
        {
            // Make the T's visible to UI controls as standard values.
            m_LanguageStrings = new PEDictionary<T, MultiLanguageString>();
            m_StandardValuesCollection = 
                new TypeConverter.StandardValuesCollection(Enum.GetValues(typeof(T)));
            // This fills the dictionary only after the standard values are set, and it runs
            // against the empty PEDictionary created above.
            BuildDictionary(languageTexts);
        }

        /// <summary>
        /// Loads one resource text per enum name, for example base "Mode_" with names Auto and
        /// Manual gives resource ids "Mode_Auto" and "Mode_Manual".
        /// </summary>
        public EnumTypeConverter(string resIdBase, Type resType) : 
            this(GetValueTexts(resIdBase, resType))
        { }

        public void SetStandardValues(ICollection values)
        {
            ExceptionHelper.ThrowIfNull(values, "values");

            // Validate values. 
            if (values.OfType<T>().Count() != values.Count)
            {
                throw new ArgumentException("values does not contain T's!", "values");
            }

            m_StandardValuesCollection = new TypeConverter.StandardValuesCollection(values);
            // Listeners are told only after the new collection is in place, so they read the new
            // values.
            OnStandardValuesChanged(EventArgs.Empty);
        }

        public event EventHandler<EventArgs> StandardValuesChanged;

        public override object ConvertTo(ITypeDescriptorContext context,
                                         CultureInfo culture,
                                         object value,
                                         Type destinationType)
        {
            ExceptionHelper.ThrowIfNull(value, "value");

            // Convert to the type T.
            if ((value.GetType() == typeof(string)) || 
                (value.GetType() == typeof(MultiLanguageString)))
            {
                // Strings are parsed with the invariant culture, so a text matches only by an enum
                // name, a number or its invariant-culture form.
                value = ConvertFrom(context, CultureInfo.InvariantCulture, value);
            }
            Type tType = typeof(T);

            // Convert from the type T.
            if (value.GetType() == tType)
            {
                // A request for T itself returns the value unchanged, without any text lookup.
                if (destinationType == tType)
                {
                    return value;
                }

                // Get the language strings belonging to the enum value.
                T tValue = (T)value;
                MultiLanguageString languageString;
                // The invariant culture always gets the enum name, for example "Auto", even when a
                // localized text exists.
                if (CultureInfo.InvariantCulture.Equals(culture) ||
                    !m_LanguageStrings.TryGetValue(tValue, out languageString))
                {
                    // Not found. Use name of enum value instead.
                    languageString = (MultiLanguageString)Enum.GetName(tType, tValue);
                }

                if (destinationType == typeof(MultiLanguageString))
                {
                    // Return a localized (designer-)string.
                    return languageString;
                }
                // Any other destination type falls to the base TypeConverter conversion below.
                if (destinationType == typeof(string))
                {
                    // TypeConverter.ConvertToString requires string as the return value.
                    return languageString.ToString(culture);
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// The three types accepted here are the same three that ConvertTo and ConvertFrom handle
        /// themselves.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(T))
            {
                return true;
            }
            if (destinationType == typeof(MultiLanguageString))
            {
                return true;
            }
            if (destinationType == typeof(string))
            {
                // TypeConverter.ConvertToString requires string as the destination type.
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        public override bool CanConvertFrom(
            ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(T))
            {
                return true;
            }
            if (sourceType == typeof(MultiLanguageString))
            {
                return true;
            }
            if (sourceType == typeof(string))
            {
                // TypeConverter.ConvertFromString requires string as the source type.
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Accepts T as is. Strings and MultiLanguageStrings are first tried as an enum name or
        /// number, then compared with each map text rendered in the given culture. Any other type
        /// goes to the base converter.
        /// </summary>
        public override object ConvertFrom(
            ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            ExceptionHelper.ThrowIfNull(value, "value");
            Type valueType = value.GetType();
            if (valueType == typeof(T))
            {
                return value;
            }

            // Get a string to search for.
            string stringValue = null;
            if (valueType == typeof(string))
            {
                stringValue = value as string;
            }
            if (valueType == typeof(MultiLanguageString))
            {
                stringValue = (value as MultiLanguageString).ToString(culture);
            }

            if (stringValue != null)
            {
                T result;
                // Enum.TryParse is case-sensitive and also accepts numeric strings such as "2",
                // even for numbers with no named member.
                if (Enum.TryParse<T>(stringValue, out result))
                {
                    return result;
                }
                // Matching is exact and ordinal on the rendered text, and the first map entry
                // whose text matches wins.
                foreach (var entry in m_LanguageStrings)
                {
                    if (entry.Value.ToString(culture).Equals(stringValue))
                    {
                        return entry.Key;
                    }
                }
            }

            // A string that matched neither a name nor a text ends here with a localized format
            // error rather than the base exception.
            if ((valueType == typeof(string)) || (valueType == typeof(MultiLanguageString)))
            {
                // Conversion from a string failed. 
                throw new TypeConversionException(new MultiLanguageString(
                    "TypeConverter_InvalidFormat",
                    typeof(CommonResource)));
            }

            return base.ConvertFrom(context, culture, value);
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues(
            ITypeDescriptorContext context)
        {
            return m_StandardValuesCollection;
        }

        /// <inheritdoc select="returns"/>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // True, so UI controls offer the standard values as a list.
            return true;
        }

        /// <inheritdoc select="returns"/>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Exclusive, so only the listed values can be chosen and free text is not offered.
            return true;
        }

        /// <summary>
        /// The texts follow Enum.GetNames order, which is the same order as Enum.GetValues.
        /// BuildDictionary then pairs them by index.
        /// </summary>
        protected static MultiLanguageString[] GetValueTexts(string resIdBase, Type resType)
        {
            string[] names = Enum.GetNames(typeof(T));
            MultiLanguageString[] valueTexts = new MultiLanguageString[names.Length];
            for (int i = 0; i < names.Length; ++i)
            {
                string resId = resIdBase + names[i];
                valueTexts[i] = new MultiLanguageString(resId, resType);
                #pragma warning disable 162
                // CheckValueString is marked Conditional("DEBUG"), so this call is dropped from
                // non-debug builds.
                CheckValueString(valueTexts[i], resId, resType);
                #pragma warning restore 162
            }
            return valueTexts;
        }

        /// <summary>
        /// Pairs enum values and texts by index up to the shorter length. Extra texts are ignored,
        /// and trailing enum values without a text fall back to their names.
        /// </summary>
        private void BuildDictionary(MultiLanguageString[] languageTexts)
        {
            m_LanguageStrings.Clear();

            Array enumValues = Enum.GetValues(typeof(T));
            int length = (enumValues.Length < languageTexts.Length) ? enumValues.Length : 
                languageTexts.Length;
            for (int i = 0; i < length; ++i)
            {
                m_LanguageStrings.Add((T)enumValues.GetValue(i), languageTexts[i]);
            }
        }

        private void OnStandardValuesChanged(EventArgs args)
        {
            BusinessLogicHelper.FireEventSafe(this, StandardValuesChanged, args);
        }

        [Conditional("DEBUG")]
        private static void CheckValueString(MultiLanguageString valueString,
            string resId, Type resType)
        {
            // A resource that cannot be loaded makes debug builds throw while the texts are being
            // built.
            if (!valueString.ForceValidation())
            {
                throw new TechTraceException(string.Format(
                    "Failed to load resource [resId={0} typeName={1}]",
                    resId, resType.FullName));
            }
        }
    }
}
