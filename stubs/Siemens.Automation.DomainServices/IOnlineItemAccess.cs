// Stands in for the host framework's Siemens.Automation.DomainServices interface IOnlineItemAccess, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public interface IOnlineItemAccess
    {
        /// <summary>The operating mode the module reports.</summary>
        Siemens.Automation.DomainModel.OnlineOperatingMode GetOperatingMode();
    }
}
