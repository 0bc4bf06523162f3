using System.IO;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Safety.Openness.Printing
{
    /// <summary>
    /// Provides properties for the safety printouts.
    /// </summary>
    public interface ISafetyPrintout
    {
        /// <summary>
        /// Creates and prints the safety printout.
        /// </summary>
        /// <param name="filePrinter">Solutions for print layout.</param>
        /// <param name="fullOutputPath">Target file path.</param>
        /// <param name="documentLayout">DIN A4 or Letter</param>
        /// <param name="documentationOption">Print options.</param>
        /// <returns>Dlc result, for the print service process.</returns>
        CommandResult Print(SafetyPrintoutFilePrinter filePrinter, FileInfo fullOutputPath, string documentLayout, SafetyPrintoutOption documentationOption);
    }
}
