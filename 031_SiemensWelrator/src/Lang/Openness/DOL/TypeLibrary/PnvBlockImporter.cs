using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DataExchange.Import;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary
{
    /// <summary>
    /// Imports PNV block data.
    /// Use cases:
    /// - Import Generated Blocks into PLC
    /// </summary>
    internal class PnvBlockImporter : IPnvBlockImporter
    {
        private readonly IPnvBlockImporterDataProvider m_ImportDataProvider;

        /// <summary>
        /// The data provider supplies the working context and the command, so they can be replaced
        /// separately from this class.
        /// </summary>
        internal PnvBlockImporter(IPnvBlockImporterDataProvider importDataProvider)
        {
            m_ImportDataProvider = importDataProvider;
        }

        /// <summary>
        /// Imports the AldeDor containing PNV block data into the library it is called on.
        /// </summary>
        /// <param name="generatedXmlFilePath">Path to the generatedxml file which we want to Import</param>
        /// <param name="targetEnvironment">The library into which we want to import the object into</param>
        /// <param name="additionalParameters">Parameters which can be used like a dictionary for import operation</param>
        /// <param name="importOption">Openness option for import command like Override or KeepExistingObjects</param>
        /// <param name="libBlockType">Type of block we want to import</param>
        public CommandResult ExecuteImportCommand(string generatedXmlFilePath, IBrowsable targetEnvironment, NameObjectCollection additionalParameters, LibBlockType libBlockType, ImportOptions importOption = ImportOptions.None)
        {
            var libraryImportOption = ImportOptions.None;

            // An option passed through the parameters is combined with the caller's option using
            // bitwise OR and never replaces it. A value that does not parse as an ImportOptions
            // name is ignored.
            if (additionalParameters.Contains("LibraryImportOption"))
            {
                var libraryImportOptionString = additionalParameters["LibraryImportOption"];

                if (Enum.TryParse(libraryImportOptionString.ToString(), out ImportOptions parsedImportOption))
                {
                    libraryImportOption = parsedImportOption;
                }
            }

            importOption = importOption | libraryImportOption;

            var parameters = new List<KeyValuePair<string, object>>()
            {
                new ("path",generatedXmlFilePath) ,  new ("importOptions", importOption)
            };

            // Add rather than an indexer is used here, so a collection that already holds
            // "Parameters" may not accept a second entry, depending on how NameObjectCollection
            // handles duplicates.
            additionalParameters.Add("Parameters", parameters);

            // Adding CompositionName to set same as exported in case of DB
            additionalParameters["CompositionName"] = libBlockType.ToString();

            // The working context can be null when the target does not provide
            // IWorkingContextProvider, and the next line uses it without a check.
            var persistenceWorkingContext = m_ImportDataProvider.ProvideWorkingContext(targetEnvironment);
            var cmd = m_ImportDataProvider.CreateCommand(persistenceWorkingContext, targetEnvironment, additionalParameters);
            // The command is executed on the import handler looked up from the context. If TryGet
            // finds nothing, CommandTarget becomes null and the Execute call fails.
            persistenceWorkingContext.DlcResolver.TryGet("Siemens.Automation.DataExchange.Import.ContextImportHandler", out IDlc commandTarget);
            cmd.CommandTarget = commandTarget as ICommandTarget;
            return cmd.CommandTarget.Execute(cmd);
        }
    }
}
