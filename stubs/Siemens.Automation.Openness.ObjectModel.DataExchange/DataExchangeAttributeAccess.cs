// Stands in for the host framework's Siemens.Automation.Openness.ObjectModel.DataExchange class DataExchangeAttributeAccess, as the PLC languages name it.
namespace Siemens.Automation.Openness.ObjectModel.DataExchange
{
    public class DataExchangeAttributeAccess
    {
        /// <summary>An attribute that can be read whatever the state of the object.</summary>
        public static readonly DataExchangeAttributeAccess AlwaysReadable = new DataExchangeAttributeAccess();
    }
}
