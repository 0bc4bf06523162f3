/*
 * Wraps a caller's XmlReader over a serialized network document and returns a reader that checks
 * that document against an embedded XSD chosen by the major number of the declared format version.
 * GetXmlReaderWithSchema maps the version to resource names and namespace flags.
 * GetNewXmlReaderWithSchema then fetches or builds the XmlReaderSettings, copies the document node
 * by node into an in-memory stream, and opens a validating reader over that copy. Compiled
 * settings live in a static dictionary that all instances share. The memory stream belongs to the
 * instance and Dispose releases it, so a reader returned by a successful copy is unusable after
 * disposal.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.IO;
using Siemens.Welrator.Lang.FLDiagram.RessouceAccess;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Automation.Basics.Xml;
using Siemens.Automation.Basics.Collections;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Impl
{
    using XmlReader = System.Xml.XmlReader;
    using XmlWriter = System.Xml.XmlWriter;
  internal sealed class SchemaAndXmlReader: IAddSchemaToXmlReader, IDisposable
  {

    /// <summary>
    /// The version may be null here; GetXmlReaderWithSchema then logs SchemaValidation instead of
    /// reading.
    /// </summary>
    public SchemaAndXmlReader(XmlReader origXmlReader, Version readFlgNetVersion, IErrorFeedback errorFeedback)
    {
      if (null == origXmlReader)
      {
        throw new ArgumentNullException("origXmlReader");
      }

      if (null == errorFeedback)
      {
        throw new ArgumentNullException("errorFeedback");
      }

      m_OrigXmlReader = origXmlReader;
      m_ReadFlgNetVersion = readFlgNetVersion;
      m_ErrorFeedback = errorFeedback;
    }

    /// <summary>
    /// Stops at the first name without a manifest resource and returns false. Readers already
    /// created stay in the out array for the caller to dispose: with two names and the second
    /// missing, the array is [reader, null], and DisposeAllXmlReaders skips the null slot. Null or
    /// empty input yields true with a null array.
    /// </summary>
    private bool GetSchemaRessourceXmlReader(String[] schemaRessourceNames, out XmlReader[] schemaRessourceXmlReader)
    {
      bool schemaRessourceXmlReaderBuild = true;

      if (null == schemaRessourceNames || 0 == schemaRessourceNames.Length)
      {
        schemaRessourceXmlReader = null;
        return schemaRessourceXmlReaderBuild;
      }

      schemaRessourceXmlReader = new XmlReader[schemaRessourceNames.Length];
      int iSchemaRessourceName = 0;
      for (; iSchemaRessourceName < schemaRessourceNames.Length; iSchemaRessourceName++)
      {
        Stream schemaStream = this.GetType().Assembly.GetManifestResourceStream(schemaRessourceNames[iSchemaRessourceName]);
        if (null == schemaStream)
        {
          schemaRessourceXmlReaderBuild = false;
          return schemaRessourceXmlReaderBuild;
        }
        schemaRessourceXmlReader[iSchemaRessourceName] = XmlReader.Create(schemaStream);
      }

      return schemaRessourceXmlReaderBuild;
    }

    /// <summary>
    /// Falls back to the original reader when no settings can be built. If
    /// TryGetXmlReaderSettingsInstance succeeds with null settings, the copy is still made, and
    /// XmlReader.Create then uses default settings without schema validation.
    /// </summary>
    private XmlReader GetNewXmlReaderWithSchema(string[] schemaRessourceNames, bool removeXmlNS, bool addXmlNS, string xmlNS)
    {
      XmlReader resultXmlReader = m_OrigXmlReader;
      XmlReader[] schemaRessourceXmlReaders = null;

      try
      {
        XmlReaderSettings xmlReaderSettings = null;
        if (TryGetXmlReaderSettingsInstance(schemaRessourceNames, out schemaRessourceXmlReaders, out xmlReaderSettings))
        {
          // we create a new memory stream
          m_MemoryStream = new PEMemoryStream();

          // loop all xml nodes of the original document and write them
          // next to the schema references in the new document
          WriteXmlFromXmlReaderToMemoryStream(m_OrigXmlReader, m_MemoryStream, removeXmlNS, addXmlNS, xmlNS);

          // The writer leaves the position at the end of the copy, so the stream must be rewound
          // before the new reader starts.
          m_MemoryStream.Seek(0, SeekOrigin.Begin);
          resultXmlReader = XmlReader.Create(m_MemoryStream, xmlReaderSettings);
        }
      }
      finally
      {
        // Schema readers are needed only while the schema set compiles, so they are released here
        // even when compilation throws; the cached settings keep the compiled schemas.
        DisposeAllXmlReaders(schemaRessourceXmlReaders);
      }
      
      return resultXmlReader;
    }

    private bool TryGetXmlReaderSettingsInstance(string[] schemaRessourceNames, out XmlReader[] schemaRessourceXmlReaders, out XmlReaderSettings xmlReaderSettings)
    {
      xmlReaderSettings = null;
      schemaRessourceXmlReaders = null;

      // Only the first name is checked for blanks; a whitespace first name means no validation.
      if (schemaRessourceNames == null || schemaRessourceNames.Length == 0 || String.IsNullOrWhiteSpace(schemaRessourceNames[0]))
      {
        // everything fine, we just have not to take care of schema validation
        return true;
      }

      string key = GetKeyForXmlReaderSettingsCache(schemaRessourceNames);

      // A cache hit skips loading the resources and compiling the schema set.
      if (TryGetXmlReaderSettingsFromCache(out xmlReaderSettings, key))
      {
        // well done, tested schema validation in the past also for this schema (no need to test it again)
        return true;
      }

      // bad luck, we have no chance to read xml without performance loss (we need to create schema xml readers that are used later to establish the xml reader settings)
      if (!GetSchemaRessourceXmlReader(schemaRessourceNames, out schemaRessourceXmlReaders))
      {
        ErrorFeedbackExtension.LogNetError(m_ErrorFeedback, ErrorKind.SchemaValidation);
        return false;
      }

      // If compilation throws through the validation handler, nothing is cached and the exception
      // propagates to the caller.
      xmlReaderSettings = GetXmlReaderSettings(schemaRessourceXmlReaders);
      AddXmlReaderSettingsToCache(xmlReaderSettings, key);

      return true;
    }

    static private void AddXmlReaderSettingsToCache(XmlReaderSettings xmlReaderSettings, string key)
    {
      if (!String.IsNullOrWhiteSpace(key))
      {
        // A null or blank key is not stored, so such settings are rebuilt on every call.
        m_XmlReaderSettingsCache.Add(key, xmlReaderSettings);
      }
    }

    static private bool TryGetXmlReaderSettingsFromCache(out XmlReaderSettings xmlReaderSettings, string key)
    {
      xmlReaderSettings = null;

      // A blank key returns false without touching the dictionary.
      return !String.IsNullOrWhiteSpace(key) && m_XmlReaderSettingsCache.TryGetValue(key, out xmlReaderSettings);
    }

    /// <summary>
    /// Appends every name followed by a line break, so {"A","B"} gives "A", newline, "B", newline.
    /// Order therefore matters, and a null or empty array yields a null key.
    /// </summary>
    private string GetKeyForXmlReaderSettingsCache(string[] schemaRessourceNames)
    {
      string result = null;

      if(schemaRessourceNames != null && schemaRessourceNames.Length > 0)
      {
        StringBuilder sb = new StringBuilder();

        foreach(string sn in schemaRessourceNames)
        {
          sb.AppendLine(sn);
        }

        result = sb.ToString();
      }

      return result;
    }

    /// <summary>
    /// The current node is written before the first Read, so the reader must already sit on a node.
    /// Node types other than those listed, such as None or XmlDeclaration, are logged as
    /// NotExpectedXMLNode and are not copied.
    /// </summary>
    private void WriteXmlFromXmlReaderToMemoryStream(XmlReader origXmlReader, PEMemoryStream memoryStream, bool removeXmlNS, bool addXmlNS, string xmlNS)
    {
      using(XmlWriter writer = XmlWriter.Create(memoryStream, GetXmlWriterSettings()))
      {
        writer.WriteStartDocument();

        do
        {
          switch (origXmlReader.NodeType)
          {
            case XmlNodeType.Element:
              {
                // Taken before moving to the attributes, because IsEmptyElement is false while the
                // reader sits on an attribute.
                bool isEmpty = origXmlReader.IsEmptyElement;

                if (removeXmlNS)
                {
                  // In this mode the element loses its namespace, and attributes are copied by
                  // name and value with any xmlns declaration dropped.
                  writer.WriteStartElement(origXmlReader.Name);

                  if (origXmlReader.MoveToFirstAttribute())
                  {
                    do
                    {
                      // name of attribute should never be xmlns (it should not be valid, but for other reasons we filter it)
                      if (!removeXmlNS || !String.Equals(@"xmlns", origXmlReader.Name, StringComparison.InvariantCultureIgnoreCase))
                      {
                        writer.WriteAttributeString(origXmlReader.Name, origXmlReader.Value);
                      }
                    }
                    while (origXmlReader.MoveToNextAttribute());
                    // Moves back to the element so that the next Read continues from the element
                    // rather than from an attribute.
                    origXmlReader.MoveToElement();
                  }
                }
                else
                {
                  // we need to take care of the appropriate namespaces
                  if(!String.IsNullOrWhiteSpace(origXmlReader.NamespaceURI))
                  {
                    // Keeps the element in its source namespace.
                    writer.WriteStartElement(origXmlReader.Name, origXmlReader.NamespaceURI);
                  }
                  else if((origXmlReader.Depth == 0 && String.IsNullOrWhiteSpace(origXmlReader.NamespaceURI)) && addXmlNS)
                  {
                    // this is the case when we have initionally no xml name space defined, we must add it
                    writer.WriteStartElement(origXmlReader.Name, xmlNS);
                  }
                  else
                  {
                    writer.WriteStartElement(origXmlReader.Name);
                  }

                  // Copies all attributes, including namespace declarations; false means defaulted
                  // attributes are not written.
                  writer.WriteAttributes(origXmlReader, false);
                }

                // An empty element has no EndElement node in the source, so it must be closed at
                // once.
                if (isEmpty)
                {
                  writer.WriteEndElement();
                }
              }
              break;
            case XmlNodeType.EndElement:
              writer.WriteEndElement();
              break;
            case XmlNodeType.Text:
              // ReadString leaves the reader on the node after the text, normally the parent's end
              // tag. The loop's Read then moves past that tag, so the element is closed here
              // instead.
              writer.WriteString(origXmlReader.ReadString());
              writer.WriteEndElement();
              break;
            case XmlNodeType.Whitespace:
              // Whitespace is copied raw so that it reaches the validating reader, which keeps
              // whitespace.
              writer.WriteRaw(origXmlReader.Value);
              break;
            case XmlNodeType.Comment:
              writer.WriteComment(origXmlReader.Value);
              break;
            default:
              ErrorFeedbackExtension.LogNetError(m_ErrorFeedback, ErrorKind.NotExpectedXMLNode);
              break;
          }
        } while (origXmlReader.Read());

        // Closes any elements still open before flushing into the memory stream.
        writer.WriteEndDocument();
        writer.Flush();
      }
    }

    private static void DisposeAllXmlReaders(XmlReader[] schemaRessourceXmlReaders)
    {
      if (schemaRessourceXmlReaders != null)
      {
        foreach (XmlReader reader in schemaRessourceXmlReaders)
        {
          if (reader != null)
          {
            reader.Dispose();
          }
        }
      }
    }

    private static XmlWriterSettings GetXmlWriterSettings()
    {
      XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();

      // With character checking off, the writer does not reject characters that are invalid in
      // XML.
      xmlWriterSettings.CheckCharacters = false;
      xmlWriterSettings.Encoding = Encoding.UTF8;
      xmlWriterSettings.Indent = true;
      xmlWriterSettings.IndentChars = @"  ";

      return xmlWriterSettings;
    }

    /// <summary>
    /// Whitespace and comments are kept because the copy preserves them. CloseInput makes disposing
    /// the returned reader also close the memory stream.
    /// </summary>
    private static XmlReaderSettings GetXmlReaderSettings(XmlReader[] schemaRessourceXmlReaders)
    {
      XmlReaderSettings xmlReaderSettings = SecureXmlReaderSettings.CreateXmlReaderSettings();
      xmlReaderSettings.IgnoreWhitespace = false;
      xmlReaderSettings.IgnoreComments = false;
      xmlReaderSettings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings | 
                                           XmlSchemaValidationFlags.ProcessIdentityConstraints | 
                                           XmlSchemaValidationFlags.AllowXmlAttributes; 
      xmlReaderSettings.ValidationType = ValidationType.Schema;
      xmlReaderSettings.CloseInput = true;

      if (schemaRessourceXmlReaders != null && schemaRessourceXmlReaders.Length > 0)
      {
        XmlSchemaSet xmlSchemaSet = xmlReaderSettings.Schemas;

        // The schema set uses this resolver when it follows include or import references in the
        // embedded schemas.
        xmlSchemaSet.XmlResolver = new FLGSchemaIncludeResolver();

        // This handler turns every schema-set error or warning into an exception, so Add or
        // Compile fails hard.
        xmlSchemaSet.ValidationEventHandler += new ValidationEventHandler(schema_ValidationEventHandler);

        foreach(XmlReader schemaReader in schemaRessourceXmlReaders)
        {
          // A null target namespace lets each schema supply its own namespace.
          xmlSchemaSet.Add(null, schemaReader);
        }

        if (!xmlSchemaSet.IsCompiled)
        {
          xmlSchemaSet.Compile();
        }
      }

      return xmlReaderSettings;
    }

    /// <summary>
    /// Both listed severities rethrow the event's exception instead of only logging it.
    /// </summary>
    private static void schema_ValidationEventHandler(object sender, ValidationEventArgs e)
    {
      if (null == e)
      {
        throw new ArgumentNullException("e");
      }

      switch (e.Severity)
      {        
        case XmlSeverityType.Error:          
          throw e.Exception;                
        case XmlSeverityType.Warning:            
          throw e.Exception;              
      }
    }

    /// <summary>
    /// Only Major counts, so 12.3 and 12.0 both map to FlgV12. For majors 5, 11 and 12 namespaces
    /// are stripped. For major 14, namespaces are kept and the root receives the namespace below.
    /// Any other major, or a null version mapped to -1, logs UnhandledXmlVersion and returns null
    /// names.
    /// </summary>
    private String[] GetRessourceNamesOfSchemas(out bool removeXmlNS, out bool addXmlNS, out string xmlNS)
    {
      String[] schemaResourceName;

      switch (m_ReadFlgNetVersion == null ? -1 : m_ReadFlgNetVersion.Major)
      {
        case 5:
          schemaResourceName = new String[] { RessourceNameResolver.GetFullRessourceNameForXSD(@"FlgV5") };
          removeXmlNS = true;
          addXmlNS = false;
          xmlNS = null;
          break;
        case 11:
          schemaResourceName = new String[] { RessourceNameResolver.GetFullRessourceNameForXSD(@"FlgV11") };
          removeXmlNS = true;
          addXmlNS = false;
          xmlNS = null;
          break;
        case 12:
          schemaResourceName = new String[] { RessourceNameResolver.GetFullRessourceNameForXSD(@"FlgV12") };
          removeXmlNS = true;
          addXmlNS = false;
          xmlNS = null;
          break;
        case 14:
          schemaResourceName = new String[] { RessourceNameResolver.GetFullRessourceNameForXSD(@"FlgV14") };
          removeXmlNS = false;
          addXmlNS = true;
          xmlNS = @"http://www.siemens.com/automation/2015/FunctionLadderDiagram";
          break;
        default:
          ErrorFeedbackExtension.LogNetError(m_ErrorFeedback, ErrorKind.UnhandledXmlVersion);
          schemaResourceName = null;
          removeXmlNS = false;
          addXmlNS = false;
          xmlNS = null;
          break;
      }

      return schemaResourceName;
    }

    // IDisposable
    private void Dispose(bool disposing)
    {
      if (m_Disposed)
      {
        return;
      }

      if (disposing && null != m_MemoryStream)
      {
        m_MemoryStream.Dispose();
        m_MemoryStream = null;
      }

      m_Disposed = true;
    }

    #region IAddSchemaToXmlReader Members

    public XmlReader GetXmlReaderWithSchema()
    {
      XmlReader reader = null;

      // A null version or a disposed instance logs SchemaValidation and returns null.
      if (null == m_ReadFlgNetVersion || m_Disposed)
      {
        ErrorFeedbackExtension.LogNetError(m_ErrorFeedback, ErrorKind.SchemaValidation);
        // We cannot read the stream. This can be the case, only if EntryPoint-DOL is badly implemented or called with wrong parameters.
      }
      else
      {
        bool removeXmlNS;
        bool addXmlNS;
        String xmlNS;
        String[] schemaResourceNames = this.GetRessourceNamesOfSchemas(out removeXmlNS, out addXmlNS, out xmlNS);
        if (null != schemaResourceNames && schemaResourceNames.Length > 0)
        {
          reader = GetNewXmlReaderWithSchema(schemaResourceNames, removeXmlNS, addXmlNS, xmlNS);
        }
        else
        {
          // Reached when the version had no schema mapping; the document is then read without
          // validation.
          reader = m_OrigXmlReader;
          // Something is going wrong. In this case we still try with original reader. Xml fields may be correct.
        }
      }

      return reader;
    }

    #endregion

    #region IDisposable Members

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    #endregion

    #region private members

    /// <summary>
    /// Static, so the settings are shared by all instances for the life of the process; entries are
    /// never removed.
    /// </summary>
    private static IDictionary<string, XmlReaderSettings> m_XmlReaderSettingsCache = new Dictionary<string,XmlReaderSettings>(3);

    /// <summary>
    /// Read forward during the copy, so after a copy has been made it cannot be reused to read the
    /// document again.
    /// </summary>
    private XmlReader m_OrigXmlReader;
    private Version m_ReadFlgNetVersion;
    private IErrorFeedback m_ErrorFeedback;

    // memory stream holding data in memory without need for temporary files
    private PEMemoryStream m_MemoryStream;

    // track whether Dispose has been called
    private bool m_Disposed = false;

    #endregion

  }
}
