namespace Siemens.Welrator.OpcUa.BusinessLogic.DataHandler
{
    /// <summary>
    /// The properties of an OPC UA client interface that its data handler gives: the security policy the interface
    /// connects with (the number the download telemetry reports for each consumer of the interface).
    /// </summary>
    public class ClientInterfaceProperties
    {
        public int SecurityPolicy { get; set; }
    }
}
