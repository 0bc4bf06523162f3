using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.XPath;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox
{
    /// <summary>
    /// Reads typed attributes of the current element of an <see cref="XmlReader"/> (used by the ident
    /// storage readers): an attribute that is missing or empty gives the default, or throws where the
    /// caller asks for it to exist. Writes them back, leaving out a value equal to its default.
    /// Numbers are written invariant, hexadecimal ones with a 0x prefix.
    /// </summary>
    public static class XmlExtensions
    {
        /// <summary>
        /// Reads the hexadecimal content of the current element (a MAC, a binary's bytes) into a list of bytes.
        /// </summary>
        public static List<byte> ReadContentAsBinHex(this XmlReader reader)
        {
            var bytes = new List<byte>();
            var buffer = new byte[1024];
            // On an element (the callers' case) its content is read and the reader ends after the end tag.
            bool onElement = reader.NodeType == XmlNodeType.Element;
            int count;
            while ((count = onElement ? reader.ReadElementContentAsBinHex(buffer, 0, buffer.Length) : reader.ReadContentAsBinHex(buffer, 0, buffer.Length)) > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    bytes.Add(buffer[i]);
                }
            }
            return bytes;
        }

        public static bool ParseBoolAttribute(this XmlReader reader, string name, bool defaultValue = false, bool throwIfAttributeDoesNotExist = false)
        {
            string text = GetAttribute(reader, name, throwIfAttributeDoesNotExist);
            return text == null ? defaultValue : ParseBool(text, defaultValue);
        }

        public static int ParseIntAttribute(this XmlReader reader, string name, int defaultValue = 0, bool throwIfAttributeDoesNotExist = false)
        {
            string text = GetAttribute(reader, name, throwIfAttributeDoesNotExist);
            int value;
            return text != null && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        /// <summary>An int written signed, or unsigned (its bits kept: a value past int.MaxValue turns negative); 0 when missing.</summary>
        public static int ParseIntAttribute(this XmlReader reader, string name, bool isSigned)
        {
            if (isSigned)
            {
                return ParseIntAttribute(reader, name, 0, false);
            }
            return unchecked((int)ParseUIntAttribute(reader, name, 0u, false));
        }

        public static uint ParseUIntAttribute(this XmlReader reader, string name, uint defaultValue = 0, bool throwIfAttributeDoesNotExist = false)
        {
            string text = GetAttribute(reader, name, throwIfAttributeDoesNotExist);
            uint value;
            return text != null && uint.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static long ParseLongAttribute(this XmlReader reader, string name, long defaultValue = 0, bool throwIfAttributeDoesNotExist = false)
        {
            string text = GetAttribute(reader, name, throwIfAttributeDoesNotExist);
            long value;
            return text != null && long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static byte ParseByteAttribute(this XmlReader reader, string name, byte defaultValue = 0, bool throwIfAttributeDoesNotExist = false)
        {
            string text = GetAttribute(reader, name, throwIfAttributeDoesNotExist);
            byte value;
            return text != null && byte.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        /// <summary>A number written by <see cref="WriteHexAttribute"/> (with or without its 0x prefix).</summary>
        public static uint ParseHexAttribute(this XmlReader reader, string name, uint defaultValue = 0, bool throwIfAttributeDoesNotExist = false)
        {
            string text = GetAttribute(reader, name, throwIfAttributeDoesNotExist);
            if (text == null)
            {
                return defaultValue;
            }
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                text = text.Substring(2);
            }
            uint value;
            return uint.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        /// <summary>A time written by <see cref="WriteAttribute(XmlWriter, string, DateTime)"/> (round trip, kind kept).</summary>
        public static DateTime ParseDateTimeAttribute(this XmlReader reader, string name, DateTime defaultValue = default(DateTime), bool throwIfAttributeDoesNotExist = false)
        {
            string text = GetAttribute(reader, name, throwIfAttributeDoesNotExist);
            DateTime value;
            return text != null && DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out value) ? value : defaultValue;
        }

        public static string ParseStringAttribute(this XmlReader reader, string name, string defaultValue = null, bool throwIfAttributeDoesNotExist = false)
        {
            return GetAttribute(reader, name, throwIfAttributeDoesNotExist) ?? defaultValue;
        }

        /// <summary>The attribute as written, null when it is missing.</summary>
        public static string GetStringAttribute(this XmlReader reader, string name)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }
            return reader.GetAttribute(name);
        }

        /// <returns>The GUID, or <see cref="Guid.Empty"/> when the attribute is missing or no GUID.</returns>
        public static Guid ParseGuidAttribute(this XmlReader reader, string name)
        {
            string text = GetAttribute(reader, name, false);
            Guid value;
            return text != null && Guid.TryParse(text, out value) ? value : Guid.Empty;
        }

        public static TEnum ParseEnum<TEnum>(this XmlReader reader, string name, TEnum defaultValue = default(TEnum), bool throwIfAttributeDoesNotExist = false) where TEnum : struct
        {
            string text = GetAttribute(reader, name, throwIfAttributeDoesNotExist);
            TEnum value;
            return text != null && Enum.TryParse(text, false, out value) ? value : defaultValue;
        }

        /// <summary>The attribute read by the caller's parser; the default when it is missing.</summary>
        public static T ParseAttribute<T>(this XmlReader reader, string name, Func<string, T> parse, T defaultValue = default(T))
        {
            if (parse == null)
            {
                throw new ArgumentNullException(nameof(parse));
            }
            string text = GetAttribute(reader, name, false);
            return text == null ? defaultValue : parse(text);
        }

        public static bool ParseBoolAttribute(this XPathNavigator node, string name, bool defaultValue = false)
        {
            string text = ParseStringAttribute(node, name);
            return string.IsNullOrEmpty(text) ? defaultValue : ParseBool(text, defaultValue);
        }

        /// <summary>The attribute of the node; the default when it is missing or empty.</summary>
        public static string ParseStringAttribute(this XPathNavigator node, string name, string defaultValue = null)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }
            string text = node.GetAttribute(name, string.Empty);
            return string.IsNullOrEmpty(text) ? defaultValue : text;
        }

        /// <summary>
        /// The names of the child elements of the element the reader stands on, the reader on each in
        /// turn. A child the caller leaves unread is skipped; after the last one the reader stands
        /// behind the element.
        /// </summary>
        public static IEnumerable<string> EnumerateSubElements(this XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }
            if (reader.IsEmptyElement)
            {
                reader.Read();
                yield break;
            }
            int depth = reader.Depth;
            reader.Read();
            IXmlLineInfo lineInfo = reader as IXmlLineInfo;
            while (!reader.EOF && reader.Depth > depth)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                    continue;
                }
                string name = reader.Name;
                int childDepth = reader.Depth;
                int line = lineInfo != null ? lineInfo.LineNumber : 0;
                int position = lineInfo != null ? lineInfo.LinePosition : 0;
                yield return name;
                if (reader.NodeType == XmlNodeType.Element && reader.Depth == childDepth && reader.Name == name &&
                    (lineInfo == null || (lineInfo.LineNumber == line && lineInfo.LinePosition == position)))
                {
                    reader.Skip();
                }
            }
            if (reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth)
            {
                reader.Read();
            }
        }

        /// <summary>
        /// The name of the next child element of the element being read, or null (the reader behind its
        /// end) when there is none. With no end tag yet the reader stands on the element itself, which
        /// becomes the end tag.
        /// </summary>
        public static string ReadChild(this XmlReader reader, ref string endTag)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }
            if (endTag == null)
            {
                endTag = reader.Name;
                bool empty = reader.IsEmptyElement;
                reader.Read();
                if (empty)
                {
                    return null;
                }
            }
            while (!reader.EOF)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    return reader.Name;
                }
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == endTag)
                {
                    reader.Read();
                    return null;
                }
                reader.Read();
            }
            return null;
        }

        public static void WriteAttribute(this XmlWriter writer, string name, string value)
        {
            if (value != null)
            {
                writer.WriteAttributeString(name, value);
            }
        }

        public static void WriteAttribute(this XmlWriter writer, string name, bool value)
        {
            writer.WriteAttributeString(name, XmlConvert.ToString(value));
        }

        public static void WriteAttribute(this XmlWriter writer, string name, bool value, bool defaultValue)
        {
            if (value != defaultValue)
            {
                WriteAttribute(writer, name, value);
            }
        }

        public static void WriteAttribute(this XmlWriter writer, string name, int value)
        {
            writer.WriteAttributeString(name, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void WriteAttribute(this XmlWriter writer, string name, int value, int defaultValue)
        {
            if (value != defaultValue)
            {
                WriteAttribute(writer, name, value);
            }
        }

        public static void WriteAttribute(this XmlWriter writer, string name, uint value)
        {
            writer.WriteAttributeString(name, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void WriteAttribute(this XmlWriter writer, string name, uint value, uint defaultValue)
        {
            if (value != defaultValue)
            {
                WriteAttribute(writer, name, value);
            }
        }

        public static void WriteAttribute(this XmlWriter writer, string name, long value)
        {
            writer.WriteAttributeString(name, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void WriteAttribute(this XmlWriter writer, string name, long value, long defaultValue)
        {
            if (value != defaultValue)
            {
                WriteAttribute(writer, name, value);
            }
        }

        public static void WriteAttribute(this XmlWriter writer, string name, Guid value)
        {
            writer.WriteAttributeString(name, value.ToString());
        }

        public static void WriteAttribute(this XmlWriter writer, string name, DateTime value)
        {
            writer.WriteAttributeString(name, value.ToString("o", CultureInfo.InvariantCulture));
        }

        /// <summary>An enum by its name, as <see cref="ParseEnum{TEnum}"/> reads it.</summary>
        public static void WriteAttribute(this XmlWriter writer, string name, Enum value)
        {
            writer.WriteAttributeString(name, value.ToString());
        }

        /// <summary>Any other value (an id, a reference) by its text; nothing where it is null.</summary>
        public static void WriteAttribute(this XmlWriter writer, string name, object value)
        {
            WriteAttribute(writer, name, value?.ToString());
        }

        /// <summary>Writes the attribute unless its value is null.</summary>
        public static void WriteNotNullAttribute(this XmlWriter writer, string name, string value)
        {
            if (value != null)
            {
                writer.WriteAttributeString(name, value);
            }
        }

        public static void WriteHexAttribute(this XmlWriter writer, string name, uint value)
        {
            writer.WriteAttributeString(name, "0x" + value.ToString("X", CultureInfo.InvariantCulture));
        }

        public static void WriteHexAttribute(this XmlWriter writer, string name, uint value, uint defaultValue)
        {
            if (value != defaultValue)
            {
                WriteHexAttribute(writer, name, value);
            }
        }

        private static bool ParseBool(string text, bool defaultValue)
        {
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

        private static string GetAttribute(XmlReader reader, string name, bool throwIfAttributeDoesNotExist)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }
            string text = reader.GetAttribute(name);
            if (text == null && throwIfAttributeDoesNotExist)
            {
                throw new XmlException(string.Format(CultureInfo.InvariantCulture, "The element '{0}' has no attribute '{1}'.", reader.Name, name));
            }
            return string.IsNullOrEmpty(text) ? null : text;
        }
    }
}
