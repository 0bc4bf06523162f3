/*
 * Copies a line's payload key/value tokens to and from XML. Write emits one LibData element per
 * token, holding the key in attribute "n" and the value in "v". Read takes one such element and
 * stores its pair in the line's "PayLoad" token dictionary, so each LibData element read adds or
 * overwrites a single entry.
 */
using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.Basics.Collections;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage.Data
{
    /// <summary>
    ///  Stores the Payload to section 
    /// </summary>
    internal sealed class LibraryPayload
    {
        /// <summary>
        /// XmlResult used for this storage data type
        /// </summary>
        public const string ElementName = "LibData";

        /// <summary>
        /// Called via the Write(Stream) method.
        /// </summary>
        public static void Write(XmlWriter xw, XmlPartLine xpl)
        {
            // When the line has no payload tokens this is null and nothing is written, not even an
            // empty element.
            IDictionary<string, string> tokens = LineUtilities.PayloadTokens(xpl);

            if (tokens != null)
            {
                foreach (var kvp in tokens)
                {
                    // Each pair becomes its own element, so a dictionary with three tokens
                    // produces three sibling LibData elements.
                    xw.WriteStartElement(ElementName);
                    xw.WriteAttributeString("n", kvp.Key);
                    xw.WriteAttributeString("v", kvp.Value);
                    xw.WriteEndElement();
                }
            }
        }

        public static void Read(XmlPartLine xpl, XmlReader reader, PESharedStringTable sharedStringTable)
        {
            // The name is always passed through the shared string table, so equal names read from
            // many elements can share one string instance.
            string name = sharedStringTable.ShareString(reader["n"]);
            string value = reader["v"];
            // Values are shared through the table too, except the value stored under
            // "GenericName", which is kept as read.
            if (name != "GenericName")
            {
                value = sharedStringTable.ShareString(value);
            }
            // The arguments ask for the "PayLoad" dictionary on the line, and the pair is written
            // by indexer, so a repeated name overwrites the earlier value.
            PEDictionary<string, string> dictionary = xpl.GetToken<PEDictionary<string, string>>("PayLoad", true, false);
            dictionary[name] = value;
            // Moves the reader past the current element so the caller can go on to its next
            // sibling.
            reader.Skip();
        }
    }
}
