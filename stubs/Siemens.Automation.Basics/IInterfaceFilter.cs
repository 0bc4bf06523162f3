// Stands in for the host framework's Siemens.Automation.Basics interface IInterfaceFilter: which DLCs a search or load
// takes, by the interfaces they offer (DlcLoadFilter is one).
namespace Siemens.Automation.Basics
{
    public interface IInterfaceFilter
    {
        /// <summary>The full names of the interfaces a DLC offers to pass the filter.</summary>
        System.Collections.Generic.IEnumerable<string> InterfaceIds { get; }
    }
}
