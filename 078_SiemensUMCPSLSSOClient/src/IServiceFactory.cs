/*
 * Declares the factory that builds each collaborator of RequestProcessingServiceProvider; its
 * constructor calls every method here except CreateRequestProcessingServiceProvider, once each.
 * Two methods return the same listener interface, one for user changes and one for aborted logons.
 */
using Siemens.UMC.PSLSSO.Client.Converters.Interfaces;
using Siemens.UMC.PSLSSO.Client.ServiceProvider.Interfaces;

namespace Siemens.UMC.PSLSSO.Client
{
    internal interface IServiceFactory
    {
        INetworkContentToObjectConverter CreateJsonToObjectConverter();
        INetworkCommunicationServiceProvider CreateNamedPipeServiceProvider();
        IObjectToNetworkContentConverter CreateObjectToJsonConverter();
        IRequestProcessingServiceProvider CreateRequestProcessingServiceProvider();
        IPayloadConverter CreatePayloadConverter();
        INamedPipeNotificationListenerService CreateChangeUserNotificationListenerService();
        INamedPipeNotificationListenerService LogonAbortedNotificationListenerService();
    }
}
