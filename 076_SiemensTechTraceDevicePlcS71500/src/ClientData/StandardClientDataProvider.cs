/*
 * Fixes the job kind of a standard trace job's or measurement's client data to Standard and passes
 * the configuration container, trace and keep-record-name flag unchanged to the base provider's
 * constructor.
 */
using Siemens.TechTrace.Device.Plc.S71500.Configuration;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Device.Plc.S71500.ClientData
{
    /// <summary>
    /// The client data of a standard trace job or measurement.
    /// </summary>
    internal sealed class StandardClientDataProvider : ClientDataProvider
    {
        public StandardClientDataProvider(IBaseConfigurationContainer configurationContainer, ITraceConfigurationReadOnly trace, bool keepRecordName)
            : base(configurationContainer, trace, keepRecordName)
        {
        }

        /// <summary>
        /// ClientDataReader casts the client data's first byte back to this kind, so Ltt and
        /// Standard data are told apart by it.
        /// </summary>
        protected override ClientDataType JobKind => ClientDataType.Standard;
    }
}
