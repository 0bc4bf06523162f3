/*
 * Fills a host from one serialized XML element; internal to its assembly.
 */
using System.Xml.Linq;

namespace Siemens.Welrator.PlcLanguages.DataModelExtension
{
    internal interface IDataBagHostDeserializer
    {
        void DeserializeContent(XElement serializedContent);
    }
}
