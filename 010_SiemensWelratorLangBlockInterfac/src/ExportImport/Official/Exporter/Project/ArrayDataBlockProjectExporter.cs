/*
 * Writes an array data block's interface as XML in the IxsaLor11 dialect. Export opens the root
 * element, writes the block-level attributes, opens the section and hands each top-level member of
 * the structure view to WalkLine. The protected overrides below then decide the name, attributes
 * and offsets written for each member. Members that hold a datatype are written by a fresh
 * DataTypeMemberProjectExporter, and that class creates further exporters of its own kind for each
 * deeper level of nesting.
 */
using Siemens.Welrator.Lang.BlockInterface.Services;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Exporter.Project
{
    internal class ArrayDataBlockProjectExporter : ArrayDataBlockOfficialExporter
    {
        public ArrayDataBlockProjectExporter(IDeclaration blockDeclaration, Services.XmlExportImport.XmlExportInfo exportInfo)
            : base(blockDeclaration, exportInfo, Services.XmlExportImport.OfficialXmlDialect.IxsaLor11)
        {
        }

        override public void Export()
        {
            WriteStartElement();

            // WriteGlobalAttributeList is virtual, so the delegate runs this class's override:
            // area sizes first, then generated blob information.
            WriteAttributeList(delegate ()
            {
                WriteGlobalAttributeList();
            });

            WriteStartSectionNone();

            // Write the block interface members.
            foreach (IMember m in _BlockInterfaceStructureView)
            {
                WalkLine(m);
            }

            // The two end calls must pair with the elements still open from the start steps above,
            // so any change to those start steps needs a matching change here.
            _XW.WriteEndElement();
            _XW.WriteEndElement();
        }

        /// <summary>
        /// Returning false means every member is written, whatever the export options ask for.
        /// </summary>
        protected override bool MemberCanBeOmitted(IMember member, AldeDorExportOptions exportOptions)
        {
            return false;
        }

        // The member writting is just a call to the DataType exporter.
        protected override void WriteChildren_Datatype(IMember member)
        {
            // Each datatype member gets its own exporter, built from that member's declaration, so
            // the nested member list is written by that exporter and not by this one.
            Project.DataTypeMemberProjectExporter dtpe = new Project.DataTypeMemberProjectExporter(member, ExportInfo);
            dtpe.Export();
        }

        protected override void WriteGlobalAttributeList()
        {
            WriteGlobalSizeInformation();
            WriteGeneratedBlobInformation();
        }

        private void WriteGlobalSizeInformation()
        {
            // A null block layout writes none of the three size attributes; it does not write
            // zeros.
            Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.IBlockLayout adbLayout = _BlockInterfaceStructureView.BlockMemoryLayout.Block;
            if (adbLayout == null)
                return;

            int classicSize = adbLayout.ClassicAreaSize;
            int volatileSize = adbLayout.VolatileAreaSize;
            int retainSize = adbLayout.RetainAreaSize;

            // ClassicSize, VolatileSize and RetainSize are written in this order, each as the
            // decimal text of the layout value.
            WriteIntegerAttribute("ClassicSize", classicSize.ToString(), true, true);
            WriteIntegerAttribute("VolatileSize", volatileSize.ToString(), true, true);
            WriteIntegerAttribute("RetainSize", retainSize.ToString(), true, true);
        }

        protected override void WriteName(IMember member)
        {
            string name = member.Name;

            // Project exporter 'THIS' member as itself.
            IMember thisMember = _BlockInterfaceStructureView.Children["THIS"];
            // For example, if the member's MemberID equals that of the "THIS" child and the view
            // is named "Block1", the attribute is Name="Block1" and not the member's own name.
            if (member.MemberID == thisMember.MemberID)
            {
                name = _BlockInterfaceStructureView.Name;
            }

            _XW.WriteAttributeString("Name",  name);
        }

        protected override bool CanWriteAccessibility(IMember member)
        {
            // For a project exporter we always write the accessibility attributes.
            return true;
        }

        /// <summary>
        /// The call order fixes the order of attributes in the output. Unlike the datatype
        /// exporter, user flags are written between the HMI flags and the payload, and set point
        /// data comes last.
        /// </summary>
        protected override void WriteMemberAttributeListCore(IMember member, AldeDorExportOptions exportOptions)
        {
            WriteInternalId(member);
            WriteLocalId(member);
            WriteAdditionalTypeInfo(member);
            WriteOffsets(member);
            WriteHMIFlags(member, exportOptions);

            WriteUserFlags(member, exportOptions);

            WritePayload(member);

            WriteSetPoint(member, exportOptions);
        }

        protected override void WriteOffsets(IMember member)
        {
            // A member without a member layout gets no offset attributes at all.
            Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.IMemberLayout memberLayout = member.MemoryLayout.Member;
            if (memberLayout != null)
            {
                int relative = memberLayout.Relative;
                int paddedSize = memberLayout.PaddedSize; // FBT-block content size.
                int elementPaddedSize = memberLayout.ElementPaddedSize; // This is the element size of the compound
                int tcomOffset = memberLayout.TComOffset;
                int tcomSize = memberLayout.TComSize;

                WriteIntegerAttribute("Offset", relative.ToString(), true, true);
                WriteIntegerAttribute("PaddedSize", paddedSize.ToString(), true, true);
                // The element size is written under the name ElementBitsize, although its value
                // comes from ElementPaddedSize.
                WriteIntegerAttribute("ElementBitsize", elementPaddedSize.ToString(), true, true);

                WriteIntegerAttribute("TComOffset", tcomOffset.ToString(), true, true);
                WriteIntegerAttribute("TComSize", tcomSize.ToString(), true, true);
            }
        }

        protected override void WriteUserFlags(IMember member, AldeDorExportOptions options)
        {
            // Members inside an external type get none of the three user flags.
            if (Utilities.InsideExternalType(member))
                return;

            WriteBooleanAttribute("UserVisible", member.IsUserVisible, false, true);
            WriteBooleanAttribute("UserReadOnly", member.IsUserReadOnly, false, true);
            WriteBooleanAttribute("UserDeletable", member.IsUserDeletable, false, true);
        }
    }
}
