/*
 * Sends requests to the desktop SSO server over a pipe connection and turns the replies into
 * results, session info or exceptions. The constructor takes every collaborator from the factory
 * and opens the connection at once. Each public operation follows the same path: build a request
 * stamped with this instance's request id, serialize it, Post it, read one reply under a timeout
 * and deserialize it. The class holds no lock, and each call takes the next reply on the pipe as
 * its own; the pending-read field links one call's timeout to the next. Session-change and
 * logon-abort events are forwarded to two listener services.
 */
using System;
using System.Net;
using System.Security;
using System.Threading.Tasks;
using Siemens.UMC.PSLSSO.Client.Converters.Interfaces;
using Siemens.UMC.PSLSSO.Client.Exception;
using Siemens.UMC.PSLSSO.Client.Interfaces;
using Siemens.UMC.PSLSSO.Client.JsonObjects.Common;
using Siemens.UMC.PSLSSO.Client.JsonObjects.Request;
using Siemens.UMC.PSLSSO.Client.JsonObjects.Response;
using Siemens.UMC.PSLSSO.Client.JsonObjects.SessionDetails;
using Siemens.UMC.PSLSSO.Client.ServiceProvider.Interfaces;

namespace Siemens.UMC.PSLSSO.Client.ServiceProvider
{
    internal class RequestProcessingServiceProvider : IRequestProcessingServiceProvider, IDisposable
    {
        #region "Private Fields"

        private readonly INetworkCommunicationServiceProvider m_NetworkCommunicationServiceProvider;
        
        private readonly IObjectToNetworkContentConverter m_ObjectToJsonConverter;
        
        private readonly INetworkContentToObjectConverter m_JsonToObjectConverter;

        private readonly IPayloadConverter m_PayloadConverter;
        
        /// <summary>
        /// Generated once per instance, so every request this object sends carries the same id.
        /// </summary>
        private readonly string m_RequestId;
        
        private readonly INamedPipeNotificationListenerService m_ChangeUserNotificationListenerService;
        
        private readonly INamedPipeNotificationListenerService m_LogonAbortedNotificationListenerService;

        /// <summary>
        /// Set only when a read times out; it holds the still-running read so that the next call
        /// can wait for it before starting its own.
        /// </summary>
        private Task m_PendingReadTask;

        #endregion

        #region "Constructor"

        internal RequestProcessingServiceProvider(IServiceFactory serviceFactory)
        {
            m_NetworkCommunicationServiceProvider = serviceFactory.CreateNamedPipeServiceProvider();
            // The connection is opened before the other collaborators are created, so a failure
            // here stops construction before any listener service exists.
            m_NetworkCommunicationServiceProvider.CreateConnection();
            m_ObjectToJsonConverter = serviceFactory.CreateObjectToJsonConverter();
            m_JsonToObjectConverter = serviceFactory.CreateJsonToObjectConverter();
            m_PayloadConverter = serviceFactory.CreatePayloadConverter();
            m_ChangeUserNotificationListenerService = serviceFactory.CreateChangeUserNotificationListenerService();
            m_LogonAbortedNotificationListenerService = serviceFactory.LogonAbortedNotificationListenerService();
            m_RequestId = Guid.NewGuid().ToString();
        }

        #endregion

        #region "Public Member Function"
        
        /// <summary>
        /// Returns the server's Result as it is, with no exception for a failed login; a missing
        /// reply throws DesktopSsoNoResponseException. The password is turned into a plain string
        /// and placed in the JSON request.
        /// </summary>
        public Result CreateSession(string userName, SecureString password)
        {
            var logInServiceRequest = new LogInServiceRequest
            {
                UserName = userName,
                Password = DecryptSecurePasswordIntoString(password),
                RequestType = RequestTypes.CreateSessionByCredentials,
                RequestId = m_RequestId
            };
            string linServiceRequestString = ConvertCreateSessionRequestToJsonRequest(logInServiceRequest);
            WriteRequestToPipe(linServiceRequestString);
            string jsonResponse = ReadResponseFromPipe();
            ServiceResponse serviceResponse = ConvertJsonResponse(jsonResponse);
            Console.WriteLine("RequestProcessingServiceProvider: CreateSession for User : {0}: response.Result: {1}", userName, serviceResponse.Result.ToString());
            return serviceResponse.Result;
        }

        /// <summary>
        /// Only a NoSession result raises an exception; any other result value returns normally.
        /// </summary>
        public void Logout()
        {
            var serviceRequest = new ServiceRequest
            {
                RequestType = RequestTypes.Logout,
                RequestId = m_RequestId
            };
            string linServiceRequestString = ConvertRequestToJsonRequest(serviceRequest);
            WriteRequestToPipe(linServiceRequestString);
            string jsonResponse = ReadResponseFromPipe();
            ServiceResponse serviceResponse = ConvertJsonResponse(jsonResponse);
            Console.WriteLine("RequestProcessingServiceProvider: Logout: response.Result: {0}", serviceResponse.Result.ToString());
            if (serviceResponse.Result == Result.NoSession)
            {
                throw new DesktopSsoNoSessionException(ErrorCode.NoSession.ToString());
            }
        }

