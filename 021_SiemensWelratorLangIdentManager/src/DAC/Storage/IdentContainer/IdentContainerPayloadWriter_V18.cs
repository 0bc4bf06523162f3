/*
 * Writes the V18 ident container payload: an ICPayload element that holds the context object
 * namespace as an attribute and the part mapping in a nested XmlPartIdentMapping element.
 */
using System;
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.IdentContainer
{
    internal class IdentContainerPayloadWriter_V18 : IIdentContainerPayloadWriter
    {
        public static readonly IdentContainerPayloadWriter_V18 Instance = new();

        public bool IsStoreNeeded(IRequiredDataAndServicesForIdentContainerStore requiredServices)
        {
            string currentNamespaceOfContextObject = requiredServices.CurrentNamespaceOfContext;
            // A store is also needed when the namespace changed. The comparison ignores case, so a
            // stored "Line1" and a current "LINE1" trigger no store unless the mapping is dirty.
            return requiredServices.PartMapping.IsDirty
                   || (!requiredServices.StoredNamespaceOfContext.Equals(currentNamespaceOfContextObject, StringComparison.InvariantCultureIgnoreCase));
        }

        public void Store(XmlWriter xmlWriter, IRequiredDataAndServicesForIdentContainerStore requiredServices)
        {
            xmlWriter.WriteStartElement("ICPayload", "http://schemas.example/ES/14/IdentManager/ICPayload.xsd");
            // A null or empty namespace is not written, and the V18 reader then returns an empty
            // string.
            if (!string.IsNullOrEmpty(requiredServices.CurrentNamespaceOfContext))
            {
                xmlWriter.WriteAttributeString("NamespaceOfContextObject", requiredServices.CurrentNamespaceOfContext);
            }

            xmlWriter.WriteStartElement("XmlPartIdentMapping");
            requiredServices.PartMapping.Flush(xmlWriter);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }
    }
}
