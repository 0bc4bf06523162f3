using Siemens.UMC.PSLSSO.Client.Converters;
using Siemens.UMC.PSLSSO.Client.Converters.Interfaces;
using Siemens.UMC.PSLSSO.Client.ServiceProvider;
using Siemens.UMC.PSLSSO.Client.ServiceProvider.Interfaces;

namespace Siemens.UMC.PSLSSO.Client
{
    /// <summary>
    /// The Factory class is solely responsible for creation of objects of different services.
    /// </summary>
    internal class ServiceFactory : IServiceFactory
    {
        /// <summary>
        /// Creates an instance of json to object converter
        /// </summary>
        /// <returns> an instance of <see cref="INetworkContentToObjectConverter" /> </returns>
        public INetworkContentToObjectConverter CreateJsonToObjectConverter()
        {
            // Every call returns a new instance; nothing is cached or shared between callers.
            return new JsonToObjectConverter();
        }

        /// <summary>
        /// Creates an instance of named pipe communication service provider
        /// </summary>
        /// <returns> an instance of <see cref="INetworkCommunicationServiceProvider" /> </returns>
        public INetworkCommunicationServiceProvider CreateNamedPipeServiceProvider()
        {
            // Each listener and request service gets its own pipe connection from this call.
            return new NamedPipeCommunicationServiceProvider();
        }

        /// <summary>
        /// Creates an instance of Object to Json converter
        /// </summary>
        /// <returns> an instance of <see cref="IObjectToNetworkContentConverter" />  </returns>
        public IObjectToNetworkContentConverter CreateObjectToJsonConverter()
        {
            return new ObjectToJsonConverter();
        }

        /// <summary>
        /// Creates an instance of request processing service provider
        /// </summary>
        /// <returns> an instance of <see cref="IRequestProcessingServiceProvider" /></returns>
        public IRequestProcessingServiceProvider CreateRequestProcessingServiceProvider()
        {
            // The factory passes itself, so the request service builds its converters and
            // listeners through the same factory.
            return new RequestProcessingServiceProvider(this);
        }

        /// <summary>
        /// Creates an instance of payload converter
        /// </summary>
        /// <returns> an instance of <see cref="IPayloadConverter" /> </returns>
        public IPayloadConverter CreatePayloadConverter()
        {
            return new PayloadConverter();
        }

        /// <summary>
        /// Creates an instance of Change User notification listener service
        /// </summary>
        /// <returns>an instance of <see cref="INamedPipeNotificationListenerService" /></returns>
        public INamedPipeNotificationListenerService CreateChangeUserNotificationListenerService()
        {
            // Both listener services receive this factory and create their own pipe connection
            // when started.
            return new ChangeUserNotificationListenerService(this);
        }

        /// <summary>
        /// Creates an instance of Logon Aborted notification listener service
        /// </summary>
        /// <returns>an instance of <see cref="INamedPipeNotificationListenerService" /></returns>
        public INamedPipeNotificationListenerService LogonAbortedNotificationListenerService()
        {
            return new LogonAbortedNotificationListenerService(this);
        }
    }
}
