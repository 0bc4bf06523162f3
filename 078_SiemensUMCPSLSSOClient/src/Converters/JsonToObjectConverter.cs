/*
 * Parses received JSON text into the response and notification classes using Json.NET's default
 * settings, so JSON member names come from each class's JsonProperty attributes.
 */
using Siemens.UMC.PSLSSO.Client.Converters.Interfaces;
using Siemens.UMC.PSLSSO.Client.JsonObjects.Request;
using Siemens.UMC.PSLSSO.Client.JsonObjects.Response;
using Newtonsoft.Json;
using Siemens.UMC.PSLSSO.Client.JsonObjects.SessionDetails;

namespace Siemens.UMC.PSLSSO.Client.Converters
{
    internal class JsonToObjectConverter : INetworkContentToObjectConverter
    {
        /// <summary>
        /// Every method here behaves the same way: JSON members with no matching property are
        /// skipped, absent members leave the property at its default, and an enum field marked with
        /// StringEnumConverter expects a member name, so an unknown name makes deserialization
        /// throw.
        /// </summary>
        public ServiceResponse ConvertFromServiceResponse(string serviceResponse)
        {
            return JsonConvert.DeserializeObject<ServiceResponse>(serviceResponse);
        }

        /// <summary>
        /// Reads the base response fields plus currentUser; GetCurrentUser uses this instead of
        /// ConvertFromServiceResponse so that the session details are kept.
        /// </summary>
        public UserSessionResponse ConvertFromUserSessionResponse(string userSessionResponse)
        {
            return JsonConvert.DeserializeObject<UserSessionResponse>(userSessionResponse);
        }

        public UserSessionDetails ConvertFromUserSessionDetailsResponse(string userSessionDetailsResponse)
        {
            return JsonConvert.DeserializeObject<UserSessionDetails>(userSessionDetailsResponse);
        }
        
        public LogonAbortedServiceResponse ConvertFromLogonAbortResponse(string logonAbortResponse)
        {

            return JsonConvert.DeserializeObject<LogonAbortedServiceResponse>(logonAbortResponse);
        }

        public AsynchronousNotification ConvertFromAsynchronousNotifyResponse(string asyncJsonResponse)
        {
            return JsonConvert.DeserializeObject<AsynchronousNotification>(asyncJsonResponse);
        }
    }
}
