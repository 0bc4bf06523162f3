/*
 * Fixes the job kind of a long-term trace job's client data to Ltt and passes the configuration
 * container, trace and keep-record-name flag unchanged to the base provider's constructor.
 */
using Siemens.TechTrace.Device.Plc.S71500.Configuration;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Device.Plc.S71500.ClientData
{
    /// <summary>
    /// The client data of a long-term trace job.
    /// </summary>
    internal sealed class LttClientDataProvider : ClientDataProvider
    {
        public LttClientDataProvider(IBaseConfigurationContainer configurationContainer, ITraceConfigurationReadOnly trace, bool keepRecordName)
            : base(configurationContainer, trace, keepRecordName)
        {
        }

        /// <summary>
        /// ClientDataReader casts the client data's first byte back to this kind.
        /// </summary>
        protected override ClientDataType JobKind => ClientDataType.Ltt;
    }
}
