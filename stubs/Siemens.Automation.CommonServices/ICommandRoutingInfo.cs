// Stands in for the host framework's routing of a command: where its target is loaded from.
namespace Siemens.Automation.CommonServices
{
    public interface ICommandRoutingInfo
    {
        /// <summary>The id the command's target (a DLC) is loaded under.</summary>
        string LoadInfo { get; }
    }
}
