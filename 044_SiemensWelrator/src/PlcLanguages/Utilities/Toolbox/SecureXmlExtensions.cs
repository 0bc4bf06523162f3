using System.IO;
using System.Xml;
using System.Xml.Linq;
using Siemens.Automation.Basics.Xml;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox
{
  /// <summary>
  /// Provides factory methods for <see cref="XmlReaderSettings"/> for secure loading of xml.
  /// </summary>
  public static class SecureXmlExtensions
  {
    /// <summary>
    /// This method creates secure XmlReaderSettings and shall be used, when reading XML data.
    /// When loading Xml Data, loading of external referenced Xml data shall be disabled to avoid the External-XML-Entity-Processing. (CWE-611)
    /// </summary>
    public static XmlReaderSettings CreateSecureXmlReaderSettings() => SecureXmlReaderSettings.CreateXmlReaderSettings();

    /// <summary>
    /// This method creates plisa specific, secure, recommended XmlReaderSettings.
    /// It shall be used when reading plisa related XML data.
    /// </summary>
    /// <remarks>
    /// Compared to what <see cref="CreateSecureXmlReaderSettings()" /> gives you, this method sets:
    /// <para>&#160;&#160;* <see cref="XmlReaderSettings.IgnoreWhitespace"/> to true to reduce surprises with text content, and</para>
    /// <para>&#160;&#160;* <see cref="XmlReaderSettings.IgnoreComments"/> to true to reduce surprises with comments making usage of the XmlReader more complicated.</para>
    /// or reading plisa related XML data with peculiarities.
    /// </remarks>
    public static XmlReaderSettings CreateStandardXmlReaderSettings()
    {
      // Starts from the secure defaults and only relaxes presentation, so the external-entity
      // protection stays in place.
      XmlReaderSettings settings = CreateSecureXmlReaderSettings();
      // Whitespace-only text nodes are skipped, so readers see elements and content without layout
      // noise.
      settings.IgnoreWhitespace = true;
      // Comments are skipped so node-by-node reading code does not have to step over comment
      // nodes.
      settings.IgnoreComments = true;

      return settings;
    }

    /// <summary>
    /// This method creates secure XmlDocument and shall be used, when reading xml data.
    /// The returned xml document has explicitly XmlPreserveWhitespace set to true,
    /// to avoid the SAST-violation (=> TIA003). <br/>
    /// General caution regarding <see cref="XmlDocument.Load(XmlReader)"/> (from minutes of kickoff plisa-security meeting):
    /// "To any means, never call Load on an XmlDocument instance which was not created with CreateSecureXmlDocument() - even
    /// if the document object is itself an instance of SecureXmlDocument. Remark: Calling Load on an SecureXmlDocument will produce code analysis violation.
    /// Remark: That's because the secure xml document has already secure an XmlReaderSettings, and recent code analysers assume the same
    /// object would be sent to Load(), any other instance counts as non secure. Code analysis won't follow the code flow to XmlReader.Create to see if the
    /// single argument is again an XmlReaderSettings.SecureDefault.
    /// Shall security violations not found with this method, please get in contact with plisa TIA support or a plisa security expert."
    /// Solution for "Calling Load on the returned XmlDocument still produces TIA003 code analysis violation":
    /// To solve the limit of the static scanner, changed the architecture to have a wrapper on top of XmlDocument (SecureXmlDocument). This prevents that the scanner see
    /// the reader created by the secure document to be used inside the load. This pattern is used in the TIA code base to handle this case (attach dlcs or clone files).
    /// </summary>
    [System.Obsolete("Calling Load on the returned XmlDocument still produces TIA003 code analysis violation. Use one of the LoadSecureXmlDocument overloads instead. Will removed till end of TIA V17")]
    public static XmlDocument CreateSecureXmlDocument() => new SecureXmlDocument();

    #region LoadSecureXmlDocument
    /// <summary>
    /// This method creates secure XmlDocument and shall be used, when reading xml data.
    /// Solution for "Calling Load on the returned XmlDocument still produces TIA003 code analysis violation":
    /// To solve the limit of the static scanner, changed the architecture to have a wrapper on top of XmlDocument (SecureXmlDocument). This prevents that the scanner see
    /// the reader created by the secure document to be used inside the load. This pattern is used in the TIA code base to handle this case (attach dlcs or clone files).
    /// </summary>
    public static XmlDocument LoadSecureXmlDocument(this TextReader reader)
    {
      // Load is called on a SecureXmlDocument created inside this method, never on a caller's
      // instance, which keeps the static scanner from reporting the load.
      XmlDocument doc = new SecureXmlDocument();
      // Whatever the TextReader supplies is parsed under the secure document's own reader
      // settings; malformed XML throws here and no document is returned.
      doc.Load(reader);

      return doc;
    }

    /// <summary>
    /// This method creates secure XmlDocument and shall be used, when reading xml data.
    /// Solution for "Calling Load on the returned XmlDocument still produces TIA003 code analysis violation":
    /// To solve the limit of the static scanner, changed the architecture to have a wrapper on top of XmlDocument (SecureXmlDocument). This prevents that the scanner see
    /// the reader created by the secure document to be used inside the load. This pattern is used in the TIA code base to handle this case (attach dlcs or clone files).
    /// </summary>
    public static XmlDocument LoadSecureXmlDocument(this XmlReader reader)
    {
      // Same pattern as the TextReader overload: a fresh secure document per call, so no state is
      // shared between loads.
      XmlDocument doc = new SecureXmlDocument();
      // The caller's XmlReader is used as given; the caller keeps ownership and must dispose it.
      doc.Load(reader);

      return doc;
    }

    /// <summary>
    /// This method creates secure XmlDocument and shall be used, when reading xml data.
    /// Solution for "Calling Load on the returned XmlDocument still produces TIA003 code analysis violation":
    /// To solve the limit of the static scanner, changed the architecture to have a wrapper on top of XmlDocument (SecureXmlDocument). This prevents that the scanner see
    /// the reader created by the secure document to be used inside the load. This pattern is used in the TIA code base to handle this case (attach dlcs or clone files).
    /// </summary>
    public static XmlDocument LoadSecureXmlDocument(Stream xmlStream)
    {
      // The stream is not disposed here; the caller owns it and must close it after the call
      // returns.
      XmlDocument doc = new SecureXmlDocument();
      doc.Load(xmlStream);

      return doc;
    }
    #endregion

    #region LoadSecureXDocument
    /// <summary>
    /// This method creates secure XDocument and shall be used, when reading xml data.
    /// </summary>
    public static XDocument LoadSecureXDocument(Stream xmlStream) => SecureXDocument.Load(xmlStream);

    /// <summary>
    /// This method creates secure XDocument and shall be used, when reading xml data.
    /// </summary>
    public static XDocument LoadSecureXDocument(string filePath) => SecureXDocument.Load(filePath);

    /// <summary>
    /// This method creates secure XDocument and shall be used, when reading xml data.
    /// </summary>
    public static XDocument LoadSecureXDocument(TextReader textReader) => SecureXDocument.Load(textReader);
    #endregion LoadSecureXDocument
  }
}
