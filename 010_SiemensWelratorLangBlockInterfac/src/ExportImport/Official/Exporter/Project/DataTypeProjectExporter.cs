/*
 * Writes a datatype declaration's interface as XML in the IxsaLor11 dialect. The global attributes
 * carry the datatype's sizes, and each member gets IDs, type information, offsets, HMI flags,
 * payload and set point data, in that order. A nested datatype member is handed to a new
 * DataTypeMemberProjectExporter, which inherits from this class, so deeper levels recurse through
 * this same code. WriteGlobalSizeInformation is virtual so that the nested exporter can take its
 * sizes from the member rather than from the declaration.
 */
using Siemens.Welrator.Lang.BlockInterface.Services;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Exporter.Project
{
    internal class DataTypeProjectExporter : DatatypeOfficialExporter
    {
        public DataTypeProjectExporter(IDeclaration blockDeclaration, Services.XmlExportImport.XmlExportInfo exportInfo)
            : base(blockDeclaration, exportInfo, Services.XmlExportImport.OfficialXmlDialect.IxsaLor11)
        {
        }

        /// <summary>
        /// Returning false means no member is skipped because of the export options.
        /// </summary>
        protected override bool MemberCanBeOmitted(IMember member, AldeDorExportOptions exportOptions)
        {
            return false;
        }

        protected override bool CanWriteAccessibility(IMember member)
        {
            // For a project exporter we always write the accessibility attributes.
            return true;
        }

        // The member writting is just a call to the DataType exporter.
        protected override void WriteChildren_Datatype(IMember member)
        {
            // The nested exporter subclasses this class, so its own datatype children come back
            // through this method and each gets yet another exporter.
            DataTypeMemberProjectExporter dtpe = new DataTypeMemberProjectExporter(member, ExportInfo);
            dtpe.Export();
        }

        protected override void WriteGlobalAttributeList()
        {
            WriteGlobalSizeInformation();
        }

        // Overriden by the DataTypeMemberProjectExporter!
        protected virtual void WriteGlobalSizeInformation()
        {
            // A null datatype layout writes no size attributes.
            Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.IDatatypeLayout datatypeLayout = _BlockInterfaceStructureView.BlockMemoryLayout.Datatype;
            if (datatypeLayout == null)
                return;

            // The padded size is taken from the Paged layout kind's size, not from a plain
            // PaddedSize property.
            int paddedSize = datatypeLayout.GetSize(Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.MemoryLayoutKind.Paged).PaddedBitSize ;
            int tcomSize = datatypeLayout.TComSize;
            int widestMemberBitsize = datatypeLayout.WidestMemberBitSize;

            WriteIntegerAttribute("PaddedBitsize", paddedSize.ToString(), true, true);
            WriteIntegerAttribute("TComSize", tcomSize.ToString(), true, true);
            WriteIntegerAttribute("WidestMemberBitsize", widestMemberBitsize.ToString(), true, true);
        }

        /// <summary>
        /// The call order sets the order of attributes in the output, and unlike the block
        /// exporters no user flags are written here.
        /// </summary>
        protected override void WriteMemberAttributeListCore(IMember member, AldeDorExportOptions exportOptions)
        {
            WriteInternalId(member);
            WriteLocalId(member);
            WriteAdditionalTypeInfo(member);
            WriteOffsets(member);
            WriteHMIFlags(member, exportOptions);
            WritePayload(member);
            WriteSetPoint(member, exportOptions);
        }

        protected override void WriteOffsets(IMember member)
        {
            Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.IMemoryLayout memberLayout = member.MemoryLayout;
            // Only HasOffsets is tested before the member layout is read. The layout returned by
            // Member is then used directly.
            if (memberLayout.HasOffsets)
            {
                Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.IMemberLayout mbrLayout = memberLayout.Member;

                int relative = mbrLayout.Relative;
                int paddedSize = mbrLayout.PaddedSize; // DataType content size.
                int elementPaddedSize = mbrLayout.ElementPaddedSize; // This is the element size of the compound
                int tcomOffset = mbrLayout.TComOffset;
                int tcomSize = mbrLayout.TComSize;

                WriteIntegerAttribute("Offset", relative.ToString(), true, true);
                WriteIntegerAttribute("PaddedSize", paddedSize.ToString(), true, true);
                WriteIntegerAttribute("ElementBitsize", elementPaddedSize.ToString(), true, true);

                WriteIntegerAttribute("TComOffset", tcomOffset.ToString(), true, true);
                WriteIntegerAttribute("TComSize", tcomSize.ToString(), true, true);
            }
        }
    }
}
