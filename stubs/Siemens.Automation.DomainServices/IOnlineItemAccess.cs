// Stands in for the host framework's Siemens.Automation.DomainServices interface IOnlineItemAccess, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public interface IOnlineItemAccess
    {
        /// <summary>The operating mode the module reports.</summary>
        Siemens.Automation.DomainModel.OnlineOperatingMode GetOperatingMode();

        /// <summary>Puts the module into STOP.</summary>
        void StopTarget();

        /// <summary>Starts the module in the mode.</summary>
        void StartTarget(OnlineStartMode startMode);
    }
}
