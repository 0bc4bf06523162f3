/*
 * Writes a data type's interface as XML. Export writes the start element and global attributes and
 * opens a section. It then walks every top-level member of the structure view before closing the
 * section and root. The empty overrides below keep remanence and accessibility out of every
 * member's output.
 */
namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Exporter
{
    using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

    internal class DatatypeOfficialExporter : OfficialExporterBase
    {
        public DatatypeOfficialExporter(IDeclaration blockInterface, XmlExportInfo exportInfo, OfficialXmlDialect dialect)
            : base(blockInterface, exportInfo, dialect)
        {
        }

        public override void Export()
        {
            this.WriteStartElement();
            this.WriteAttributeList(() => this.WriteGlobalAttributeList());
            this.WriteStartSectionNone();

            foreach (IMember m in this._BlockInterfaceStructureView)
            {
                this.WalkLine(m);
            }

            this._XW.WriteEndElement();
            this._XW.WriteEndElement();
        }

        protected override void WriteRemanence(IMember member)
        {
        }

        protected override void WriteAccessibility(IMember member)
        {
        }
    }
}
