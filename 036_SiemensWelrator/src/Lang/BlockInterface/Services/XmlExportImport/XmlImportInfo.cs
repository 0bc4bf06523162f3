using System;
using System.Xml;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport
{
    /// <summary>
    /// Stores information about one Import
    /// </summary>
    public sealed class XmlImportInfo
    {
        /// <summary>
        /// Default wird, falls die Version nicht in der Datei mit angegeben wird.
        /// Version 1.0 ist die alte Version, die kein Attribute Version mehr hat. 
        /// </summary>
        public const string DEFAULT_SCHEMA_VERSION = "2.0";

        /// <summary>
        /// Creates the Import Info for Xml Import
        /// </summary>
        /// <param name="data">Reader to get info from</param>
        /// <param name="mode">Kind of Import</param>
        /// <param name="version">Version of Import</param>
        /// <param name="schemaValid">Flag if schema is valid</param>
        /// <param name="log">Log if ReadOnly Properties</param>
        /// <param name="importOptions">Import options</param>
        /// <exception cref="ArgumentNullException">If reader is not set</exception>    
        public XmlImportInfo(XmlReader data, XmlExportImportMode mode, string version, bool schemaValid,
            VELVOTROLibraryCreationLog log, BlockInterfaceImportOptions importOptions)
        {
            // Only the reader is required; the log may be null, and the shorter constructors
            // always pass null for it.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            DataReader = data;
            Mode = mode;
            // The version string is stored without checking; the shorter constructors pass
            // DEFAULT_SCHEMA_VERSION, which is used when the file gives no version.
            Version = version;
            // The shorter constructors pass false, so imports built through them are treated as
            // not having been schema-validated.
            SchemaValid = schemaValid;
            Log = log;
            ImportOptions = importOptions;
        }

        /// <summary>
        /// Creates the Import Info for Xml Import with default values
        /// </summary>
        /// <param name="data">Reader to get info from</param>
        /// <param name="mode">Kind of Import</param>
        public XmlImportInfo(XmlReader data, XmlExportImportMode mode)
            : this(data, mode, DEFAULT_SCHEMA_VERSION, false, null, BlockInterfaceImportOptions.None)
        {
        }

        /// <summary>
        /// Creates the Import Info for Xml Import with defaults for SchemaInfo and log
        /// </summary>
        /// <param name="data">Reader containing the input</param>
        /// <param name="mode">Mode used for importing</param>
        /// <param name="importOptions">Import options</param>
        public XmlImportInfo(XmlReader data, XmlExportImportMode mode, BlockInterfaceImportOptions importOptions) : 
            this(data, mode, DEFAULT_SCHEMA_VERSION, false, null, importOptions)
        {
        }

        /// <summary>
        /// Data reader
        /// </summary>
        public XmlReader DataReader { get; private set; }

        /// <summary>
        /// Kind of import
        /// </summary>
        public XmlExportImportMode Mode { get; private set; }

        /// <summary>
        /// Version of Import
        /// </summary>
        public string Version { get; private set; }

        /// <summary>
        /// Log for Specific UseCases
        /// </summary>
        public VELVOTROLibraryCreationLog Log { get; private set; }

        /// <summary>
        /// Schema valid if true
        /// </summary>
        public bool SchemaValid { get; private set; }
        
        /// <summary>
        /// Import options
        /// </summary>
        public BlockInterfaceImportOptions ImportOptions { get; set; }

    }
}
