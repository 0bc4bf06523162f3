/*
 * Chooses the importer for a block declaration, first by its block type family and then by the XML
 * dialect. In most families, UIV17 gets a project importer, ClassicMigration gets a migration
 * importer and any other dialect gets an official importer. Functions are split again on whether
 * the block type is OB. One structural view over all view elements is built up front and passed,
 * with the reader, to whichever importer is constructed. A family that matches no case yields
 * null.
 */
using System;
using System.Xml;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.ExportImport.CreateIDs.Interfaces;
using Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Importer.ClassicMigration;
using Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Importer.Project;
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Importer
{
    /// <summary>
    /// Importer factory for the official import with a root node of type "Block".
    /// </summary>
    internal static class OfficialImporterFactory
    {
        /// <summary>
        /// Creates the corresponding importer for the given block.
        /// </summary>
        /// <param name="decl">the declaration object of the given block</param>
        /// <param name="reader">the XmlReader to read the required information from.</param>
        /// <param name="dialect">value specifying which version of the Openness format should be assumed</param>
        /// <param name="importOptions">The import options <see cref="BlockInterfaceImportOptions"/>. Can be safely omitted.</param>
        /// <returns></returns>
        public static OfficialImporterBase Create(IDeclaration decl, XmlReader reader, OfficialXmlDialect dialect, BlockInterfaceImportOptions importOptions)
        {
            // Only decl is checked here, because both the structural view and the switch read from
            // it.
            if (decl == null) { throw new ArgumentNullException("decl"); }
            // Stays null when decl.BlockTypeFamily matches none of the five cases below, and that
            // null is what the caller receives.
            OfficialImporterBase importer = null;

            // Built before the switch, so the view is created even when no importer ends up using
            // it.
            IMemberStructuralView blockInterfaceStructuralView = decl.CreateStructuralView(ViewElements.All);

            switch (decl.BlockTypeFamily)
            {
                // UDTs and type instance DBs fall through to the same importers; the importers
                // themselves then check IsInstanceDB where the two differ.
                case BlockTypeFamily.DataType:   // UDT
                case BlockTypeFamily.TypeDB:	 // Type instance DB
                    {
                        if (dialect == OfficialXmlDialect.UIV17)
                        {
                            // Example: a UDT exported in the UIV17 dialect is read by
                            // DatatypeProjectImporter.
                            importer = new DatatypeProjectImporter(blockInterfaceStructuralView, reader, importOptions);
                        }
                        else if (dialect == OfficialXmlDialect.ClassicMigration)
                        {
                            // Migration importers take only the view and the reader, so
                            // importOptions is dropped on this path.
                            importer = new DataTypeMigrationImporter(blockInterfaceStructuralView, reader);
                        }
                        else
                        {
                            // Reached for every dialect other than UIV17 and ClassicMigration.
                            importer = new DatatypeOfficialImporter(blockInterfaceStructuralView, reader, importOptions);
                        }
                        break;
                    }
                case BlockTypeFamily.Function_Block:
                    {
                        if (dialect == OfficialXmlDialect.UIV17)
                        {
                            importer = new FunctionBlockProjectImporter(blockInterfaceStructuralView, reader, importOptions);
                        }
                        else if (dialect == OfficialXmlDialect.ClassicMigration)
                        {
                            importer = new FunctionBlockMigrationImporter(blockInterfaceStructuralView, reader);
                        }
                        else
                        {
                            importer = new FunctionBlockOfficialImporter(blockInterfaceStructuralView, reader, importOptions);
                        }
                        break;
                    }
                case BlockTypeFamily.SharedDB:
                    {
                        // Shared DBs follow the same three-way dialect split as data types and
                        // function blocks.
                        if (dialect == OfficialXmlDialect.UIV17)
                        {
                            importer = new SharedDBProjectImporter(blockInterfaceStructuralView, reader, importOptions);
                        }
                        else if (dialect == OfficialXmlDialect.ClassicMigration)
                        {
                            importer = new SharedDBMigrationImporter(blockInterfaceStructuralView, reader);
                        }
                        else
                        {
                            importer = new SharedDBOfficialImporter(blockInterfaceStructuralView, reader, importOptions);
                        }
                        break;
                    }
                // This family holds both functions and organization blocks, and decl.BlockType
                // tells them apart.
                case BlockTypeFamily.Function:
                    {
                        if (decl.BlockType == BlockClass.OB)
                        {
                            if (dialect == OfficialXmlDialect.UIV17)
                            {
                                importer = new OrganizationBlockProjectImporter(blockInterfaceStructuralView, reader, importOptions);
                            }
                            else
                            {
                                // OBs have no migration branch, so ClassicMigration also selects
                                // OrganizationBlockImporter here.
                                importer = new OrganizationBlockImporter(blockInterfaceStructuralView, reader, importOptions);
                            }
                        }
                        else
                        {
                            if (dialect == OfficialXmlDialect.UIV17)
                            {
                                importer = new FunctionProjectImporter(blockInterfaceStructuralView, reader, importOptions);
                            }
                            else if (dialect == OfficialXmlDialect.ClassicMigration)
                            {
                                // Like the other migration importers, this one is built without
                                // importOptions.
                                importer = new FunctionMigrationImporter(blockInterfaceStructuralView, reader);
                            }
                            else
                            {
                                importer = new FunctionOfficialImporter(blockInterfaceStructuralView, reader, importOptions);
                            }
                        }
                        break;
                    }
                // Array DBs also lack a migration importer, so ClassicMigration is handled by
                // ArrayDBOfficialImporter.
                case BlockTypeFamily.ArrayDB:
                    {
                        if (dialect == OfficialXmlDialect.UIV17)
                        {
                            importer = new ArrayDBProjectImporter(blockInterfaceStructuralView, reader, importOptions);
                        }
                        else
                        {
                            importer = new ArrayDBOfficialImporter(blockInterfaceStructuralView, reader, importOptions);
                        }
                        break;
                    }
            }

            // Example: a shared DB read in the ClassicMigration dialect returns a
            // SharedDBMigrationImporter, while an unlisted family returns null.
            return importer;
        }
    }
}
