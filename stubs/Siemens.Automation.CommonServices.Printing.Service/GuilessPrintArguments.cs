// Stands in for the host framework's Siemens.Automation.CommonServices.Printing.Service arguments of its guiless print
// command (a printout of the command's objects to a file, without the print dialog): the names the command reads
// its printer, target file, document layout and documentation option by.
namespace Siemens.Automation.CommonServices.Printing.Service
{
    public static class GuilessPrintArguments
    {
        public const string PrinterName = "PrinterName";

        public const string OutputFile = "OutputFile";

        public const string DocumentLayout = "DocumentLayout";

        public const string DocumentationOption = "DocumentationOption";
    }
}
