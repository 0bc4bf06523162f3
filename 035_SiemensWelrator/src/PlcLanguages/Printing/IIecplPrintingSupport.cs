using Siemens.Automation.CommonServices.Printing.Content;
using Siemens.Automation.CommonServices.Printing.Service;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Printing
{
    /// <summary>
    /// Interface to print IEC Programs.
    /// </summary>
    [PublicUse]
    public interface IIecplPrintingSupport
    {
        /// <summary>
        /// Prints A Block Header
        /// </summary>
        /// <param name="payload">The IECPL object.</param>
        /// <param name="document">The document.</param>
        /// <param name="eventLogger">The event logger.</param>
        void PrintHeader(ICoreObject payload, IClientContentDocument document, IDocumentationEventLogger eventLogger);
    }
}
