// Stands in for the host framework's Siemens.Automation.Basics class DlcLoadFilter, as the PLC languages name it:
// which DLCs to load, by the interfaces they offer.
namespace Siemens.Automation.Basics
{
    public class DlcLoadFilter : IInterfaceFilter
    {
        /// <summary>The full names of the interfaces a DLC offers to pass the filter.</summary>
        public System.Collections.Generic.IEnumerable<string> InterfaceIds { get; set; }

        /// <summary>The keywords a DLC is registered under (e.g. the object type it serves) to pass the filter.</summary>
        public System.Collections.Generic.IEnumerable<string> Keywords { get; set; }
    }
}
