/*
 * Imports a force table from V14 XML in the mode returned by the import configuration. Override
 * deletes the force tables in the folder and then hands the reader to the inner importer, which
 * creates a new table. AppendTo reopens the existing force table, reads the VarItems element as a
 * string, pastes it into the table through a copy handler, makes sure the table has at least one
 * line, flushes it and returns its storage. None, which covers a cancelled dialog, throws, and the
 * reopened table is disposed in a finally block on every exit of the append path.
 */
using System;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.DataExchange.Import;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Helpers;
using Siemens.Welrator.PlcLanguages.VatService.Paste;

namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange.Import.Xml
{
    internal class ForceTableV14XmlImporter : IVatTableXmlImporter
    {
        private IVatImportConfiguration m_configuration;
        private IVatImporterPersistencyAccess m_persistency;
        private IVatTableXmlImporter m_varTableImporter;
        private IPasteHandlerFactory m_pasteHandlerFactory;

        public ForceTableV14XmlImporter(IVatImportConfiguration configuration, IVatImporterPersistencyAccess persistency, IVatTableXmlImporter varTableImporter,IPasteHandlerFactory pasteHandlerFactory)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }
            if (persistency == null)
            {
                throw new ArgumentNullException(nameof(persistency));
            }
            if (varTableImporter == null)
            {
                throw new ArgumentNullException(nameof(varTableImporter));
            }
            if (pasteHandlerFactory == null)
            {
                throw new ArgumentNullException(nameof(pasteHandlerFactory));
            }

            m_configuration = configuration;
            m_persistency = persistency;
            m_varTableImporter = varTableImporter;
            m_pasteHandlerFactory = pasteHandlerFactory;
        }

        public IVarTableStorage Import(XmlReader tableXmlReader)
        {
            // The mode is requested once per import, since the configuration may show a modal
            // dialog to get it.
            ForceTableImportMode importMode = m_configuration.GetForceTableImportMode();
            switch (importMode)
            {
                case ForceTableImportMode.AppendTo:
                    return ImportToExistingTable(tableXmlReader);

                case ForceTableImportMode.Override:
                    // The existing force tables are removed before the inner import runs, so the
                    // new table does not sit next to the old one.
                    m_persistency.DeleteTheForceTable();
                    return m_varTableImporter.Import(tableXmlReader);

                case ForceTableImportMode.None:
                    // A cancelled dialog ends the import through this exception instead of
                    // returning null.
                    throw new VatServiceImpExpException("The user has canceled the import!");

                default:
                    throw new VatServiceImpExpException("The following import mode is not known/supported : " + importMode.ToString());
            }
        }

        private IVarTableStorage ImportToExistingTable(XmlReader reader)
        {
            IVarTableInternal forceTable = null;
            try
            {
                // OpenTheForceTableForAppending throws when no force table exists; the null check
                // only guards other implementations of the interface.
                forceTable = m_persistency.OpenTheForceTableForAppending();
                if (forceTable == null)
                {
                    return null;
                }

                // Without a VarItems element, null is returned with nothing pasted or flushed, and
                // the table is still disposed by the finally block.
                string varItemsXml = GetVarItemsXml(reader);
                if (String.IsNullOrEmpty(varItemsXml))
                {
                    return null;
                }

                PasteLinesToTable(varItemsXml, forceTable);
                EnsureAtLeastOneLineExists(forceTable);
                // Flushing before returning makes the returned storage carry the pasted lines.
                forceTable.Flush();

                return forceTable.Storage;
            }
            finally
            {
                (forceTable as IDisposable)?.Dispose();
            }
        }

        private void EnsureAtLeastOneLineExists(IVarTableInternal forceTable)
        {
            // If the paste left the table empty, for example from an empty VarItems element, one
            // empty line is appended so the table never ends up with zero lines.
            if (forceTable.VarLineCollection.Count == 0)
            {
                forceTable.VarLineCollection.AppendEmptyVarLine();
            }
        }

        private string GetVarItemsXml(XmlReader reader)
        {
            // A false result means no VarItems element follows, which the caller treats as nothing
            // to append.
            if (!reader.ReadToFollowingElement("VarItems"))
            {
                return null;
            }

            // ReadOuterXml returns the element with its own start and end tags and moves the
            // reader past it.
            var varItemsXml = reader.ReadOuterXml();
            return varItemsXml;
        }

        private void PasteLinesToTable(string varItemsXml, IVarTableInternal forceTable)
        {
            var pasteHandler = m_pasteHandlerFactory.CreateCfVatCopyHandler(forceTable);
            pasteHandler.Paste(varItemsXml, -1);
        }
    }
}
