// Stands in for the host framework's Siemens.Automation.DomainServices interface ILegitimationService, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public interface ILegitimationService
    {
        /// <summary>
        /// Whether the connection (to a device, its session or its memory card drive) has the access the level needs;
        /// where it has not, the user is asked for the password only where the flag says so.
        /// </summary>
        bool Legitimate(object connection, NeededProtectionLevel neededProtectionLevel, bool requestPasswordFromUser);

        /// <summary>Withdraws the access rights the connection was given, so that the next check asks the device again.</summary>
        void Delegitimate(object connection);

        /// <summary>Raised when the connections to a target were given more access rights.</summary>
        event System.EventHandler<Siemens.Automation.OnlineAccess.OnlineInterface.TargetConnectionsGainedMoreAccessRightsEventArgs> TargetConnectionsGainedMoreAccessRightsEvent;
    }
}
