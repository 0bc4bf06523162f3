/*
 * Listens on its own pipe connection for logon-abort notifications and raises
 * LogonAbortedNotifyEventArgs. The registration request asks for the logonAborted notification
 * explicitly. It counts as accepted only when the reply is Success and its Notifications list
 * contains logonAborted. Messages read later by the base listener thread are parsed as
 * asynchronous notifications. Only logonAborted raises an event, with status Success, and any
 * other notification type is ignored. An empty or null read raises NoConnection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.UMC.PSLSSO.Client.JsonObjects.Common;
using Siemens.UMC.PSLSSO.Client.JsonObjects.Request;
using Siemens.UMC.PSLSSO.Client.JsonObjects.Response;
using Siemens.UMC.PSLSSO.Client.JsonObjects.SessionDetails;

namespace Siemens.UMC.PSLSSO.Client.ServiceProvider
{
    internal class LogonAbortedNotificationListenerService : NamedPipeNotificationListenerService
    {
        public LogonAbortedNotificationListenerService(IServiceFactory serviceFactory) : base(serviceFactory)
        {
        }
        
        protected override string CreateServiceRequest()
        {
            string requestSerialId = Guid.NewGuid().ToString();

            // Differs from the change-user request by the Notifications list, and it is serialized
            // by its own converter method so that list is included.
            var serviceRequest = new LogonAbortedNotificationServiceRequest
            {
                RequestType = RequestTypes.RegisterForUserChange,
                RequestId = requestSerialId,
                Notifications = new List<NotificationType>{NotificationType.logonAborted}
            };

            return m_ObjectToJsonConverter.ConvertToLogonAbortedServiceRequest(serviceRequest);
        }

        protected override bool ProcessServiceResponse(string response)
        {
            LogonAbortedServiceResponse result = ConvertToLogonAbortJsonResponse(response);
            // For example, a Success reply with an empty Notifications list returns false, so
            // Start opens no listener thread for it.
            if (result.Result == Result.Success)
            {
                var count = result.Notifications.Count;
                if (count > 0 && result.Notifications.Any(notify => notify == NotificationType.logonAborted))
                {
                    return true;
                }
            }
            return false;
        }

        protected override void ProcessResponse(string jsonResponse)
        {
            if (!string.IsNullOrEmpty(jsonResponse))
            {
                AsynchronousNotification asynchronousNotification = ConvertFromAsynchronousNotifyResponse(jsonResponse);
                InvokeAsynchronousNotification(asynchronousNotification);
                return;
            }
            // Reached for null after a broken pipe, or for an empty read once the pipe is
            // disconnected.
            RaiseEvent(new LogonAbortedNotifyEventArgs(LogonAbortStatus.NoConnection));
        }

        private AsynchronousNotification ConvertFromAsynchronousNotifyResponse(string jsonResponse)
        {
            return m_JsonToObjectConverter.ConvertFromAsynchronousNotifyResponse(jsonResponse);
        }
        
        private void InvokeAsynchronousNotification(AsynchronousNotification asynchronousNotification)
        {
            // Other notification types on this connection raise nothing.
            if (asynchronousNotification.NotificationType == NotificationType.logonAborted)
            {
                RaiseEvent(new LogonAbortedNotifyEventArgs(LogonAbortStatus.Success));
            }
        }

        private LogonAbortedServiceResponse ConvertToLogonAbortJsonResponse(string jsonResponse)
        {
            return m_JsonToObjectConverter.ConvertFromLogonAbortResponse(jsonResponse);
        }
    }
}
