// Stands in for the host framework's Siemens.Automation.CommonServices.Library interface IMasterCopy, as the PLC languages name it:
// a master copy of a library, with the objects it holds.
namespace Siemens.Automation.CommonServices.Library
{
    public interface IMasterCopy
    {
        /// <summary>The master copy's own object.</summary>
        Siemens.Automation.ObjectFrame.ICoreObject CoreObject { get; }

        /// <summary>The objects the master copy holds.</summary>
        Siemens.Automation.ObjectFrame.ICoreObjectCollection GetCoreObjectContent();

        /// <summary>The subtype the master copy was stored with (e.g. "Safety"; empty where none was given).</summary>
        string Subtype { get; }
    }
}
