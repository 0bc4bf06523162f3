/*
 * Variant of the repository reader that gets the XML stream by running a named command through
 * ICommandProcessor instead of reading the installed file. Parsing, caching and lookup are
 * inherited unchanged, and the base class disposes the returned stream after loading it.
 */
using System;
using System.IO;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess {
    /// <summary>
    /// Class to retrieve library file DriverBlocksBSignatureRepository.xml for Tfs
    /// </summary>
    class TfsDriverBlocksBSignatureRepositoryReader : DriverBlocksBSignatureRepositoryReader {
        private readonly ICommandProcessor m_CommandProcessor;
        /// <summary>
        /// Name of the command that CreateCommand builds.
        /// </summary>
        private const string RetrieveDriverRepositoryStream = "S7FP.RetrieveDriverRepositoryStream";

        public TfsDriverBlocksBSignatureRepositoryReader(ICommandProcessor commandProcessor) {
            if (commandProcessor == null) {
                throw new ArgumentNullException("commandProcessor");
            }

            m_CommandProcessor = commandProcessor;
        }

        protected override Stream GetFileStream() {
            ICommand command = m_CommandProcessor.CreateCommand(RetrieveDriverRepositoryStream);

            // The command returned by Execute replaces the one created, and its CommandResult is
            // the one checked.
            command = m_CommandProcessor.Execute(command);

            // Any return code other than Succeeded stops the repository load with
            // InvalidOperationException.
            if (command.CommandResult.ReturnCode != CommandReturnCodes.Succeeded) {
                throw new InvalidOperationException("The command to retrieve the driver repository stream from tfs was not successful!");
            }

            // The result must be a Stream. Any other type, or null, throws below.
            var fileStream = command.CommandResult.ReturnValue as Stream;
            if (fileStream == null) {
                throw new InvalidOperationException("The command to retrieve the driver repository stream does not contain a valiud stream!");
            }
            return fileStream;
        }
    }
}
