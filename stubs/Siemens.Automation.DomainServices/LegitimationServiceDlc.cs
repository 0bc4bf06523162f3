// Stands in for the host framework's legitimation service (the DLC Siemens.Automation.DomainServices.LegitimationService):
// the stand-in controller (stubs/Devices/Controller.cs) has no protection set, so an open connection to it has every
// access level; a closed one has none.
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.OnlineAccess.OnlineInterface;

namespace Siemens.Automation.DomainServices
{
    [DlcServiceId("Siemens.Automation.DomainServices.LegitimationService")]
    public sealed class LegitimationServiceDlc : ILegitimationService
    {
        public bool Legitimate(object connection, NeededProtectionLevel neededProtectionLevel, bool requestPasswordFromUser)
        {
            return connection is IConnection open && open.State != OamConnectionState.Closed;
        }

        /// <summary>The stand-in controller holds no access rights for a connection, so there is nothing to withdraw.</summary>
        public void Delegitimate(object connection)
        {
        }

        public event EventHandler<TargetConnectionsGainedMoreAccessRightsEventArgs> TargetConnectionsGainedMoreAccessRightsEvent
        {
            add { }
            remove { }
        }
    }
}
