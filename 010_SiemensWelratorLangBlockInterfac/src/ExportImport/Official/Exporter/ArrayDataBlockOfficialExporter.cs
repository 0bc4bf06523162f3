/*
 * Writes an array data block's interface as XML in an official dialect. Export opens the root
 * element, writes debug info and a section, then walks only the structure view's "THIS" member.
 * During that walk, WriteName and WriteMemberAttributeListCore decide, per member, the name and
 * the dialect-specific attributes.
 */
namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Exporter
{
    using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;
    using Siemens.Welrator.Lang.IPI.Common;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

    internal class ArrayDataBlockOfficialExporter : OfficialExporterBase
    {
        public ArrayDataBlockOfficialExporter(IDeclaration iDeclaration, XmlExportInfo exportInfo, OfficialXmlDialect dialect)
            : base(iDeclaration, exportInfo, dialect)
        {
        }

        public override void Export()
        {
            // OpennessV20 uses the IPI namespace for the root element; every other dialect uses
            // the Openness root namespace.
            if (this.Dialect == OfficialXmlDialect.OpennessV20)
            {
                this._XW.WriteStartElement(this.RootElementName, IPIXmlHandling.Step7IpiIecplNamespace);
            }
            else
            {
                this._XW.WriteStartElement(this.RootElementName, OpennessXmlHandling.Instance.RootNamespace);
            }

            this.WriteDebugInfo();
            this.WriteStartSectionNone();
            // Other top-level children of the structure view are never written.
            IMember thisMember = this._BlockInterfaceStructureView.Children["THIS"];
            this.WalkLine(thisMember);
            // Closes the section, then the root element.
            this._XW.WriteEndElement();
            this._XW.WriteEndElement();
        }

        protected override void WriteName(IMember member)
        {
            string text = member.Name;
            // Matching by MemberID writes the THIS member under the structure view's own name.
            if (member.MemberID == this._BlockInterfaceStructureView.Children["THIS"].MemberID)
            {
                text = this._BlockInterfaceStructureView.Name;
            }

            this._XW.WriteAttributeString("Name", text);
        }

        protected override void WriteMemberAttributeListCore(IMember member, AldeDorExportOptions exportOptions)
        {
            // Dialects other than these two write no member attributes.
            if (this.Dialect == OfficialXmlDialect.DatablockV14)
            {
                this.WriteOffsets(member);
                this.WriteHMIFlags(member, exportOptions);
                this.WriteSetPoint(member, exportOptions);
            }
            else if (this.Dialect == OfficialXmlDialect.OpennessV20)
            {
                base.WriteMemberAttributeListCore(member, exportOptions);
            }
        }
    }
}
