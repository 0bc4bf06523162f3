// Stands in for the host framework's Siemens.Automation.Openness.ObjectModel.DataExchange class DataExchangeAttributeAccess, as the PLC languages name it.
namespace Siemens.Automation.Openness.ObjectModel.DataExchange
{
    public class DataExchangeAttributeAccess
    {
        /// <summary>An attribute that can be read whatever the state of the object.</summary>
        public static readonly DataExchangeAttributeAccess AlwaysReadable = new DataExchangeAttributeAccess();
        // Members the PLC languages name that this copy lacked.
        public static readonly DataExchangeAttributeAccess None = new DataExchangeAttributeAccess();
        public static readonly DataExchangeAttributeAccess Read = new DataExchangeAttributeAccess();
        public static readonly DataExchangeAttributeAccess Write = new DataExchangeAttributeAccess();
        public static readonly DataExchangeAttributeAccess ReadOnly = new DataExchangeAttributeAccess();
        public static readonly DataExchangeAttributeAccess ReadWrite = new DataExchangeAttributeAccess();
        public static readonly DataExchangeAttributeAccess ReadAndSet = new DataExchangeAttributeAccess();
        public static readonly DataExchangeAttributeAccess ControlYesMonitorYes = new DataExchangeAttributeAccess();
    }
}
