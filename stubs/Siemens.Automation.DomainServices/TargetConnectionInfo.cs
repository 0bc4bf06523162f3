// Stands in for the host framework's Siemens.Automation.DomainServices class TargetConnectionInfo.
namespace Siemens.Automation.DomainServices
{
    public class TargetConnectionInfo
    {
        /// <summary>The interface (board) of the programming device the connection goes through.</summary>
        public Siemens.Automation.ObjectFrame.ICoreObject BoardConfiguration { get; set; }

        /// <summary>The router the connection goes over; null for a direct connection.</summary>
        public Siemens.Automation.ObjectFrame.ICoreObject DefaultRouter { get; set; }
    }
}
