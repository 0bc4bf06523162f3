/*
 * A component that registers the OPC UA server interface event service under a fixed key once
 * attached, and resolves it again on every read of its property.
 */
using Siemens.Welrator.Safety.Interface;
using OpcUa.Itf.Interfaces.Services;

namespace Siemens.Welrator.Safety.OpcUa.Server.Acp
{
	internal class FailsafeOpcUaProviderChangedEventSource : AbstractDlc
	{
		public IOpcUaServerInterfaceEventService IOpcUaServerInterfaceEventService => Resolve<IOpcUaServerInterfaceEventService>();

		private FailsafeOpcUaProviderChangedEventSource()
		{
		}

		protected override void OnPostAttach()
		{
			Register<IOpcUaServerInterfaceEventService>("Siemens.Simatic.OpcUa.OpcUaServerInterfaceEventService");
		}
	}
}
