/*
 * Declares the parsing side of the pipe protocol: each method takes one received text message and
 * returns it as a typed response or notification object. JsonToObjectConverter implements it with
 * Json.NET, and RequestProcessingServiceProvider gets one from the factory.
 */
using Siemens.UMC.PSLSSO.Client.JsonObjects.Response;
using Siemens.UMC.PSLSSO.Client.JsonObjects.SessionDetails;

namespace Siemens.UMC.PSLSSO.Client.Converters.Interfaces
{
    internal interface INetworkContentToObjectConverter
    {
        UserSessionResponse ConvertFromUserSessionResponse(string userSessionResponse);
        ServiceResponse ConvertFromServiceResponse(string serviceResponse);
        UserSessionDetails ConvertFromUserSessionDetailsResponse(string userSessionDetailsResponse);
        LogonAbortedServiceResponse ConvertFromLogonAbortResponse(string logonAbortResponse);
        AsynchronousNotification ConvertFromAsynchronousNotifyResponse(string asyncJsonResponse);
    }
}
