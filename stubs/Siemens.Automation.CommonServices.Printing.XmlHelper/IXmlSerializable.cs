// Stands in for the host framework's Siemens.Automation.CommonServices.Printing.XmlHelper interface IXmlSerializable.
namespace Siemens.Automation.CommonServices.Printing.XmlHelper
{
    public interface IXmlSerializable
    {
    }
}
