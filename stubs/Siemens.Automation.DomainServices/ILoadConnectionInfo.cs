// Stand-in for the host framework: Siemens.Automation.DomainServices.ILoadConnectionInfo, offered by a load connection,
// it describes the connection for display (e.g. in the audit log).
namespace Siemens.Automation.DomainServices
{
    public interface ILoadConnectionInfo
    {
        /// <summary>The address of the device as shown to the user (e.g. its network or bus address).</summary>
        string DisplayAddress { get; }
    }
}
