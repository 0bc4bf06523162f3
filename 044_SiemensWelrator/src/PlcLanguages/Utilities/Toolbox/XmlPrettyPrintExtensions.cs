using System;
using System.IO;
using System.Text;
using System.Xml;
using Siemens.Automation.Basics.Xml;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox
{
  /// <summary>
  /// Extension methods for prettyprinting XML strings.
  /// </summary>
  public static class XmlPrettyPrintExtensions
  {
    /// <summary>
    /// Gets a properly indented representation of the current node plus its children as string.
    /// </summary>
    public static string PrettyPrint(this XmlReader reader)
    {
      if (reader == null)
      {
        throw new ArgumentNullException(nameof(reader));
      }

      // Fragment conformance lets a single subtree or several top-level nodes be written without a
      // root check; the declaration is left out so only the nodes appear.
      XmlWriterSettings settings = new XmlWriterSettings { OmitXmlDeclaration = true, Indent = true, ConformanceLevel = ConformanceLevel.Fragment };

      StringWriter strWriter = new StringWriter();
      XmlWriter writer = XmlWriter.Create(strWriter, settings);

      // WriteNode copies the current node and its whole subtree, advancing the reader past it;
      // false means default attributes are not copied.
      writer.WriteNode(reader, false);
      writer.Flush();
      strWriter.Flush();

      return strWriter.ToString();
    }

    /// <summary>
    /// Prettyprints the specified XML string.
    /// </summary>
    public static string PrettyPrint(this string xml)
    {
      if (xml == null)
      {
        throw new ArgumentNullException(nameof(xml));
      }

      // Empty input is returned as is, which is different from null, which throws.
      if (xml.Length == 0)
      {
        // empty is invalid XML, so simply return empty
        return string.Empty;
      }

      // An invalid XML string throws an XmlException from the reader instead of returning the
      // input unchanged.
      return SecureXmlTextReader.Create(new StringReader(xml)).PrettyPrint();
    }

    /// <summary>
    /// Creates a prettyprinted representation of the specified xml.
    /// </summary>
    public static string PrettyPrint(this StringBuilder xml)
    {
      if (xml == null)
      {
        throw new ArgumentNullException(nameof(xml));
      }

      // Takes a snapshot via ToString, so later changes to the builder are not reflected.
      return PrettyPrint(xml.ToString());
    }

    /// <summary>
    /// Canonicalizes the specific XML string by removing whitespaces and comments
    /// </summary>
    public static string CanonicalizeXml(this string xml)
    {
      // Both null and empty throw ArgumentNullException here, unlike PrettyPrint, which returns
      // empty for "".
      if (string.IsNullOrEmpty(xml))
      {
        throw new ArgumentNullException(nameof(xml));
      }

      // Every single quote becomes a double quote, including quotes inside text and attribute
      // values, so two inputs that differ only in quote style give the same result.
      xml = xml.Replace('\'', '"');

      XmlWriterSettings settings = new XmlWriterSettings { OmitXmlDeclaration = true /* security is OK here, as it is just writing objects. */, Indent = false };

      StringBuilder returnString = new StringBuilder();
      XmlWriter writer = XmlWriter.Create(new XmlTextWriter(new StringWriter(returnString)), settings);

      XmlReaderSettings readerSettings = SecureXmlReaderSettings.CreateXmlReaderSettings();
      // Whitespace and processing instructions are dropped so layout differences do not affect the
      // result; comments are not written because only elements, text and attributes are copied.
      readerSettings.IgnoreWhitespace = true;
      readerSettings.IgnoreProcessingInstructions = true;

      using (XmlReader reader = XmlReader.Create(new StringReader(xml), readerSettings))
      {
        while (reader.Read())
        {
          bool isEmptyElement = reader.NodeType == XmlNodeType.Element && reader.IsEmptyElement;
          if (reader.NodeType == XmlNodeType.Element)
          {
            // Elements are written with an empty namespace, so prefixes stay part of the name and
            // namespace URIs are not compared.
            writer.WriteStartElement(reader.Name, "");
          }

          if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.CDATA)
          {
            writer.WriteValue(reader.Value);
          }

          if (reader.NodeType == XmlNodeType.EndElement)
          {
            writer.WriteEndElement();
          }

          // Attributes are read after the element is started so they belong to that element;
          // MoveToAttribute leaves the reader on the last attribute and Read continues from there.
          if (reader.HasAttributes)
          {
            for (int i = 0; i < reader.AttributeCount; i++)
            {
              reader.MoveToAttribute(i);
              writer.WriteAttributeString(reader.Name, reader.Value);
            }
          }

          if (isEmptyElement)
          {
            writer.WriteEndElement();
          }
        }

        writer.Close();

        return returnString.ToString();
      }
    }
  }
}
