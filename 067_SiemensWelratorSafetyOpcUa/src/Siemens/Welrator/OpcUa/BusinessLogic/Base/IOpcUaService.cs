namespace Siemens.Welrator.OpcUa.BusinessLogic.Base
{
    /// <summary>
    /// The OPC UA business logic of a device: its service factory.
    /// </summary>
    public interface IOpcUaService
    {
        Services.IServiceFactory ServiceFactory { get; }

        /// <summary>
        /// The data handler of the OPC UA object with this id (a client interface gives its
        /// DataHandler.IClientConfigurationDataHandler); null when none is known for it.
        /// </summary>
        object GetDataHandler(string objectId);
    }
}
