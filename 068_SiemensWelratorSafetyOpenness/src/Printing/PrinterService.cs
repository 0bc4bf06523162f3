using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Safety.Openness.Printing
{
    /// <summary>
    /// Provides an entry point to printing.
    /// </summary>
    internal class PrinterService : IPrinterService
    {
        /// <summary>
        /// Gets the names of the installed printers.
        /// </summary>
        IReadOnlyList<string> IPrinterService.InstalledPrinterNames =>
            PrinterSettings.InstalledPrinters.Cast<string>().ToList();
    }
}
