// Jobs of the PLC languages' XML utilities (part 043): the document walker, name encoding and the
// check of XML characters.
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Internal;
using Siemens.Welrator.PlcLanguages.XmlUtilities;

namespace Start.Jobs
{
    static class PlcLanguagesXml
    {
        [Job("xml-walk", "FILE - walks the XML document FILE and prints each element (with its text) and its attributes as the walker hands them on")]
        static string Walk(string[] args)
        {
            if (args.Length != 1)
            {
                throw new ArgumentException("usage: xml-walk FILE");
            }
            var callback = new PrintingCallback();
            new XDocumentWalker(XDocument.Load(args[0])).Walk(callback);
            return string.Join(Environment.NewLine, callback.Lines);
        }

        [Job("xml-name", "encode|decode NAME - encodes NAME as an XML name, or decodes one")]
        static string Name(string[] args)
        {
            if (args.Length != 2 || args[0] != "encode" && args[0] != "decode")
            {
                throw new ArgumentException("usage: xml-name encode|decode NAME");
            }
            return args[0] == "encode" ? XmlConvert.Instance.EncodeName(args[1]) : XmlConvert.Instance.DecodeName(args[1]);
        }

        [Job("xml-chars", "1.0|1.1 TEXT - TEXT with the characters that XML 1.0 or 1.1 doesn't allow encoded as hex references, then removed")]
        static string Characters(string[] args)
        {
            if (args.Length != 2 || args[0] != "1.0" && args[0] != "1.1")
            {
                throw new ArgumentException("usage: xml-chars 1.0|1.1 TEXT");
            }
            XmlCharacters characters = args[0] == "1.0" ? XmlCharacters.V1_0 : XmlCharacters.V1_1;
            return $"encoded: {characters.EncodeInvalid(args[1])}{Environment.NewLine}removed: {characters.RemoveInvalid(args[1])}";
        }

        /// <summary>The callback the host hands to the walker: one line per element, one indented line per attribute.</summary>
        sealed class PrintingCallback : IXmlWalkerCallback
        {
            public List<string> Lines { get; } = new List<string>();

            public void OnElement(IXmlWalkerElement element)
            {
                Lines.Add($"{element.Name} \"{element.Text}\"");
            }

            public void OnAttribute(IXmlWalkerAttribute attribute)
            {
                Lines.Add($"  {attribute.Name}={attribute.Value}");
            }
        }
    }
}
