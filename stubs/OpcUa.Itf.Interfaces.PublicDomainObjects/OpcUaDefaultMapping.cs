// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.PublicDomainObjects class OpcUaDefaultMapping: the
// plain mapping of a variable to a tag, given as text.
namespace OpcUa.Itf.Interfaces.PublicDomainObjects
{
    public class OpcUaDefaultMapping : IOpcUaMapping
    {
        private OpcUaDefaultMapping(string value)
        {
            Value = value;
        }

        public string Value { get; }

        public static OpcUaDefaultMapping From(string value) => new OpcUaDefaultMapping(value);
    }
}
