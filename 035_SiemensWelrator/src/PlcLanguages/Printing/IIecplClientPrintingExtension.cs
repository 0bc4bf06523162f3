using Siemens.Automation.CommonServices.Printing.Content;
using Siemens.Automation.CommonServices.Printing.Service;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.Printing
{
    /// <summary>
    /// This interface describes the extension point for the printing of IEC programs.
    /// </summary>
    [PublicUse]
    public interface IIecplClientPrintingExtension
    {
        /// <summary>
        /// This method prints the extended content of the given IECPL object.
        /// The extended content is appended directly to the given document.
        /// </summary>
        /// <param name="iecplObject">The IECPL object.</param>
        /// <param name="document">The document.</param>
        /// <param name="eventLogger">The event logger.</param>
        void PrintExtentedContent(IIECPLObject iecplObject, IClientContentDocument document,
            IDocumentationEventLogger eventLogger);

        /// <summary>
        /// This method approves that this extension is responsible for the printing of the given object.
        /// The result is used to determine the object which performs the content printing.
        /// </summary>
        /// <param name="iecplObject">The IECPL object.</param>
        /// <returns>
        /// If this interface is responsible for the printing of the given object, <code>true</code> otherwise, <code>false</code>.
        /// </returns>
        bool IsResponsible(IIECPLObject iecplObject);
    }
}
