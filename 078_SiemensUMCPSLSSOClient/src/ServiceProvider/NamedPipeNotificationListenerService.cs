/*
 * Base class for listeners that each hold their own pipe connection while they have subscribers.
 * The first handler added to NotificationReceived starts the listener: it connects, sends the
 * subclass's registration request, waits up to 4 s for the reply and lets the subclass judge it.
 * If the reply is accepted, a background thread reads messages in a loop and hands each to
 * ProcessResponse on a thread-pool task. The loop ends on a lost connection or disposal, and the
 * last handler removed calls Stop. The provider field and m_IsDisposed are shared between caller
 * threads and the listener thread.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Siemens.UMC.PSLSSO.Client.Exception;
using Siemens.UMC.PSLSSO.Client.Converters.Interfaces;
using Siemens.UMC.PSLSSO.Client.ServiceProvider.Interfaces;

namespace Siemens.UMC.PSLSSO.Client.ServiceProvider
{
    internal abstract class NamedPipeNotificationListenerService : INamedPipeNotificationListenerService, IDisposable
    {
        /// <summary>
        /// Set by Dispose and checked by the listener thread after every read.
        /// </summary>
        protected bool m_IsDisposed;
        protected Thread m_ListenerThread;
        protected readonly IServiceFactory m_ServiceFactory;
        protected readonly INetworkContentToObjectConverter m_JsonToObjectConverter;
        protected readonly IObjectToNetworkContentConverter m_ObjectToJsonConverter;
        protected INetworkCommunicationServiceProvider m_NetworkCommunicationServiceProvider;
        protected event EventHandler NotifyActionEventHandler;
        public event EventHandler NotificationReceived
        {
            add
            {
                // Start runs before the handler is added, so if Start throws the handler is not
                // stored, and the next subscriber tries Start again.
                if (NotifyActionEventHandler == null)
                {
                    Start();
                }
                    
                NotifyActionEventHandler += value;
            }
            remove
            {
                NotifyActionEventHandler -= value;

                // Stop runs only once every handler is gone. A handler added twice must be removed
                // twice.
                if (NotifyActionEventHandler == null)
                {
                    Stop();
                }
            }
        }

        protected abstract string CreateServiceRequest();
        protected abstract bool ProcessServiceResponse(string response);
        protected abstract void ProcessResponse(string jsonResponse);

        protected NamedPipeNotificationListenerService(IServiceFactory serviceFactory)
        {
            m_JsonToObjectConverter = serviceFactory.CreateJsonToObjectConverter();
            m_ObjectToJsonConverter = serviceFactory.CreateObjectToJsonConverter();
            m_ServiceFactory = serviceFactory;
        }

        /// <summary>
        /// True when the pipe still reports connected and an empty message was read, so no
        /// NoConnection event is raised for it. The end of the stream (null) is always a lost
        /// connection, even where the pipe goes on reporting connected after it.
        /// </summary>
        protected bool NeedToSkipTheNoConnectionNotification(string jsonResponse)
        {
            return m_NetworkCommunicationServiceProvider?.IsConnected == true && jsonResponse == string.Empty;
        }

        protected virtual void OnSuccessfulRegistration()
        {

        }

        /// <summary>
        /// After Dispose the provider field is null; reading then yields an empty string instead of
        /// throwing. A pipe that breaks, also under a read that Dispose or Stop cuts off, reads as the
        /// end of the stream.
        /// </summary>
        protected string Read()
        {
            try
            {
                return m_NetworkCommunicationServiceProvider.Get();
            }
            catch (NullReferenceException)
            {
                return string.Empty;
            }
            catch (DesktopSsoPipeBrokenException)
            {
                return null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void RaiseEvent(EventArgs eventArgs)
        {
            NotifyActionEventHandler?.Invoke(this, eventArgs);
        }

        protected void Start()
        {
            m_NetworkCommunicationServiceProvider = m_ServiceFactory.CreateNamedPipeServiceProvider();
            m_NetworkCommunicationServiceProvider.CreateConnection();
            bool registered;
            try
            {
                // Any failure while registering, including a reply timeout or a broken pipe on
                // Post, closes and releases the connection and rethrows. The event add then leaves
                // the handler out.
                registered = RegisterUserForChangeNotification();
            }
            catch
            {
                m_NetworkCommunicationServiceProvider.CloseConnection();
                m_NetworkCommunicationServiceProvider.Dispose();
                m_NetworkCommunicationServiceProvider = null;
                throw;
            }
            OnSuccessfulRegistration();
            if (registered)
            {
                // The listener thread starts only when the subclass accepted the reply; otherwise
                // the connection stays open with no reader.
                ProcessBackgroundThread();
            }
        }

        protected void Stop()
        {
            m_NetworkCommunicationServiceProvider?.CloseConnection();
            // Closing first makes a pending Get fail, and Read then turns that failure into null.
            m_ListenerThread?.Abort();
        }

        protected virtual void Dispose(bool disposing)
        {
            m_IsDisposed = true;
            if (disposing)
            {
                if (m_NetworkCommunicationServiceProvider != null)
                {
                    m_NetworkCommunicationServiceProvider.Dispose();
                    m_NetworkCommunicationServiceProvider = null;
                }
            }
        }

        private void WriteRequestToPipe(string request)
        {
            m_NetworkCommunicationServiceProvider.Post(request);        
        } 

        private string ReadResponseFromPipeAsync()
        {
            string response = string.Empty;
            // Read runs on a pool task so the wait can be bounded. A reply arriving after 4000 ms
            // surfaces as DesktopSsoNoResponseException, which DesktopSsoApplication maps to
            // ErrorCode.NoResponse.
            if (!Task.Run(() =>
            {
                response = Read();
            }).Wait(4000))
            {
                throw new DesktopSsoNoResponseException(ErrorCode.NoResponse.ToString());
            }

            return response;
        }

        private bool RegisterUserForChangeNotification()
        {
            string request = CreateServiceRequest();            
            WriteRequestToPipe(request);

            string response = ReadResponseFromPipeAsync();          
            return ProcessServiceResponse(response);
        }

        private void ProcessBackgroundThread()
        {
            // A background thread, so a listener that is still running does not keep the process
            // alive.
            m_ListenerThread = new Thread(ProcessBackgroundListener) { IsBackground = true };
            m_ListenerThread.Start();
        }

        private void ProcessBackgroundListener()
        {
            // Runs while the provider exists and reports connected. Dispose nulls the field and
            // Stop closes the pipe, and either one ends the loop.
            while (m_NetworkCommunicationServiceProvider?.IsConnected == true)
            {
                string jsonResponse = Read();
                // Checked before any dispatch, so the empty string Read returns after Dispose
                // raises no NoConnection event.
                if (m_IsDisposed)
                {
                    break;
                }
                if (NeedToSkipTheNoConnectionNotification(jsonResponse))
                {
                    continue;
                }

                // Each message is processed on its own task so slow handlers do not hold up the
                // next read. As a result, events for successive messages may run concurrently or
                // out of order.
                Task.Run(() => 
                {
                    ProcessResponse(jsonResponse);
                });

                // Null or empty here means the connection is gone. The NoConnection event has
                // already been dispatched above, so the loop just stops.
                if (string.IsNullOrEmpty(jsonResponse))
                {
                    break;
                }
            }
        }
    }
}
