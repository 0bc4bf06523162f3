// Stands in for the host framework's Siemens.Automation.ObjectFrame.Models interface ILoadableObject, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame.Models
{
    public interface ILoadableObject
    {
        /// <summary>What the loadable holds (e.g. "ASO_SYSLOG" for the syslog container of the system data).</summary>
        string LoadType { get; }
    }
}
