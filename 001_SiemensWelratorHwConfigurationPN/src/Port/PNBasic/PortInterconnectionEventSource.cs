using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Tracing;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Port.PNBasic
{
    /// <summary>
    /// Represents the EventSource for PortInterconnection activities during device creation.
    /// </summary>
    /// <remarks>
    /// This class is based off of the implementation Microsoft recommends internally by .NET. 
    /// https://msdn.microsoft.com/en-us/library/dn782021.aspx#Singleton .
    /// </remarks>
    [EventSource(Name = "Siemens-Welrator-Hwcn-PNFunctions-PortInterconnection")]
    internal sealed class PortInterconnectionEventSource : EventSource, IPortInterconnectionEventSource
    {
        /// <summary>
        /// Represents the event source name.
        /// </summary>
        internal const string EventSourceName = "Siemens-Welrator-Hwcn-PNFunctions-PortInterconnection";

        /// <summary>
        /// Event data string in case of null reference.
        /// </summary>
        private const string c_NullReferenceEventData = "NULL-REFERENCE-EVENTDATA";

        /// <summary>
        /// Initializes a new instance of the <see cref="PortInterconnectionEventSource"/> class.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "Just a pattern we liked.")]
        private PortInterconnectionEventSource()
        {
        }

        #region Events

        /// <summary>
        /// Event ids and parameter order must match the WriteEvent call; EventSource builds the
        /// manifest from this attribute, so changing an id or signature changes what listeners
        /// decode.
        /// </summary>
        [Event(1, Level = EventLevel.Informational, Message = "Port interconnection established between devices {0} and {1} and the line length is {2}.")]
        public void PortsConnected(string device1, string device2, uint lineLength)
        {
            if (IsEventSourceEnabled())
            {
                // Null, empty or whitespace device names are replaced by a fixed marker so the
                // event payload always carries readable text.
                WriteEvent(1, 
                    string.IsNullOrWhiteSpace(device1) ? c_NullReferenceEventData : device1, 
                    string.IsNullOrWhiteSpace(device2) ? c_NullReferenceEventData : device2, 
                    lineLength);
            }
        }

        [Event(2, Level = EventLevel.Informational, Message = "Port interconnection removed between devices {0} and {1}.")]
        public void PortsDisconnected(string device1, string device2)
        {
            // Skipping the work when nobody listens avoids building the payload needlessly.
            if (IsEventSourceEnabled())
            {
                WriteEvent(2,
                    string.IsNullOrWhiteSpace(device1) ? c_NullReferenceEventData : device1,
                    string.IsNullOrWhiteSpace(device2) ? c_NullReferenceEventData : device2);
            }
        }

        #endregion

        #region IPortInterconnectionEventSourceMembers

        /// <summary>
        /// Local switch on top of EventSource.IsEnabled; both must be true for events to be
        /// written.
        /// </summary>
        bool m_Enabled = true;

        private bool IsEventSourceEnabled()
        {
            return m_Enabled && IsEnabled();
        }

        /// <summary>
        /// Turning this off mutes events even while a listener has the source enabled.
        /// </summary>
        internal void EnableProvider(bool enable)
        {
            // Events already written stay written; only later calls are affected.
            m_Enabled = enable;
        }

        #endregion
        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        public static PortInterconnectionEventSource Logger { get; } = new PortInterconnectionEventSource();
    }
}
