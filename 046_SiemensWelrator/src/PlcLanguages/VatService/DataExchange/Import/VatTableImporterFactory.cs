/*
 * Chooses the importer for a table from the format, the version string and the table type. For the
 * V14_0 version, watch and force tables get V14 XML importers built on a persistency access; the
 * force case wraps them in ForceTableV14XmlImporter together with the import configuration and a
 * paste handler factory. Any other XML version goes to the V13 importer, while delimited text
 * accepts only V14_0 and throws for anything else. The folder structure exchange is loaded once in
 * the constructor and shared by every persistency access this factory creates.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.VatService.BusinessLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.DataExchange.Export;
using Siemens.Welrator.PlcLanguages.VatService.DataExchange.Import;
using Siemens.Welrator.PlcLanguages.VatService.DataExchange.Import.Delimited;
using Siemens.Welrator.PlcLanguages.VatService.DataExchange.Import.Xml;
using Siemens.Welrator.PlcLanguages.VatService.DataExchange.V13SP1;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Helpers;
using Siemens.Welrator.PlcLanguages.VatService.Paste;
using ForceTableV14XmlImporter = Siemens.Welrator.PlcLanguages.VatService.DataExchange.Import.Xml.ForceTableV14XmlImporter;

namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange.Import
{
    internal class VatTableImporterFactory : IVatTableXmlImporterFactory, IVatTableDelimitedTextImporterFactory
    {
        /// <summary>
        /// Identifier under which the DLC manager loads the folder structure exchange component.
        /// </summary>
        const string FolderStructureExchangeDlcId = "Siemens.Simatic.PlcLanguages.BlockLogic.FolderStructureExchange";

        private VatService m_vatService;
        private ICoreObject m_destFolder;
        private IVatImportConfiguration m_importConfiguration;
        private IFolderStructureExchange m_folderStructureExchange;

        public VatTableImporterFactory(VatService vatService, ICoreObject destFolder, IVatImportConfiguration importConfiguration)
        {
            if (vatService == null)
            {
                throw new ArgumentNullException(nameof(vatService));
            }

            if (destFolder == null)
            {
                throw new ArgumentNullException(nameof(destFolder));
            }

            if (importConfiguration == null)
            {
                throw new ArgumentNullException(nameof(importConfiguration));
            }

            m_vatService = vatService;
            m_destFolder = destFolder;
            m_importConfiguration = importConfiguration;
            // Loading happens at construction, so every factory instance loads and, if needed,
            // initializes the component even before any importer is requested.
            m_folderStructureExchange = CreateAndInitializeFolderStructureExchange(vatService);
        }

        public IVatTableXmlImporter CreateXmlImporter(string tableType, string version)
        {
            // Handle the xml import version 14.0 and higher.
            if (StorageVersion.V14_0.Equals(version))
            {
                // Table types are compared ignoring case with the invariant culture, so "watch"
                // and "WATCH" both match the watch constant.
                if (string.Equals(tableType, VatStringDefs.Tables.Watch, StringComparison.InvariantCultureIgnoreCase))
                {
                    var persistency = CreatePersistencyAccess(isForceTable: false, isXmlImport: true);
                    var varTableImporter = new Xml.VarTableDataV14XmlElementImporter(persistency);
                    var varItemsImporter = new Xml.VarItemsV14XmlElementImporter(persistency);
                    return new Xml.VatTableV14XmlImporter(varTableImporter, varItemsImporter);
                }

                if (string.Equals(tableType, VatStringDefs.Tables.Force, StringComparison.InvariantCultureIgnoreCase))
                {
                    // One persistency access serves both the inner importer and the force wrapper,
                    // so the override and append paths work on the same folder with the same
                    // flags.
                    var persistency = CreatePersistencyAccess(isForceTable: true, isXmlImport: true);
                    var varTableImporter = new Xml.VarTableDataV14XmlElementImporter(persistency);
                    var varItemsImporter = new Xml.VarItemsV14XmlElementImporter(persistency);
                    var varTableXmlImporter = new Xml.VatTableV14XmlImporter(varTableImporter, varItemsImporter);

                    // The paste handler factory is given the command processor and the default
                    // value format provider; the append path pastes through it.
                    var pasteHandlerFactory = new PasteHandlerFactory(m_vatService.CommandProcessor,
                        m_vatService.FormatProviderAccess.DefaultValueFormatProvider);

                    return new Xml.ForceTableV14XmlImporter(m_importConfiguration, persistency, varTableXmlImporter, pasteHandlerFactory);
                }
                // Unknown table types are rejected only for V14; the V13 path below passes any
                // table type on unchecked.
                throw new VatServiceImpExpException("Unknown table type : " + tableType);
            }

            // Handle version 13.0 or 13.1 (without a version number).
            var vatTableXmlImporter = new V13SP1.VarTableV13XmlImporter(m_vatService, m_destFolder, tableType, m_importConfiguration);
            // Any version other than V14_0, including a null or empty version string, ends up
            // here.
            return vatTableXmlImporter;
        }

        public IVatTableDelimitedTextImporter CreateDelimitedTextImporter(string tableType, string version, string tableName)
        {
            // Unlike XML, the delimited importers receive the table name from the caller.
            if (StorageVersion.V14_0.Equals(version))
            {
                if (string.Equals(tableType, VatStringDefs.Tables.Watch, StringComparison.InvariantCultureIgnoreCase))
                {
                    var persistency = CreatePersistencyAccess(isForceTable: false, isXmlImport: false);
                    return new VatTableV14DelimitedTextImporter(tableName, persistency);
                }

                if (string.Equals(tableType, VatStringDefs.Tables.Force, StringComparison.InvariantCultureIgnoreCase))
                {
                    var persistency = CreatePersistencyAccess(isForceTable: true, isXmlImport: false);
                    return new ForceTableV14DelimitedTextImporter(tableName, persistency, m_importConfiguration);
                }

                throw new VatServiceImpExpException("Unknown table type : " + tableType);
            }

            // Delimited text import has no older-version path, so every version other than V14_0
            // throws.
            throw new VatServiceImpExpException("The following csv version is not supported : " + version);
        }

        private IVatImporterPersistencyAccess CreatePersistencyAccess(bool isForceTable, bool isXmlImport)
        {
            // Each call builds a new persistency access that shares the destination folder, the
            // folder structure exchange and the service's core object factory.
            return new VatImporterPersistencyAccess(m_destFolder, m_folderStructureExchange, m_vatService, m_vatService.CoreObjectFactory, isForceTable, isXmlImport);
        }

        private IFolderStructureExchange CreateAndInitializeFolderStructureExchange(VatService vatService)
        {
            // The cast assumes the loaded component implements IFolderStructureExchange; it is
            // initialized only when it reports that it is not yet initialized, so a shared
            // instance is not initialized twice.
            var folderStructureExchange =
                (IFolderStructureExchange)vatService.WorkingContext.DlcManager.Load(FolderStructureExchangeDlcId);
            if (!folderStructureExchange.IsInitialized)
            {
                folderStructureExchange.Initialize(string.Empty);
            }

            return folderStructureExchange;
        }
    }
}
