/*
 * Writes the V1.5 ident container payload, and only when the part mapping is dirty. The payload
 * contains just the part mapping, wrapped in an XmlPartIdentMapping element in the payload schema
 * namespace.
 */
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.IdentContainer
{
    internal class IdentContainerPayloadWriter_V15 : IIdentContainerPayloadWriter
    {
        public static readonly IdentContainerPayloadWriter_V15 Instance = new();

        public bool IsStoreNeeded(IRequiredDataAndServicesForIdentContainerStore requiredServices)
        {
            // The context object namespace plays no part here, since this format does not store
            // it.
            return requiredServices.PartMapping.IsDirty;
        }

        public void Store(XmlWriter xmlWriter, IRequiredDataAndServicesForIdentContainerStore requiredServices)
        {
            xmlWriter.WriteStartElement("XmlPartIdentMapping", "http://schemas.example/ES/14/IdentManager/ICPayload.xsd");
            requiredServices.PartMapping.Flush(xmlWriter);
            xmlWriter.WriteEndElement();
        }
    }
}
