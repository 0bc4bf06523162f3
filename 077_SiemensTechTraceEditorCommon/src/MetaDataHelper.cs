/*
 * Supplies property descriptors with resource-based display names, plus XML helpers for reading
 * and writing typed attributes in invariant culture, moving XmlReader and XPathNavigator cursors,
 * and parsing whole documents in DEBUG builds. The blob-filtering methods load a CoreXmlBlob into
 * a SecureXmlDocument and select nodes with an XPath union built from the constants below. They
 * delete the matches or reset chosen attributes to "0", then write the result into a new blob.
 * ColorToXmlAttribute and ColorFromXmlAttribute share one text format, either a known color name
 * or "A,R,G,B" decimal bytes, which the Color attribute overloads also use.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Xml;
using Siemens.Automation.Compression;
using Siemens.Automation.ObjectFrame;
using Siemens.TechTrace.Editor.Common.DataBinding;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.XPath;

namespace Siemens.TechTrace.Editor.Common
{
    internal static class MetaDataHelper
    {
        #region Const
        /// <summary>
        /// Matches every Property element whose name starts with Cursors, plus the XAxisRange
        /// property; RemoveFromPresentationBlob deletes these elements.
        /// </summary>
        private const string s_XPathCursorSettingsAndXAxisRange = "//Property[starts-with(@name, 'Cursors')] | //Property[@name = 'XAxisRange']";
        private const string s_XPathUnionOperator = "|";
        private const string s_XPathExpandedSignals = "//Expanded";
        /// <summary>
        /// Selects the visible Y range attributes only on signals that have no autoScale attribute;
        /// these are reset rather than removed.
        /// </summary>
        private const string s_XPathYMinMax = "//ConfigurationSignal[not(@autoScale)]/@maxVisibleY | //ConfigurationSignal[not(@autoScale)]/@minVisibleY";
        private const string s_MinVisibleY = "minVisibleY";
        private const string s_MaxVisibleY = "maxVisibleY";
        /// <summary>
        /// Replacement value written into minVisibleY and maxVisibleY when yMinMax is requested.
        /// </summary>
        private const string s_MinMaxYDefaultValue = "0";
        /// <summary>
        /// Selects signals that have a Formula child element.
        /// </summary>
        private const string s_XPathCalculatedSignals = "//ConfigurationSignal[Formula]";
        #endregion

        public static HostedPropertyDescriptor CreateDescriptor(Type resourceType, Type type, string property)
        {
            ExceptionHelper.ThrowIfNull(resourceType, "resourceType");
            ExceptionHelper.ThrowIfNull(type, "type");
            ExceptionHelper.ThrowIfEmpty(property, "property");

            PropertyInfo propertyInfo = type.GetProperty(property);
            // The resource key is the type name, an underscore and the property name, so type
            // Signal and property Color give "Signal_Color". If the property does not exist,
            // GetProperty yields null and that null goes into the descriptor.
            MultiLanguageString displayName = new MultiLanguageString(type.Name + "_" + property, resourceType);
            return new HostedPropertyDescriptor(propertyInfo, displayName);
        }
        public static HostedPropertyDescriptor CreateDescriptor(Type resourceType, Type type, string prefix, string property)
        {
            ExceptionHelper.ThrowIfNull(resourceType, "resourceType");
            ExceptionHelper.ThrowIfNull(prefix, "type");
            ExceptionHelper.ThrowIfEmpty(property, "property");

            PropertyInfo propertyInfo = type.GetProperty(property);
            // The prefix is joined without a separator and must carry its own, so "Axis_" and
            // "Color" give "Axis_Color".
            MultiLanguageString displayName = new MultiLanguageString(prefix + property, resourceType);
            return new HostedPropertyDescriptor(propertyInfo, displayName);
        }

        public static string GetAttributeValue(XPathNavigator node, string attribute)
        {
            string attributeValue = null;
            // The attribute is looked up in the empty namespace; a null node or a missing
            // attribute returns null.
            if (node != null && node.MoveToAttribute(attribute, string.Empty))
            {
                attributeValue = node.Value;
                // Moving back to the parent leaves the navigator on the element, so the caller can
                // read more attributes from it.
                node.MoveToParent();
            }
            return attributeValue;
        }

        public static T GetAttributeValue<T>(this XmlReader reader, string attributeName, T defaultValue = default(T))
        {
            ExceptionHelper.ThrowIfNull(reader, "reader");
            ExceptionHelper.ThrowIfNull(attributeName, "attributeName");
            string attribute = reader.GetAttribute(attributeName);
            // Missing and empty attributes skip all conversion and fall through to the tail, which
            // yields defaultValue except for strings.
            if (!string.IsNullOrEmpty(attribute))
            {
                Type type = typeof(T);
                if (type == typeof(string))
                {
                    return (T)(object)attribute;
                }
                if (type.IsEnum)
                {
                    // Names are compared case-insensitively with the enum's declared names.
                    // Numeric text or an unknown name returns defaultValue instead of throwing.
                    var value = defaultValue;
                    var names = Enum.GetNames(typeof(T));
                    for (int i = 0; i < names.Length; i++)
                    {
                        var name = names[i];
                        if (name.Equals(attribute, StringComparison.CurrentCultureIgnoreCase))
                        {
                            value = (T)Enum.Parse(typeof(T), attribute, true);
                            break;
                        }
                    }
                    return value;
                }
                if (type == typeof(bool))
                {
                    // bool.Parse accepts only true or false, ignoring case and surrounding white
                    // space, and throws on anything else.
                    return (T)(object)bool.Parse(attribute);
                }
                {
                    // Text that is not an invariant-culture number does not return here but
                    // continues to the converter code below.
                    if (type == typeof(double) && double.TryParse(attribute, NumberStyles.Float, CultureInfo.InvariantCulture, out var d))
                    {
                        return (T)(object)d;
                    }
                    if (type == typeof(Color))
                    {
                        var culture = CultureInfo.InvariantCulture.NumberFormat;
                        // Text that does not split into four parts and is not a known color name
                        // yields defaultValue.
                        return (T)(object)ColorFromXmlAttribute(attribute, (Color)(object)defaultValue, culture);
                    }
                    if (type == typeof(Guid))
                    {
                        // Guid.Parse throws FormatException for malformed text.
                        return (T)(object)Guid.Parse(attribute);
                    }
                    TypeConverter converter = TypeDescriptor.GetConverter(type);
                    // Primitive types such as int go through ConvertTo with invariant culture;
                    // every other type uses ConvertFromInvariantString.
                    if (type.IsPrimitive)
                    {
                        return (T)(converter.ConvertTo(null!, CultureInfo.InvariantCulture, attribute, type)!);
                    }
                    return (T)(converter.ConvertFromInvariantString(attribute)!);
                }
            }
            // Reached for null or empty text. An empty attribute read as a string is returned as
            // an empty string, while a missing one yields defaultValue.
            if (attribute != null && typeof(T) == typeof(string))
            {
                return (T)(object)attribute;
            }
            return defaultValue;
        }

        public static void WriteAttributeString(this XmlWriter writer, string attributeName, ValueType value, TypeCode typeCode)
        {
            ExceptionHelper.ThrowIfNull(writer, "writer");
            ExceptionHelper.ThrowIfNull(attributeName, "attributeName");
            // A null value or TypeCode.Empty writes the attribute with an empty value instead of
            // leaving it out.
            if (value == null || typeCode == TypeCode.Empty)
            {
                writer.WriteAttributeString(attributeName, string.Empty);
                return;
            }
            if (typeCode == TypeCode.Double)
            {
                // The type code must match the boxed value. Unboxing to double throws
                // InvalidCastException if, for example, an int is passed with TypeCode.Double.
                WriteAttributeString(writer, attributeName, (double)(object)value);
                return;
            }
            if (typeCode == TypeCode.Single)
            {
                // The float is widened to double and written through the round-trip double
                // overload.
                WriteAttributeString(writer, attributeName, (float)(object)value);
                return;
            }
            // All other value types use invariant formatting, so decimal separators do not depend
            // on the current culture.
            writer.WriteAttributeString(attributeName, string.Format(CultureInfo.InvariantCulture, "{0}", value));
        }

        public static void WriteAttributeString(this XmlWriter writer, string attributeName, double value)
        {
            ExceptionHelper.ThrowIfNull(writer, "writer");
            ExceptionHelper.ThrowIfNull(attributeName, "attributeName");
            // The "r" round-trip format writes enough digits for the text to parse back to the
            // same double.
            writer.WriteAttributeString(attributeName, value.ToString("r", CultureInfo.InvariantCulture.NumberFormat));
        }

        public static void WriteAttributeString(this XmlWriter writer, string attributeName, int value)
        {
            ExceptionHelper.ThrowIfNull(writer, "writer");
            ExceptionHelper.ThrowIfNull(attributeName, "attributeName");
            writer.WriteAttributeString(attributeName, value.ToString(CultureInfo.InvariantCulture.NumberFormat));
        }

        public static void WriteAttributeString(this XmlWriter writer, string attributeName, ulong value)
        {
            ExceptionHelper.ThrowIfNull(writer, "writer");
            ExceptionHelper.ThrowIfNull(attributeName, "attributeName");
            writer.WriteAttributeString(attributeName, value.ToString(CultureInfo.InvariantCulture.NumberFormat));
        }

        public static void WriteAttributeString(this XmlWriter writer, string attributeName, Color value)
        {
            ExceptionHelper.ThrowIfNull(writer, "writer");
            ExceptionHelper.ThrowIfNull(attributeName, "attributeName");
            var culture = CultureInfo.InvariantCulture.NumberFormat;
            var colorAttribute = ColorToXmlAttribute(value, culture);
            writer.WriteAttributeString(attributeName, colorAttribute);
        }

        public static void SkipComments(XPathNavigator node)
        {
            ExceptionHelper.ThrowIfNull(node, "node");
            // Advances over consecutive comment siblings; if the last sibling is a comment, the
            // navigator stays on it.
            while (node.NodeType == XPathNodeType.Comment && node.MoveToNext())
            {
            }
        }

        public static string ColorToXmlAttribute(Color value, IFormatProvider format)
        {
            // Named colors are written by name and others as alpha, red, green and blue, so
            // Color.FromArgb(128, 10, 20, 30) becomes "128,10,20,30".
            if (value.IsNamedColor)
            {
                return value.Name;
            }
            else
            {
                return value.A.ToString(format) + "," + value.R.ToString(format) + "," + value.G.ToString(format) + "," + value.B.ToString(format);
            }
        }

        public static Color ColorFromXmlAttribute(string attributeValue, Color defaultValue, IFormatProvider format)
        {
            ExceptionHelper.ThrowIfNull(attributeValue, "attributeValue");
            var argb = attributeValue.Split(',');
            // Exactly four parts are read as bytes. A part above 255 or one that is not a number
            // makes byte.Parse throw rather than fall back to defaultValue.
            if (argb.Length == 4)
            {
                byte alpha = byte.Parse(argb[0], format);
                byte red = byte.Parse(argb[1], format);
                byte green = byte.Parse(argb[2], format);
                byte blue = byte.Parse(argb[3], format);

                return Color.FromArgb(alpha, red, green, blue);
            }
            else
            {
                var fromName = Color.FromName(attributeValue);
                // Any other text counts only if it names a known color; an unknown name returns
                // defaultValue.
                if (fromName.IsKnownColor)
                {
                    return fromName;
                }
            }

            return defaultValue;
        }

        public static bool ReadToElement(this XmlReader xmlReader)
        {
            ExceptionHelper.ThrowIfNull(xmlReader, "xmlReader");
            while (!xmlReader.EOF)
            {
                // IsStartElement moves past whitespace, comments and processing instructions by
                // itself, and leaves the reader on the start tag without consuming it.
                if (xmlReader.IsStartElement())
                {
                    return true;
                }
                xmlReader.Read();
            }
            // False means the end of the input was reached without another element.
            return false;
        }

        public static void SkipUnknownElement(this XmlReader xmlReader)
        {
            ExceptionHelper.ThrowIfNull(xmlReader, "xmlReader");
            xmlReader.Skip();
        }

        public static void VerifyPosition(this XmlReader xmlReader, string expectedTag)
        {
            ExceptionHelper.ThrowIfNull(xmlReader, "xmlReader");
            ExceptionHelper.ThrowIfEmpty(expectedTag, "expectedTag");
            // Only the local name is compared, so namespace prefixes are ignored.
            if (xmlReader.NodeType != XmlNodeType.Element || xmlReader.LocalName != expectedTag)
            {
                string errorMessage = "expected tag " + expectedTag + ". but was " + xmlReader.LocalName;
                throw new XmlException(errorMessage);
            }
        }

        public static void ReadSubtree(this XmlReader xmlReader, Action<XmlReader> subtreeReader)
        {
            ExceptionHelper.ThrowIfNull(xmlReader, nameof(xmlReader));
            ExceptionHelper.ThrowIfNull(subtreeReader, nameof(subtreeReader));

            // If there is no further element, the callback is never invoked.
            if (ReadToElement(xmlReader))
            {
                using (var reader = xmlReader.ReadSubtree())
                {
                    // Places the subtree reader on the element itself before the callback sees it.
                    reader.MoveToContent();
                    subtreeReader(reader);
                }
                // After the subtree reader is disposed, Skip moves the outer reader past the whole
                // element, however much the callback read.
                xmlReader.Skip();
            }
        }

        /// <summary>
        /// Calls to this method remain only in builds that define DEBUG. It parses the document
        /// completely so that malformed XML raises an exception.
        /// </summary>
        [Conditional("DEBUG")]
        public static void ReadCompleteXml(Stream stream)
        {
            ExceptionHelper.ThrowIfNull(stream, nameof(stream));
            
            // Reading starts from the beginning of the stream, whatever its current position.
            stream.Seek(0, SeekOrigin.Begin);

            var sreader = SecureXmlTextReader.Create(stream);
            sreader.MoveToContent();
            sreader.ReadOuterXml();
        }

        [Conditional("DEBUG")]
        public static void ReadCompleteXml(byte[] data)
        {
            ExceptionHelper.ThrowIfNull(data, nameof(data));

            // The bytes must be zlib deflate data; they are decompressed while they are parsed.
            using var zlibDeflateStream = new ZlibDeflateStream(new MemoryStream(data), CompressionMode.Decompress);
            using var xreader = SecureXmlTextReader.Create(zlibDeflateStream);
            xreader.MoveToContent();
            xreader.ReadOuterXml();
        }

        [Conditional("DEBUG")]
        public static void ReadCompleteDeviceConfigurationXml(ITraceConfigurationReadOnly configuration)
        {
            ExceptionHelper.ThrowIfNull(configuration, nameof(configuration));

            try
            {
                using XmlTextReader xmlReader = configuration.GetDeviceData();
                if (xmlReader != null)
                {
                    xmlReader.MoveToContent();
                    xmlReader.ReadOuterXml();
                }
            }
            catch (XmlException ex)
            {
                // Malformed device XML goes to the default error handling instead of propagating.
                ExceptionHelper.DefaultErrorHandling(ex);
            }
        }

        public static CoreXmlBlob RemoveFromPresentationBlob(CoreXmlBlob sourceBlob)
        {
            var targetBlob = new CoreXmlBlob();
            // A null or empty source yields a new empty blob.
            if (sourceBlob != null && sourceBlob.Length > 0)
            {
                using (XmlTextWriter writer = targetBlob.GetXmlWriter())
                {
                    using (XmlTextReader reader = sourceBlob.GetXmlReader())
                    {
                        // The reader parses the source and the writer fills the new blob; both are
                        // disposed when done.
                        RemoveAndReplaceByXPath(reader, writer, s_XPathCursorSettingsAndXAxisRange); 
                    }
                }
            }
            return targetBlob;
        }

        public static CoreXmlBlob RemoveFromSignalBlob(CoreXmlBlob sourceBlob, bool expandedSignals, bool calculatedSignals, bool combinedIds, bool yMinMax)
        {
            var targetBlob = new CoreXmlBlob();
            if (sourceBlob != null && sourceBlob.Length > 0)
            {
                // When no removal is requested, the source blob object itself is returned rather
                // than a copy, so changes to the result also change the source.
                if (expandedSignals || calculatedSignals || combinedIds || yMinMax)
                {
                    using (XmlTextWriter writer = targetBlob.GetXmlWriter())
                    {
                        using (XmlTextReader reader = sourceBlob.GetXmlReader())
                        {
                            RemoveFromSignalBlob(reader, writer, expandedSignals, calculatedSignals, combinedIds, yMinMax);
                        }
                    }
                }
                else
                {
                    targetBlob = sourceBlob;
                }
            }
            return targetBlob;
        }

        public static void RemoveFromSignalBlob(XmlReader sourceReader, XmlWriter targetWriter, bool expandedSignals, bool calculatedSignals, bool combinedIds, bool yMinMax)
        {
            // Writes nothing at all when the reader is null or at its end, or when no flag is set.
            if (sourceReader == default || sourceReader.EOF || !(expandedSignals || calculatedSignals || combinedIds || yMinMax)) return;
            
            var xpath = CreateXPath(expandedSignals, calculatedSignals, combinedIds, yMinMax);
            var attributes = new Dictionary<string, string>();
            // Minimum and maximum visible Y are mapped to "0", so RemoveAndReplaceByXPath
            // overwrites those matches instead of deleting them.
            if (yMinMax)
            {
                attributes.Add(s_MinVisibleY, s_MinMaxYDefaultValue);
                attributes.Add(s_MaxVisibleY, s_MinMaxYDefaultValue);
            }
            RemoveAndReplaceByXPath(sourceReader, targetWriter, xpath, attributes);
        }

        private static void RemoveAndReplaceByXPath(XmlReader sourceReader, XmlWriter targetWriter, string xpath, IDictionary<string, string> attributesToBeReplaced = null)
        {
            var doc = new SecureXmlDocument();
            // The whole source is loaded into memory before any node is selected.
            doc.Load(sourceReader);
            
            var removeList = doc.SelectNodes(xpath);
            if (removeList != null)
            {
                foreach (XmlNode node in removeList)
                {
                    // Matched attributes with a replacement entry get the new value; all other
                    // matched attributes are removed from their element.
                    if (node is XmlAttribute attribute)
                    {
                        if (attributesToBeReplaced != null && attributesToBeReplaced.ContainsKey(attribute.Name))
                        {
                            attribute.Value = attributesToBeReplaced[attribute.Name];
                        }
                        else
                        {
                            attribute.OwnerElement?.Attributes.Remove(attribute);
                        }
                    }
                    else
                    {
                        // Elements and other nodes that are not attributes are removed together
                        // with their whole subtree.
                        node.ParentNode?.RemoveChild(node);
                    }
                }
            }
            doc.WriteContentTo(targetWriter);
        }

        private static string CreateXPath(bool expandedSignals, bool calculatedSignals, bool combinedIds, bool yMinMax)
        {
            string xpath = string.Empty;
            // Worked example: expandedSignals and yMinMax give "//Expanded|" followed by the Y
            // range expression. With no flag set, the result is an empty string.
            if (expandedSignals)
            {
                xpath += s_XPathExpandedSignals;
            }
            if (calculatedSignals)
            {
                AppendXpathOrIfNeeded(ref xpath);
                xpath += s_XPathCalculatedSignals;
            }
            if (combinedIds)
            {
                AppendXpathOrIfNeeded(ref xpath);
                xpath += CreateCombinedSignalIdXPath(expandedSignals, calculatedSignals);
            }
            if (yMinMax)
            {
                AppendXpathOrIfNeeded(ref xpath);
                xpath += s_XPathYMinMax;
            }
            return xpath;
        }

        private static void AppendXpathOrIfNeeded(ref string xpath)
        {
            // The union operator is placed only between expressions, never at the start.
            if (xpath.Length > 0)
            {
                xpath += s_XPathUnionOperator;
            }
        }

        private static string CreateCombinedSignalIdXPath(bool expandedSignals, bool calculatedSignals)
        {
            string combinedSignalIdXPath;
            // With both other filters active, combinedSignalId is searched only on signals without
            // a Formula child, because the calculated-signal expression deletes those signals
            // whole.
            if (expandedSignals && calculatedSignals)
            {
                combinedSignalIdXPath = "//ConfigurationSignal[not(Formula)]/@combinedSignalId";
            }
            else if (expandedSignals)
            {
                // Expanded filter only: the attribute is searched on ConfigurationSignal elements
                // alone.
                combinedSignalIdXPath = "//ConfigurationSignal/@combinedSignalId";
            }
            else if (calculatedSignals)
            {
                // Calculated filter only: the attribute is searched on any element without a
                // Formula child.
                combinedSignalIdXPath = "//*[not(Formula)]/@combinedSignalId";
            }
            else
            {
                // No other filter: the attribute is removed wherever it appears.
                combinedSignalIdXPath = "//@combinedSignalId";
            }
            return combinedSignalIdXPath;
        }
    }
}
