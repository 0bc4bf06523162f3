/*
 * Reads and writes device XML, exposing the format Version and SubType as strings.
 */
using System.Xml;

namespace Siemens.TechTrace.Device.Plc.S71500.Configuration
{
    internal interface IBaseDeviceXmlSerializer
    {
        string Version { get; }
        string SubType { get; }
        void ReadXml(XmlReader xmlReader);
        void WriteXml(XmlWriter xmlWriter);
    }
}