        /// <summary>
        /// Parses the reply as a user-session response so the currentUser payload is kept. A
        /// NoSession result throws DesktopSsoNoSessionException; any other result goes to the
        /// payload converter, which throws ArgumentNullException if currentUser was missing.
        /// </summary>
        public IDesktopSsoSessionInfo GetCurrentUser()
        {
            var serviceRequest = new ServiceRequest
            {
                RequestId = m_RequestId,
                RequestType = RequestTypes.GetCurrentUser
            };
            var request = ConvertRequestToJsonRequest(serviceRequest);
            WriteRequestToPipe(request);
            string jsonResponse = ReadResponseFromPipe();
            UserSessionResponse userSessionResponse = ConvertFromUserSessionResponse(jsonResponse);
            if (userSessionResponse.Result == Result.NoSession)
            {
                throw new DesktopSsoNoSessionException(ErrorCode.NoSession.ToString());
            }
            return m_PayloadConverter.Convert(userSessionResponse.UserSessionDetails);
        }

        /// <summary>
        /// Handlers are attached directly to the change-user listener service, so subscribing here
        /// sends nothing over the pipe and the listener decides when they run.
        /// </summary>
        public event EventHandler SessionChanged
        {
            add
            {
                m_ChangeUserNotificationListenerService.NotificationReceived += value;
            }
            remove
            {
                m_ChangeUserNotificationListenerService.NotificationReceived -= value;
            }
        }

        /// <summary>
        /// Forwards the same way as SessionChanged, but to the logon-aborted listener service.
        /// </summary>
        public event EventHandler LogonAborted
        {
            add
            {
                m_LogonAbortedNotificationListenerService.NotificationReceived += value;
            }
            remove
            {
                m_LogonAbortedNotificationListenerService.NotificationReceived -= value;
            }
        }

        /// <summary>
        /// Sends a change-user request that also names the user; the reply's Result is returned
        /// without any check.
        /// </summary>
        public Result TriggerChangeUser(System.Globalization.CultureInfo cultureInfo, string userName)
        {
            TriggerChangeUserServiceRequest triggerChangeUserServiceReq = GetTriggerChangeUserServiceRequest(cultureInfo, userName);
            return ProcessTriggerChangeUserRequest(triggerChangeUserServiceReq);
        }
        
        /// <summary>
        /// Same as the other overload, but the request carries no user field.
        /// </summary>
        public Result TriggerChangeUser(System.Globalization.CultureInfo cultureInfo)
        {
            TriggerChangeUserServiceRequest triggerChangeUserServiceReq = GetTriggerChangeUserServiceRequest(cultureInfo);
            return ProcessTriggerChangeUserRequest(triggerChangeUserServiceReq);
        }
                
        #endregion
        
        #region "Helper Method"
        
        private string ConvertTriggerChangeUserToJsonRequest(TriggerChangeUserServiceRequest triggerChangeUserServiceRequest)
        {
            return m_ObjectToJsonConverter.ConvertToTriggerChangeUserServiceRequest(triggerChangeUserServiceRequest);
        }

        private string ConvertCreateSessionRequestToJsonRequest(LogInServiceRequest logInServiceRequest)
        {
            return m_ObjectToJsonConverter.ConvertToLogInServiceRequest(logInServiceRequest);
        }

        private string ConvertRequestToJsonRequest(ServiceRequest request)
        {
            return m_ObjectToJsonConverter.ConvertToServiceRequest(request);
        }

        private ServiceResponse ConvertJsonResponse(string jsonResponse)
        {
            return m_JsonToObjectConverter.ConvertFromServiceResponse(jsonResponse);
        }

        private UserSessionResponse ConvertFromUserSessionResponse(string jsonResponse)
        {
            return m_JsonToObjectConverter.ConvertFromUserSessionResponse(jsonResponse);
        }

        private string ReadResponseFromPipe()
        {
            // Despite the name, the called method blocks until a reply arrives or the timeout
            // expires.
            return ReadResponseFromPipeAsync();
        }

