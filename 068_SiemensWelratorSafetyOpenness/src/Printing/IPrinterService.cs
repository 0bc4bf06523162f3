using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Openness.Printing
{
    /// <summary>
    /// Provide functionality to know printer specific information.
    /// </summary>
    internal interface IPrinterService
    {
        /// <summary>
        /// Gets the installed printer names.
        /// </summary>
        IReadOnlyList<string> InstalledPrinterNames { get; }
    }
}
