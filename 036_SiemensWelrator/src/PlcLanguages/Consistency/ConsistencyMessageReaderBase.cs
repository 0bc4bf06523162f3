/*
 * Base for reading consistency message XML from the installation metadata. ReadMetaStreams opens
 * every file of the ConsistencyMessages service meta and passes each stream to ReadMessagesStream.
 * That method reads the root's product id, component id and component scope once, then calls the
 * subclass's OnReadMessage for every Message element, passing those values along. The static
 * helpers convert attribute text to a MessageKind and to local ids, and qualify element names with
 * the shared XML namespace.
 */
namespace Siemens.Welrator.PlcLanguages.Consistency
{
    using System.Linq;
    using System;
    using System.Xml;
    using System.Xml.Linq;
    using System.Globalization;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
    using Siemens.Automation.Basics.MetaService;
    using Siemens.Automation.Basics.Xml;
    using System.IO;

    abstract class ConsistencyMessageReaderBase
    {
        /// <summary>
        /// Element and attribute names of the message XML; every element lookup passes its name
        /// through ToXName.
        /// </summary>
        protected static class XmlConstants
        {
            internal const String RootElement = "ConsistencyMessages";
            internal const String MessageElement = "Message";
            internal const String CheckMessageTextElement = "C";
            internal const String CheckMessageDescriptionElement = "CDescription";
            internal const String RepairMessageTextElement = "R";
            internal const String RepairMessageDescriptionElement = "RDescription";
            internal const String RepairMessageReferenceElement = "RRef";
            internal const String MessageTagElement = "MessageTag";

            internal const String ClassAttribute = "class";
            internal const String ComponentIdAttribute = "componentId";
            internal const String ComponentScopeAttribute = "componentScope";
            internal const String LocalIdAttribute = "localId";
            internal const String ProductIdAttribute = "productId";
            internal const String RepairIdAttribute = "repairId";
        }

        protected abstract void OnReadMessage(XElement xMessage, Int32 productId, String componentId, String componentScope);


        static readonly XmlNamespaceManager s_NamespaceManager;
        const String s_XmlNamespace = "http://www.siemens.com/2016/04/Simatic/ConsistencyMessages";

        static ConsistencyMessageReaderBase()
        {
            s_NamespaceManager = new XmlNamespaceManager(new NameTable());
            s_NamespaceManager.AddNamespace("cm", s_XmlNamespace);
        }

        protected void ReadMetaStreams()
        {
            // The meta handle and each file stream are both disposed by using blocks, also when
            // parsing a stream throws.
            using (var messagesMeta = MetaServiceFacade.InstallationMetaService.GetServiceMeta("ConsistencyMessages"))
            {
                foreach (var file in messagesMeta.GetFiles())
                {
                    using (var stream = messagesMeta.Open(file))
                    {
                        ReadMessagesStream(stream);
                    }
                }
            }
        }

        private void ReadMessagesStream(Stream stream)
        {
            // First throws InvalidOperationException when the document's root element is not
            // ConsistencyMessages in the message namespace.
            var xRootElement = SecureXDocument.Load(stream).Elements(ToXName(XmlConstants.RootElement)).First();

            // The product id text has a two-character prefix that is dropped before the rest is
            // parsed as hex, e.g. 0x0012 gives 18.
            var productIdValue = xRootElement.GetAttributeValue(XmlConstants.ProductIdAttribute).Substring(2);
            Int32 productId = Int32.Parse(productIdValue, NumberStyles.HexNumber);
            String componentId = xRootElement.GetAttributeValue(XmlConstants.ComponentIdAttribute);
            String componentScope = xRootElement.GetAttributeValue(XmlConstants.ComponentScopeAttribute);

            foreach (var xMessage in xRootElement.Elements(ToXName(XmlConstants.MessageElement)))
            {
                OnReadMessage(xMessage, productId, componentId, componentScope);
            }
        }

        protected static MessageKind TranslateKind(String xKindValue)
        {
            // Enum.Parse matches member names case-sensitively and throws ArgumentException for
            // text it cannot map.
            return (MessageKind)Enum.Parse(typeof(MessageKind), xKindValue);
        }

        protected static Int32 TranslateLocalId(String xLocalIdValue)
        {
            if (xLocalIdValue == null)
                throw new ArgumentNullException("xLocalIdValue");
            // Exactly six characters are required: the first two are skipped and the last four
            // parsed as hex, so 0x001A yields 26.
            if (xLocalIdValue.Length != 6)
                throw new ArgumentException("Local Id is not compliant with schema Simatic-ConsistencyMessages-v1.0.xsd");
            return Int32.Parse(xLocalIdValue.Substring(2), NumberStyles.HexNumber);
        }

        protected static XName ToXName(String localName)
        {
            return XName.Get(localName, s_XmlNamespace);
        }
    }
}
