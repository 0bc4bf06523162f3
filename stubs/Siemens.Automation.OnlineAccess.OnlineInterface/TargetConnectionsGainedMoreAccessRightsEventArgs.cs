// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface event data TargetConnectionsGainedMoreAccessRightsEventArgs, as the PLC languages name it.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public class TargetConnectionsGainedMoreAccessRightsEventArgs : System.EventArgs
    {
        /// <summary>The offline or life list target whose connections gained the rights.</summary>
        public Siemens.Automation.ObjectFrame.ICoreObject OfflineOrLifelistTarget { get; set; }

        /// <summary>The access level gained.</summary>
        public Siemens.Automation.DomainServices.NeededProtectionLevel GainedAccessLevel { get; set; }
    }
}
