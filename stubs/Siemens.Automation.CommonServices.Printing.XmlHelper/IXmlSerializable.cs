// Stands in for the host framework's Siemens.Automation.CommonServices.Printing.XmlHelper interface IXmlSerializable.
namespace Siemens.Automation.CommonServices.Printing.XmlHelper
{
    public interface IXmlSerializable
    {
        void WriteXml(System.Xml.XmlWriter writer);

        System.Xml.Schema.XmlSchemaSet GetSchema();
    }
}
