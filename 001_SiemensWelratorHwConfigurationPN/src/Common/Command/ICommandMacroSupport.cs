using System.IO;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.CommonInterface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command
{
    /// <summary>
    /// IMacroSupport with additional functions oriented on command handling.
    /// </summary>
    internal interface ICommandMacroSupport
    {
        /// <summary>
        /// Gets the <see cref="StreamWriter"/> associated with the IMacroCreation object.
        /// </summary>
        StreamWriter MacroStreamWriter
        {
            // All macro output goes to this writer, between the header and footer calls.
            get;
        }

        /// <summary>
        /// Outputs the macro code of what the IMacroCreation object acts on.
        /// </summary>
        /// <param name="command">Actual ICommand to analyse.</param>
        /// <param name="baseCommand">Actual BaseCommand object to provide meta information.</param>
        /// <returns>String containing source code representing Create.ElementWithAttribute.</returns>
        string CreateMacro(ICommand command, IBaseCommand baseCommand);

        /// <summary>
        /// Outputs the command header.
        /// </summary>
        void WriteCommandHeader(string commandId);

        /// <summary>
        /// Outputs the footer header.
        /// </summary>
        void WriteCommandFooter(string commandId);
    }
}
