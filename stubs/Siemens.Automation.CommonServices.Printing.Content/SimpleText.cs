// Stands in for the host framework's Siemens.Automation.CommonServices.Printing.Content class SimpleText: plain text lines of a printout.
namespace Siemens.Automation.CommonServices.Printing.Content
{
    public class SimpleText
    {
        public string[] SimpleTextLines { get; set; } = new string[0];
    }
}
