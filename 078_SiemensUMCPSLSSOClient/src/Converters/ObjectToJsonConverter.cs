/*
 * Writes request objects as JSON text with Json.NET's default settings; the internal properties
 * are included because each carries a JsonProperty attribute.
 */
using Siemens.UMC.PSLSSO.Client.Converters.Interfaces;
using Siemens.UMC.PSLSSO.Client.JsonObjects.Request;
using Newtonsoft.Json;

namespace Siemens.UMC.PSLSSO.Client.Converters
{
    internal class ObjectToJsonConverter : IObjectToNetworkContentConverter
    {
        public string ConvertToLogInServiceRequest(LogInServiceRequest logInServiceRequest)
        {
            return JsonConvert.SerializeObject(logInServiceRequest);
        }

        public string ConvertToServiceRequest(ServiceRequest serviceRequest)
        {
            return JsonConvert.SerializeObject(serviceRequest);
        }

        /// <summary>
        /// SerializeObject works from the runtime type, so a
        /// TriggerChangeUserWithUserNameServiceRequest passed through this base-typed parameter
        /// still writes its user field.
        /// </summary>
        public string ConvertToTriggerChangeUserServiceRequest(TriggerChangeUserServiceRequest triggerChangeUserServiceRequest)
        {
            return JsonConvert.SerializeObject(triggerChangeUserServiceRequest);
        }

        public string ConvertToLogonAbortedServiceRequest(LogonAbortedNotificationServiceRequest logonAbortedNotificationServiceRequest)
        {
            return JsonConvert.SerializeObject(logonAbortedNotificationServiceRequest);
        }
    }

}
