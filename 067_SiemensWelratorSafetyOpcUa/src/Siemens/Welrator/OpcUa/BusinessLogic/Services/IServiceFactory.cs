namespace Siemens.Welrator.OpcUa.BusinessLogic.Services
{
    /// <summary>
    /// Gives the services of the OPC UA business logic by their interface (notification, feedback display, client
    /// interface lists).
    /// </summary>
    public interface IServiceFactory
    {
        T GetService<T>() where T : class;
    }
}
