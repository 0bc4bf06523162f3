namespace Siemens.Welrator.OpcUa.BusinessLogic.Base
{
    /// <summary>
    /// The OPC UA business logic of a device: its service factory.
    /// </summary>
    public interface IOpcUaService
    {
        Services.IServiceFactory ServiceFactory { get; }
    }
}
