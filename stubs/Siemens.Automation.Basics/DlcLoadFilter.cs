// Stands in for the host framework's Siemens.Automation.Basics class DlcLoadFilter, as the PLC languages name it.
namespace Siemens.Automation.Basics
{
    public class DlcLoadFilter
    {
        /// <summary>The full names of the interfaces the DLCs looked for serve.</summary>
        public string[] InterfaceIds { get; set; }
    }
}
