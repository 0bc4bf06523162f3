using System.IO;
using System.Xml;
using Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Importer;
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport
{
    /// <summary>
    /// Imports the interface XML of a block migrated from a classic project into the declaration,
    /// with the migration importer of the block's family, while a <see cref="ClassicMigrationContext"/>
    /// is active.
    /// </summary>
    internal sealed class ClassicMigrationImporter : IClassicMigrationImport
    {
        private readonly IDeclaration m_Declaration;
        private readonly XmlImportInfo m_ImportInfo;

        /// <param name="declaration">The declaration the interface is imported into.</param>
        /// <param name="importInfo">Gives the import options; null imports without options.</param>
        public ClassicMigrationImporter(IDeclaration declaration, XmlImportInfo importInfo)
        {
            m_Declaration = declaration;
            m_ImportInfo = importInfo;
        }

        /// <summary>
        /// False when the block's family has no migration importer.
        /// </summary>
        public bool ImportInterface(string xml)
        {
            BlockInterfaceImportOptions importOptions = m_ImportInfo != null ? m_ImportInfo.ImportOptions : BlockInterfaceImportOptions.None;
            using (new ClassicMigrationContext())
            using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
            {
                OfficialImporterBase importer = OfficialImporterFactory.Create(m_Declaration, reader, OfficialXmlDialect.ClassicMigration, importOptions);
                if (importer == null)
                {
                    return false;
                }
                importer.Import();
            }
            m_Declaration.FlushDirtyXmlParts();
            return true;
        }
    }
}
