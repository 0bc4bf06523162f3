/*
 * Publishes four informational master-secret UI events through a single EventSource. The instance
 * is created lazily on first access to Logger and is the only one, because the constructor is
 * private. Each event method writes only when a listener has enabled the source.
 */
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.MasterSecret.Telemetry;
using System;
using System.Diagnostics.Tracing;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.Telemetry
{
    [EventSource(Name = c_EventSourceName)]
    internal sealed class MasterSecretUIEventSource : EventSource, IMasterSecretLogger
    {
        #region Singleton Instance

        /// <summary>
        /// Listeners enable these events by this name.
        /// </summary>
        private const string c_EventSourceName = "Siemens-Simatic-HwConfiguration-XddBusinessLogic-Acf-MasterSecret";
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode creates the source once, even when the first accesses
        /// are concurrent.
        /// </summary>
        private static readonly Lazy<IMasterSecretLogger> SingletonLogger
            = new Lazy<IMasterSecretLogger>(() =>
            {
                return new MasterSecretUIEventSource();
            });

        public static IMasterSecretLogger Logger
        {
            get
            {
                return SingletonLogger.Value;
            }
        }

        private MasterSecretUIEventSource()
        {
        }

        #endregion

        #region Event Message Implementaion

        /// <summary>
        /// The id in each Event attribute must equal the id passed to WriteEvent, and the three
        /// arguments fill {0}, {1} and {2} in order. Ids 1 to 4 are each used once.
        /// </summary>
        [Event(1, Level = EventLevel.Informational, Message = "PLC master secret is protected for {0} with {1} in {2} via IxsaLor UI")]
        public void ProtectPlc(string orderNumber, string objectId, string projectId)
        {
            // Skips the write when no session is listening.
            if (IsEnabled())
            {
                WriteEvent(1, orderNumber, objectId, projectId);
            }
        }

        [Event(2, Level = EventLevel.Informational, Message = "PLC master secret is unprotected for {0} with {1} in {2} via IxsaLor UI")]
        public void UnProtectPlc(string orderNumber, string objectId, string projectId)
        {
            if (IsEnabled())
            {
                WriteEvent(2, orderNumber, objectId, projectId);
            }
        }

        [Event(3, Level = EventLevel.Informational, Message = "PLC master secret is changed for {0} with {1} in {2} via IxsaLor UI")]
        public void ChangePassword(string orderNumber, string objectId, string projectId)
        {
            if (IsEnabled())
            {
                WriteEvent(3, orderNumber, objectId, projectId);
            }
        }

        [Event(4, Level = EventLevel.Informational, Message = "PLC master secret is reset for {0} with {1} in {2} via IxsaLor UI")]
        public void ResetPassword(string orderNumber, string objectId, string projectId)
        {
            if (IsEnabled())
            {
                WriteEvent(4, orderNumber, objectId, projectId);
            }
        }
        #endregion
    }
}
