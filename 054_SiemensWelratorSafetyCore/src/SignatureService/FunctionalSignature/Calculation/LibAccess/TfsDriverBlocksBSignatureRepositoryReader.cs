/*
 * Reads the driver-block B-signature repository the same way as its base class, but gets the XML
 * stream by running a named command through an injected command processor instead of opening a
 * file. All parsing, caching and lookups are inherited; only GetFileStream changes. The stream is
 * fetched again every time the base class loads the data, including after Clear.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess
{
    using System;
    using System.IO;
    using Automation.CommonServices;

    /// <summary>
    /// Provides access to the BSignature XML (DriverBlocksBSignatureRepository.xml)
    /// </summary>
    internal class TfsDriverBlocksBSignatureRepositoryReader : DriverBlocksBSignatureRepositoryReader
    {
        private readonly ICommandProcessor m_CommandProcessor;
        private const string RetrieveDriverRepositoryStream = "S7FP.RetrieveDriverRepositoryStream";

        public TfsDriverBlocksBSignatureRepositoryReader(ICommandProcessor commandProcessor)
            : base(xmlPath: @"data\S7FP\BusinessLogic\CodedProtection", repositoryFileName: "DriverBlocksBSignatureRepository.xml")
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException(nameof(commandProcessor));
            }

            this.m_CommandProcessor = commandProcessor;
            // The cache starts empty, so the first lookup fetches the stream through the command.
            this.Clear();
        }

        protected override Stream GetFileStream()
        {
            // the TFS command will instantiate all classes, so we have to directly create the command here
            var retrieveDriverRepositoryStream = this.m_CommandProcessor.CreateCommand(RetrieveDriverRepositoryStream);
            // Execute returns the command object that carries the result, which replaces the
            // created instance here.
            retrieveDriverRepositoryStream = m_CommandProcessor.Execute(retrieveDriverRepositoryStream);
            // Any return code other than Success stops the load with InvalidOperationException
            // before the result value is read.
            if (retrieveDriverRepositoryStream.CommandResult.ReturnCode != CommandReturnCodes.Success)
            {
                throw new InvalidOperationException("The command to retrieve the driver repository stream from tfs was not successful!");
            }

            // The return value must be a Stream; anything else, including null, throws
            // InvalidOperationException. The base reader disposes the returned stream after
            // parsing.
            var filestream = retrieveDriverRepositoryStream.CommandResult.ReturnValue as Stream;
            if (filestream == null)
            {
                throw new InvalidOperationException("The command to retrieve the driver repository stream does not contain a valiud stream!");
            }

            return filestream;
        }
    }
}
