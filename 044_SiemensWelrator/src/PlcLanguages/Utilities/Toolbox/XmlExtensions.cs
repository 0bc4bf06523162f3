using System;
using System.Globalization;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox
{
    /// <summary>
    /// Reads typed attributes of the current element of an <see cref="XmlReader"/> (used by the ident
    /// storage readers): an attribute that is missing or empty gives the default.
    /// </summary>
    public static class XmlExtensions
    {
        /// <summary>Writes the value as an attribute, as invariant text.</summary>
        public static void WriteAttribute(this XmlWriter writer, string name, object value)
        {
            writer.WriteAttributeString(name, Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>Writes the attribute unless its value is null.</summary>
        public static void WriteNotNullAttribute(this XmlWriter writer, string name, string value)
        {
            if (value != null)
            {
                writer.WriteAttributeString(name, value);
            }
        }

        public static bool ParseBoolAttribute(XmlReader reader, string name, bool defaultValue)
        {
            string text = GetAttribute(reader, name);
            if (text == null)
            {
                return defaultValue;
            }
            // Storage writes booleans as "true"/"false" or as "1"/"0".
            if (text == "1")
            {
                return true;
            }
            if (text == "0")
            {
                return false;
            }
            bool value;
            return bool.TryParse(text, out value) ? value : defaultValue;
        }

        public static int ParseIntAttribute(XmlReader reader, string name, int defaultValue)
        {
            string text = GetAttribute(reader, name);
            int value;
            return text != null && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        /// <returns>The GUID, or <see cref="Guid.Empty"/> when the attribute is missing or no GUID.</returns>
        public static Guid ParseGuidAttribute(XmlReader reader, string name)
        {
            string text = GetAttribute(reader, name);
            Guid value;
            return text != null && Guid.TryParse(text, out value) ? value : Guid.Empty;
        }

        public static TEnum ParseEnum<TEnum>(XmlReader reader, string name, TEnum defaultValue) where TEnum : struct
        {
            string text = GetAttribute(reader, name);
            TEnum value;
            return text != null && Enum.TryParse(text, false, out value) ? value : defaultValue;
        }

        private static string GetAttribute(XmlReader reader, string name)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }
            string text = reader.GetAttribute(name);
            return string.IsNullOrEmpty(text) ? null : text;
        }
    }
}
