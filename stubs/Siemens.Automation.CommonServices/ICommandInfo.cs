// Stands in for the host framework's Siemens.Automation.CommonServices interface ICommandInfo, as the PLC languages name it
// (what the framework knows about a command beside its id, e.g. for its UI).
namespace Siemens.Automation.CommonServices
{
    public interface ICommandInfo
    {
        /// <summary>Where the command's target is loaded from.</summary>
        ICommandRoutingInfo RoutingInfo { get; }

        /// <summary>Whether the command acts on objects (and can't run without them).</summary>
        bool RequiresCommandObjects { get; }

        /// <summary>The type names of the objects the command acts on.</summary>
        string[] GetCommandObjectTypes();
    }
}