        /// <summary>
        /// Runs the blocking pipe read on a pool thread so it can be bounded by a timeout. On a
        /// timeout the read keeps running in the background, and the next request first waits for it
        /// so that the late response is discarded.
        /// </summary>
        private string ReadResponseFromPipeAsync()
        {
            // A previous call timed out and its read may still be taking a reply, so this call
            // waits for it first; by this point the new request has already been posted, since
            // WriteRequestToPipe runs before the read.
            if (m_PendingReadTask != null)
            {
                // WaitAny returns -1 when the wait expires; the field then stays set, so the next
                // call waits on the same task again. A faulted earlier read is not rethrown,
                // because WaitAny only waits. Example: a read that takes 5000 ms times out at 4000
                // ms; if the next call comes at once, the old read ends about 1000 ms into its
                // wait, the field is cleared and a fresh read starts.
                if (Task.WaitAny(new[] { m_PendingReadTask }, Constants.ReadTimeOutInMilliSeconds) == -1)
                {
                    throw new DesktopSsoNoResponseException(ErrorCode.NoResponse.ToString());
                }
                m_PendingReadTask = null;
            }
            // Written by the pool thread; it is returned only after Wait confirms that the read
            // finished.
            var response = string.Empty;
            var readTask = Task.Run(() =>
            {
                response = Read();
            });
            // Wait rethrows a failure from Read wrapped in an AggregateException, so pipe errors
            // reach the caller in that wrapper rather than as their own type.
            if (!readTask.Wait(Constants.ReadTimeOutInMilliSeconds))
            {
                // Kept so the next call waits for it; its late reply lands in this call's captured
                // response variable and is never returned.
                m_PendingReadTask = readTask;
                throw new DesktopSsoNoResponseException(ErrorCode.NoResponse.ToString());
            }
            return response;
        }

        /// <summary>
        /// The single point where replies come from the connection; a subclass can override it to
        /// supply replies.
        /// </summary>
        protected virtual string Read()
        {
            return m_NetworkCommunicationServiceProvider.Get();
        }

        private void WriteRequestToPipe(string request)
        {
            m_NetworkCommunicationServiceProvider.Post(request);
        }

        /// <summary>
        /// NetworkCredential's Password property converts the SecureString into an ordinary string.
        /// </summary>
        private string DecryptSecurePasswordIntoString(SecureString password)
        {
            return new NetworkCredential(string.Empty, password).Password;
        }
                
        private TriggerChangeUserServiceRequest GetTriggerChangeUserServiceRequest(System.Globalization.CultureInfo cultureInfo)
        {
            var triggerChangeUserServiceReq = new TriggerChangeUserServiceRequest();
            UpdateTriggerChangeUserRequest(triggerChangeUserServiceReq, cultureInfo);
            return triggerChangeUserServiceReq;
        }

        private TriggerChangeUserServiceRequest GetTriggerChangeUserServiceRequest(System.Globalization.CultureInfo cultureInfo, string userName)
        {
            var triggerChangeUserServiceReq = new TriggerChangeUserWithUserNameServiceRequest
            {
                UserName = userName
            };
            UpdateTriggerChangeUserRequest(triggerChangeUserServiceReq, cultureInfo);
            return triggerChangeUserServiceReq;
        }

        /// <summary>
        /// Sets the fields shared by both overloads: the language from the culture's name, password
        /// authentication, override on, and this instance's request id. Example: a culture of de-DE
        /// gives language de-DE. A null culture throws NullReferenceException here.
        /// </summary>
        private void UpdateTriggerChangeUserRequest(TriggerChangeUserServiceRequest triggerChangeUserServiceReq, System.Globalization.CultureInfo cultureInfo)
        {
            triggerChangeUserServiceReq.Language = cultureInfo.ToString();
            triggerChangeUserServiceReq.AuthenticationMethod = AuthenticationMethod.Password;
            triggerChangeUserServiceReq.Override = true;
            triggerChangeUserServiceReq.RequestType = RequestTypes.TriggerChangeUser;
            triggerChangeUserServiceReq.RequestId = m_RequestId;
        }

        /// <summary>
        /// Shares the write, read and parse path of the other requests, parses the reply as a plain
        /// ServiceResponse and returns its Result unchecked.
        /// </summary>
        private Result ProcessTriggerChangeUserRequest(TriggerChangeUserServiceRequest triggerChangeUserServiceReq)
        {
            string triggerChangeUserServiceReqString = ConvertTriggerChangeUserToJsonRequest(triggerChangeUserServiceReq);
            WriteRequestToPipe(triggerChangeUserServiceReqString);
            string jsonResponse = ReadResponseFromPipe();
            ServiceResponse serviceResponse = ConvertJsonResponse(jsonResponse);
            return serviceResponse.Result;
        }
        #endregion

        #region "IDisposable"

        /// <summary>
        /// Release the native resources associated with this object
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Release the native resources associated with this object
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Only the collaborators are released, each guarded against null; with disposing false
            // nothing is done, and m_PendingReadTask is neither awaited nor cleared.
            if (disposing)
            {
                if (m_NetworkCommunicationServiceProvider != null)
                {
                    m_NetworkCommunicationServiceProvider.Dispose();
                }
                if (m_ChangeUserNotificationListenerService != null)
                {
                    m_ChangeUserNotificationListenerService.Dispose();
                }
                if (m_LogonAbortedNotificationListenerService != null)
                {
                    m_LogonAbortedNotificationListenerService.Dispose();
                }
            }
        }

        #endregion
    }
}
