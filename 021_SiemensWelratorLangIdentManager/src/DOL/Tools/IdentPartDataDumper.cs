/*
 * Writes a text report of one IdentXmlPart for debugging. It starts with a header giving the part
 * id and the ident business logic of the part's first ident. Then come the payload and meta XML of
 * the storage object, each with its version and re-parsed as XML. Any failure along the way
 * propagates to the caller.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Storage;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Tools
{
    /// <summary>
    /// Purpose: Collection of methods to dump IdentXmlPart information for debugging purposes
    /// </summary>
    internal static class IdentPartDataDumper
    {
        #region Public interface

        public static string Dump(IdentXmlPart xmlPart)
        {
            if (xmlPart == null) { throw new ArgumentNullException("xmlPart"); }

            StringBuilder xmlPartDesc = new StringBuilder();

            // HeaderInformation
            {
                xmlPartDesc.AppendLine("   ===   IdentXmlPart Information   ===   ");
                xmlPartDesc.AppendLine(String.Format("\t\t PartId: {0}", xmlPart.PartId));
                // Requires at least one ident in the part, else First throws
                // InvalidOperationException. That ident must be an IdentBl.Ident, else the cast
                // throws InvalidCastException.
                xmlPartDesc.AppendLine(String.Format("\t\t Contained Ident Bl: {0}", ((IdentBl.Ident)xmlPart.AllIdents().First()).IdentBl));
                xmlPartDesc.AppendLine();
            }

            // Payload
            {
                xmlPartDesc.AppendLine("   ===   IdentXmlPart Payload   ===   ");
                xmlPartDesc.AppendLine(String.Format("\t\t Version: {0}", xmlPart.XmlPartStorageObject.PayloadVersion));
                // Reads the stream from its current position to the end and parses it, so
                // malformed content throws XmlException; XDocument.ToString prints the result
                // indented.
                var payload = XDocument.Parse(new StreamReader(xmlPart.XmlPartStorageObject.Payload).ReadToEnd());
                xmlPartDesc.AppendLine(String.Format("\t\t Payload:"));
                xmlPartDesc.AppendLine(payload.ToString());
                xmlPartDesc.AppendLine();
            }

            // Meta
            {
                xmlPartDesc.AppendLine("   ===   IdentXmlPart Meta   ===   ");
                xmlPartDesc.AppendLine(String.Format("\t\t Version: {0}", xmlPart.XmlPartStorageObject.MetaVersion));
                // Same handling for the meta stream as for the payload above.
                var meta = XDocument.Parse(new StreamReader(xmlPart.XmlPartStorageObject.Meta).ReadToEnd());
                xmlPartDesc.AppendLine(String.Format("\t\t Meta:"));
                xmlPartDesc.AppendLine(meta.ToString());
                xmlPartDesc.AppendLine();
            }

            return xmlPartDesc.ToString();
        }
        #endregion
    }
}
