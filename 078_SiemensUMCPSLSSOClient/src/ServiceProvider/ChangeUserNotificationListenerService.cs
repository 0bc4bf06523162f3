/*
 * Listens on its own pipe connection for session-user changes and raises
 * SessionUserChangedEventArgs to subscribers. Registration sends a RegisterForUserChange request
 * tagged with a fresh GUID, and it counts as successful when the reply's Result is Success. After
 * that, each message the base listener thread reads arrives in ProcessResponse on a thread-pool
 * task. A message carrying user details becomes NewSession, one without them becomes Logout, and
 * an empty or null read becomes NoConnection.
 */
using System;
using Siemens.UMC.PSLSSO.Client.Converters.Interfaces;
using Siemens.UMC.PSLSSO.Client.Interfaces;
using Siemens.UMC.PSLSSO.Client.JsonObjects.Request;
using Siemens.UMC.PSLSSO.Client.JsonObjects.Response;
using Siemens.UMC.PSLSSO.Client.JsonObjects.SessionDetails;
using Siemens.UMC.PSLSSO.Client.JsonObjects.Common;

namespace Siemens.UMC.PSLSSO.Client.ServiceProvider
{
    internal class ChangeUserNotificationListenerService : NamedPipeNotificationListenerService
    {
        readonly IPayloadConverter m_PayloadConverter;

        public ChangeUserNotificationListenerService(IServiceFactory serviceFactory)
            : base(serviceFactory)
        {
            // The payload converter turns user session details into the public
            // IDesktopSsoSessionInfo handed to subscribers.
            m_PayloadConverter = serviceFactory.CreatePayloadConverter();
        }

        protected override string CreateServiceRequest()
        {
            // A new GUID per request, so each registration carries its own RequestId.
            string requestSerialId = Guid.NewGuid().ToString();

            var serviceRequest = new ServiceRequest
            {
                RequestType = RequestTypes.RegisterForUserChange,
                RequestId = requestSerialId
            };

            return m_ObjectToJsonConverter.ConvertToServiceRequest(serviceRequest);
        }

        protected override bool ProcessServiceResponse(string response)
        {
            return ConvertJsonResponse(response).Result == Result.Success;
        }

        protected override void OnSuccessfulRegistration()
        {
            // Runs in Start before the listener thread exists, so this read is not contended; the
            // line it returns is not used.
            Read();
        }

        protected override void ProcessResponse(string jsonResponse)
        {
            // The base loop passes null after a broken pipe, and an empty string once the pipe
            // reports disconnected; both end up as NoConnection with no session info.
            if (!string.IsNullOrEmpty(jsonResponse))
            {
                UserSessionDetails userSessionDetails = ConvertCurrentUserJsonResponse(jsonResponse);
                InvokeUserChangeNotification(userSessionDetails);
                return;
            }
            RaiseEvent(new SessionUserChangedEventArgs(null, SessionUserChangeStatus.NoConnection));
        }

        private ServiceResponse ConvertJsonResponse(string jsonResponse)
        {
            return m_JsonToObjectConverter.ConvertFromServiceResponse(jsonResponse);
        }

        private UserSessionDetails ConvertCurrentUserJsonResponse(string jsonResponse)
        {
            return m_JsonToObjectConverter.ConvertFromUserSessionDetailsResponse(jsonResponse);
        }

        private void InvokeUserChangeNotification(UserSessionDetails currentUserResponse)
        {
            // No user details in the message is reported as Logout with null session info, rather
            // than as an error.
            if (currentUserResponse.UserDetails == null)
            {
                RaiseEvent(new SessionUserChangedEventArgs(null, SessionUserChangeStatus.Logout));
            }
            else
            {
                // Only here is the payload converter used, so NewSession is the one status whose
                // event args carry non-null session info.
                IDesktopSsoSessionInfo userInfo = m_PayloadConverter.Convert(currentUserResponse);
                RaiseEvent(new SessionUserChangedEventArgs(userInfo, SessionUserChangeStatus.NewSession));
            }
        }
    }
}
