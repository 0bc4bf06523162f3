/*
 * Declares the sending side of the pipe protocol: each method turns one request object into the
 * text written to the pipe. ObjectToJsonConverter implements it, and
 * RequestProcessingServiceProvider calls it before every Post.
 */
using Siemens.UMC.PSLSSO.Client.JsonObjects.Request;

namespace Siemens.UMC.PSLSSO.Client.Converters.Interfaces
{
    internal interface IObjectToNetworkContentConverter
    {
        string ConvertToLogInServiceRequest(LogInServiceRequest logInServiceRequest);
        string ConvertToServiceRequest(ServiceRequest serviceRequest);
        string ConvertToTriggerChangeUserServiceRequest(TriggerChangeUserServiceRequest triggerChangeUserServiceRequest);
        string ConvertToLogonAbortedServiceRequest(LogonAbortedNotificationServiceRequest logonAbortedNotificationServiceRequest);
    }
}
